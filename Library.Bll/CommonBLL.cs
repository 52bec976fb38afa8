/*
 * Static façade over the data access layer for generic table reads and writes and for running
 * stored procedures and raw SQL. Each operation comes in three flavours: one takes an explicit
 * Database, one defaults to Database.Db1, and one takes an IDbTransaction so several calls can
 * share a unit of work. Write methods first stamp audit columns onto the caller's dictionary and
 * then delegate. Those columns come either from Current.GetUserInfo or from explicit
 * userId/loginId arguments. Reader results are turned into dictionaries through ConvertHelper.
 * NonQuery executions write a log entry through InsLogBll before the command is sent.
 */
using System.Collections.Generic;
using System.Data;
using System.Text;
using Library.Common;
using Library.Dal;
using Library.Model;

namespace Library.Bll
{
    /// <summary>
    /// 通用BLL
    /// </summary>
    public static class CommonBLL
    {
        #region Database

        /// <summary>
        /// Opens a transaction on the chosen database through the data layer. The returned
        /// IDbTransaction can be passed to the transaction overloads below, and the caller owns it:
        /// it must commit or roll back and dispose it.
        /// </summary>
        public static IDbTransaction BeginTransaction(Database database)
        {
            return CommonDAL.BeginTransaction(database);
        }

        /// <summary>
        /// Convenience form that always targets Database.Db1, matching the default used by the
        /// parameterless-database overloads further down.
        /// </summary>
        public static IDbTransaction BeginTransaction()
        {
            return BeginTransaction(Database.Db1);
        }

        #endregion

        #region SQL

        /// <summary>
        /// Checks whether any row in tableName matches the structured condition list; the string
        /// overload below takes a ready-made condition fragment and passes it through unchanged.
        /// </summary>
        public static bool Exists(Database database, string tableName, List<ConditionInfo> conditions)
        {
            return CommonDAL.Exists(database, tableName, conditions);
        }

        public static bool Exists(Database database, string tableName, string conditions)
        {
            return CommonDAL.Exists(database, tableName, conditions);
        }

        /// <summary>
        /// Full reader query with explicit ORDER BY and GROUP BY parts. The returned IDataReader is
        /// IDisposable and holds a live result, so whoever receives it must close it.
        /// </summary>
        public static IDataReader GetReader(Database database, string tableName, string selectColumns, string orderBy, string groupBy, List<ConditionInfo> conditions)
        {
            return CommonDAL.GetReader(database, tableName, selectColumns, orderBy, groupBy, conditions);
        }

        /// <summary>
        /// Shorter form without grouping: sortColumns becomes the orderBy argument and groupBy is
        /// passed as null.
        /// </summary>
        public static IDataReader GetReader(Database database, string tableName, string selectColumns, string sortColumns, List<ConditionInfo> conditions)
        {
            return GetReader(database, tableName, selectColumns, sortColumns, null, conditions);
        }

        public static IDataReader GetReader(Database database, string tableName, string selectColumns, string orderBy, string groupBy, string conditions)
        {
            return CommonDAL.GetReader(database, tableName, selectColumns, orderBy, groupBy, conditions);
        }

        public static IDataReader GetReader(Database database, string tableName, string selectColumns, string sortColumns, string conditions)
        {
            return GetReader(database, tableName, selectColumns, sortColumns, null, conditions);
        }

        /// <summary>
        /// Materialises the query into a list of column-name/value dictionaries by handing the
        /// reader from GetReader straight to ConvertHelper.ReaderToDictionaryList.
        /// </summary>
        public static List<Dictionary<string, object>> GetList(Database database, string tableName, string selectColumns, string sortColumns, List<ConditionInfo> conditions)
        {
            return ConvertHelper.ReaderToDictionaryList(GetReader(database, tableName, selectColumns, sortColumns, conditions));
        }

        public static List<Dictionary<string, object>> GetList(Database database, string tableName, string selectColumns, string sortColumns, string conditions)
        {
            return ConvertHelper.ReaderToDictionaryList(GetReader(database, tableName, selectColumns, sortColumns, conditions));
        }

