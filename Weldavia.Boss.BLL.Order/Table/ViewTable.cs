/*
 * Describes the Order_Views table for Persistence<View>: the table name, the column list to
 * select, the sort column and the filter it reads, plus conversions from a data reader row to a
 * View and from a View to a column dictionary for inserts and updates.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace Weldavia.Boss.BLL.Order.Table
{
    #region View

    /// <summary>
    /// 视图表
    /// </summary>
    internal class ViewTable : IModelTable<View>
    {
        private const string _TableName = "Order_Views";
        /// <summary>
        /// These columns are the ones selected by Persistence's readers, so ToModel can only read
        /// names that appear in this list.
        /// </summary>
        private const string _Columns = "Id,No,Name,Description,CategoryId,SortOrder,EditUrl,ViewUrl";
        private readonly string _WhereSub = "";
        /// <summary>
        /// GetList orders rows by this column; Id lookups and GetModel by specification pass no
        /// sort.
        /// </summary>
        private const string _SortColumns = "SortOrder";

        #region IModelTable 成员

        /// <summary>
        /// 表名
        /// </summary>
        public string TableName { get { return _TableName; } }

        /// <summary>
        /// 列
        /// </summary>
        public string Columns { get { return _Columns; } }

        /// <summary>
        /// 筛选的主语
        /// </summary>
        public string WhereSub { get { return _WhereSub; } }

        /// <summary>
        /// 排序列名
        /// </summary>
        public string SortColumns { get { return _SortColumns; } }

        /// <summary>
        /// 将一项IDataReader数据转换为指定的Model
        /// </summary>
        /// <param name="reader">代表一个IDataReader数据集</param>
        /// <returns>返回View类型的Model</returns>
        public View ToModel(IDataReader reader)
        {
            // Null text columns become empty strings through ToString on DBNull, while a null Id
            // or CategoryId makes Convert.ToInt32 throw.
            var model = new View
            {
                Id = Convert.ToInt32(reader["Id"]),
                No = reader["No"].ToString(),
                Name = reader["Name"].ToString(),
                Description = reader["Description"].ToString(),
                CategoryId = Convert.ToInt32(reader["CategoryId"]),
                EditUrl = reader["EditUrl"].ToString(),
                ViewUrl = reader["ViewUrl"].ToString()
            };
            return model;
        }

        /// <summary>
        /// 将Model转换为Dictionary结构
        /// </summary>
        /// <param name="model">View类型Model</param>
        /// <returns>返回Model的Dictionary代表</returns>
        public Dictionary<string, object> ToDictionary(View model)
        {
            // Keys are matched without regard to case, and CategoryId is stored as its text form;
            // Id is not among the keys, so dictionaries built here write only these six columns.
            var dict = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase)
            {
                    { "No", model.No },
                    { "Name", model.Name },
                    { "Description", model.Description },
                    { "CategoryId", model.CategoryId.ToString() },
                    { "EditUrl", model.EditUrl },
                    { "ViewUrl", model.ViewUrl }
            };
            return dict;
        }

        #endregion
    }

    #endregion
}
