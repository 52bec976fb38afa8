/*
 * Data holder for one order line. IntentOrder.AddLines builds one per distinct product Id, and
 * LineTable maps it to and from Order_Lines rows.
 */
using System.Linq.Expressions;
using Library.Bll;
using Library.Common;

namespace Weldavia.Boss.BLL.Order
{
    public class Line
    {
        public int Id { get; set; }

        public string No { get; set; }

        public string Name { get; set; }

        public int OrderId { get; set; }

        public int ParentOrderId { get; set; }

        public int CategoryId { get; set; }

        public int ProductTypeId { get; set; }

        public int ProductId { get; set; }

        public string ProductName { get; set; }

        public int Quantity { get; set; }

        public decimal TotalAmount { get; set; }
    }
}
