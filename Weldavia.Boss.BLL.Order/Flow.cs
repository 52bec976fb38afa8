/*
 * Handles order workflow writes and cached lookups. Flow's methods change order rows, add remark
 * rows and create pending task rows. Each returns a null or empty string on success and a message
 * on failure, so a caller holding a transaction decides whether to commit. Finish resolves a task
 * to its order ids and passes them to AddTasks, which inserts one task per activity inside the
 * caller's transaction. Common's static constructor loads order statuses, card types and customer
 * types once into static dictionaries, and every later call reads from them.
 */
using System;
using System.Collections.Generic;
using System.Data;

using Library.Bll;
using Library.Common;

namespace Weldavia.Boss.BLL.Order
{
    /// <summary>
    /// 订单流转
    /// </summary>
    public static class Flow
    {
        #region 结束任务

        /// <summary>
        /// 结束任务
        /// </summary>
        /// <param name="transaction"></param>
        /// <param name="taskId"></param>
        /// <param name="activityIds"></param>
        /// <returns></returns>
        public static string Finish(IDbTransaction transaction, int taskId, params int[] activityIds)
        {
            // The task is read without the transaction, and only its OrderId and ParentOrderId are
            // used, to seed the new tasks.
            Task task = OrderPersistence.Task.GetModel(taskId);

            // An unknown task id returns a message and inserts nothing; for example, taskId 42
            // returns a message naming 42.
            if (task == null)
            {
                return string.Format("不存在编号为 {0} 的订单任务！", taskId.ToString());
            }

            // The AddTasks result passes through unchanged: null when every activity was inserted
            // or activityIds is empty, otherwise the first insert error's message.
            return AddTasks(transaction, task.OrderId, task.ParentOrderId, activityIds);
        }

        #endregion

        #region 取消订单

        /// <summary>
        /// 取消订单
        /// </summary>
        /// <param name="orderId"></param>
        /// <returns></returns>
        public static string Cancel(int orderId)
        {
            Dictionary<string, object> model = new Dictionary<string, object>();

            // Values are stored as strings, and the Id entry is also named in the key array passed
            // to Update, which is how the row to change is picked.
            model.Add("Id", orderId.ToString());
            // This update runs outside any transaction and always reports success.
            model.Add("ActivityStatusId", ((int)ActivityStatus.Cancel).ToString());

            CommonBLL.Update("Order_Orders", model, new[] { "Id" });

            return string.Empty;
        }

        #endregion

        #region 添加备注记录

        /// <summary>
        /// 添加备注记录
        /// </summary>
        /// <param name="orderId"></param>
        /// <param name="remark"></param>
        /// <returns></returns>
        public static string AddRemark(int orderId, int parentOrderId, string remark)
        {
            // The transaction is opened and owned here. It is committed only when the inner
            // overload returns null or empty, and the using block disposes it either way.
            using (IDbTransaction transaction = CommonBLL.BeginTransaction(Database.BOSSDATABASE))
            {
                string msg = AddRemark(transaction, orderId, parentOrderId, remark);

                if (string.IsNullOrEmpty(msg))
                {
                    transaction.Commit();
                }
                else
                {
                    transaction.Rollback();
                }

                return msg;
            }
        }

        /// <summary>
        /// 添加备注记录
        /// </summary>
        /// <param name="transaction"></param>
        /// <param name="orderId"></param>
        /// <param name="remark"></param>
        /// <returns></returns>
        public static string AddRemark(IDbTransaction transaction, int orderId, int parentOrderId, string remark)
        {
            // A negative parentOrderId is replaced by the order's ParentId, read inside the same
            // transaction; zero or positive values are used as given. For example, orderId 5 with
            // -1 reads ParentId of order 5, and if that is 3 the remark row gets ParentOrderId
            // "3". Convert.ToInt32 maps a null scalar to 0 but throws on DBNull.
            if (parentOrderId < 0)
            {
                ParameterInfo orderParam = new ParameterInfo("Id", DbType.Int32, orderId.ToString());

                parentOrderId = Convert.ToInt32(CommonBLL.ExecuteSQL4Scalar(transaction, "SELECT ParentId FROM Order_Orders WHERE Id=@Id", orderParam));
            }

            Dictionary<string, object> model = new Dictionary<string, object>();

            model.Add("OrderId", orderId.ToString());
            model.Add("ParentOrderId", parentOrderId.ToString());
            model.Add("Remark", remark);

            // The insert joins the caller's transaction, and an exception from it propagates
            // instead of becoming a returned message.
            CommonBLL.Add(transaction, "Order_Remarks", model);

            return string.Empty;
        }

