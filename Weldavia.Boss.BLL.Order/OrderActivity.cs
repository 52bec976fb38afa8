namespace Weldavia.Boss.BLL.Order
{
    /// <summary>
    /// 业务活动类
    /// </summary>
    public class OrderActivity
    {
        /// <summary>
        /// 标识
        /// </summary>
        public int Id { get; set; }
        /// <summary>
        /// OrderId
        /// </summary>
        public int OrderId { get; set; }
        /// <summary>
        /// 父OrderId
        /// </summary>
        public int ParentOrderId { get; set; }
        /// <summary>
        /// 业务
        /// </summary>
        public Activity Activity { get; set; }
    }
}