        /// <summary>
        /// Paged query that only accepts a string condition; paging parameters travel in pagedInfo,
        /// and the page plus its metadata come back wrapped in PagedResult&lt;DataSet&gt;.
        /// </summary>
        public static PagedResult<DataSet> GetPagedList(Database database, string tableName, string selectColumns, string sortColumns, string conditions, PagedInfo pagedInfo)
        {
            return CommonDAL.GetPagedList(database, tableName, selectColumns, sortColumns, conditions, pagedInfo);
        }

        /// <summary>
        /// Single-record read: it runs the same reader query with string.Empty as the sort and lets
        /// ConvertHelper.ReaderToDictionary build one dictionary from the reader.
        /// </summary>
        public static Dictionary<string, object> GetModel(Database database, string tableName, string selectColumns, List<ConditionInfo> conditions)
        {
            return ConvertHelper.ReaderToDictionary(GetReader(database, tableName, selectColumns, string.Empty, conditions));
        }

        public static Dictionary<string, object> GetModel(Database database, string tableName, string selectColumns, string conditions)
        {
            return ConvertHelper.ReaderToDictionary(GetReader(database, tableName, selectColumns, string.Empty, conditions));
        }

        public static Dictionary<string, object> GetModel(Database database, string tableName, string selectColumns, int id)
        {
            // Builds a one-item condition list on the Id column, for example id 42 becomes Id
            // Equal "42", and reuses the condition-list overload.
            List<ConditionInfo> conditions = new List<ConditionInfo>
            {
                new ConditionInfo("Id",CompareType.Equal,id.ToString())
            };
            return GetModel(database, tableName, selectColumns, conditions);
        }

        /// <summary>
        /// The caller's dictionary is modified in place: after this call it also holds the two
        /// audit keys.
        /// </summary>
        public static int Add(Database database, string tableName, Dictionary<string, object> model)
        {
            // Dictionary.Add throws ArgumentException if the key already exists, so the model must
            // not already contain CreateUserId or CreateLoginId. Reusing the same dictionary for a
            // second Add therefore fails before any database work.
            model.Add("CreateUserId", Current.GetUserInfo("userid"));
            model.Add("CreateLoginId", Current.GetUserInfo("loginid"));
            return CommonDAL.Add(database, tableName, model);
        }

        public static int Add(Database database, string tableName, List<Dictionary<string, object>> data)
        {
            // The current user and login are read once before the loop, so every row in the batch
            // is stamped with the same values.
            string userId = Current.GetUserInfo("userid");
            string loginId = Current.GetUserInfo("loginid");
            // Every dictionary in data is mutated, and a row that already has either audit key
            // throws and stops the loop. Rows before that point have already been stamped.
            foreach (var model in data)
            {
                model.Add("CreateUserId", userId);
                model.Add("CreateLoginId", loginId);
            }
            return CommonDAL.Add(database, tableName, data);
        }

        /// <summary>
        /// Updates stamp UpdateUserId and UpdateLoginId on the model before delegating. The same
        /// duplicate-key rule as Add applies, so a dictionary cannot be reused for a second update
        /// unchanged.
        /// </summary>
        public static int Update(Database database, string tableName, Dictionary<string, object> model, List<ConditionInfo> conditions)
        {
            model.Add("UpdateUserId", Current.GetUserInfo("userid"));
            model.Add("UpdateLoginId", Current.GetUserInfo("loginid"));
            return CommonDAL.Update(database, tableName, model, conditions);
        }

        public static int Update(Database database, string tableName, Dictionary<string, object> model, string conditions)
        {
            model.Add("UpdateUserId", Current.GetUserInfo("userid"));
            model.Add("UpdateLoginId", Current.GetUserInfo("loginid"));
            return CommonDAL.Update(database, tableName, model, conditions);
        }

        /// <summary>
        /// keyColumns names the columns used to identify the row. When exactly one plain string is
        /// passed, C# picks the string-conditions overload above instead of this one, because a
        /// normal-form match beats the params expanded form. Pass a string array to force
        /// key-column matching.
        /// </summary>
        public static int Update(Database database, string tableName, Dictionary<string, object> model, params string[] keyColumns)
        {
            model.Add("UpdateUserId", Current.GetUserInfo("userid"));
            model.Add("UpdateLoginId", Current.GetUserInfo("loginid"));
            return CommonDAL.Update(database, tableName, model, keyColumns);
        }

