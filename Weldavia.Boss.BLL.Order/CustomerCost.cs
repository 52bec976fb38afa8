using System;

namespace Weldavia.Boss.BLL.Order {

    /// <summary>
    /// 客户账目信息
    /// </summary>
    public class CustomerCost {

        #region 接口成员
         /// <summary>
         /// Per-order customer account figures. Every amount defaults to 0 and the fields are
         /// stored as set; LatestPayDate stays null until a payment is recorded.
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
        /// 客人应付金额
        /// </summary>
        public decimal BaseAmount { get; set; }
        /// <summary>
        /// 已收金额
        /// </summary>
        public decimal CurrentAmount { get; set; }
        /// <summary>
        /// 会员预付款
        /// </summary>
        public decimal DepositAmount { get; set; }
        /// <summary>
        /// 会员抵扣
        /// </summary>
        public decimal PayDeposit { get; set; }
        /// <summary>
        /// 实收款
        /// </summary>
        public decimal PayAmount { get; set; }
        /// <summary>
        /// 非现金抵扣
        /// </summary>
        public decimal NoncashAmount { get; set; }
        /// <summary>
        /// 优惠
        /// </summary>
        public decimal ConcessAmount { get; set; }
        /// <summary>
        /// 剩余未收
        /// </summary>
        public decimal LeftAmount { get; set; }
        /// <summary>
        /// 退款
        /// </summary>
        public decimal ReturnAmount { get; set; }
        /// <summary>
        /// 退款已退
        /// </summary>
        public decimal HaveReturn { get; set; }
        /// <summary>
        /// 退款抵扣
        /// </summary>
        public decimal ChargeReturn { get; set; }
        /// <summary>
        /// 应收金额
        /// </summary>
        public decimal TotalAmount { get; set; }
        /// <summary>
        /// 已开发票
        /// </summary>
        public decimal PayBill { get; set; }
        /// <summary>
        /// 剩余可开
        /// </summary>
        public decimal LeftBill { get; set; }
        /// <summary>
        /// 最近收款时间
        /// </summary>
        public DateTime? LatestPayDate { get; set; }
        #endregion
    }
}
