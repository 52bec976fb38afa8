using System;

namespace Weldavia.Boss.BLL.Order
{
    /// <summary>
    /// 客户
    /// </summary>
    public class Customer
    {
        /// <summary>
        /// 客户ID
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// 订单ID
        /// </summary>
        public int OrderId { get; set; }

        /// <summary>
        /// 父级订单ID
        /// </summary>
        public int ParentOrderId { get; set; }

        /// <summary>
        /// 潜在客户ID
        /// </summary>
        public int? CustomerId { get; set; }

        /// <summary>
        /// 客户类型
        /// </summary>
        public int? CustomerTypeId { get; set; }

        /// <summary>
        /// 中文姓名
        /// </summary>
        public string CName { get; set; }

        /// <summary>
        /// 英文姓名
        /// </summary>
        public string EName { get; set; }

        /// <summary>
        /// 证件类型
        /// </summary>
        public int? CardTypeId { get; set; }

        /// <summary>
        /// 证件号码
        /// </summary>
        public string CardNo { get; set; }

        /// <summary>
        /// 证件有效期
        /// </summary>
        public DateTime? CardValidDate { get; set; }

        /// <summary>
        /// 发证机关/国家
        /// </summary>
        public string CardSendCity { get; set; }

        /// <summary>
        /// 性别
        /// </summary>
        public bool? Sex { get; set; }

        /// <summary>
        /// 出生日期
        /// </summary>
        public DateTime? BirthDay { get; set; }

        /// <summary>
        /// 出生地
        /// </summary>
        public string BirthCity { get; set; }

        /// <summary>
        /// 手机
        /// </summary>
        public string Phone { get; set; }

        /// <summary>
        /// 电子邮箱
        /// </summary>
        public string Email { get; set; }

        /// <summary>
        /// 传真
        /// </summary>
        public string Fax { get; set; }

        /// <summary>
        /// 固定电话
        /// </summary>
        public string FixPhone { get; set; }

        /// <summary>
        /// 送票地址
        /// </summary>
        public string Address { get; set; }

        /// <summary>
        /// 邮政编码
        /// </summary>
        public string Zip { get; set; }

        /// <summary>
        /// 国家或地区ID
        /// </summary>
        public int? NationalId { get; set; }
    }
}