        public static int Delete(Database database, string tableName, List<ConditionInfo> conditions)
        {
            // Delete does not touch the model; it parses the current user id as int and the login
            // id as long. A missing or non-numeric value makes int.Parse or long.Parse throw
            // before the delete is attempted.
            return CommonDAL.Delete(database, tableName, conditions, int.Parse(Current.GetUserInfo("userid")), long.Parse(Current.GetUserInfo("loginid")));
        }

        public static int Delete(Database database, string tableName, string conditions)
        {
            return CommonDAL.Delete(database, tableName, conditions, int.Parse(Current.GetUserInfo("userid")), long.Parse(Current.GetUserInfo("loginid")));
        }

        /// <summary>
        /// ids is a single string handed to the data layer as-is; isValid selects the flag value,
        /// and the current user and login are parsed the same way as in Delete.
        /// </summary>
        public static int SetValid(Database database, string tableName, string ids, bool isValid)
        {
            return CommonDAL.SetValid(database, tableName, ids, isValid, int.Parse(Current.GetUserInfo("userid")), long.Parse(Current.GetUserInfo("loginid")));
        }

        public static DataSet ExecuteSp4Dataset(Database database, string spName, params ParameterInfo[] parameters)
        {
            return CommonDAL.ExecuteSp4Dataset(database, spName, parameters);
        }

        public static IDataReader ExecuteSp4Reader(Database database, string spName, params ParameterInfo[] parameters)
        {
            return CommonDAL.ExecuteSp4Reader(database, spName, parameters);
        }

        public static int ExecuteSp4NonQuery(Database database, string spName, params ParameterInfo[] parameters)
        {
            // The log entry is written before the procedure runs, so a failing procedure still
            // leaves a log record. Only input and input-output parameter values appear in it.
            InsLogBll.InsertLog(spName, "NonQuery", GetParameterValues(parameters));
            return CommonDAL.ExecuteSp4NonQuery(database, spName, parameters);
        }

        public static object ExecuteSp4Scalar(Database database, string spName, params ParameterInfo[] parameters)
        {
            return CommonDAL.ExecuteSp4Scalar(database, spName, parameters);
        }

        public static DataSet ExecuteSQL4Dataset(Database database, string commandText, params ParameterInfo[] parameters)
        {
            return CommonDAL.ExecuteSQL4Dataset(database, commandText, parameters);
        }

        public static IDataReader ExecuteSQL4Reader(Database database, string commandText, params ParameterInfo[] parameters)
        {
            return CommonDAL.ExecuteSQL4Reader(database, commandText, parameters);
        }

        public static int ExecuteSQL4NonQuery(Database database, string commandText, params ParameterInfo[] parameters)
        {
            // SQL commands are logged with an empty procedure name and a combined text. For
            // example, commandText "UPDATE T SET A=@a" with one input parameter a=1 logs
            // "SQL:UPDATE T SET A=@a,PARAMS:a=1".
            InsLogBll.InsertLog("", "NonQuery", string.Format("SQL:{0},PARAMS:{1}", commandText, GetParameterValues(parameters)));
            return CommonDAL.ExecuteSQL4NonQuery(database, commandText, parameters);
        }

        public static object ExecuteSQL4Scalar(Database database, string commandText, params ParameterInfo[] parameters)
        {
            return CommonDAL.ExecuteSQL4Scalar(database, commandText, parameters);
        }

        #region 默认使用Db1的多参调用

        /// <summary>
        /// Overloads from here to the end of the region fix the database to Database.Db1 and
        /// forward to the explicit-database versions, so audit stamping and logging behave
        /// identically.
        /// </summary>
        public static bool Exists(string tableName, List<ConditionInfo> conditions)
        {
            return Exists(Database.Db1, tableName, conditions);
        }

        public static bool Exists(string tableName, string conditions)
        {
            return Exists(Database.Db1, tableName, conditions);
        }

