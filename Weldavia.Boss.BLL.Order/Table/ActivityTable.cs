/*
 * Maps rows of Order_Activities to Activity models and back, giving the table name, the column
 * list and the null filter and sort that IModelTable asks for. ToModel reads the reader's current
 * row by column name, and ToDictionary turns a model into string values keyed by column for
 * writing.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace Weldavia.Boss.BLL.Order.Table {
    internal class ActivityTable : IModelTable<Activity> {

        #region 接口成员
        private const string _TableName = @"Order_Activities";
        private const string _Columns = @"Id,No,Name,Description,CategoryId,SortOrder,ViewId,CanActive,Summary";
        private const string _WhereSub = null;
        private const string _SortColumns = null;
         
        public string TableName { get { return _TableName; } }
        public string Columns { get { return _Columns; } }
        public string WhereSub { get { return _WhereSub; } }
        public string SortColumns { get { return _SortColumns; } }

        /// <summary>
        /// A DBNull in any integer or boolean column makes Convert throw InvalidCastException,
        /// while a DBNull text column becomes an empty string through ToString.
        /// </summary>
        public Activity ToModel(IDataReader reader) {
            Activity model = new Activity {
                Id = Convert.ToInt32(reader["Id"]),
                No = reader["No"].ToString(),
                Name = reader["Name"].ToString(),
                Description = reader["Description"].ToString(),
                CategoryId = Convert.ToInt32(reader["CategoryId"]),
                SortOrder = Convert.ToInt32(reader["SortOrder"]),
                ViewId = Convert.ToInt32(reader["ViewId"]),
                CanActive = Convert.ToBoolean(reader["CanActive"]),
                Summary = reader["Summary"].ToString(),
            };
            return model;
        }

        /// <summary>
        /// Id is left out as the key column; keys match case-insensitively, numbers use the current
        /// culture, and CanActive is written as "True" or "False".
        /// </summary>
        public Dictionary<string, object> ToDictionary(Activity model) {
            return new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase)
            {
                {"No",model.No},
                {"Name",model.Name},
                {"Description",model.Description},
                {"CategoryId",model.CategoryId.ToString()},
                {"SortOrder",model.SortOrder.ToString()},
                {"ViewId",model.ViewId.ToString()},
                {"CanActive",model.CanActive.ToString()},
                {"Summary",model.Summary},
            };
        }

        #endregion
    }
}
