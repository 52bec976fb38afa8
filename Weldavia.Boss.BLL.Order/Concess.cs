using System;

namespace Weldavia.Boss.BLL.Order
{
    /// <summary>
    /// 优惠
    /// </summary>
    public class Concess
    {
        /// <summary>
        /// 资金ID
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
        /// 优惠名称
        /// </summary>	
        public string Name { get; set; }

        /// <summary>
        /// 优惠类型ID
        /// </summary>
        public int ConcessTypeId { get; set; }

        /// <summary>
        /// 优惠类型名称
        /// </summary>
        public string ConcessTypeName { get; set; }

        /// <summary>
        /// 有效期限开始时间
        /// </summary>		
        public DateTime? ValidStartDate { get; set; }

        /// <summary>
        /// 有效期限截止时间
        /// </summary>		
        public DateTime? ValidEndDate { get; set; }

        /// <summary>
        /// 金额
        /// </summary>
        public decimal Amount { get; set; }

        /// <summary>
        /// 优惠说明
        /// </summary>
        public string Summary { get; set; }
    }
}