        public static IDataReader GetReader(string tableName, string selectColumns, string sortColumns, List<ConditionInfo> conditions)
        {
            return GetReader(Database.Db1, tableName, selectColumns, sortColumns, conditions);
        }

        public static IDataReader GetReader(string tableName, string selectColumns, string sortColumns, string conditions)
        {
            return GetReader(Database.Db1, tableName, selectColumns, sortColumns, conditions);
        }

        public static List<Dictionary<string, object>> GetList(string tableName, string selectColumns, string sortColumns, List<ConditionInfo> conditions)
        {
            return GetList(Database.Db1, tableName, selectColumns, sortColumns, conditions);
        }

        public static List<Dictionary<string, object>> GetList(string tableName, string selectColumns, string sortColumns, string conditions)
        {
            return GetList(Database.Db1, tableName, selectColumns, sortColumns, conditions);
        }

        public static PagedResult<DataSet> GetPagedList(string tableName, string selectColumns, string sortColumns, string conditions, PagedInfo pagedInfo)
        {
            return GetPagedList(Database.Db1, tableName, selectColumns, sortColumns, conditions, pagedInfo);
        }

        public static Dictionary<string, object> GetModel(string tableName, string selectColumns, List<ConditionInfo> conditions)
        {
            return GetModel(Database.Db1, tableName, selectColumns, conditions);
        }

        public static Dictionary<string, object> GetModel(string tableName, string selectColumns, string conditions)
        {
            return GetModel(Database.Db1, tableName, selectColumns, conditions);
        }

        public static Dictionary<string, object> GetModel(string tableName, string selectColumns, int id)
        {
            return GetModel(Database.Db1, tableName, selectColumns, id);
        }

        public static int Add(string tableName, Dictionary<string, object> model)
        {
            return Add(Database.Db1, tableName, model);
        }

        public static int Add(string tableName, List<Dictionary<string, object>> data)
        {
            return Add(Database.Db1, tableName, data);
        }

        public static int Update(string tableName, Dictionary<string, object> model, List<ConditionInfo> conditions)
        {
            return Update(Database.Db1, tableName, model, conditions);
        }

        public static int Update(string tableName, Dictionary<string, object> model, string conditions)
        {
            return Update(Database.Db1, tableName, model, conditions);
        }

        /// <summary>
        /// The same single-string overload resolution applies here: Update(table, model, "Id")
        /// binds to the string-conditions overload rather than to this one.
        /// </summary>
        public static int Update(string tableName, Dictionary<string, object> model, params string[] keyColumns)
        {
            return Update(Database.Db1, tableName, model, keyColumns);
        }

        public static int Delete(string tableName, List<ConditionInfo> conditions)
        {
            return Delete(Database.Db1, tableName, conditions);
        }

        public static int Delete(string tableName, string conditions)
        {
            return Delete(Database.Db1, tableName, conditions);
        }

        public static int SetValid(string tableName, string ids, bool isValid)
        {
            return SetValid(Database.Db1, tableName, ids, isValid);
        }

        public static DataSet ExecuteSp4Dataset(string spName, params ParameterInfo[] parameters)
        {
            return ExecuteSp4Dataset(Database.Db1, spName, parameters);
        }

        public static IDataReader ExecuteSp4Reader(string spName, params ParameterInfo[] parameters)
        {
            return ExecuteSp4Reader(Database.Db1, spName, parameters);
        }

        public static int ExecuteSp4NonQuery(string spName, params ParameterInfo[] parameters)
        {
            return ExecuteSp4NonQuery(Database.Db1, spName, parameters);
        }

        public static object ExecuteSp4Scalar(string spName, params ParameterInfo[] parameters)
        {
            return ExecuteSp4Scalar(Database.Db1, spName, parameters);
        }

        public static DataSet ExecuteSQL4Dataset(string commandText, params ParameterInfo[] parameters)
        {
            return ExecuteSQL4Dataset(Database.Db1, commandText, parameters);
        }

        public static IDataReader ExecuteSQL4Reader(string commandText, params ParameterInfo[] parameters)
        {
            return ExecuteSQL4Reader(Database.Db1, commandText, parameters);
        }

