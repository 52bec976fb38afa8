/*
 * Drives the order business layer end to end against the database configured for the tests, each
 * case inside a WebContext so the libraries see a signed-in request. CreateOrder builds one fixed
 * order through the category's factory, and the order cases start from it, so every asserted total
 * traces back to its three products, one concession and one voucher. Of turns a lambda into a
 * specification for the persistence queries. InTransaction runs one finance step in a fresh
 * transaction and hands back the step's message. Rows are found again by returned ids or by fixed
 * values such as CategoryId 77 or OrderId 900.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Library.Bll;
using Library.Common;
using Weldavia.Boss.BLL.Order;
using Xunit;
using OrderModel = Weldavia.Boss.BLL.Order.Order;
using OrderCommon = Weldavia.Boss.BLL.Order.Common;
using Flow = Weldavia.Boss.BLL.Order.Flow;
using Task = Weldavia.Boss.BLL.Order.Task;

namespace Library.Tests
{
    public class OrderTests
    {
        /// <summary>Creates an order of the category as the web application does; gives its id.</summary>
        internal static int CreateOrder(Category category, out string message)
        {
            // The factory picks the IntentOrder subtype for the category; the Hotel case shows
            // creation can still fail afterwards, reported through the returned message rather
            // than an exception.
            IntentOrder intent = Workflow.OrderFactory(category);
            intent.Order = new OrderModel { Name = "Tokyo 5 days", CategoryId = (int)category, DepartmentId = 3, OperateUserId = 7, OrderTypeId = 1 };
            // Customer prices add AddPrice to FootPrice per unit, giving line totals (100+10)×2 =
            // 220, 50×1 = 50 and (80+20)×1 = 100, a base of 370. Supplier costs use FootPrice
            // alone: 100×2 + 50 = 250 for supplier 10 and 80 for supplier 20, as
            // CreateTourOrderJob expects.
            intent.Products = new List<Product>
            {
                new Product { Id = 501, CategoryId = 1142, SupplierId = 10, NameCustomer = "Hotel", FootPrice = 100, AddPrice = 10, Quantity = 2 },
                new Product { Id = 502, CategoryId = 1142, SupplierId = 10, NameCustomer = "Bus", FootPrice = 50, AddPrice = 0, Quantity = 1 },
                new Product { Id = 503, CategoryId = 1142, SupplierId = 20, NameCustomer = "Flight", FootPrice = 80, AddPrice = 20, Quantity = 1 },
            };
            intent.Customers = new List<Customer> { new Customer { CName = "张三", CardTypeId = 1, Sex = true }, new Customer { CName = "李四" } };
            // The 40 concession and the 30 voucher below cut the 370 base to a left amount of 300,
            // with 70 kept as the total of the two.
            intent.Concesses = new List<Concess> { new Concess { Name = "Early bird", ConcessTypeId = 1, Amount = 40 } };
            intent.Noncashes = new List<Noncash> { new Noncash { Name = "Voucher", NoncashTypeId = 1, Amount = 30, TicketNo = "V1" } };
            intent.Remark = "window seats";
            intent.Params = new Dictionary<string, object>();
            int orderId;
            string orderNo;
            // The returned message is empty on success, as the tests assert; the id comes back
            // only through the out parameter.
            message = intent.CreateOrder(out orderId, out orderNo);
            return orderId;
        }

        /// <summary>
        /// Shorthand for Specification.Eval so the queries below read as plain lambdas; the
        /// expression tree itself is passed on, not a compiled delegate.
        /// </summary>
        private static ISpecification<T> Of<T>(System.Linq.Expressions.Expression<Func<T, bool>> expression)
        {
            return Specification<T>.Eval(expression);
        }

        [Fact]
        public void CreateTourOrderJob()
        {
            // WebContext sets HttpContext.Current for the duration of the block and clears it on
            // dispose, so no request is left behind for the next test.
            using (new WebContext())
            {
                string message;
                int id = CreateOrder(Category.Tour, out message);
                Assert.Equal(string.Empty, message);

                OrderModel order = OrderPersistence.Order.GetModel(id);
                // The parent order has ParentId 0, followed by its starting activity, finance,
                // contract, balance and supplier status ids, in that field order.
                Assert.Equal(new[] { 0, 1, 7, 11, 14, 18 }, new[] { order.ParentId, order.ActivityStatusId, order.FinanceStatusId, order.ContractStatusId, order.BalanceStatusId, order.SupplierStatusId });

                // The products split into one child order per supplier: supplier 10 gets products
                // 501 and 502, and supplier 20 gets only 503. OrderCount is 2 on each child.
                var children = OrderPersistence.Order.GetList(Of<OrderModel>(o => o.ParentId == id));
                Assert.Equal(2, children.Count);
                Assert.All(children, c => Assert.Equal(2, c.OrderCount));
                Assert.Equal(new int?[] { 10, 20 }, children.Select(c => c.SupplierId).OrderBy(s => s));
                Assert.Equal(503, children.Single(c => c.SupplierId == 20).ProductId);

                var supplierCosts = OrderPersistence.SupplierCost.GetList(Of<SupplierCost>(s => s.ParentOrderId == id));
                // The expected order assumes supplier 10's child has the lower id, so 250 comes
                // before 80, as traced in CreateOrder.
                Assert.Equal(new[] { 250m, 80m }, supplierCosts.OrderBy(s => s.OrderId).Select(s => s.LeftAmount));

                CustomerCost cost = OrderPersistence.CustomerCost.GetModel(Of<CustomerCost>(c => c.OrderId == id));
                // 300 = 370 − 30 − 40 and 70 = 30 + 40; LeftBill starts equal to the left amount.
                Assert.Equal(new[] { 370m, 30m, 40m, 300m, 70m, 300m },
                    new[] { cost.BaseAmount, cost.NoncashAmount, cost.ConcessAmount, cost.LeftAmount, cost.TotalAmount, cost.LeftBill });

                var lines = OrderPersistence.Line.GetList(Of<Line>(l => l.OrderId == id));
                // Ordered by product id, these are the customer-price totals of products 501, 502
                // and 503.
                Assert.Equal(new[] { 220m, 50m, 100m }, lines.OrderBy(l => l.ProductId).Select(l => l.TotalAmount));
                Assert.Equal(2, OrderPersistence.Customer.GetList(Of<Customer>(c => c.OrderId == id)).Count);
                Assert.Equal(40m, OrderPersistence.Concess.GetModel(Of<Concess>(c => c.OrderId == id)).Amount);
                // The voucher is looked up in Order_Concesses by its ticket number and type, not
                // through the Noncash persistence.
                Assert.True(CommonBLL.Exists("Order_Concesses", "TicketNo='V1' AND NoncashTypeId=1 AND OrderId=" + id));
                Assert.Equal("window seats", CommonBLL.GetModel("Order_Remarks", "Remark", "OrderId=" + id)["Remark"]);
                // A Tour order also gets a row in the tour parameter table.
                Assert.True(CommonBLL.Exists("Order_ParamTours", "OrderId=" + id));

                // Creation opens a workflow task for the new order, of the order's category and
                // not yet finished.
                Task task = OrderPersistence.Task.GetModel(Of<Task>(t => t.OrderId == id));
                Assert.Equal((int)Category.Tour, task.CategoryId);
                Assert.False(task.IsFinished);
            }
        }

        [Fact]
        public void CreateFreeAndDynamicOrders()
        {
            using (new WebContext())
            {
                string message;
                int free = CreateOrder(Category.Free, out message);
                Assert.Equal(string.Empty, message);
                // Free orders record their parameters in Order_ParamFrees instead of the tour
                // table.
                Assert.True(CommonBLL.Exists("Order_ParamFrees", "OrderId=" + free));

                int dynamic = CreateOrder(Category.Dynamic, out message);
                Assert.Equal(string.Empty, message);
                // A Dynamic order still gets exactly one task, but it writes no tour parameter
                // row.
                Assert.Equal(1, OrderPersistence.Task.GetList(Of<Task>(t => t.OrderId == dynamic)).Count);
                Assert.False(CommonBLL.Exists("Order_ParamTours", "OrderId=" + dynamic));
            }
        }

        [Fact]
        public void CategoryWithoutStartingActivityWritesNothing()
        {
            using (new WebContext())
            {
                string message;
                // For Hotel, the test expects the error message below instead of an order id.
                CreateOrder(Category.Hotel, out message);
                Assert.Equal("订单流程定义错误，请与管理员联系！", message);
                // Neither an order row of that category nor a parameter row without a matching
                // order may remain, so nothing of the failed creation was written.
                Assert.False(OrderPersistence.Order.Exists(Of<OrderModel>(o => o.CategoryId == (int)Category.Hotel)));
                Assert.False(CommonBLL.Exists("Order_ParamTours", "OrderId NOT IN (SELECT Id FROM Order_Orders)"));
            }
        }

        [Fact]
        public void OrderFlowJob()
        {
            using (new WebContext())
            {
                string message;
                int id = CreateOrder(Category.Tour, out message);
                Task first = OrderPersistence.Task.GetModel(Of<Task>(t => t.OrderId == id));

                // The three flow steps share one transaction and become visible only with the
                // Commit; disposing an uncommitted transaction normally rolls it back.
                using (IDbTransaction transaction = CommonBLL.BeginTransaction(Database.BOSSDATABASE))
                {
                    // Finishing the first task with next activities 31 and 32 returns null on
                    // success, whereas the other Flow calls here return an empty string.
                    Assert.Null(Flow.Finish(transaction, first.Id, 31, 32));
                    Assert.Equal(string.Empty, Flow.SetContractNo(transaction, id, "HT-01"));
                    Assert.Equal(string.Empty, Flow.SetUsed(transaction, id, true));
                    transaction.Commit();
                }
                // The finished task stays and one task per next activity is added, so the order's
                // tasks cover three activity ids.
                Assert.Equal(new[] { first.ActivityId, 31, 32 }, OrderPersistence.Task.GetList(Of<Task>(t => t.OrderId == id)).Select(t => t.ActivityId).OrderBy(a => a));
                using (IDbTransaction transaction = CommonBLL.BeginTransaction())
                {
                    // An unknown task id comes back as a message, not an exception; this
                    // transaction is disposed without a commit.
                    Assert.Equal("不存在编号为 -5 的订单任务！", Flow.Finish(transaction, -5, 31));
                }

                Assert.Equal(string.Empty, Flow.AddRemark(id, -1, "called back"));
                int child = OrderPersistence.Order.GetModel(Of<OrderModel>(o => o.ParentId == id)).Id;
                Assert.Equal(string.Empty, Flow.AddRemark(child, -1, "child note"));
                // A remark on a child order is stored with the parent's id in ParentOrderId.
                Assert.Equal(id, CommonBLL.GetModel("Order_Remarks", "ParentOrderId", "Remark='child note'")["ParentOrderId"]);

                // SetStatus returns the affected row count, 1 for the one order.
                Assert.Equal(1, new OrderModel().SetStatus(id, OrderStatus.Finance, (int)FinaceStatus.AllPay));
                // Cancelling changes the activity status, while the contract number, signed
                // contract status, used flag and AllPay finance status set above survive it.
                Assert.Equal(string.Empty, Flow.Cancel(id));
                OrderModel order = OrderPersistence.Order.GetModel(id);
                Assert.Equal("HT-01", order.ContractNo);
                Assert.Equal((int)ContractStatus.Signed, order.ContractStatusId);
                Assert.Equal(true, order.IsUsed);
                Assert.Equal((int)FinaceStatus.AllPay, order.FinanceStatusId);
                Assert.Equal((int)ActivityStatus.Cancel, order.ActivityStatusId);
                // Each child maps to 1 when its ActivityStatusId is 6 and to 0 otherwise; the
                // parent's BalanceStatusId is then appended and duplicates dropped. The expected {
                // 0, 14 } means no child reached status 6 and the parent's balance status is still
                // the 14 it was created with.
                Assert.Equal(new[] { 0, 14 }, OrderPersistence.Order.GetList(Of<OrderModel>(o => o.ParentId == id)).Select(o => o.ActivityStatusId == 6 ? 1 : 0).Concat(new[] { order.BalanceStatusId }).Distinct());
            }
        }

        [Fact]
        public void PersistenceJob()
        {
            using (new WebContext())
            {
                var persistence = OrderPersistence.View;
                // Add returns the new row's id; CategoryId 77 marks this test's rows for the list
                // query below.
                int second = persistence.Add(new View { No = "V2", Name = "Second", CategoryId = 77, EditUrl = "/e" });
                int first;
                using (IDbTransaction transaction = CommonBLL.BeginTransaction())
                {
                    first = persistence.Add(transaction, new View { No = "V1", Name = "First", CategoryId = 77 });
                    Assert.True(persistence.Exists(transaction, Of<View>(v => v.No == "V1")));
                    // While uncommitted, the row added inside the transaction is visible through
                    // that transaction but not to a call made without it.
                    Assert.False(persistence.Exists(Of<View>(v => v.No == "V1")));
                    Assert.Equal(1, persistence.Update(transaction, new Dictionary<string, object> { { "SortOrder", "1" } }, first));
                    transaction.Commit();
                }
                persistence.Update(new Dictionary<string, object> { { "SortOrder", "2" } }, second);
                // The expected V1, V2 order matches the SortOrder values 1 and 2 written above.
                Assert.Equal(new[] { "V1", "V2" }, persistence.GetList(Of<View>(v => v.CategoryId == 77)).Select(v => v.No));

                View old = persistence.GetModel(second);
                var changed = new View { Id = old.Id, No = old.No, Name = "Renamed", CategoryId = old.CategoryId, EditUrl = old.EditUrl, ViewUrl = old.ViewUrl };
                // This overload takes the changed model, the previous model and the id, and
                // returns the affected row count.
                Assert.Equal(1, persistence.Update(changed, old, second));
                Assert.Equal("Renamed", persistence.GetModel(Of<View>(v => v.Name == "Renamed" && v.CategoryId == 77)).Name);
                Assert.Equal(1, persistence.Update(new Dictionary<string, object> { { "ViewUrl", "/v" } }, Of<View>(v => v.No == "V2")));
                Assert.Equal("/v", persistence.GetModel(second).ViewUrl);

                using (IDbTransaction transaction = CommonBLL.BeginTransaction())
                {
                    Assert.Equal(1, persistence.Delete(transaction, first));
                    // Rolling back undoes the delete, so V1 is not found with IsValid=0 below.
                    transaction.Rollback();
                }
                // Delete by specification marks the row with IsValid=0 rather than removing it, as
                // the check on V2 below shows.
                Assert.Equal(1, persistence.Delete(Of<View>(v => v.No == "V2")));
                Assert.False(CommonBLL.Exists("Order_Views", "IsValid=0 AND No='V1'"));
                Assert.True(CommonBLL.Exists("Order_Views", "IsValid=0 AND No='V2'"));
                // An unknown id yields null rather than throwing.
                Assert.Null(persistence.GetModel(-1));
            }
        }

        [Fact]
        public void AddFillsCreateDateOnce()
        {
            using (new WebContext())
            {
                // A caller-supplied CreateDate is kept as given; the dictionary ignores key case.
                var model = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase) { { "No", "V9" }, { "CategoryId", "78" }, { "CreateDate", new DateTime(2020, 5, 6) } };
                int id = OrderPersistence.View.Add(model);
                Assert.Equal(new DateTime(2020, 5, 6), CommonBLL.GetModel("Order_Views", "CreateDate", id)["CreateDate"]);
                int now = OrderPersistence.View.Add(new View { No = "V10", CategoryId = 78 });
                // Without a CreateDate, the row gets the current time, checked here with a
                // five-minute margin.
                Assert.True(DateTime.Now - (DateTime)CommonBLL.GetModel("Order_Views", "CreateDate", now)["CreateDate"] < TimeSpan.FromMinutes(5));
            }
        }

        [Fact]
        public void NoncashAndMortgageRowsReadBack()
        {
            using (new WebContext())
            {
                OrderPersistence.Noncash.Add(new Noncash { OrderId = 900, Name = "Voucher", NoncashTypeId = 4, Amount = 12.5m, TicketNo = "T9" });
                OrderPersistence.Mortgage.Add(new Mortgage { OrderId = 901, Name = "Deposit", MortgageTypeId = 5, Amount = 1000, TicketNo = "M1" });
                Noncash noncash = OrderPersistence.Noncash.GetModel(Of<Noncash>(n => n.OrderId == 900));
                // The decimal 12.5 and the ticket number round-trip unchanged along with the type
                // id.
                Assert.Equal(new object[] { 4, 12.5m, "T9" }, new object[] { noncash.NoncashTypeId, noncash.Amount, noncash.TicketNo });
                Assert.Equal(5, OrderPersistence.Mortgage.GetModel(Of<Mortgage>(m => m.OrderId == 901)).MortgageTypeId);
            }
        }

        [Fact]
        public void FinanceJob()
        {
            using (new WebContext())
            {
                string message;
                int id = CreateOrder(Category.Tour, out message);
                // Only the order and amount vary; the two other Pay arguments stay 1 and 1 in this
                // helper.
                Func<int, decimal, string> payAll = (order, amount) => InTransaction(t => Finance.Pay(t, order, 1, 1, amount));
                Func<int> financeStatus = () => OrderPersistence.Order.GetModel(id).FinanceStatusId;

                // Payments accumulate against the 370 base: 100 gives PartPay, 100 + 270 = 370
                // gives AllPay, and one more makes 371 and OverPay.
                Assert.Null(payAll(id, 100));
                Assert.Equal((int)FinaceStatus.PartPay, financeStatus());
                Assert.Null(payAll(id, 270));
                Assert.Equal((int)FinaceStatus.AllPay, financeStatus());
                Assert.Null(payAll(id, 1));
                Assert.Equal((int)FinaceStatus.OverPay, financeStatus());
                // The same Pay with 2 as its fourth argument lands in PayDeposit instead of
                // PayAmount, as the expected values show.
                Assert.Null(InTransaction(t => Finance.Pay(t, id, 1, 2, 50)));
                Assert.Null(InTransaction(t => Finance.Return(t, id, 1, 1, 20)));
                CustomerCost cost = OrderPersistence.CustomerCost.GetModel(Of<CustomerCost>(c => c.OrderId == id));
                // TotalAmount starts at 70, rises by the 371 paid and the 50 deposit, and falls by
                // the 20 returned: 471 in all.
                Assert.Equal(new[] { 371m, 50m, 50m, 20m, 70m + 371m + 50m - 20m },
                    new[] { cost.PayAmount, cost.PayDeposit, cost.ReturnAmount, cost.HaveReturn, cost.TotalAmount });
                // There is one balance row per successful Pay or Return on the parent, so four
                // payments and one return make five.
                Assert.Equal(5, CommonBLL.GetList("Order_Balances", "Id", null, "ParentOrderId=0 AND OrderId=" + id).Count);

                // The child for supplier 10 carries the 250 supplier cost traced in CreateOrder.
                int child = OrderPersistence.Order.GetModel(Of<OrderModel>(o => o.ParentId == id && o.SupplierId == 10)).Id;
                // With 2 as the third argument, Pay settles the supplier side: 100 of 250 gives
                // PartBalance, and 100 + 150 = 250 gives Balanced.
                Assert.Null(InTransaction(t => Finance.Pay(t, child, 2, 1, 100)));
                Assert.Equal((int)BalanceStatus.PartBalance, OrderPersistence.Order.GetModel(child).BalanceStatusId);
                Assert.Null(InTransaction(t => Finance.Pay(t, child, 2, 1, 150)));
                Assert.Equal((int)BalanceStatus.Balanced, OrderPersistence.Order.GetModel(child).BalanceStatusId);
                Assert.Null(InTransaction(t => Finance.Return(t, child, 2, 1, 20)));
                // Two payments and one return on the child give three balance rows.
                Assert.Equal(3, CommonBLL.GetList("Order_Balances", "Id", null, "OrderId=" + child).Count);

                // Pay and Bill alike report an unknown order id as a message.
                Assert.Equal("不存在编号为 -9 的订单！", InTransaction(t => Finance.Pay(t, -9, 1, 1, 10)));
                Assert.Equal("不存在编号为 -9 的订单！", InTransaction(t => Finance.Bill(t, -9, 1, 10)));
            }
        }

        [Fact]
        public void ChargesAndBills()
        {
            using (new WebContext())
            {
                string message;
                // These are two identical orders, each with a 370 base; the first pays the second.
                int from = CreateOrder(Category.Tour, out message), to = CreateOrder(Category.Tour, out message);
                // Charging 370 from one order to the other covers the target's full base, so its
                // finance status becomes AllPay.
                Assert.Null(InTransaction(t => Finance.ChargeOrder(t, from, to, 1, 1, 370)));
                Assert.Equal((int)FinaceStatus.AllPay, OrderPersistence.Order.GetModel(to).FinanceStatusId);
                CustomerCost fromCost = OrderPersistence.CustomerCost.GetModel(Of<CustomerCost>(c => c.OrderId == from));
                // The source records the 370 as returned, and its TotalAmount falls from 70 to 70
                // − 370 = −300.
                Assert.Equal(new[] { 370m, 70m - 370m }, new[] { fromCost.HaveReturn, fromCost.TotalAmount });
                Assert.Equal(370m, OrderPersistence.CustomerCost.GetModel(Of<CustomerCost>(c => c.OrderId == to)).ChargeReturn);

                // The supplier-20 child of the target carries a supplier cost of 80.
                int child = OrderPersistence.Order.GetModel(Of<OrderModel>(o => o.ParentId == to && o.SupplierId == 20)).Id;
                Assert.Null(InTransaction(t => Finance.ChargeOrder(t, from, child, 2, 1, 30)));
                Assert.Null(InTransaction(t => Finance.ChargePay(t, child, 1, 1, "P1", 10)));
                Assert.Null(InTransaction(t => Finance.ChargePay(t, child, 2, 1, "P2", 5)));
                Assert.Null(InTransaction(t => Finance.Bill(t, child, 2, 8)));
                SupplierCost supplier = OrderPersistence.SupplierCost.GetModel(Of<SupplierCost>(s => s.OrderId == child));
                // The charge of 30 and the two charge payments of 10 and 5 land in ChargeOccupy or
                // ChargeImprest by their second argument. Together they make PayAmount 45, leaving
                // 80 − 45 = 35, and the bill of 8 leaves LeftBill 80 − 8 = 72.
                Assert.Equal(new[] { 30m, 10m, 5m, 45m, 80m - 45m, 8m, 72m },
                    new[] { supplier.ChargeDueAmount, supplier.ChargeOccupy, supplier.ChargeImprest, supplier.PayAmount, supplier.LeftAmount, supplier.PayBill, supplier.LeftBill });

                // This customer cost row for the child, linked to the parent by ParentOrderId with
                // LeftBill 100, shows whether billing the parent reaches child rows.
                OrderPersistence.CustomerCost.Add(new CustomerCost { OrderId = child, ParentOrderId = to, LeftBill = 100 });
                Assert.Null(InTransaction(t => Finance.Bill(t, to, 1, 60)));
                Assert.Equal(100m, OrderPersistence.CustomerCost.GetModel(Of<CustomerCost>(c => c.ParentOrderId == to)).LeftBill);
                // Billing 60 on the parent leaves the child row at 100 and takes the parent's own
                // LeftBill from 300 to 240.
                Assert.Equal(240m, OrderPersistence.CustomerCost.GetModel(Of<CustomerCost>(c => c.OrderId == to)).LeftBill);
            }
        }

        /// <summary>
        /// Runs one step in a fresh transaction and returns the step's message; the using block
        /// disposes the transaction once the step returns, also when it throws.
        /// </summary>
        private static string InTransaction(Func<IDbTransaction, string> step)
        {
            using (IDbTransaction transaction = CommonBLL.BeginTransaction())
            {
                return step(transaction);
            }
        }

        [Fact]
        public void CommonLookupJob()
        {
            // Name lookups return null for an id outside the table, such as 99, and for a null
            // card type.
            Assert.Equal("全部付款", OrderCommon.GetStatusName(9));
            Assert.Null(OrderCommon.GetStatusName(99));
            // The contract statuses are ids 11, 12 and 13, in this order.
            Assert.Equal(new[] { 11, 12, 13 }, OrderCommon.GetStatus(OrderStatus.Contract).Keys);
            Assert.Equal("护照", OrderCommon.GetCardTypeName(2));
            Assert.Null(OrderCommon.GetCardTypeName(null));
            // Exactly two customer types are expected, and id 4 names the second.
            Assert.Equal(new[] { "成人", "儿童" }, OrderCommon.GetCustomerTypes().Values);
            Assert.Equal("儿童", OrderCommon.GetCustomerTypeName(4));
            Assert.Equal("身份证", OrderCommon.GetOrderTypeName(1));
        }

        [Fact]
        public void ViewLevelJob()
        {
            // The ticket name makes the request user 7 with group 2 and class 3, in the form
            // WebContext reads.
            using (new WebContext("7|Tester|2|3"))
            {
                int view = OrderPersistence.View.Add(new View { No = "VL", Name = "Orders", CategoryId = 1142, ViewUrl = "/o" });
                // The view gets level 3 for role 2 and level 5 for role 4.
                CommonBLL.Add("Order_ViewLevels", new List<Dictionary<string, object>>
                {
                    new Dictionary<string, object> { { "ViewId", view.ToString() }, { "RoleId", "2" }, { "LevelValue", "3" } },
                    new Dictionary<string, object> { { "ViewId", view.ToString() }, { "RoleId", "4" }, { "LevelValue", "5" } },
                });
                CommonBLL.Add("Sys_IBUserRoles", new Dictionary<string, object> { { "UserId", "7" }, { "RoleId", "2" } });
                int revoked = CommonBLL.Add("Sys_IBUserRoles", new Dictionary<string, object> { { "UserId", "7" }, { "RoleId", "4" } });
                // User 7 holds both roles, but the role-4 membership is switched off, so at first
                // only role 2 counts.
                CommonBLL.SetValid("Sys_IBUserRoles", revoked.ToString(), false);

                // The test expects a single row from this list, the role-2 one, with its View
                // loaded.
                ViewLevel level = OrderPersistence.ViewLevel.GetList(Specification<ViewLevel>.Eval(v => v.LevelValue > 0)).Single();
                Assert.Equal(3, level.LevelValue);
                Assert.Equal("/o", level.View.ViewUrl);
                Assert.Equal(3, ViewLevel.GetUserViewLevel(view, 7));
                // User 8 has no role rows and gets 0.
                Assert.Equal(0, ViewLevel.GetUserViewLevel(view, 8));
                CommonBLL.SetValid("Sys_IBUserRoles", revoked.ToString(), true);
                // With role 4 valid again, the result becomes 5, the role-4 level, instead of 3.
                Assert.Equal(5, ViewLevel.GetUserViewLevel(view, 7));
            }
        }

        [Fact]
        public void TaskFactoryJob()
        {
            // Tour gets TourDeal, while Free and Dynamic share a handler whose type is named
            // DynamicDeal.
            Assert.IsType<TourDeal>(Workflow.TaskFactory(Category.Tour));
            Assert.Equal("DynamicDeal", Workflow.TaskFactory(Category.Free).GetType().Name);
            Assert.Equal("DynamicDeal", Workflow.TaskFactory(Category.Dynamic).GetType().Name);
        }
    }
}
