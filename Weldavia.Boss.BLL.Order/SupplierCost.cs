/*
 * Supplier-side money figures for one child order. IntentOrder.AddOrder fills BaseAmount,
 * CurrentAmount, LeftAmount and LeftBill with ΣFootPrice×Quantity and sets the rest to zero.
 * SupplierCostTable maps it to Order_SupplierCosts rows.
 */
namespace Weldavia.Boss.BLL.Order
{
    public class SupplierCost
    {

        public int Id { get; set; }

        public int OrderId { get; set; }

        public int ParentOrderId { get; set; }

        public decimal BaseAmount { get; set; }

        public decimal CurrentAmount { get; set; }

        public decimal TotalAmount { get; set; }

        public decimal PayAmount { get; set; }

        public decimal ChargeOccupy { get; set; }

        public decimal LeftAmount { get; set; }

        public decimal FromDueAmount { get; set; }

        public decimal ChargeDueAmount { get; set; }

        public decimal ChargeImprest { get; set; }

        public decimal PayBill { get; set; }

        public decimal LeftBill { get; set; }
    }
}
