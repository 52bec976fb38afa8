/*
 * Creates a group order and its dependent rows in one database transaction, stopping at the first
 * step that returns a non-empty string. CreateOrder runs the steps in a fixed order. AddGroupOrder
 * assigns Order.Id, and every later step stamps that Id onto its rows, so it must run first.
 * AddOrder splits Products into child orders by category and supplier, AddLines totals them per
 * product, and CountCustomerCost derives the customer balance from products, noncash payments and
 * discounts. Subclasses write the parameter row through AddParams and may override the virtual
 * steps; a null or empty return means success.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Library.Bll;
using Library.Common;
using System.Data;

namespace Weldavia.Boss.BLL.Order
{
    /// <summary>
    /// Base for creating an order. A parent order and its child orders, lines, customers,
    /// discounts, noncash payments, remarks, parameters and workflow tasks are all written inside
    /// one transaction.
    /// Subclasses supply the parameter table through AddParams.
    /// </summary>
    public abstract class IntentOrder
    {
        /// <summary>
        /// 参数
        /// </summary>
        public Dictionary<string, object> Params { get; set; }

        /// <summary>
        /// 订单
        /// </summary>
        public List<Order> Orders { get; protected set; }

        /// <summary>
        /// The group order. The caller fills its descriptive fields, and AddGroupOrder sets
        /// ParentId, No, the status fields and Id.
        /// </summary>
        public Order Order { get; set; }

        /// <summary>
        /// 订单线路
        /// </summary>
        public List<Line> Lines { get; protected set; }

        /// <summary>
        /// 订单产品
        /// </summary>
        public List<Product> Products { get; set; }

        /// <summary>
        /// 订单客户
        /// </summary>
        public List<Customer> Customers { get; set; }

        /// <summary>
        /// 优惠信息
        /// </summary>
        public List<Concess> Concesses { get; set; }

        /// <summary>
        /// 虚拟支付方式
        /// </summary>
        public List<Noncash> Noncashes { get; set; }

        /// <summary>
        /// 客户发票
        /// </summary>
        public List<CustomerBill> CustomerBills { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string Remark { get; set; }

        /// <summary>
        /// 生成订单
        /// </summary>
        /// <param name="orderId">返回订单ID</param>
        /// <param name="orderNo">返回订单编号</param>
        /// <returns>成功返回空,失败返回错误信息</returns>
        public string CreateOrder(out int orderId, out string orderNo)
        {
            // The out values are set first because C# requires them to be assigned on every return
            // path, including the early error returns below.
            orderId = 0;
            orderNo = null;
            // Every step shares this transaction. A step that returns a non-empty string triggers
            // Rollback, and only a run with no failures reaches Commit. An exception thrown by a
            // step is not caught here and leaves through the using block.
            using (var transaction = CommonBLL.BeginTransaction(Database.Order))
            {
                // Must come first: it inserts the group order and sets Order.Id and Order.No,
                // which the out values and all later steps read.
                string error = AddGroupOrder(transaction);
                if (!string.IsNullOrEmpty(error))
                {
                    transaction.Rollback();
                    return error;
                }

                orderId = Order.Id;
                orderNo = Order.No;

                // Runs after AddGroupOrder so the subclass can copy the new Order.Id into Params.
                error = AddParams(transaction);
                if (!string.IsNullOrEmpty(error))
                {
                    transaction.Rollback();
                    return error;
                }

                error = AddOrder(transaction);
                if (!string.IsNullOrEmpty(error))
                {
                    transaction.Rollback();
                    return error;
                }

                error = AddRemark(transaction);
                if (!string.IsNullOrEmpty(error))
                {
                    transaction.Rollback();
                    return error;
                }

                error = AddLines(transaction);
                if (!string.IsNullOrEmpty(error))
                {
                    transaction.Rollback();
                    return error;
                }

                error = AddProducts(transaction);
                if (!string.IsNullOrEmpty(error))
                {
                    transaction.Rollback();
                    return error;
                }

                error = AddCustomer(transaction);
                if (!string.IsNullOrEmpty(error))
                {
                    transaction.Rollback();
                    return error;
                }

                error = AddConcesses(transaction);
                if (!string.IsNullOrEmpty(error))
                {
                    transaction.Rollback();
                    return error;
                }

                error = AddNoncashes(transaction);
                if (!string.IsNullOrEmpty(error))
                {
                    transaction.Rollback();
                    return error;
                }

                // Workflow tasks are created last, after all the order data has been written.
                error = CreateTasks(transaction);
                if (!string.IsNullOrEmpty(error))
                {
                    transaction.Rollback();
                    return error;
                }
                transaction.Commit();

                return string.Empty;
            }
        }

        /// <summary>
        /// A missing or empty Remark returns null, which CreateOrder treats as success; otherwise
        /// the remark is saved against the group order through Flow.
        /// </summary>
        private string AddRemark(IDbTransaction transaction)
        {
            if (string.IsNullOrEmpty(Remark))
            {
                return null;
            }
            return Flow.AddRemark(transaction, Order.Id, Order.ParentId, Remark);
        }

        /// <summary>
        /// Fills in the group order's defaults, inserts it, then inserts its customer cost.
        /// ParentId 0 marks it as the top-level order, and every status starts at its initial
        /// value. Insert exceptions are caught and returned as their message so that CreateOrder
        /// can roll back.
        /// </summary>
        protected virtual string AddGroupOrder(IDbTransaction transaction)
        {
            string error = null;
            Order.ParentId = 0;
            Order.No = CreateOrderNo();
            Order.ActivityStatusId = (int)ActivityStatus.Wait;
            Order.FinanceStatusId = (int)FinaceStatus.NotPay;
            Order.BalanceStatusId = (int)BalanceStatus.NotBalance;
            Order.ContractStatusId = (int)ContractStatus.NotSign;
            Order.SupplierStatusId = (int)SupplierStatus.False;
            int orderId = 0;
            try
            {
                orderId = OrderPersistence.Order.Add(transaction, Order);
            }
            catch (Exception e)
            {
                error = e.Message;
            }
            if (!string.IsNullOrEmpty(error))
            {
                return error;
            }
            // Order.Id must be set before CountCustomerCost runs, because that method copies it
            // into the cost row.
            Order.Id = orderId;

            try
            {
                OrderPersistence.CustomerCost.Add(transaction, CountCustomerCost());
            }
            catch (Exception e)
            {
                error = e.Message;
            }

            return error;
        }

        /// <summary>
        /// Groups Products by CategoryId and SupplierId, then inserts one child order and one
        /// supplier cost per group. For example, products in (category 1, supplier 5), (1, 5) and
        /// (2, 5) give key "1_5" with two products and key "2_5" with one. That makes two child
        /// orders, each with OrderCount 2. Products is enumerated without a null check, so it must
        /// be set.
        /// </summary>
        protected virtual string AddOrder(IDbTransaction transaction)
        {
            var dic = new Dictionary<string, List<Product>>();
            foreach (var product in Products)
            {
                var key = String.Format("{0}_{1}", product.CategoryId.ToString(), product.SupplierId.ToString());
                if (!dic.ContainsKey(key))
                {
                    dic.Add(key, new List<Product>());
                }
                dic[key].Add(product);
            }
            string error = null;
            foreach (var key in dic.Keys)
            {
                var products = dic[key];
                // ProductId and ProductName are filled only when the group holds a single product;
                // a multi-product child order leaves both null.
                var isMulti = products.Count > 1;
                var childOrder = new Order
                {
                    ParentId = this.Order.Id,
                    No = null,
                    Name = null,
                    CategoryId = products[0].CategoryId,
                    SupplierId = products[0].SupplierId,
                    DepartmentId = this.Order.DepartmentId,
                    OperateUserId = this.Order.OperateUserId,
                    ProductId = isMulti ? default(int?) : products[0].Id,
                    ProductName = isMulti ? null : products[0].NameCustomer,

                    OrderCount = dic.Count,


                    OrderTypeId = this.Order.OrderTypeId,
                    OrderFromId = this.Order.OrderFromId,
                    OrderFromName = this.Order.OrderFromName,
                    SaleChannelId = this.Order.SaleChannelId,
                    SaleChannelName = this.Order.SaleChannelName,

                    ActivityStatusId = (int)ActivityStatus.Wait,
                    FinanceStatusId = (int)FinaceStatus.NotPay,
                    ContractStatusId = (int)ContractStatus.NotSign,
                    BalanceStatusId = (int)BalanceStatus.NotBalance,
                    SupplierStatusId = (int)SupplierStatus.False,

                    ReturnDate = null,
                };
                int childOrderId = 0;
                try
                {

                    childOrderId = OrderPersistence.Order.Add(transaction, childOrder);

                }
                catch (Exception e)
                {
                    error = e.Message;
                }
                // The loop stops at the first failure and the message is returned. Child orders
                // already inserted are undone by CreateOrder's rollback.
                if (!string.IsNullOrEmpty(error))
                {
                    break;
                }

                // Points each product in the group at its child order, with the group order as
                // parent.
                for (int i = 0; i < products.Count; i++)
                {
                    products[i].OrderId = childOrderId;
                    products[i].ParentOrderId = Order.Id;
                }
                // The supplier amount uses FootPrice without AddPrice: 100×2 plus 50×1 gives 250.
                var amount = products.Sum(p => p.FootPrice * p.Quantity);

                // A new supplier cost starts unpaid. BaseAmount, CurrentAmount, LeftAmount and
                // LeftBill all equal the amount, and every other figure is zero.
                var supplierCost = new SupplierCost
                {
                    OrderId = childOrderId,
                    ParentOrderId = Order.Id,
                    BaseAmount = amount,
                    CurrentAmount = amount,
                    TotalAmount = 0,
                    PayAmount = 0,
                    ChargeOccupy = 0,
                    LeftAmount = amount,
                    FromDueAmount = 0,
                    ChargeDueAmount = 0,
                    ChargeImprest = 0,
                    PayBill = 0,
                    LeftBill = amount,
                };
                try
                {
                    OrderPersistence.SupplierCost.Add(transaction, supplierCost);
                }
                catch (Exception e)
                {
                    error = e.Message;
                }
                if (!string.IsNullOrEmpty(error))
                {
                    break;
                }
            }
            return error;
        }

        /// <summary>
        /// Builds one line per distinct product Id, summing the quantities and amounts of repeated
        /// entries, and inserts each line on its own. Lines is replaced on every call, and each
        /// line is attached to the group order. There is no try/catch, so an insert error throws
        /// instead of returning a message; otherwise the method returns empty.
        /// </summary>
        protected virtual string AddLines(IDbTransaction transaction)
        {
            var dic = new Dictionary<int, List<Product>>();
            foreach (var product in Products)
            {
                var key = product.Id;
                if (!dic.ContainsKey(key))
                {
                    dic.Add(key, new List<Product>());
                }
                dic[key].Add(product);
            }
            Lines = new List<Line>();

            foreach (var key in dic.Keys)
            {
                // Category, product type and name come from the first entry with this Id.
                var products = dic[key];
                // TotalAmount adds (FootPrice+AddPrice)×Quantity per entry, as the customer cost
                // does. For example, 100+10 with quantity 2 gives 220.
                var line = new Line
                {
                    OrderId = Order.Id,
                    ParentOrderId = Order.ParentId,

                    CategoryId = products[0].CategoryId,
                    ProductTypeId = products[0].ProductTypeId,
                    ProductId = key,
                    ProductName = products[0].NameCustomer,
                    Quantity = products.Sum(p => p.Quantity),
                    TotalAmount = products.Sum(p => (p.FootPrice + p.AddPrice) * p.Quantity),
                };
                Lines.Add(line);
                OrderPersistence.Line.Add(transaction, new List<Line> { line });
            }

            return String.Empty;
        }

        /// <summary>
        /// Stamps each customer with the group order's Id and ParentId, then inserts them all in
        /// one call. An empty or null list returns null, which counts as success.
        /// </summary>
        protected virtual string AddCustomer(IDbTransaction transaction)
        {
            if (Customers == null || Customers.Count == 0)
            {
                return null;
            }
            foreach (var customer in Customers)
            {
                customer.OrderId = Order.Id;
                customer.ParentOrderId = Order.ParentId;
            }
            OrderPersistence.Customer.Add(transaction, Customers);

            return string.Empty;
        }

        /// <summary>
        /// Only stamps OrderId and ParentOrderId on the products; nothing is written to the
        /// database here. FreeOrder and TourOrder override it just to call this base version.
        /// </summary>
        protected virtual string AddProducts(IDbTransaction transaction)
        {
            if (Products == null || Products.Count == 0)
            {
                return null;
            }
            foreach (var product in Products)
            {
                product.OrderId = Order.Id;
                product.ParentOrderId = Order.ParentId;
            }

            return string.Empty;

        }
        /// <summary>
        /// Follows the same pattern as AddCustomer for discounts: stamp the group order ids, then
        /// insert the whole list.
        /// </summary>
        protected virtual string AddConcesses(IDbTransaction transaction)
        {
            if (Concesses == null || Concesses.Count == 0)
            {
                return null;
            }
            foreach (var concess in Concesses)
            {
                concess.OrderId = Order.Id;
                concess.ParentOrderId = Order.ParentId;
            }
            OrderPersistence.Concess.Add(transaction, Concesses);
            return String.Empty;
        }

        /// <summary>
        /// Follows the same pattern for noncash payments, and returns null when there are none.
        /// </summary>
        protected virtual string AddNoncashes(IDbTransaction transaction)
        {
            if (Noncashes == null || Noncashes.Count == 0)
            {
                return null;
            }

            foreach (var noncash in Noncashes)
            {
                noncash.OrderId = Order.Id;
                noncash.ParentOrderId = Order.ParentId;
            }

            OrderPersistence.Noncash.Add(transaction, Noncashes);
            return String.Empty;
        }


        private string AddCustomerBills(IDbTransaction transaction)
        {
            if (CustomerBills == null || CustomerBills.Count == 0)
            {
                return null;
            }

            OrderPersistence.CustomerBill.Add(CustomerBills);
            return String.Empty;
        }

        /// <summary>
        /// Derives the group order's customer balance, where amount is
        /// Σ(FootPrice+AddPrice)×Quantity and a null list counts as zero. With products of 220,
        /// noncash of 20 and discounts of 30, LeftAmount and LeftBill are 170 and TotalAmount is
        /// 50. Nothing clamps LeftAmount, so discounts above the product total make it negative.
        /// </summary>
        private CustomerCost CountCustomerCost()
        {
            decimal amount = 0;
            decimal noncashAmount = 0;
            decimal concessAmount = 0;

            if (Products != null)
            {
                amount = Products.Sum(p => (p.FootPrice + p.AddPrice) * p.Quantity);
            }

            if (Noncashes != null)
            {
                noncashAmount = Noncashes.Sum(p => p.Amount);
            }
            if (Concesses != null)
            {
                concessAmount = Concesses.Sum(p => p.Amount);
            }

            decimal leftAmount = amount - noncashAmount - concessAmount;

            return new CustomerCost
            {
                OrderId = Order.Id,
                ParentOrderId = 0,
                BaseAmount = amount,
                CurrentAmount = amount,
                DepositAmount = 0,
                PayDeposit = 0,
                PayAmount = 0,
                NoncashAmount = noncashAmount,
                ConcessAmount = concessAmount,
                LeftAmount = leftAmount,
                ReturnAmount = 0,
                HaveReturn = 0,
                ChargeReturn = 0,
                TotalAmount = concessAmount + noncashAmount,
                PayBill = 0,
                LeftBill = leftAmount,
                LatestPayDate = null,
            };
        }

        /// <summary>
        /// Starts the workflow with every activity of the order's category whose SortOrder is 1. If
        /// no such activity exists, it returns a fixed error message and CreateOrder rolls back;
        /// otherwise the result of Flow.AddTasks becomes this step's result.
        /// </summary>
        protected virtual string CreateTasks(IDbTransaction transaction)
        {
            List<Activity> activities = OrderPersistence.Activity.GetList(Specification<Activity>.Eval(p => p.CategoryId == Order.CategoryId && p.SortOrder == 1));
            if (activities == null || activities.Count == 0)
            {
                return "订单流程定义错误，请与管理员联系！";
            }

            return Flow.AddTasks(transaction, Order.Id, Order.ParentId, activities.Select(p => p.Id).ToArray());
        }

        /// <summary>
        /// Virtual hook that returns the customer-facing product name.
        /// </summary>
        protected virtual string GetOrderLineName(Product product)
        {
            return product.NameCustomer;
        }

        /// <summary>
        /// The base version returns an empty string, so Order.No stays empty unless a subclass
        /// overrides this method; FreeOrder and TourOrder do not.
        /// </summary>
        protected virtual string CreateOrderNo()
        {
            return String.Empty;
        }

        /// <summary>
        /// 增加参数
        /// </summary>
        public abstract string AddParams(IDbTransaction transaction);
    }


}