        #endregion

        #region 设置合同号

        /// <summary>
        /// 设置合同号
        /// </summary>
        /// <param name="transaction"></param>
        /// <param name="orderId"></param>
        /// <param name="contractNo"></param>
        /// <returns></returns>
        public static string SetContractNo(IDbTransaction transaction, int orderId, string contractNo)
        {
            Dictionary<string, object> model = new Dictionary<string, object>();

            model.Add("Id", orderId.ToString());
            model.Add("ContractNo", contractNo);
            // The contract number and the signed status (13) are written in one update, so this
            // method never sets one without the other.
            model.Add("ContractStatusId", ((int)ContractStatus.Signed).ToString());

            CommonBLL.Update(transaction, "Order_Orders", model, new[] { "Id" });

            return string.Empty;
        }

        #endregion

        #region 设置订单使用标记

        /// <summary>
        /// 设置订单使用标记
        /// </summary>
        /// <param name="transaction"></param>
        /// <param name="orderId"></param>
        /// <param name="isUsed"></param>
        /// <returns></returns>
        public static string SetUsed(IDbTransaction transaction, int orderId, bool isUsed)
        {
            Dictionary<string, object> model = new Dictionary<string, object>();

            model.Add("Id", orderId.ToString());
            // The flag is stored as the string "1" or "0".
            model.Add("IsUsed", isUsed ? "1" : "0");

            CommonBLL.Update(transaction, "Order_Orders", model, new[] { "Id" });

            return string.Empty;
        }

        #endregion

        #region 添加任务

        /// <summary>
        /// 批量添加任务
        /// </summary>
        /// <param name="transaction"></param>
        /// <param name="orderId"></param>
        /// <param name="activityIds"></param>
        internal static string AddTasks(IDbTransaction transaction, int orderId, int parentOrderId, int[] activityIds)
        {
            string msg = null;

            // The order is loaded once, within the transaction, only for its CategoryId. This read
            // is outside the try, so its exceptions reach the caller instead of becoming the
            // returned message.
            Order order = OrderPersistence.Order.GetModel(transaction, orderId);

            foreach (int activityId in activityIds)
            {
                // Each new task starts unfinished, with status 0 and no handler, handler name or
                // deal date.
                Task task = new Task();

                task.OrderId = orderId;
                task.ParentOrderId = parentOrderId;
                task.CategoryId = order.CategoryId;
                task.ActivityId = activityId;
                task.IsFinished = false;
                task.TaskStatusId = 0;
                task.DealUserId = null;
                task.DealUserName = null;
                task.DealDate = null;

                try
                {
                    // Add returns the new id, which is written back onto the local task; the task
                    // object is not kept after the iteration.
                    int taskId = OrderPersistence.Task.Add(transaction, task);

                    task.Id = taskId;
                }
                catch (Exception error)
                {
                    msg = error.Message;
                }

                // The first failure stops the loop, and rows already inserted stay in the caller's
                // transaction. For example, activityIds {3, 7, 9} with an error on 7 leaves the
                // task for 3 inserted, never tries 9, and returns the error text.
                if (!string.IsNullOrEmpty(msg))
                {
                    break;
                }
            }

            return msg;
        }

