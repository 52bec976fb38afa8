/*
 * Exposes one shared accessor per order-related entity, each pairing a Persistence wrapper with
 * that entity's table mapping. Finance loads orders through Order.GetModel.
 */
using Weldavia.Boss.BLL.Order.Table;

namespace Weldavia.Boss.BLL.Order {
    public static class OrderPersistence {
        /// <summary>
        /// The fields are static readonly, so each wrapper and its table object are built once,
        /// when the class is first used, and shared by every caller.
        /// </summary>
        public static readonly IPersistence<Order> Order   = new Persistence<Order>( new OrderTable() );
        public static readonly IPersistence<Task> Task     = new Persistence<Task>( new TaskTable() );
        public static readonly IPersistence<Activity> Activity = new Persistence<Activity>( new ActivityTable() );
        public static readonly IPersistence<ViewLevel> ViewLevel = new Persistence<ViewLevel>( new ViewLevelTable() );
        public static readonly IPersistence<Line> Line     = new Persistence<Line>( new LineTable() );
        public static readonly IPersistence<Customer> Customer = new Persistence<Customer>( new CustomerTable() );
        public static readonly IPersistence<Concess> Concess = new Persistence<Concess>( new ConcessTable() );
        public static readonly IPersistence<Noncash> Noncash = new Persistence<Noncash>( new NoncashTable() );
        public static readonly IPersistence<Mortgage> Mortgage = new Persistence<Mortgage>( new MortgageTable() );
        public static readonly IPersistence<CustomerCost> CustomerCost = new Persistence<CustomerCost>( new CustomerCostTable() );
        public static readonly IPersistence<SupplierCost> SupplierCost = new Persistence<SupplierCost>( new SupplierCostTable() );
        public static readonly IPersistence<View> View = new Persistence<View>( new ViewTable() );
        public static readonly IPersistence<CustomerBill> CustomerBill = new Persistence<CustomerBill>( new CustomerBillTable() );
    }
}
