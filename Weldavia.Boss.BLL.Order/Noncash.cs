namespace Weldavia.Boss.BLL.Order
{
    /// <summary>
    /// 非现金
    /// </summary>
    public class Noncash
    {
        /// <summary>
        /// 非现金ID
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
        /// 名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 非现金类型ID
        /// </summary>
        public int NoncashTypeId { get; set; }

        /// <summary>
        /// 非现金类型名称
        /// </summary>
        public string NoncashTypeName { get; set; }

        /// <summary>
        /// 金额
        /// </summary>
        public decimal Amount { get; set; }

        /// <summary>
        /// 票号
        /// </summary>
        public string TicketNo { get; set; }

        /// <summary>
        /// 说明
        /// </summary>
        public string Summary { get; set; }
    }
}