        /// <summary>
        /// 指派待办任务
        /// </summary>
        /// <param name="transaction"></param>
        /// <param name="task"></param>
        private static string Assign(IDbTransaction transaction, Task task)
        {
            // Only valid activity-level rows for the task's activity are looked up.
            List<ConditionInfo> conditions = new List<ConditionInfo>();

            conditions.Add(new ConditionInfo("ActivityId", CompareType.Equal, task.ActivityId.ToString()));
            conditions.Add(new ConditionInfo("IsValid", CompareType.Equal, "1"));

            string roleIds = string.Empty;
            string assignSign = string.Empty;

            // This read goes to the database directly rather than through the passed transaction.
            // Only the first matching row is read, and any further rows are ignored.
            using (IDataReader reader = CommonBLL.GetReader(Database.BOSSDATABASE, "Order_ActivityLevels", "RoleId,AssignSign", null, conditions))
            {
                if (reader.Read())
                {
                    roleIds = reader["RoleId"].ToString();
                    assignSign = reader["AssignSign"].ToString();

                    reader.Close();
                }
            }

            //无特殊计划规则，按常规角色指派
            if (string.IsNullOrEmpty(assignSign))
            {
                // With neither a sign nor roles there is nobody to assign to, so an empty string
                // reports success.
                if (string.IsNullOrEmpty(roleIds))
                {
                    return string.Empty;
                }

                return AssignByRole(transaction, task, roleIds);
            }
            //按各自的规则指派
            else
            {
                // A non-empty sign selects a category-specific IDeal from the task's CategoryId
                // cast to Category, and that handler decides how the sign is applied within the
                // transaction.
                IDeal dealHandle = Workflow.TaskFactory((Category)task.CategoryId);

                return dealHandle.Assign(transaction, task, assignSign);
            }
        }

        /// <summary>
        /// 指派待办任务
        /// </summary>
        /// <param name="transaction"></param>
        /// <param name="task"></param>
        /// <param name="roleIds"></param>
        private static string AssignByRole(IDbTransaction transaction, Task task, string roleIds)
        {
            return string.Empty;
        }

        #endregion
    }

    /// <summary>
    /// 流转过程中用到的一些通用方法
    /// </summary>
    public static class Common
    {
        /// <summary>
        /// Class ids that pick the card-type and customer-type rows out of Sys_IBDDs.
        /// </summary>
        private const int _CardType_ClassId = 8042;
        private const int _CustomerType_ClassId = 8007;

        /// <summary>
        /// Maps a status id to its group and name; the group is the GroupId column cast to
        /// OrderStatus.
        /// </summary>
        private static Dictionary<int, KeyValuePair<OrderStatus, string>> _Status;

        private static Dictionary<int, string> _CardTypes;

        private static Dictionary<int, string> _CustomerTypes;

        static Common()
        {
            // Runs once, before the first use of Common. If any load throws, for example on a
            // repeated Id, the type fails to initialize and every later use of Common throws
            // TypeInitializationException. The caches are not reloaded, so later database changes
            // are not seen here.
            InitStatus();
            InitCardTypes();
            InitCustomerTypes();
        }

        /// <summary>
        /// 获取订单状态字典
        /// </summary>
        /// <returns></returns>
        private static void InitStatus()
        {
            _Status = new Dictionary<int, KeyValuePair<OrderStatus, string>>();

            // Only rows with IsValid=1 are loaded, and Dictionary.Add throws on a repeated Id.
            using (IDataReader reader = CommonBLL.GetReader(Database.BOSSDATABASE, "Order_Status", "Id,Name,GroupId", null, "IsValid=1"))
            {
                while (reader.Read())
                {
                    _Status.Add(Convert.ToInt32(reader["Id"]), new KeyValuePair<OrderStatus, string>((OrderStatus)Convert.ToInt32(reader["GroupId"]), reader["Name"].ToString()));
                }
                reader.Close();
            }
        }

        /// <summary>
        /// 获取订单状态名称
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public static string GetStatusName(int id)
        {
            // Returns null for any id not in the cache, which includes statuses filtered out as
            // invalid.
            if (_Status.ContainsKey(id))
            {
                return _Status[id].Value;
            }

            return null;
        }