        public static int ExecuteSQL4NonQuery(string commandText, params ParameterInfo[] parameters)
        {
            return ExecuteSQL4NonQuery(Database.Db1, commandText, parameters);
        }

        public static object ExecuteSQL4Scalar(string commandText, params ParameterInfo[] parameters)
        {
            return ExecuteSQL4Scalar(Database.Db1, commandText, parameters);
        }

        #endregion

        #region 单独自定义UserId和LoginId

        /// <summary>
        /// Explicit audit identity variant: the numbers are converted with ToString, for example
        /// userId 7 and loginId 1001 are stored as "7" and "1001". This keeps the stored type
        /// consistent with the string values the Current-based overloads add.
        /// </summary>
        public static int Add(Database database, string tableName, Dictionary<string, object> model, int userId, long loginId)
        {
            model.Add("CreateUserId", userId.ToString());
            model.Add("CreateLoginId", loginId.ToString());
            return CommonDAL.Add(database, tableName, model);
        }

        public static int Add(Database database, string tableName, List<Dictionary<string, object>> data, int userId, long loginId)
        {
            // The two values are boxed once as objects and the same instances are placed in every
            // row of the batch.
            object createUserId = userId.ToString();
            object createLoginId = loginId.ToString();
            foreach (var model in data)
            {
                model.Add("CreateUserId", createUserId);
                model.Add("CreateLoginId", createLoginId);
            }
            return CommonDAL.Add(database, tableName, data);
        }

        /// <summary>
        /// Same as the Current-based update, but the caller supplies identity. This suits callers
        /// running outside a user context.
        /// </summary>
        public static int Update(Database database, string tableName, Dictionary<string, object> model, List<ConditionInfo> conditions, int userId, long loginId)
        {
            model.Add("UpdateUserId", userId.ToString());
            model.Add("UpdateLoginId", loginId.ToString());
            return CommonDAL.Update(database, tableName, model, conditions);
        }

        public static int Update(Database database, string tableName, Dictionary<string, object> model, string conditions, int userId, long loginId)
        {
            model.Add("UpdateUserId", userId.ToString());
            model.Add("UpdateLoginId", loginId.ToString());
            return CommonDAL.Update(database, tableName, model, conditions);
        }

        public static int Update(Database database, string tableName, Dictionary<string, object> model, int userId, long loginId, params string[] keyColumns)
        {
            model.Add("UpdateUserId", userId.ToString());
            model.Add("UpdateLoginId", loginId.ToString());
            return CommonDAL.Update(database, tableName, model, keyColumns);
        }

        /// <summary>
        /// Explicit identity is passed straight through as int and long, so no parsing happens and
        /// no FormatException can arise here, unlike the Current-based Delete.
        /// </summary>
        public static int Delete(Database database, string tableName, List<ConditionInfo> conditions, int userId, long loginId)
        {
            return CommonDAL.Delete(database, tableName, conditions, userId, loginId);
        }

        public static int Delete(Database database, string tableName, string conditions, int userId, long loginId)
        {
            return CommonDAL.Delete(database, tableName, conditions, userId, loginId);
        }

        /// <summary>
        /// Mirrors SetValid above, with the user and login ids supplied directly instead of parsed
        /// from Current.
        /// </summary>
        public static int SetValid(Database database, string tableName, string ids, bool isValid, int userId, long loginId)
        {
            return CommonDAL.SetValid(database, tableName, ids, isValid, userId, loginId);
        }

        #region 默认使用Db1的多参调用

        /// <summary>
        /// Db1 defaults for the explicit-identity overloads, forwarding unchanged to the versions
        /// above.
        /// </summary>
        public static int Add(string tableName, Dictionary<string, object> model, int userId, long loginId)
        {
            return Add(Database.Db1, tableName, model, userId, loginId);
        }

        public static int Add(string tableName, List<Dictionary<string, object>> data, int userId, long loginId)
        {
            return Add(Database.Db1, tableName, data, userId, loginId);
        }

