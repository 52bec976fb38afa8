/*
 * Lists, for each order, the activities of the order's category as OrderActivity models for
 * IModelTable. TableName names two tables and WhereSub holds the join condition, so every order is
 * paired with every activity sharing its CategoryId, ordered by the activity's SortOrder. Order
 * columns are aliased to OrderId and ParentOrderId so ToModel can read them by those names.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace Weldavia.Boss.BLL.Order.Table {
    /// <summary>
    /// 订单业务映射表
    /// </summary>
    internal class OrderActivityTable : IModelTable<OrderActivity> {
        /// <summary>
        /// 连接使用表
        /// </summary>
        private const string _TableName = @"Order_Activities a,Order_Orders b";
        /// <summary>
        /// 查询字段
        /// </summary>
        private const string _Columns = @"a.Id,a.No,a.Name,a.Description,a.CategoryId,a.SortOrder,a.ViewId,a.Summary,b.Id OrderId,b.ParentId ParentOrderId";
        /// <summary>
        /// WHERE子句
        /// </summary>
        private const string _WhereSub = @"a.CategoryId=b.CategoryId";
        /// <summary>
        /// 排序字段
        /// </summary>
        private const string _SortColumns = @"a.SortOrder";

        public string TableName { get { return _TableName; } }
        public string Columns { get { return _Columns; } }
        public string WhereSub { get { return _WhereSub; } }
        public string SortColumns { get { return _SortColumns; } }

        /// <summary>
        /// IDataReader转Model
        /// </summary>
        /// <param name="reader">IDataReader</param>
        /// <returns>Model</returns>
        public OrderActivity ToModel(IDataReader reader) {
            // a.Id is the activity's id; it is stored both as OrderActivity.Id and Activity.Id, so
            // the model's Id identifies the activity, not the order.
            int id = Convert.ToInt32(reader["Id"]);
            OrderActivity model = new OrderActivity {
                Id = id,
                OrderId = Convert.ToInt32(reader["OrderId"]),
                ParentOrderId = Convert.ToInt32(reader["ParentOrderId"]),
                Activity = new Activity {
                    Id = id,
                    No = reader["No"].ToString(),
                    Name = reader["Name"].ToString(),
                    Description = reader["Description"].ToString(),
                    CategoryId = Convert.ToInt32(reader["CategoryId"]),
                    ViewId = Convert.ToInt32(reader["ViewId"]),
                    Summary = reader["Summary"].ToString(),
                }
            };
            return model;
        }

        /// <summary>
        /// Model转Dictionary（不含主键）
        /// </summary>
        /// <param name="model">Model</param>
        /// <returns>Dictionary</returns>
        public Dictionary<string, object> ToDictionary(OrderActivity model) {
            // Flattens the nested Activity into the keys its columns use; Activity must be set or
            // this throws NullReferenceException, and Id is omitted.
            return new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase)
            {
                {"OrderId",model.OrderId.ToString()},
                {"ParentOrderId",model.ParentOrderId.ToString()},
                {"No",model.Activity.No},
                {"Name",model.Activity.Name},
                {"Description",model.Activity.Description},
                {"CategoryId",model.Activity.CategoryId.ToString()},
                {"ViewId",model.Activity.ViewId.ToString()},
                {"Summary",model.Activity.Summary},
            };
        }
    }

}
