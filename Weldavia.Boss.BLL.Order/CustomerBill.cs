namespace Weldavia.Boss.BLL.Order
{
    /// <summary>
    /// 发票
    /// </summary>
    public class CustomerBill
    {
        /// <summary>
        /// 客票账单ID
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
        /// 抬头
        /// </summary>
        public string DepartName { get; set; }

        /// <summary>
        /// 账单内容ID
        /// </summary>
        public int? BillContetId { get; set; }

        /// <summary>
        /// 账单内容
        /// </summary>
        public string BillContent { get; set; }

        /// <summary>
        /// 发票金额
        /// </summary>
        public decimal Amount { get; set; }

        /// <summary>
        /// 送票地址
        /// </summary>
        public string Address { get; set; }

        /// <summary>
        /// 邮政编码
        /// </summary>
        public string Zip { get; set; }
    }
}