        public static int Update(string tableName, Dictionary<string, object> model, List<ConditionInfo> conditions, int userId, long loginId)
        {
            return Update(Database.Db1, tableName, model, conditions, userId, loginId);
        }

        public static int Update(string tableName, Dictionary<string, object> model, string conditions, int userId, long loginId)
        {
            return Update(Database.Db1, tableName, model, conditions, userId, loginId);
        }

        /// <summary>
        /// keyColumns is last because a params array must be the final parameter, so userId and
        /// loginId come before it.
        /// </summary>
        public static int Update(string tableName, Dictionary<string, object> model, int userId, long loginId, params string[] keyColumns)
        {
            return Update(Database.Db1, tableName, model, userId, loginId, keyColumns);
        }

        public static int Delete(string tableName, List<ConditionInfo> conditions, int userId, long loginId)
        {
            return Delete(Database.Db1, tableName, conditions, userId, loginId);
        }

        public static int Delete(string tableName, string conditions, int userId, long loginId)
        {
            return Delete(Database.Db1, tableName, conditions, userId, loginId);
        }

        public static int SetValid(string tableName, string ids, bool isValid, int userId, long loginId)
        {
            return SetValid(Database.Db1, tableName, ids, isValid, userId, loginId);
        }

        #endregion

        #endregion

        /// <summary>
        /// Asks the data layer whether tableName exists in the given database; no audit or logging
        /// is involved.
        /// </summary>
        public static bool IsTableExists(Database database, string tableName)
        {
            return CommonDAL.IsTableExists(database, tableName);
        }

        /// <summary>
        /// Column metadata comes back from the data layer as a reader and is converted to one
        /// dictionary per column with the same helper used by GetList.
        /// </summary>
        public static List<Dictionary<string, object>> GetTableColumns(Database database, string tableName)
        {
            return ConvertHelper.ReaderToDictionaryList(CommonDAL.GetTableColumns(database, tableName));
        }

        #endregion

        #region Transaction

        /// <summary>
        /// Transaction overloads run each command on the connection bound to the given
        /// IDbTransaction. This lets reads see uncommitted writes made earlier in the same
        /// transaction.
        /// </summary>
        public static bool Exists(IDbTransaction transaction, string tableName, List<ConditionInfo> conditions)
        {
            return CommonDAL.Exists(transaction, tableName, conditions);
        }

        public static bool Exists(IDbTransaction transaction, string tableName, string conditions)
        {
            return CommonDAL.Exists(transaction, tableName, conditions);
        }

        public static IDataReader GetReader(IDbTransaction transaction, string tableName, string selectColumns, string orderBy, string groupBy, List<ConditionInfo> conditions)
        {
            return CommonDAL.GetReader(transaction, tableName, selectColumns, orderBy, groupBy, conditions);
        }

        public static IDataReader GetReader(IDbTransaction transaction, string tableName, string selectColumns, string sortColumns, List<ConditionInfo> conditions)
        {
            // As with the database form, sortColumns becomes orderBy and grouping is passed as
            // null.
            return GetReader(transaction, tableName, selectColumns, sortColumns, null, conditions);
        }

        public static IDataReader GetReader(IDbTransaction transaction, string tableName, string selectColumns, string orderBy, string groupBy, string conditions)
        {
            return CommonDAL.GetReader(transaction, tableName, selectColumns, orderBy, groupBy, conditions);
        }

        public static IDataReader GetReader(IDbTransaction transaction, string tableName, string selectColumns, string sortColumns, string conditions)
        {
            return GetReader(transaction, tableName, selectColumns, sortColumns, null, conditions);
        }

        /// <summary>
        /// The reader is produced inside the transaction and converted right away, so the caller
        /// receives plain dictionaries instead of a reader tied to the transaction's connection.
        /// </summary>
        public static List<Dictionary<string, object>> GetList(IDbTransaction transaction, string tableName, string selectColumns, string sortColumns, List<ConditionInfo> conditions)
        {
            return ConvertHelper.ReaderToDictionaryList(GetReader(transaction, tableName, selectColumns, sortColumns, conditions));
        }

