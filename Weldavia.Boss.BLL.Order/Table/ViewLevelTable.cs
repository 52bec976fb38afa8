/*
 * Loads the views the current user can reach together with the level granted, joining view levels,
 * views and the user's role assignments through IModelTable. WhereSub links each level to its view
 * and keeps only levels of roles the user holds with IsValid=1, inserting the user id when read.
 * Results are ordered by the view's SortOrder, and ToModel nests the view fields inside each
 * ViewLevel.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace Weldavia.Boss.BLL.Order.Table {
    internal class ViewLevelTable : IModelTable<ViewLevel> {

        #region 接口成员
        /// <summary>
        /// 连接使用表
        /// </summary>
        private const string _TableName = @"Order_ViewLevels a,Order_Views b,Sys_IBUserRoles c";
        /// <summary>
        /// 查询字段
        /// </summary>
        private const string _Columns = @"a.Id,a.LevelValue,b.Id ViewId,b.No,b.Name,b.Description,b.CategoryId,b.SortOrder,b.EditUrl,b.ViewUrl";
        /// <summary>
        /// WHERE子句
        /// </summary>
        private const string _WhereSub = @"b.Id=a.ViewId AND c.RoleId=a.RoleId AND c.IsValid=1 AND c.UserId=#UserId#";
        /// <summary>
        /// 排序字段
        /// </summary>
        private const string _SortColumns = @"b.SortOrder";

        public string TableName { get { return _TableName; } }
        public string Columns { get { return _Columns; } }
        /// <summary>
        /// Recomputed on each read from Library.Bll.Current.GetUserInfo. If "userid" is missing or
        /// not an integer, TryParse leaves userId at 0 and the filter becomes c.UserId=0; since the
        /// inserted text comes from an int, only digits replace #UserId#.
        /// </summary>
        public string WhereSub {
            get {
                int userId;
                int.TryParse(Library.Bll.Current.GetUserInfo(@"userid"), out userId);
                return _WhereSub.Replace(@"#UserId#", userId.ToString());
            }
        }
        public string SortColumns { get { return _SortColumns; } }

        /// <summary>
        /// IDataReader转Model
        /// </summary>
        /// <param name="reader">IDataReader</param>
        /// <returns>Model</returns>
        public ViewLevel ToModel(IDataReader reader) {
            // b.Id is aliased ViewId so it does not clash with a.Id; a view can appear in several
            // rows when the user holds more than one role with a level on it.
            ViewLevel model = new ViewLevel {
                Id = Convert.ToInt32(reader["Id"]),
                LevelValue = Convert.ToInt32(reader["LevelValue"]),
                View = new View {
                    Id = Convert.ToInt32(reader["ViewId"]),
                    No = reader["No"].ToString(),
                    Name = reader["Name"].ToString(),
                    Description = reader["Description"].ToString(),
                    CategoryId = Convert.ToInt32(reader["CategoryId"]),
                    EditUrl = reader["EditUrl"].ToString(),
                    ViewUrl = reader["ViewUrl"].ToString(),
                },
            };
            return model;
        }

        /// <summary>
        /// Model转Dictionary（不含主键）
        /// </summary>
        /// <param name="model">Model</param>
        /// <returns>Dictionary</returns>
        public Dictionary<string, object> ToDictionary(ViewLevel model) {
            // Id is omitted and View must be set, or this throws NullReferenceException; the
            // nested view's fields are flattened into the column keys, with ViewId taken from
            // View.Id.
            return new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase)
            {
                {"LevelValue",model.LevelValue.ToString()},
                {"ViewId",model.View.Id.ToString()},
                {"No",model.View.No},
                {"Name",model.View.Name},
                {"Description",model.View.Description},
                {"CategoryId",model.View.CategoryId.ToString()},
                {"EditUrl",model.View.EditUrl},
                {"ViewUrl",model.View.ViewUrl},
            };
        }
        #endregion
    }

}