        /// <summary>
        /// 按状态值类型获取订单状态集合
        /// </summary>
        /// <param name="orderStatus"></param>
        /// <returns></returns>
        public static Dictionary<int, string> GetStatus(OrderStatus orderStatus)
        {
            Dictionary<int, string> statusList = new Dictionary<int, string>();

            // Scans every cached status and keeps those whose group matches. A new dictionary is
            // returned on each call, and it is empty when none match. For example,
            // OrderStatus.Contract (3) returns the statuses whose GroupId is 3.
            foreach (int key in _Status.Keys)
            {
                KeyValuePair<OrderStatus, string> item = _Status[key];

                if (item.Key == orderStatus)
                {
                    statusList.Add(key, _Status[key].Value);
                }
            }

            return statusList;
        }

        /// <summary>
        /// 获取证件类型字典
        /// </summary>
        /// <returns></returns>
        private static void InitCardTypes()
        {
            _CardTypes = new Dictionary<int, string>();

            List<ConditionInfo> conditions = new List<ConditionInfo>();

            conditions.Add(new ConditionInfo("ClassId", CompareType.Equal, _CardType_ClassId.ToString()));
            // Unlike InitStatus's raw filter text, validity here is passed as a boolean condition
            // value.
            conditions.Add(new ConditionInfo("IsValid", CompareType.Equal, true));

            using (IDataReader reader = CommonBLL.GetReader("Sys_IBDDs", "Id,Name", null, conditions))
            {
                while (reader.Read())
                {
                    _CardTypes.Add(Convert.ToInt32(reader["Id"]), reader["Name"].ToString());
                }
                reader.Close();
            }
        }

        /// <summary>
        /// 获取所有证件类型
        /// </summary>
        /// <returns></returns>
        public static Dictionary<int, string> GetCardTypes()
        {
            // Returns the cached dictionary itself, so any change a caller makes to it alters what
            // every later lookup sees.
            return _CardTypes;
        }

        /// <summary>
        /// 获取证件类型名称
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public static string GetCardTypeName(int? id)
        {
            // Returns null both for a missing id and for an id not in the cache.
            if (!id.HasValue)
            {
                return null;
            }

            if (_CardTypes.ContainsKey(id.Value))
            {
                return _CardTypes[id.Value];
            }

            return null;
        }

        /// <summary>
        /// 获取顾客类型字典
        /// </summary>
        /// <returns></returns>
        private static void InitCustomerTypes()
        {
            // Same load as InitCardTypes, filtered by the customer-type class id; a repeated Id
            // throws here too.
            _CustomerTypes = new Dictionary<int, string>();

            List<ConditionInfo> conditions = new List<ConditionInfo>();

            conditions.Add(new ConditionInfo("ClassId", CompareType.Equal, _CustomerType_ClassId.ToString()));
            conditions.Add(new ConditionInfo("IsValid", CompareType.Equal, true));

            using (IDataReader reader = CommonBLL.GetReader("Sys_IBDDs", "Id,Name", null, conditions))
            {
                while (reader.Read())
                {
                    _CustomerTypes.Add(Convert.ToInt32(reader["Id"]), reader["Name"].ToString());
                }
                reader.Close();
            }
        }

        /// <summary>
        /// 获取所有顾客类型
        /// </summary>
        /// <returns></returns>
        public static Dictionary<int, string> GetCustomerTypes()
        {
            // Also returns the shared cache rather than a copy.
            return _CustomerTypes;
        }

        /// <summary>
        /// 获取顾客类型名称
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public static string GetCustomerTypeName(int? id)
        {
            if (!id.HasValue)
            {
                return null;
            }

            if (_CustomerTypes.ContainsKey(id.Value))
            {
                return _CustomerTypes[id.Value];
            }

            return null;
        }

        /// <summary>
        /// 获取订单类型的名称
        /// </summary>
        /// <param name="orderTypeId"></param>
        /// <returns></returns>
        public static string GetOrderTypeName(int orderTypeId)
        {
            // Not cached here; each call goes to IbddBLL.
            return IbddBLL.GetNameById(orderTypeId);
        }
    }
}
