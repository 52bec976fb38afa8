using System;

namespace Weldavia.Boss.BLL.Order
{
    /// <summary>
    /// 任务
    /// </summary>
    public class Task
    {
        /// <summary>
        /// 任务ID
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
        /// 活动ID
        /// </summary>
        public int ActivityId { get; set; }

        /// <summary>
        /// 分类ID
        /// </summary>
        public int CategoryId { get; set; }

        /// <summary>
        /// 状态ID
        /// </summary>
        public int TaskStatusId { get; set; }

        /// <summary>
        /// 是否完成
        /// </summary>
        public bool IsFinished { get; set; }

        /// <summary>
        /// 处理日期
        /// </summary>
        public DateTime? DealDate { get; set; }

        /// <summary>
        /// 处理员ID
        /// </summary>
        public int? DealUserId { get; set; }

        /// <summary>
        /// 处理员姓名
        /// </summary>
        public string DealUserName { get; set; }
    }
}