        public static List<Dictionary<string, object>> GetList(IDbTransaction transaction, string tableName, string selectColumns, string sortColumns, string conditions)
        {
            return ConvertHelper.ReaderToDictionaryList(GetReader(transaction, tableName, selectColumns, sortColumns, conditions));
        }

        /// <summary>
        /// Paged query executed inside the transaction, with the same string-only condition form as
        /// the database overload.
        /// </summary>
        public static PagedResult<DataSet> GetPagedList(IDbTransaction transaction, string tableName, string selectColumns, string sortColumns, string conditions, PagedInfo pagedInfo)
        {
            return CommonDAL.GetPagedList(transaction, tableName, selectColumns, sortColumns, conditions, pagedInfo);
        }

        public static Dictionary<string, object> GetModel(IDbTransaction transaction, string tableName, string selectColumns, List<ConditionInfo> conditions)
        {
            // Single-record read inside the transaction, using string.Empty for the sort just like
            // the database version.
            return ConvertHelper.ReaderToDictionary(GetReader(transaction, tableName, selectColumns, string.Empty, conditions));
        }

        public static Dictionary<string, object> GetModel(IDbTransaction transaction, string tableName, string selectColumns, string conditions)
        {
            return ConvertHelper.ReaderToDictionary(GetReader(transaction, tableName, selectColumns, string.Empty, conditions));
        }

        public static Dictionary<string, object> GetModel(IDbTransaction transaction, string tableName, string selectColumns, int id)
        {
            // Same Id Equal id.ToString() condition as the database version, evaluated inside the
            // transaction.
            List<ConditionInfo> conditions = new List<ConditionInfo>
            {
                new ConditionInfo("Id",CompareType.Equal,id.ToString())
            };
            return GetModel(transaction, tableName, selectColumns, conditions);
        }

        public static int Add(IDbTransaction transaction, string tableName, Dictionary<string, object> model)
        {
            // Audit stamping matches the non-transaction Add, including the in-place mutation and
            // the duplicate-key exception.
            model.Add("CreateUserId", Current.GetUserInfo("userid"));
            model.Add("CreateLoginId", Current.GetUserInfo("loginid"));
            return CommonDAL.Add(transaction, tableName, model);
        }

        public static int Add(IDbTransaction transaction, string tableName, List<Dictionary<string, object>> data)
        {
            // Identity is read once for the whole batch, so all rows written in this transaction
            // carry the same creator values.
            string userId = Current.GetUserInfo("userid");
            string loginId = Current.GetUserInfo("loginid");
            foreach (var model in data)
            {
                model.Add("CreateUserId", userId);
                model.Add("CreateLoginId", loginId);
            }
            return CommonDAL.Add(transaction, tableName, data);
        }

        public static int Update(IDbTransaction transaction, string tableName, Dictionary<string, object> model, List<ConditionInfo> conditions)
        {
            // Stamps update audit keys on the model before delegating; the model must not already
            // contain them.
            model.Add("UpdateUserId", Current.GetUserInfo("userid"));
            model.Add("UpdateLoginId", Current.GetUserInfo("loginid"));
            return CommonDAL.Update(transaction, tableName, model, conditions);
        }

        public static int Update(IDbTransaction transaction, string tableName, Dictionary<string, object> model, string conditions)
        {
            model.Add("UpdateUserId", Current.GetUserInfo("userid"));
            model.Add("UpdateLoginId", Current.GetUserInfo("loginid"));
            return CommonDAL.Update(transaction, tableName, model, conditions);
        }

        /// <summary>
        /// The single-string overload-resolution rule described for the database overloads applies
        /// equally here.
        /// </summary>
        public static int Update(IDbTransaction transaction, string tableName, Dictionary<string, object> model, params string[] keyColumns)
        {
            model.Add("UpdateUserId", Current.GetUserInfo("userid"));
            model.Add("UpdateLoginId", Current.GetUserInfo("loginid"));
            return CommonDAL.Update(transaction, tableName, model, keyColumns);
        }

        public static int Delete(IDbTransaction transaction, string tableName, List<ConditionInfo> conditions)
        {
            // The transaction Delete passes only the parsed login id to the data layer and no user
            // id, unlike the database overloads. A non-numeric login id throws FormatException.
            return CommonDAL.Delete(transaction, tableName, conditions, long.Parse(Current.GetUserInfo("loginid")));
        }

