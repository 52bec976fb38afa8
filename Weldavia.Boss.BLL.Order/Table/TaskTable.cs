/*
 * Maps between Task objects and the Order_Tasks table in the same way OrderTable does for orders.
 * It supplies a fixed table name and column list, converts a reader row to a Task, and converts a
 * Task to a column dictionary.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Weldavia.Boss.BLL.Order;

namespace Weldavia.Boss.BLL.Order.Table {
    class TaskTable : IModelTable<Task> {
        #region IModelTable<Task> Members

        private const string _TableName = "Order_Tasks";
        private const string _Columns ="Id,OrderId,ParentOrderId,ActivityId,CategoryId,TaskStatusId,IsFinished,DealUserId,DealUserName,DealDate";//所有字段
        /// <summary>
        /// WhereSub and SortColumns are null here, where OrderTable uses empty strings.
        /// </summary>
        private const string _WhereSub = null;//自动加的条件
        private const string _SortColumns = null;//可排序字段

        public string TableName {
            get { return _TableName; }
        }

        public string Columns {
            get { return _Columns; }
        }

        public string WhereSub {
            get { return _WhereSub; }
        }

        public string SortColumns {
            get { return _SortColumns; }
        }

        public Task ToModel( IDataReader reader ) {
            // DealUserId and DealDate are the only columns checked for DBNull. Every other column
            // must hold a value, or its Convert call throws; DealUserName comes back as an empty
            // string when NULL.
            return new Task() {
                Id = Convert.ToInt32( reader["Id"] ),
                OrderId=Convert.ToInt32(reader["OrderId"]),
                ParentOrderId = Convert.ToInt32(reader["ParentOrderId"]),
                ActivityId = Convert.ToInt32( reader["ActivityId"] ),
                CategoryId  = Convert.ToInt32( reader["CategoryId"]),
                TaskStatusId =Convert.ToInt32( reader["TaskStatusId"]),
                IsFinished = Convert.ToBoolean( reader["IsFinished"] ),
                DealUserId = (reader["DealUserId"]!=DBNull.Value?new Nullable<int>(Convert.ToInt32(reader["DealUserId"])):null),
                DealUserName = reader["DealUserName"].ToString(),
                DealDate = (reader["DealDate"]!=DBNull.Value?new Nullable<DateTime>( Convert.ToDateTime(reader["DealDate"])):null)
            };
        }

        public Dictionary<string, object> ToDictionary( Task model ) {
            // Id is left out, and keys compare case-insensitively. IsFinished is written as "True"
            // or "False", and an empty DealUserId or DealDate is written as an empty string.
            return new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase){
                {"OrderId",model.OrderId.ToString()},
                {"ParentOrderId",model.ParentOrderId.ToString()},
                {"ActivityId",model.ActivityId.ToString()},
                {"CategoryId",model.CategoryId.ToString()},
                {"TaskStatusId",model.TaskStatusId.ToString()},
                {"IsFinished",model.IsFinished.ToString()},
                {"DealUserId",model.DealUserId.ToString()},
                {"DealUserName",model.DealUserName},
                {"DealDate",model.DealDate.ToString()}
            };
        }

        #endregion
    }
}
