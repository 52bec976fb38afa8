/*
 * Builds SQL Server statements for named tables from column-to-value dictionaries and
 * ConditionInfo lists, and runs stored procedures and T-SQL batches described by ParameterInfo
 * arrays. Each public operation comes in two overloads. One opens its own connection from
 * ConnectionString.Get(database). The other runs on an IDbTransaction that ToSqlTransaction
 * unwraps, which is either a wrapper returned by BeginTransaction or a plain SqlTransaction.
 * Private builders produce the statement text and add the matching SqlParameter objects to one
 * list, so a statement and its list are built together and then executed together. Inserts,
 * updates, soft deletes and SetValid calls also write an audit entry through InsertLog containing
 * the generated SQL and its input values.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Text;
using Library.Common;
using Library.DBUtility;
using Library.Model;

namespace Library.Dal
{
    /// <summary>
    /// Holds no state. The only data shared within a call is the parameter list that each public
    /// method creates and passes through the builders in order, so the parameter names in the text
    /// always match entries in that list.
    /// </summary>
    public static class CommonDAL
    {

        #region 私有方法

        /// <summary>
        /// 查询条件格式化
        /// </summary>
        /// <param name="compareType"></param>
        /// <returns></returns>
        private static string GetConditionFormatter(CompareType compareType)
        {
            // Returns a composite format string where {0} receives the bracketed column and {1}
            // the parameter name. Any CompareType not listed below leaves the string empty.
            string formatter = string.Empty;
            switch (compareType)
            {
                case CompareType.Equal:
                    formatter = "{0}={1}";
                    break;
                case CompareType.NotEqual:
                    formatter = "{0}<>{1}";
                    break;
                case CompareType.GreaterThan:
                    formatter = "{0}>{1}";
                    break;
                case CompareType.GreaterThanEqual:
                    formatter = "{0}>={1}";
                    break;
                case CompareType.LessThan:
                    formatter = "{0}<{1}";
                    break;
                case CompareType.LessThanEqual:
                    formatter = "{0}<={1}";
                    break;
                // The LIKE forms add the wildcard with SQL string concatenation, so the bound
                // value is passed unchanged. For example, the value "ab" with StartsWith evaluates
                // as [Title] LIKE 'ab%', and Contains evaluates as LIKE '%ab%'.
                case CompareType.StartsWith:
                    formatter = "{0} LIKE {1}+'%'";
                    break;
                case CompareType.EndsWith:
                    formatter = "{0} LIKE '%'+{1}";
                    break;
                case CompareType.Contains:
                    formatter = "{0} LIKE '%'+{1}+'%'";
                    break;
            }

            return formatter;
        }

        /// <summary>
        /// Wraps the column part in brackets. "Title" becomes "[Title]" and "b.Title" becomes
        /// "b.[Title]", so a table alias before the dot stays outside the brackets.
        /// </summary>
        private static string FormatFieldName(string fieldName)
        {
            if (fieldName.Contains('.'))
            {
                fieldName = fieldName.Replace(".", ".[");
                fieldName += "]";
            }
            else
            {
                fieldName = string.Format("[{0}]", fieldName);
            }
            return fieldName;
        }

        private static string BuildSelectSQL(string tableName, string selectColumns, string orderBy, string groupBy,
                                             List<ConditionInfo> conditions, ref List<SqlParameter> parameters)
        {
            if (string.IsNullOrEmpty(selectColumns))
            {
                selectColumns = "*";
            }
            var sb = new StringBuilder();
            sb.AppendFormat("SELECT {0} FROM {1}", selectColumns, tableName);
            string conditionStr = BuildWhereSQL(conditions, ref parameters);
            sb.Append(conditionStr);
            if (!string.IsNullOrEmpty(groupBy))
            {
                sb.Append(" GROUP BY ");
                sb.Append(groupBy);
            }
            if (!string.IsNullOrEmpty(orderBy))
            {
                sb.Append(" ORDER BY ");
                sb.Append(orderBy);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Has the same shape as the list overload, but the condition string is placed verbatim
        /// after WHERE and no parameters are created. A null or empty condition string leaves out
        /// the WHERE clause entirely.
        /// </summary>
        private static string BuildSelectSQL(string tableName, string selectColumns, string orderBy, string groupBy,
                                             string conditions)
        {
            if (string.IsNullOrEmpty(selectColumns))
            {
                selectColumns = "*";
            }
            var sb = new StringBuilder();
            sb.AppendFormat("SELECT {0} FROM {1}", selectColumns, tableName);
            if (!string.IsNullOrEmpty(conditions))
            {
                sb.AppendFormat(" WHERE {0}", conditions);
            }
            if (!string.IsNullOrEmpty(groupBy))
            {
                sb.Append(" GROUP BY ");
                sb.Append(groupBy);
            }
            if (!string.IsNullOrEmpty(orderBy))
            {
                sb.Append(" ORDER BY ");
                sb.Append(orderBy);
            }
            return sb.ToString();
        }

        private static string BuildWhereSQL(List<ConditionInfo> conditions, ref List<SqlParameter> parameters)
        {
            var sb = new StringBuilder();
            if (conditions != null && conditions.Count > 0)
            {
                // Sorts the caller's own list in place, using ConditionInfo's comparison. The
                // grouping below only works if conditions with the same GroupOrder end up next to
                // each other.
                conditions.Sort();
                // The tracked group starts at the first condition's group. The first separator is
                // therefore always the plain operator form, which is the exact text the removal
                // after the loop expects.
                int currGroup = conditions[0].GroupOrder;
                int index = 0;
                foreach (ConditionInfo cond in conditions)
                {
                    // " OR" carries a leading space so that both operators are three characters
                    // long. With the surrounding spaces, the first separator is always exactly
                    // five characters, which Remove(0, 5) below strips.
                    string op = cond.IsAndCondition ? "AND" : " OR";
                    // Inside a group the operator simply joins predicates. When GroupOrder
                    // changes, ") op (" closes the previous group and opens the next one, using
                    // the operator of the new group's first condition.
                    string formatter = currGroup == cond.GroupOrder ? " {0} " : ") {0} (";
                    sb.AppendFormat(formatter, op);

                    string paramName = string.Format("@Param{0}", index.ToString());
                    sb.AppendFormat(GetConditionFormatter(cond.CompareType), FormatFieldName(cond.FieldName), paramName);

                    // The parameter name and value are added in the same pass as the text, so
                    // @ParamN in the SQL always refers to the Nth condition after sorting.
                    parameters.Add(new SqlParameter(paramName, cond.Value));

                    currGroup = cond.GroupOrder;
                    index++;
                }
                // Trace for A (group 1, AND), B (group 1, OR), C (group 2, AND). The loop yields "
                // AND [A]=@Param0  OR [B]=@Param1) AND ([C]=@Param2". The closing parenthesis is
                // added, the leading " AND " removed and " WHERE (" inserted, giving " WHERE
                // ([A]=@Param0  OR [B]=@Param1) AND ([C]=@Param2)".
                sb.Append(")");
                sb.Remove(0, 5);
                sb.Insert(0, " WHERE (");
            }
            return sb.ToString();
        }

        private static string BuildInsertSQL(string tableName, Dictionary<string, object> model, string groupName,
                                             ref List<SqlParameter> parameters)
        {
            var sb = new StringBuilder();
            var valuesBuilder = new StringBuilder();
            foreach (string key in model.Keys)
            {
                // Every column and every value is written with a leading comma. That comma is
                // either removed or becomes the separator after CreateDate, depending on the
                // branch below.
                sb.AppendFormat(",[{0}]", key);

                string paramName = string.Format("@{0}{1}", key, groupName);

                valuesBuilder.AppendFormat(",{0}", paramName);

                parameters.Add(new SqlParameter(paramName, model[key]));
            }

            // If the model supplies CreateDate, its value is used and the leading commas are
            // dropped. Otherwise CreateDate is listed first and set with GETDATE(). Example
            // without CreateDate: {Title, CreateUserId} gives "INSERT INTO
            // Book(CreateDate,[Title],[CreateUserId]) VALUES(GETDATE(),@Title,@CreateUserId)". The
            // key check uses the dictionary's own comparer.
            if (model.ContainsKey("CreateDate"))
            {
                return string.Format("INSERT INTO {0}({1}) VALUES({2})", tableName, sb.Remove(0, 1), valuesBuilder.Remove(0, 1));
            }
            return string.Format("INSERT INTO {0}(CreateDate{1}) VALUES(GETDATE(){2})", tableName, sb, valuesBuilder);
        }

        private static string BuildUpdateSQL(string tableName, Dictionary<string, object> model,
                                            ref List<SqlParameter> parameters)
        {
            var sb = new StringBuilder();
            sb.AppendFormat("UPDATE {0} SET UpdateDate=GETDATE()", tableName);
            foreach (string key in model.Keys)
            {
                sb.AppendFormat(",[{0}]=@{0}", key);

                parameters.Add(new SqlParameter(string.Format("@{0}", key), model[key]));
            }

            return sb.ToString();
        }

        private static string BuildIdParameters(string ids, List<SqlParameter> parameters)
        {
            var names = new List<string>();
            if (!string.IsNullOrEmpty(ids))
            {
                foreach (var id in ids.Split(','))
                {
                    var value = id.Trim().Trim('\'');
                    if (value.Length == 0)
                    {
                        continue;
                    }
                    // Numbering comes from the count of accepted ids, so skipped empty items leave
                    // no gaps between parameter names.
                    string paramName = string.Format("@Id{0}", names.Count);
                    names.Add(paramName);
                    parameters.Add(new SqlParameter(paramName, value));
                }
            }
            return string.Join(",", names);
        }

        /// <summary>
        /// Maps each ParameterInfo to a SqlParameter in the same order and prefixes "@" to the
        /// name. Null or empty input gives an empty array. SetParameterValue relies on this
        /// one-to-one, same-position order to copy results back.
        /// </summary>
        private static SqlParameter[] ConvertParameter(params ParameterInfo[] parameters)
        {
            var spList = new List<SqlParameter>();
            if (parameters != null && parameters.Length > 0)
            {
                foreach (ParameterInfo pi in parameters)
                {
                    var sp = new SqlParameter();

                    sp.ParameterName = string.Format("@{0}", pi.Name);
                    sp.DbType = pi.DbType;
                    // A Size of zero or less leaves the SqlParameter size unset.
                    if (pi.Size > 0)
                    {
                        sp.Size = pi.Size;
                    }
                    sp.Direction = pi.Direction;
                    // An output parameter whose value is null is left with no Value. In every
                    // other case, including all input parameters, pi.Value is copied.
                    if (!(pi.Direction == ParameterDirection.Output && pi.Value == null))
                    {
                        sp.Value = pi.Value;
                    }

                    spList.Add(sp);
                }
            }

            return spList.ToArray();
        }

        /// <summary>
        /// Copies Output, InputOutput and ReturnValue results back into the caller's ParameterInfo
        /// objects, so it must run after the command has executed. The index advances for every
        /// entry, input ones included, so sps[i] always pairs with pis[i]. If either array is null,
        /// nothing changes.
        /// </summary>
        private static void SetParameterValue(SqlParameter[] sps, ParameterInfo[] pis)
        {
            if (pis == null || sps == null)
            {
                return;
            }

            int index = 0;
            foreach (ParameterInfo pi in pis)
            {
                if (pi.Direction == ParameterDirection.Output || pi.Direction == ParameterDirection.InputOutput || pi.Direction == ParameterDirection.ReturnValue)
                {
                    pi.Value = sps[index].Value;
                }

                index++;
            }
        }

       

        #endregion

        #region 检查表

        /// <summary>
        /// 判断表是否存在
        /// </summary>
        /// <param name="database"></param>
        /// <param name="tableName"></param>
        /// <returns></returns>
        public static bool IsTableExists(Database database, string tableName)
        {
            // Looks the name up with object_id in sysobjects, so any object with that name counts,
            // such as a view, not just a table. The IF EXISTS form always returns a single row
            // holding 1 or 0, so the method returns true only for 1.
            const string sql = "IF EXISTS(SELECT 1 FROM sysobjects where id=object_id(@TableName)) SELECT 1 ELSE SELECT 0";
            var parameter = new SqlParameter("@TableName", tableName);
            var exists =
                Convert.ToInt32(
                SqlHelper.ExecuteScalar(ConnectionString.Get(database), CommandType.Text, sql,
                                        parameter));
            return exists == 1;
        }

        /// <summary>
        /// 获取表的列信息
        /// </summary>
        /// <param name="database"></param>
        /// <param name="tableName"></param>
        /// <returns></returns>
        public static IDataReader GetTableColumns(Database database, string tableName)
        {
            // Reads column metadata from the catalog. No is the column name and Name is the
            // extended property value attached to the column. These are followed by the type name,
            // stored length and nullability, ordered by column position.
            var sb = new StringBuilder();
            sb.Append("SELECT a.name AS No,d.[value] AS Name,b.name AS DataType,a.[length] AS MaxLength,a.isnullable AS IsNullable ");
            sb.Append("FROM syscolumns a INNER JOIN systypes b ON b.xtype=a.xtype ");
            sb.Append("LEFT OUTER JOIN sys.extended_properties d ON (d.minor_id=a.colid AND d.major_id=a.id) ");
            // systypes has a sysname row with the same xtype as nvarchar. Excluding sysname keeps
            // each nvarchar column from appearing twice through the type join.
            sb.Append("WHERE a.id=OBJECT_ID(@TableName) AND b.name<>'sysname' ORDER BY a.colid");


            var parameters = new[]
                {
                    new SqlParameter("@TableName", tableName)
                };

            return SqlHelper.ExecuteReader(ConnectionString.Get(database),
                                                             CommandType.Text, sb.ToString(), parameters);
        }
        #endregion 

        #region 查询(Exists,GetReader,GetPagedList)

        /// <summary>
        /// 是否存在
        /// </summary>
        /// <param name="database">数据库类型</param>
        /// <param name="tableName">表名</param>
        /// <param name="conditions">查询条件</param>
        /// <returns></returns>
        public static bool Exists(Database database, string tableName, List<ConditionInfo> conditions)
        {
            // An empty condition list produces no WHERE clause. The query then reports whether the
            // table has any rows at all.
            var parameters = new List<SqlParameter>();
            string conditionStr = BuildWhereSQL(conditions, ref parameters);
            string sql = string.Format("IF EXISTS(SELECT 1 FROM {0} {1}) SELECT 1 ELSE SELECT 0", tableName, conditionStr);
            // The scalar is compared as text against "1", so the result is true only when the IF
            // branch selected 1.
            var exists = String.Equals((1).ToString(), SqlHelper.ExecuteScalar(ConnectionString.Get(database),
                                                                        CommandType.Text, sql,
                                                                        parameters.ToArray()).ToString());
            return exists;
        }

        /// <summary>
        /// 是否存在
        /// </summary>
        /// <param name="database">数据库名</param>
        /// <param name="tableName">表名</param>
        /// <param name="conditions">查询条件，不含WHERE关键字</param>
        /// <returns></returns>
        public static bool Exists(Database database, string tableName, string conditions)
        {
            // The condition text goes in as raw SQL after WHERE. Null or empty checks whether the
            // table has any rows.
            if (!string.IsNullOrEmpty(conditions))
            {
                conditions = string.Format(" WHERE {0}", conditions);
            }
            string sql = string.Format("IF EXISTS(SELECT 1 FROM {0} {1}) SELECT 1 ELSE SELECT 0", tableName, conditions);
            var exists =
                string.Equals(1.ToString(),
                             SqlHelper.ExecuteScalar(ConnectionString.Get(database), CommandType.Text, sql).ToString
                                 ());
            return exists;
        }

        /// <summary>
        /// 获取DataReader
        /// </summary>
        /// <param name="database">数据库类型</param>
        /// <param name="tableName">表名</param>
        /// <param name="selectColumns">查询列</param>
        /// <param name="orderBy">排序</param>
        /// <param name="groupBy">分组</param>
        /// <param name="conditions">查询条件</param>
        /// <returns></returns>
        public static IDataReader GetReader(Database database, string tableName, string selectColumns, string orderBy,
                                            string groupBy, List<ConditionInfo> conditions)
        {
            // The parameter list filled while building the SQL must be passed along with it,
            // because the text refers to the @ParamN names it holds.
            var parameters = new List<SqlParameter>();
            string sql = BuildSelectSQL(tableName, selectColumns, orderBy, groupBy, conditions, ref parameters);
            var reader = SqlHelper.ExecuteReader(ConnectionString.Get(database), 
                CommandType.Text, sql, parameters.ToArray());
            return reader;
        }

        /// <summary>
        /// 获取DataReader
        /// </summary>
        /// <param name="database">数据库类型</param>
        /// <param name="tableName">表名</param>
        /// <param name="selectColumns">查询列</param>
        /// <param name="orderBy">排序</param>
        /// <param name="groupBy">分组</param>
        /// <param name="conditions">查询条件，不含WHERE关键字.如"ColumnName='Value'"</param>        
        /// <returns></returns>
        public static IDataReader GetReader(Database database, string tableName, string selectColumns, string orderBy,
                                            string groupBy, string conditions)
        {
            // No parameters are sent. Any values must appear literally in the condition string, as
            // in "ColumnName='Value'".
            string sql = BuildSelectSQL(tableName, selectColumns, orderBy, groupBy, conditions);
            var reader = SqlHelper.ExecuteReader(ConnectionString.Get(database), CommandType.Text, sql);
            return reader;
        }

        /// <summary>
        /// 分页查询
        /// </summary>
        /// <param name="database">数据库类型</param>
        /// <param name="tableName">表名</param>
        /// <param name="selectColumns">查询列</param>
        /// <param name="sortColumns">排序规则</param>
        /// <param name="sqlWhere">自定义查询条件</param>
        /// <param name="pagedInfo"></param>
        /// <returns></returns>
        public static PagedResult<DataSet> GetPagedList(Database database, string tableName, string selectColumns,
                                                        string sortColumns, string sqlWhere, PagedInfo pagedInfo)
        {
            // An empty column list is sent to the procedure as "*".
            if (string.IsNullOrEmpty(selectColumns))
            {
                selectColumns = "*";
            }
            // Arguments for the GetPagedResult stored procedure. Their order matters because the
            // two output parameters are read back by position 6 and 7 after execution.
            SqlParameter[] parameters =
                {
                    new SqlParameter("@TableName", tableName), new SqlParameter("@SelectFields", selectColumns),
                    new SqlParameter("@SortFields", sortColumns), new SqlParameter("@SqlWhere", sqlWhere), 
                    new SqlParameter("@PageIndex", pagedInfo.PageIndex), new SqlParameter("@PageSize", pagedInfo.PageSize),
                    new SqlParameter("@PageCount", SqlDbType.Int), new SqlParameter("@RecordCount", SqlDbType.Int),
                };

            parameters[6].Direction = ParameterDirection.Output;
            parameters[7].Direction = ParameterDirection.Output;

            var ds = SqlHelper.ExecuteDataset(ConnectionString.Get(database),
                                                            CommandType.StoredProcedure, "GetPagedResult",
                                                            parameters);

            // The output values are read only after execution has finished. pagedInfo is updated
            // in place and also returned inside the PagedResult, so the caller's own PagedInfo
            // object sees the new PageCount and RecordCount.
            pagedInfo.PageCount = Convert.ToInt32(parameters[6].Value);
            pagedInfo.RecordCount = Convert.ToInt32(parameters[7].Value);

            return new PagedResult<DataSet>(pagedInfo, ds);
        }
        #endregion

        #region 增、删、改
        /// <summary>
        ///  添加数据
        /// </summary>
        /// <param name="database">数据库类型</param>
        /// <param name="tableName">表名</param>
        /// <param name="model">字段名及字段值</param>
        /// <returns></returns>
        public static int Add(Database database, string tableName, Dictionary<string, object> model)
        {
            var parameters = new List<SqlParameter>();
            var sql = BuildInsertSQL(tableName, model, string.Empty, ref parameters);
            // Appending SELECT @@identity to the same batch makes the identity value generated by
            // the insert come back as the scalar result.
            sql += " SELECT @@identity";

            var obj = SqlHelper.ExecuteScalar(ConnectionString.Get(database),
                                            CommandType.Text, sql, parameters.ToArray());

            // An empty string result, for example from a DBNull scalar, returns -1 and writes no
            // log entry.
            if (string.IsNullOrEmpty(obj.ToString()))
            {
                return -1;
            }

            // The log is written only after the insert succeeds, and the model must contain
            // CreateUserId. The logged SQL includes the appended SELECT.
            InsertLog(model["CreateUserId"].ToString(), tableName, Operate.Insert, sql, parameters.ToArray());

            return Convert.ToInt32(obj);
        }

        /// <summary>
        ///  批量添加数据
        /// </summary>
        /// <param name="database">数据库类型</param>
        /// <param name="tableName">表名</param>
        /// <param name="data">要写入的数据集合</param>
        /// <returns></returns>
        public static int Add(Database database, string tableName, List<Dictionary<string, object>> data)
        {
            // An empty list returns 0 without touching the database or the log.
            if (data.Count == 0)
            {
                return 0;
            }
            var sb = new StringBuilder();
            var parameters = new List<SqlParameter>();
            // Suffixes start at 1, so row one binds @Title1 and row two @Title2. All rows go into
            // one space-separated batch that shares one parameter list.
            int i = 1;
            foreach (var model in data)
            {
                sb.AppendFormat(" {0}", BuildInsertSQL(tableName, model, i.ToString(), ref parameters));
                i++;
            }

            // The log is written before execution and records the first row's CreateUserId as the
            // user for the whole batch.
            InsertLog(data[0]["CreateUserId"].ToString(), tableName, Operate.Insert, sb.ToString(), parameters.ToArray());

            // Returns the affected-row count that the provider reports for the whole batch of
            // inserts.
            return SqlHelper.ExecuteNonQuery(ConnectionString.Get(database),
                                            CommandType.Text, sb.ToString(), parameters.ToArray());
        }

        /// <summary>
        ///  修改数据
        /// </summary>
        /// <param name="database">数据库类型</param>
        /// <param name="tableName">表名</param>
        /// <param name="model">字段名及字段值</param>
        /// <param name="conditions">更新条件</param>
        /// <returns></returns>
        public static int Update(Database database, string tableName, Dictionary<string, object> model,
                                         List<ConditionInfo> conditions)
        {
            // The SET part and the WHERE part share one parameter list, so @column names and
            // @ParamN names sit side by side in it. An empty condition list leaves no WHERE
            // clause.
            var parameters = new List<SqlParameter>();
            var sql = BuildUpdateSQL(tableName, model, ref parameters) +
                      BuildWhereSQL(conditions, ref parameters);

            // The model must contain UpdateUserId, which is logged here and also written as a SET
            // column. The log is written before the update runs.
            InsertLog(model["UpdateUserId"].ToString(), tableName, Operate.Update, sql, parameters.ToArray());

            return SqlHelper.ExecuteNonQuery(ConnectionString.Get(database),
                                            CommandType.Text, sql, parameters.ToArray());

        }


        /// <summary>
        /// 修改数据
        /// </summary>
        /// <param name="database">数据库类型</param>
        /// <param name="tableName">表名</param>
        /// <param name="model">字段名及字段值</param>
        /// <param name="conditions">查询条件，不含WHERE关键字.如"ColumnName='Value'"</param>
        /// <returns></returns>
        public static int Update(Database database, string tableName, Dictionary<string, object> model,
                                         string conditions)
        {
            var parameters = new List<SqlParameter>();

            // Only the SET values are parameterized. The condition string is appended after WHERE
            // exactly as given.
            var sql = BuildUpdateSQL(tableName, model, ref parameters);
            if (!string.IsNullOrEmpty(conditions))
            {
                sql = string.Format("{0} WHERE {1}", sql, conditions);
            }

            InsertLog(model["UpdateUserId"].ToString(), tableName, Operate.Update, sql, parameters.ToArray());

            return SqlHelper.ExecuteNonQuery(ConnectionString.Get(database),
                                            CommandType.Text, sql, parameters.ToArray());

        }


        /// <summary>
        /// 修改数据
        /// </summary>
        /// <param name="database">数据库类型</param>
        /// <param name="tableName">表名</param>
        /// <param name="model">字段名及字段值</param>
        /// <param name="keyColumns">主键列</param>
        /// <returns></returns>
        public static int Update(Database database, string tableName, Dictionary<string, object> model, params string[] keyColumns)
        {
            // Key columns are required so that the statement always gets a WHERE clause.
            if (keyColumns == null || keyColumns.Length == 0)
            {
                throw new Exception("主键不能为空，否则将会更新表中的所有数据！");
            }
            // Works on a copy that keeps the caller's key comparer, so removing the key columns
            // below does not change the caller's dictionary.
            model = new Dictionary<string, object>(model, model.Comparer);
            var parameters = new List<SqlParameter>();
            var sb = new StringBuilder();
            // Each key column moves from the SET list to the WHERE clause, and its parameter is
            // added before the SET parameters. A key missing from the model throws when its value
            // is looked up. Key names are written without brackets here.
            foreach (var column in keyColumns)
            {
                parameters.Add(new SqlParameter(string.Format("@{0}", column), model[column]));
                sb.AppendFormat(" AND {0}=@{0}", column);
                model.Remove(column);
            }
            // Strips the first " AND ", which is five characters. Example: model {Id=5, Title="X",
            // UpdateUserId=2} with key Id gives "UPDATE Book SET
            // UpdateDate=GETDATE(),[Title]=@Title,[UpdateUserId]=@UpdateUserId WHERE Id=@Id".
            sb.Remove(0, 5);
            sb.Insert(0, " WHERE ");
            var sql = BuildUpdateSQL(tableName, model, ref parameters) + sb;

            InsertLog(model["UpdateUserId"].ToString(), tableName, Operate.Update, sql, parameters.ToArray());

            return SqlHelper.ExecuteNonQuery(ConnectionString.Get(database),
                                            CommandType.Text, sql, parameters.ToArray());
        }


        /// <summary>
        /// 删除数据
        /// </summary>
        /// <param name="database">数据库类型</param>
        /// <param name="tableName">表名</param>
        /// <param name="conditions">更新条件</param>
        /// <param name="userId">当前登录用户</param>
        /// <param name="loginId">当前登录Id</param>
        /// <returns></returns>
        public static int Delete(Database database, string tableName, List<ConditionInfo> conditions, int userId, long loginId)
        {
            // A null or empty condition list throws before any SQL is built, so this method never
            // issues an update without a WHERE clause.
            if (conditions == null || conditions.Count == 0)
            {
                throw new Exception("更新条件不能为空，否则将会删除表中的所有数据！");
            }
            var parameters = new List<SqlParameter>();
            string conditionStr = BuildWhereSQL(conditions, ref parameters);

            var sb = new StringBuilder();
            // This is a soft delete: rows stay in the table and are marked IsValid=0 with the
            // update time and login id. The WHERE text from BuildWhereSQL begins with a space.
            // @LoginId is added after the @ParamN parameters.
            sb.AppendFormat("UPDATE {0} SET IsValid=0,UpdateDate=GETDATE(),UpdateLoginId=@LoginId {1}", tableName, conditionStr);
            parameters.Add(new SqlParameter("@LoginId", loginId));

            // userId is used only for the log entry and is logged as an update. The row itself
            // records loginId.
            InsertLog(userId.ToString(), tableName, Operate.Update, sb.ToString(), parameters.ToArray());

            return SqlHelper.ExecuteNonQuery(ConnectionString.Get(database),
                                             CommandType.Text, sb.ToString(), parameters.ToArray());
        }

        /// <summary>
        /// 删除数据
        /// </summary>
        /// <param name="database">数据库类型</param>
        /// <param name="tableName">表名</param>
        /// <param name="conditions">查询条件，不含WHERE关键字.如"ColumnName='Value'"</param>
        /// <param name="userId">当前登录用户</param>
        /// <param name="loginId">当前登录Id</param>
        /// <returns></returns>
        public static int Delete(Database database, string tableName, string conditions, int userId, long loginId)
        {
            // Same soft delete as the list overload, but the condition is raw text placed after
            // WHERE.
            if (string.IsNullOrEmpty(conditions))
            {
                throw new Exception("更新条件不能为空，否则将会删除表中的所有数据！");
            }
            var parameters = new List<SqlParameter>();

            var sb = new StringBuilder();
            sb.AppendFormat("UPDATE {0} SET IsValid=0,UpdateDate=GETDATE(),UpdateLoginId=@LoginId WHERE {1}", tableName, conditions);
            parameters.Add(new SqlParameter("@LoginId", loginId));

            InsertLog(userId.ToString(), tableName, Operate.Update, sb.ToString(), parameters.ToArray());

            return SqlHelper.ExecuteNonQuery(ConnectionString.Get(database),
                                             CommandType.Text, sb.ToString(), parameters.ToArray());
        }

        /// <summary>
        /// 设置对应Id的IsValid状态
        /// </summary>
        /// <param name="database">数据库类型</param>
        /// <param name="tableName">表名</param>
        /// <param name="ids">Id集合</param>
        /// <param name="isValid">有效状态</param>
        /// <param name="userId">当前登录用户</param>
        /// <param name="loginId">当前登录Id</param>
        /// <returns></returns>
        public static int SetValid(Database database, string tableName, string ids, bool isValid, int userId, long loginId)
        {
            // The list starts with @IsValid and @LoginId. BuildIdParameters then appends @Id0,
            // @Id1 and so on to the same list while the SQL text is formatted.
            var parameterList = new List<SqlParameter>
                {
                    new SqlParameter("@IsValid", isValid), 
                    new SqlParameter("@LoginId", loginId),
                };

            var sb = new StringBuilder();
            sb.AppendFormat("UPDATE {0} SET IsValid=@IsValid,UpdateDate=GETDATE(),UpdateLoginId=@LoginId WHERE Id IN ({1})", tableName, BuildIdParameters(ids, parameterList));

            // The array must be taken after the format call; taken earlier, it would miss the @Id
            // parameters.
            SqlParameter[] parameters = parameterList.ToArray();

            InsertLog(userId.ToString(), tableName, Operate.Update, sb.ToString(), parameters);

            return SqlHelper.ExecuteNonQuery(ConnectionString.Get(database),
                                            CommandType.Text, sb.ToString(), parameters);
        }
        #endregion

        #region 执行存储过程以及T-SQL

        /// <summary>
        /// 执行存储过程，返回结果集
        /// </summary>
        /// <param name="database">数据库类型</param>
        /// <param name="spName">存储过程名</param>
        /// <param name="parameters">存储过程参数</param>
        /// <returns></returns>
        public static DataSet ExecuteSp4Dataset(Database database, string spName, params ParameterInfo[] parameters)
        {
            // Converts the parameters, executes, then copies output and return values back into
            // the caller's ParameterInfo objects. The copy only sees results because it follows
            // execution.
            var sps = ConvertParameter(parameters);
            var ds = SqlHelper.ExecuteDataset(ConnectionString.Get(database),
                                             CommandType.StoredProcedure, spName, sps);
            SetParameterValue(sps, parameters);
            return ds;
        }


        /// <summary>
        /// 执行存储过程，返回DataReader
        /// </summary>
        /// <param name="database">数据库类型</param>
        /// <param name="spName">存储过程名</param>
        /// <param name="parameters">存储过程参数</param>
        /// <returns></returns>
        public static IDataReader ExecuteSp4Reader(Database database, string spName, params ParameterInfo[] parameters)
        {
            // Loads the full result into a DataSet and exposes it through CreateDataReader, which
            // walks every table in order. The returned reader needs no open connection, and output
            // values are already final when they are copied back.
            var sps = ConvertParameter(parameters);
            var reader = SqlHelper.ExecuteDataset(ConnectionString.Get(database),
                                                 CommandType.StoredProcedure, spName, sps).CreateDataReader();
            SetParameterValue(sps, parameters);
            return reader;
        }

        /// <summary>
        ///  执行存储过程，返回所影响行数
        /// </summary>
        /// <param name="database">数据库类型</param>
        /// <param name="spName">存储过程名</param>
        /// <param name="parameters">存储过程参数</param>
        /// <returns></returns>
        public static int ExecuteSp4NonQuery(Database database, string spName, params ParameterInfo[] parameters)
        {
            // Returns the affected-row count. Output values are copied back into parameters after
            // execution.
            var sps = ConvertParameter(parameters);
            var result = SqlHelper.ExecuteNonQuery(ConnectionString.Get(database),
                                                   CommandType.StoredProcedure, spName, sps);
            SetParameterValue(sps, parameters);
            return result;
        }

        /// <summary>
        /// 执行存储过程，返回第一列统计结果
        /// </summary>
        /// <param name="database">数据库类型</param>
        /// <param name="spName">存储过程名</param>
        /// <param name="parameters">存储过程参数</param>
        /// <returns></returns>
        public static object ExecuteSp4Scalar(Database database, string spName, params ParameterInfo[] parameters)
        {
            // Returns the first column of the first row, or whatever the helper yields when there
            // is none. Output values are copied back the same way as the other overloads.
            var sps = ConvertParameter(parameters);
            var obj = SqlHelper.ExecuteScalar(ConnectionString.Get(database),
                                              CommandType.StoredProcedure, spName, sps);
            SetParameterValue(sps, parameters);
            return obj;
        }


        /// <summary>
        /// 执行SQL语句，返回结果集
        /// </summary>
        /// <param name="database">数据库类型</param>
        /// <param name="commandText">SQL语句</param>
        /// <param name="parameters">存储过程参数</param>
        /// <returns></returns>
        public static DataSet ExecuteSQL4Dataset(Database database, string commandText, params ParameterInfo[] parameters)
        {
            // Same pattern as the stored procedure version, but commandText runs as a T-SQL batch.
            // Output parameters referenced in the batch are copied back the same way.
            var sps = ConvertParameter(parameters);
            var ds = SqlHelper.ExecuteDataset(ConnectionString.Get(database),
                                             CommandType.Text, commandText, sps);
            SetParameterValue(sps, parameters);
            return ds;
        }


        /// <summary>
        /// 执行SQL语句，返回DataReader
        /// </summary>
        /// <param name="database">数据库类型</param>
        /// <param name="commandText">SQL语句</param>
        /// <param name="parameters">存储过程参数</param>
        /// <returns></returns>
        public static IDataReader ExecuteSQL4Reader(Database database, string commandText, params ParameterInfo[] parameters)
        {
            // Materializes the batch's results into a DataSet before returning a reader over it,
            // so output values are available for the copy-back.
            var sps = ConvertParameter(parameters);
            var reader = SqlHelper.ExecuteDataset(ConnectionString.Get(database),
                                                 CommandType.Text, commandText, sps).CreateDataReader();
            SetParameterValue(sps, parameters);
            return reader;
        }

        /// <summary>
        ///  执行SQL语句，返回所影响行数
        /// </summary>
        /// <param name="database">数据库类型</param>
        /// <param name="commandText">SQL语句</param>
        /// <param name="parameters">存储过程参数</param>
        /// <returns></returns>
        public static int ExecuteSQL4NonQuery(Database database, string commandText, params ParameterInfo[] parameters)
        {
            // Runs commandText as text and returns the affected-row count, then copies any output
            // values back.
            var sps = ConvertParameter(parameters);
            var result = SqlHelper.ExecuteNonQuery(ConnectionString.Get(database),
                                                   CommandType.Text, commandText, sps);
            SetParameterValue(sps, parameters);
            return result;
        }

        /// <summary>
        /// 执行SQL语句，返回第一列统计结果
        /// </summary>
        /// <param name="database">数据库类型</param>
        /// <param name="commandText">SQL语句</param>
        /// <param name="parameters">存储过程参数</param>
        /// <returns></returns>
        public static object ExecuteSQL4Scalar(Database database, string commandText, params ParameterInfo[] parameters)
        {
            // Runs commandText as text and returns its scalar result, then copies any output
            // values back.
            var sps = ConvertParameter(parameters);
            var obj = SqlHelper.ExecuteScalar(ConnectionString.Get(database),
                                              CommandType.Text, commandText, sps);
            SetParameterValue(sps, parameters);
            return obj;
        }

        #endregion

        #region 带事务
        //外部传进来的事务对象是IDbTransaction。

        /// <summary>
        /// 配合using使用，返回IDbTransaction；释放事务时同时关闭连接
        /// </summary>
        /// <param name="database"></param>
        /// <returns></returns>
        public static IDbTransaction BeginTransaction(Database database)
        {
            // Opens the connection here and hands ownership to the returned wrapper. Disposing the
            // wrapper, as with a using block, disposes the transaction and then the connection.
            var connection = new SqlConnection(ConnectionString.Get(database));
            connection.Open();
            return new ConnectionTransaction(connection);
        }

        private static SqlTransaction ToSqlTransaction(IDbTransaction transaction)
        {
            // Accepts the wrapper from BeginTransaction or a plain SqlTransaction. Any other
            // IDbTransaction fails the cast with InvalidCastException.
            var owner = transaction as ConnectionTransaction;
            return owner != null ? owner.Transaction : (SqlTransaction)transaction;
        }

        #region 查询(Exists,GetReader)

        /// <summary>
        /// 是否存在
        /// </summary>
        /// <param name="transaction">事务</param>
        /// <param name="tableName">表名</param>
        /// <param name="conditions">查询条件</param>
        /// <returns></returns>
        public static bool Exists(IDbTransaction transaction, string tableName, List<ConditionInfo> conditions)
        {
            // Same statement as the connection-string overload, but it runs on the transaction's
            // connection, so it sees changes the transaction has not yet committed.
            var parameters = new List<SqlParameter>();
            string conditionStr = BuildWhereSQL(conditions, ref parameters);
            string sql = string.Format("IF EXISTS(SELECT 1 FROM {0} {1}) SELECT 1 ELSE SELECT 0", tableName, conditionStr);
            var exists = String.Equals((1).ToString(), SqlHelper.ExecuteScalar(ToSqlTransaction(transaction), 
                                       CommandType.Text, sql, parameters.ToArray()).ToString());
            return exists;
        }

        /// <summary>
        /// 是否存在
        /// </summary>
        /// <param name="transaction">事务</param>
        /// <param name="tableName">表名</param>
        /// <param name="conditions">查询条件，不含WHERE关键字</param>
        /// <returns></returns>
        public static bool Exists(IDbTransaction transaction, string tableName, string conditions)
        {
            // Raw condition text after WHERE. Null or empty checks whether the table has any rows.
            if (!string.IsNullOrEmpty(conditions))
            {
                conditions = string.Format(" WHERE {0}", conditions);
            }
            string sql = string.Format("IF EXISTS(SELECT 1 FROM {0} {1}) SELECT 1 ELSE SELECT 0", tableName, conditions);
            var exists =
                string.Equals(1.ToString(), SqlHelper.ExecuteScalar(ToSqlTransaction(transaction), CommandType.Text, sql).ToString());
            return exists;
        }

        /// <summary>
        /// 获取DataReader
        /// </summary>
        /// <param name="transaction">事务</param>
        /// <param name="tableName">表名</param>
        /// <param name="selectColumns">查询列</param>
        /// <param name="orderBy">排序</param>
        /// <param name="groupBy">分组</param>
        /// <param name="conditions">查询条件</param>
        /// <returns></returns>
        public static IDataReader GetReader(IDbTransaction transaction, string tableName, string selectColumns, string orderBy, string groupBy, List<ConditionInfo> conditions)
        {
            // The reader runs on the transaction's connection. Another command can run on that
            // connection only after the reader is closed, unless the connection allows multiple
            // active result sets.
            var parameters = new List<SqlParameter>();
            string sql = BuildSelectSQL(tableName, selectColumns, orderBy, groupBy, conditions, ref parameters);
            var reader = SqlHelper.ExecuteReader(ToSqlTransaction(transaction), CommandType.Text, sql, parameters.ToArray());
            return reader;
        }

        /// <summary>
        /// 获取DataReader
        /// </summary>
        /// <param name="transaction">事务</param>
        /// <param name="tableName">表名</param>
        /// <param name="selectColumns">查询列</param>
        /// <param name="orderBy">排序</param>
        /// <param name="groupBy">分组</param>
        /// <param name="conditions">查询条件，不含WHERE关键字.如"ColumnName='Value'"</param>        
        /// <returns></returns>
        public static IDataReader GetReader(IDbTransaction transaction, string tableName, string selectColumns, string orderBy,
                                            string groupBy, string conditions)
        {
            // Unparameterized, like its connection-string twin, but executed within the
            // transaction.
            string sql = BuildSelectSQL(tableName, selectColumns, orderBy, groupBy, conditions);
            var reader = SqlHelper.ExecuteReader(ToSqlTransaction(transaction), CommandType.Text, sql);
            return reader;
        }

        /// <summary>
        /// 分页查询(事务)
        /// </summary>
        /// <param name="transaction">事务</param>
        /// <param name="tableName">表名</param>
        /// <param name="selectColumns">查询列</param>
        /// <param name="sortColumns">排序规则</param>
        /// <param name="sqlWhere">自定义查询条件</param>
        /// <param name="pagedInfo"></param>
        /// <returns></returns>
        public static PagedResult<DataSet> GetPagedList(IDbTransaction transaction, string tableName, string selectColumns,
                                                        string sortColumns, string sqlWhere, PagedInfo pagedInfo)
        {
            // Same procedure call and output handling as the connection-string overload, executed
            // within the transaction.
            if (string.IsNullOrEmpty(selectColumns))
            {
                selectColumns = "*";
            }
            SqlParameter[] parameters =
                {
                    new SqlParameter("@TableName", tableName), new SqlParameter("@SelectFields", selectColumns),
                    new SqlParameter("@SortFields", sortColumns), new SqlParameter("@SqlWhere", sqlWhere), 
                    new SqlParameter("@PageIndex", pagedInfo.PageIndex), new SqlParameter("@PageSize", pagedInfo.PageSize),
                    new SqlParameter("@PageCount", SqlDbType.Int), new SqlParameter("@RecordCount", SqlDbType.Int),
                };

            parameters[6].Direction = ParameterDirection.Output;
            parameters[7].Direction = ParameterDirection.Output;

            var ds = SqlHelper.ExecuteDataset(ToSqlTransaction(transaction),
                                                            CommandType.StoredProcedure, "GetPagedResult",
                                                            parameters);

            pagedInfo.PageCount = Convert.ToInt32(parameters[6].Value);
            pagedInfo.RecordCount = Convert.ToInt32(parameters[7].Value);

            return new PagedResult<DataSet>(pagedInfo, ds);
        }
        #endregion

        #region 增、删、改

        /// <summary>
        ///  添加数据(事务)
        /// </summary>
        /// <param name="transaction">事务</param>
        /// <param name="tableName">表名</param>
        /// <param name="model">字段名及字段值</param>
        /// <returns></returns>
        public static int Add(IDbTransaction transaction, string tableName, Dictionary<string, object> model)
        {
            var parameters = new List<SqlParameter>();
            var sql = BuildInsertSQL(tableName, model, string.Empty, ref parameters);
            sql += " SELECT @@identity";

            // Unlike the connection-string overload, the log is written before execution and there
            // is no -1 result. The @@identity scalar is converted directly.
            InsertLog(model["CreateUserId"].ToString(), tableName, Operate.Insert, sql, parameters.ToArray());

            return Convert.ToInt32(SqlHelper.ExecuteScalar(ToSqlTransaction(transaction), CommandType.Text, sql, parameters.ToArray()));
        }

        /// <summary>
        ///  批量添加数据(事务)
        /// </summary>
        /// <param name="transaction">事务</param>
        /// <param name="tableName">表名</param>
        /// <param name="data">要写入的数据集合</param>
        /// <returns></returns>
        public static int Add(IDbTransaction transaction, string tableName, List<Dictionary<string, object>> data)
        {
            // An empty list returns 0 with no command and no log entry.
            if (data.Count == 0)
            {
                return 0;
            }
            var sb = new StringBuilder();
            var parameters = new List<SqlParameter>();
            // Row suffixes start at 1 so that every row's parameters in the shared batch have
            // distinct names.
            int i = 1;
            foreach (var model in data)
            {
                sb.AppendFormat(" {0}", BuildInsertSQL(tableName, model, i.ToString(), ref parameters));
                i++;
            }

            InsertLog(data[0]["CreateUserId"].ToString(), tableName, Operate.Insert, sb.ToString(), parameters.ToArray());

            return SqlHelper.ExecuteNonQuery(ToSqlTransaction(transaction), CommandType.Text, sb.ToString(), parameters.ToArray());
        }

        /// <summary>
        ///  修改数据(事务)
        /// </summary>
        /// <param name="transaction">事务</param>
        /// <param name="tableName">表名</param>
        /// <param name="model">字段名及字段值</param>
        /// <param name="conditions">更新条件</param>
        /// <returns></returns>
        public static int Update(IDbTransaction transaction, string tableName, Dictionary<string, object> model,
                                         List<ConditionInfo> conditions)
        {
            // SET and WHERE parameters share one list. An empty condition list produces no WHERE
            // clause.
            var parameters = new List<SqlParameter>();
            var sql = BuildUpdateSQL(tableName, model, ref parameters) +
                      BuildWhereSQL(conditions, ref parameters);

            InsertLog(model["UpdateUserId"].ToString(), tableName, Operate.Update, sql, parameters.ToArray());

            return SqlHelper.ExecuteNonQuery(ToSqlTransaction(transaction), CommandType.Text, sql, parameters.ToArray());

        }


        /// <summary>
        /// 修改数据(事务)
        /// </summary>
        /// <param name="transaction">事务</param>
        /// <param name="tableName">表名</param>
        /// <param name="model">字段名及字段值</param>
        /// <param name="conditions">查询条件，不含WHERE关键字.如"ColumnName='Value'"</param>
        /// <returns></returns>
        public static int Update(IDbTransaction transaction, string tableName, Dictionary<string, object> model,
                                         string conditions)
        {
            var parameters = new List<SqlParameter>();

            // Only the SET values are bound. The condition text is appended after WHERE as given.
            var sql = BuildUpdateSQL(tableName, model, ref parameters);
            if (!string.IsNullOrEmpty(conditions))
            {
                sql = string.Format("{0} WHERE {1}", sql, conditions);
            }

            InsertLog(model["UpdateUserId"].ToString(), tableName, Operate.Update, sql, parameters.ToArray());

            return SqlHelper.ExecuteNonQuery(ToSqlTransaction(transaction), CommandType.Text, sql, parameters.ToArray());

        }


        /// <summary>
        /// 修改数据(事务)
        /// </summary>
        /// <param name="transaction">事务</param>
        /// <param name="tableName">表名</param>
        /// <param name="model">字段名及字段值</param>
        /// <param name="keyColumns">主键列</param>
        /// <returns></returns>
        public static int Update(IDbTransaction transaction, string tableName, Dictionary<string, object> model, params string[] keyColumns)
        {
            // Rejects an empty key list so the statement always carries a WHERE clause.
            if (keyColumns == null || keyColumns.Length == 0)
            {
                throw new Exception("主键不能为空，否则将会更新表中的所有数据！");
            }
            // Copies the model with its comparer so the caller's dictionary keeps its key columns.
            model = new Dictionary<string, object>(model, model.Comparer);
            var parameters = new List<SqlParameter>();
            var sb = new StringBuilder();
            foreach (var column in keyColumns)
            {
                parameters.Add(new SqlParameter(string.Format("@{0}", column), model[column]));
                sb.AppendFormat(" AND {0}=@{0}", column);
                model.Remove(column);
            }
            // Drops the leading " AND " and inserts " WHERE " in its place.
            sb.Remove(0, 5);
            sb.Insert(0, " WHERE ");
            var sql = BuildUpdateSQL(tableName, model, ref parameters) + sb;

            InsertLog(model["UpdateUserId"].ToString(), tableName, Operate.Update, sql, parameters.ToArray());

            return SqlHelper.ExecuteNonQuery(ToSqlTransaction(transaction), CommandType.Text, sql, parameters.ToArray());
        }


        /// <summary>
        /// 删除数据(事务)
        /// </summary>
        /// <param name="transaction">事务</param>
        /// <param name="tableName">表名</param>
        /// <param name="conditions">更新条件</param>
        /// <param name="loginId">当前登录Id</param>
        /// <returns></returns>
        public static int Delete(IDbTransaction transaction, string tableName, List<ConditionInfo> conditions, long loginId)
        {
            // Refuses to run without conditions, so the soft delete always has a WHERE clause.
            if (conditions == null || conditions.Count == 0)
            {
                throw new Exception("更新条件不能为空，否则将会删除表中的所有数据！");
            }
            var parameters = new List<SqlParameter>();
            string conditionStr = BuildWhereSQL(conditions, ref parameters);

            var sb = new StringBuilder();
            sb.AppendFormat("UPDATE {0} SET IsValid=0,UpdateDate=GETDATE(),UpdateLoginId=@LoginId {1}", tableName, conditionStr);
            parameters.Add(new SqlParameter("@LoginId", loginId));

            // This overload takes no user id, so the log records loginId as the user.
            InsertLog(loginId.ToString(), tableName, Operate.Update, sb.ToString(), parameters.ToArray());

            return SqlHelper.ExecuteNonQuery(ToSqlTransaction(transaction), CommandType.Text, sb.ToString(), parameters.ToArray());
        }

        /// <summary>
        /// 删除数据(事务)
        /// </summary>
        /// <param name="transaction">事务</param>
        /// <param name="tableName">表名</param>
        /// <param name="conditions">查询条件，不含WHERE关键字.如"ColumnName='Value'"</param>
        /// <param name="loginId">当前登录Id</param>
        /// <returns></returns>
        public static int Delete(IDbTransaction transaction, string tableName, string conditions, long loginId)
        {
            // Rejects null or empty condition text before building the statement.
            if (string.IsNullOrEmpty(conditions))
            {
                throw new Exception("更新条件不能为空，否则将会删除表中的所有数据！");
            }
            var parameters = new List<SqlParameter>();

            var sb = new StringBuilder();
            sb.AppendFormat("UPDATE {0} SET IsValid=0,UpdateDate=GETDATE(),UpdateLoginId=@LoginId WHERE {1}", tableName, conditions);
            parameters.Add(new SqlParameter("@LoginId", loginId));
            
            // As in the other transactional delete, loginId is logged in the user position.
            InsertLog(loginId.ToString(), tableName, Operate.Update, sb.ToString(), parameters.ToArray());

            return SqlHelper.ExecuteNonQuery(ToSqlTransaction(transaction), CommandType.Text, sb.ToString(), parameters.ToArray());
        }

        /// <summary>
        /// 设置对应Id的IsValid状态
        /// </summary>
        /// <param name="transaction">事务</param>
        /// <param name="tableName">表名</param>
        /// <param name="ids">Id集合</param>
        /// <param name="isValid">有效状态</param>
        /// <param name="loginId">当前登录Id</param>
        /// <returns></returns>
        public static int SetValid(IDbTransaction transaction, string tableName, string ids, bool isValid, long loginId)
        {
            // @IsValid and @LoginId come first. The @Id parameters are appended to the same list
            // while the IN list is formatted.
            var parameterList = new List<SqlParameter>
                {
                    new SqlParameter("@IsValid", isValid), 
                    new SqlParameter("@LoginId", loginId),
                };

            var sb = new StringBuilder();
            sb.AppendFormat("UPDATE {0} SET IsValid=@IsValid,UpdateDate=GETDATE(),UpdateLoginId=@LoginId WHERE Id IN ({1})", tableName, BuildIdParameters(ids, parameterList));

            // Taken after formatting so the array includes the @Id parameters.
            SqlParameter[] parameters = parameterList.ToArray();

            InsertLog(loginId.ToString(), tableName, Operate.Update, sb.ToString(), parameters);

            return SqlHelper.ExecuteNonQuery(ToSqlTransaction(transaction), CommandType.Text, sb.ToString(), parameters);
        }
        #endregion

        #region 执行存储过程以及T-SQL

        /// <summary>
        /// 执行存储过程，返回结果集
        /// </summary>
        /// <param name="transaction">事务</param>
        /// <param name="spName">存储过程名</param>
        /// <param name="parameters">存储过程参数</param>
        /// <returns></returns>
        public static DataSet ExecuteSp4Dataset(IDbTransaction transaction, string spName, params ParameterInfo[] parameters)
        {
            // Runs the procedure within the transaction, then copies output and return values
            // back.
            var sps = ConvertParameter(parameters);
            var ds = SqlHelper.ExecuteDataset(ToSqlTransaction(transaction),
                                             CommandType.StoredProcedure, spName, sps);
            SetParameterValue(sps, parameters);
            return ds;
        }


        /// <summary>
        /// 执行存储过程，返回DataReader
        /// </summary>
        /// <param name="transaction">事务</param>
        /// <param name="spName">存储过程名</param>
        /// <param name="parameters">存储过程参数</param>
        /// <returns></returns>
        public static IDataReader ExecuteSp4Reader(IDbTransaction transaction, string spName, params ParameterInfo[] parameters)
        {
            // Buffers all result tables in a DataSet first, so the reader does not keep the
            // transaction's connection busy, and output values are final for the copy-back.
            var sps = ConvertParameter(parameters);
            var reader = SqlHelper.ExecuteDataset(ToSqlTransaction(transaction),
                                                 CommandType.StoredProcedure, spName, sps).CreateDataReader();
            SetParameterValue(sps, parameters);
            return reader;
        }

        /// <summary>
        ///  执行存储过程，返回所影响行数
        /// </summary>
        /// <param name="transaction">事务</param>
        /// <param name="spName">存储过程名</param>
        /// <param name="parameters">存储过程参数</param>
        /// <returns></returns>
        public static int ExecuteSp4NonQuery(IDbTransaction transaction, string spName, params ParameterInfo[] parameters)
        {
            // Returns the affected-row count within the transaction after copying output values
            // back.
            var sps = ConvertParameter(parameters);
            var result = SqlHelper.ExecuteNonQuery(ToSqlTransaction(transaction),
                                                   CommandType.StoredProcedure, spName, sps);
            SetParameterValue(sps, parameters);
            return result;
        }

        /// <summary>
        /// 执行存储过程，返回第一列统计结果
        /// </summary>
        /// <param name="transaction">事务</param>
        /// <param name="spName">存储过程名</param>
        /// <param name="parameters">存储过程参数</param>
        /// <returns></returns>
        public static object ExecuteSp4Scalar(IDbTransaction transaction, string spName, params ParameterInfo[] parameters)
        {
            // Returns the procedure's scalar result within the transaction after copying output
            // values back.
            var sps = ConvertParameter(parameters);
            var obj = SqlHelper.ExecuteScalar(ToSqlTransaction(transaction),
                                              CommandType.StoredProcedure, spName, sps);
            SetParameterValue(sps, parameters);
            return obj;
        }


        /// <summary>
        /// 执行SQL语句，返回结果集
        /// </summary>
        /// <param name="transaction">事务</param>
        /// <param name="commandText">SQL语句</param>
        /// <param name="parameters">存储过程参数</param>
        /// <returns></returns>
        public static DataSet ExecuteSQL4Dataset(IDbTransaction transaction, string commandText, params ParameterInfo[] parameters)
        {
            // Runs commandText as text within the transaction and copies output values back.
            var sps = ConvertParameter(parameters);
            var ds = SqlHelper.ExecuteDataset(ToSqlTransaction(transaction),
                                             CommandType.Text, commandText, sps);
            SetParameterValue(sps, parameters);
            return ds;
        }


        /// <summary>
        /// 执行SQL语句，返回DataReader
        /// </summary>
        /// <param name="transaction">事务</param>
        /// <param name="commandText">SQL语句</param>
        /// <param name="parameters">存储过程参数</param>
        /// <returns></returns>
        public static IDataReader ExecuteSQL4Reader(IDbTransaction transaction, string commandText, params ParameterInfo[] parameters)
        {
            // Buffers the batch's results in a DataSet before returning a reader over them.
            var sps = ConvertParameter(parameters);
            var reader = SqlHelper.ExecuteDataset(ToSqlTransaction(transaction),
                                                 CommandType.Text, commandText, sps).CreateDataReader();
            SetParameterValue(sps, parameters);
            return reader;
        }

        /// <summary>
        ///  执行SQL语句，返回所影响行数
        /// </summary>
        /// <param name="transaction">事务</param>
        /// <param name="commandText">SQL语句</param>
        /// <param name="parameters">存储过程参数</param>
        /// <returns></returns>
        public static int ExecuteSQL4NonQuery(IDbTransaction transaction, string commandText, params ParameterInfo[] parameters)
        {
            // Returns the affected-row count of the batch within the transaction.
            var sps = ConvertParameter(parameters);
            var result = SqlHelper.ExecuteNonQuery(ToSqlTransaction(transaction),
                                                   CommandType.Text, commandText, sps);
            SetParameterValue(sps, parameters);
            return result;
        }

        /// <summary>
        /// 执行SQL语句，返回第一列统计结果
        /// </summary>
        /// <param name="transaction">事务</param>
        /// <param name="commandText">SQL语句</param>
        /// <param name="parameters">存储过程参数</param>
        /// <returns></returns>
        public static object ExecuteSQL4Scalar(IDbTransaction transaction, string commandText, params ParameterInfo[] parameters)
        {
            // Returns the batch's scalar result within the transaction after copying output values
            // back.
            var sps = ConvertParameter(parameters);
            var obj = SqlHelper.ExecuteScalar(ToSqlTransaction(transaction),
                                              CommandType.Text, commandText, sps);
            SetParameterValue(sps, parameters);
            return obj;
        }
        #endregion

        #region 写入日志
        
        private static string GetParameterValues(params SqlParameter[] parameters)
        {
            if (parameters == null)
            {
                return string.Empty;
            }

            var sb = new StringBuilder();

            foreach (var para in parameters)
            {
                if (para.Direction == ParameterDirection.Input || para.Direction == ParameterDirection.InputOutput)
                {
                    sb.AppendFormat(",{0}={1}", para.ParameterName, para.Value);
                }
            }

            if (sb.Length > 0)
            {
                // Removes the leading comma that the first pair was written with.
                sb = sb.Remove(0, 1);
            }

            return sb.ToString();
        }

        /// <summary>
        /// Maps the operation to a Chinese label for add, delete or modify, with query as the
        /// fallback. It then writes the user, client IP, table, label and "SQL:...,PARAMS:..."
        /// through InsLogDal. No transaction is passed, so this write is a separate call from the
        /// command being logged.
        /// </summary>
        private static void InsertLog(string user, string table, Operate operate, string sql,
                                      params SqlParameter[] parameters)
        {
            string opStr;
            switch (operate)
            {
                case Operate.Insert:
                    opStr = "添加";
                    break;
                case Operate.Delete:
                    opStr = "删除";
                    break;
                case Operate.Update:
                    opStr = "修改";
                    break;
                default:
                    opStr = "查询";
                    break;
            }

            
            InsLogDal.InsertLog(user, CommonHelper.GetClientIpAddress(), table,
                opStr, string.Format("SQL:{0},PARAMS:{1}", sql, GetParameterValues(parameters)));
        }

        #endregion

        #endregion

        /// <summary>
        /// Operation kinds used only to choose the log label in InsertLog.
        /// </summary>
        private enum Operate
        {
            Insert,
            Delete,
            Update,
            Select
        }

        /// <summary>
        /// 连接上的事务，释放时同时关闭连接
        /// </summary>
        private sealed class ConnectionTransaction : IDbTransaction
        {
            /// <summary>
            /// The connection this wrapper opened, which it must close when disposed.
            /// </summary>
            private readonly SqlConnection _connection;

            /// <summary>
            /// Starts the transaction on a connection that is already open, using SqlClient's
            /// default isolation level.
            /// </summary>
            public ConnectionTransaction(SqlConnection connection)
            {
                _connection = connection;
                Transaction = connection.BeginTransaction();
            }

            public SqlTransaction Transaction { get; private set; }

            /// <summary>
            /// Read from the SqlTransaction, which no longer reports a connection after Commit or
            /// Rollback.
            /// </summary>
            public IDbConnection Connection { get { return Transaction.Connection; } }

            public IsolationLevel IsolationLevel { get { return Transaction.IsolationLevel; } }

            public void Commit()
            {
                Transaction.Commit();
            }

            public void Rollback()
            {
                Transaction.Rollback();
            }

            /// <summary>
            /// Disposing a SqlTransaction that was neither committed nor rolled back rolls it back.
            /// The connection is disposed afterwards, because that rollback needs the connection
            /// still open.
            /// </summary>
            public void Dispose()
            {
                Transaction.Dispose();
                _connection.Dispose();
            }
        }
    }
}