        public static int Delete(IDbTransaction transaction, string tableName, string conditions)
        {
            return CommonDAL.Delete(transaction, tableName, conditions, long.Parse(Current.GetUserInfo("loginid")));
        }

        public static int SetValid(IDbTransaction transaction, string tableName, string ids, bool isValid)
        {
            // Like the transaction Delete, this passes only the parsed login id along with ids and
            // the flag.
            return CommonDAL.SetValid(transaction, tableName, ids, isValid, long.Parse(Current.GetUserInfo("loginid")));
        }

        public static DataSet ExecuteSp4Dataset(IDbTransaction transaction, string spName, params ParameterInfo[] parameters)
        {
            return CommonDAL.ExecuteSp4Dataset(transaction, spName, parameters);
        }

        public static IDataReader ExecuteSp4Reader(IDbTransaction transaction, string spName, params ParameterInfo[] parameters)
        {
            return CommonDAL.ExecuteSp4Reader(transaction, spName, parameters);
        }

        public static int ExecuteSp4NonQuery(IDbTransaction transaction, string spName, params ParameterInfo[] parameters)
        {
            // InsertLog is called with no transaction argument, and the entry is written before
            // the procedure executes within the transaction.
            InsLogBll.InsertLog(spName, "NonQuery", GetParameterValues(parameters));
            return CommonDAL.ExecuteSp4NonQuery(transaction, spName, parameters);
        }

        public static object ExecuteSp4Scalar(IDbTransaction transaction, string spName, params ParameterInfo[] parameters)
        {
            return CommonDAL.ExecuteSp4Scalar(transaction, spName, parameters);
        }

        public static DataSet ExecuteSQL4Dataset(IDbTransaction transaction, string commandText, params ParameterInfo[] parameters)
        {
            return CommonDAL.ExecuteSQL4Dataset(transaction, commandText, parameters);
        }

        public static IDataReader ExecuteSQL4Reader(IDbTransaction transaction, string commandText, params ParameterInfo[] parameters)
        {
            return CommonDAL.ExecuteSQL4Reader(transaction, commandText, parameters);
        }

        public static int ExecuteSQL4NonQuery(IDbTransaction transaction, string commandText, params ParameterInfo[] parameters)
        {
            // Logs the SQL text and input parameter values in the same "SQL:...,PARAMS:..." shape
            // as the database overload, then runs the command on the transaction.
            InsLogBll.InsertLog("", "NonQuery", string.Format("SQL:{0},PARAMS:{1}", commandText, GetParameterValues(parameters)));
            return CommonDAL.ExecuteSQL4NonQuery(transaction, commandText, parameters);
        }

        public static object ExecuteSQL4Scalar(IDbTransaction transaction, string commandText, params ParameterInfo[] parameters)
        {
            return CommonDAL.ExecuteSQL4Scalar(transaction, commandText, parameters);
        }

        #endregion

        #region private

        /// <summary>
        /// Builds the parameter text used in log entries. A null array gives an empty string, and
        /// an empty params array also ends with an empty string because nothing is appended.
        /// </summary>
        private static string GetParameterValues(params ParameterInfo[] parameters)
        {
            if (parameters == null) return string.Empty;

            var sb = new StringBuilder();
            foreach (var p in parameters)
            {
                // Output and ReturnValue parameters are skipped, since only values sent to the
                // database are recorded.
                if (p.Direction == ParameterDirection.Input || p.Direction == ParameterDirection.InputOutput)
                {
                    // Each entry is written with a leading comma. For example, inputs a=1 and c=3
                    // around an Output parameter b give ",a=1,c=3".
                    sb.AppendFormat(",{0}={1}", p.Name, p.Value);
                }
            }
            // Drops the first comma so ",a=1,c=3" becomes "a=1,c=3"; the length check keeps Remove
            // from failing when nothing was appended.
            if (sb.Length > 0) sb = sb.Remove(0, 1);

            return sb.ToString();
        }

        #endregion
    }
}
