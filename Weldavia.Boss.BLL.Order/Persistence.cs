/*
 * Maps models of type T to rows of one table in the order database and back, with all
 * table-specific knowledge (table name, column list, sort columns, extra filter, row and
 * dictionary conversion) coming from the IModelTable<T> passed in. Each read, insert, delete and
 * update exists twice: one form passes the database constant to CommonBLL, the other passes a
 * caller's IDbTransaction so several calls can commit or roll back together. Typed overloads
 * convert models with ModelTable.ToDictionary and then delegate to the dictionary overloads, so
 * the dictionary forms are where the real work happens. Conditions come either from an Id equality
 * ConditionInfo or from a specification's expression turned into SQL text.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Library.Bll;
using Library.Common;

namespace Weldavia.Boss.BLL.Order
{
    #region Persistence

    /// <summary>
    /// 持久化类
    /// </summary>
    /// <typeparam name="T">数据模型</typeparam>
    public class Persistence<T> : IPersistence<T> where T : class
    {
        #region Constructor

        /// <summary>
        /// 初始化方法
        /// </summary>
        /// <param name="modelTable">模型&amp;表</param>
        public Persistence(IModelTable<T> modelTable)
        {
            // Every method reads TableName, Columns, SortColumns and WhereSub from this object, so
            // one Persistence instance serves exactly one table.
            this.ModelTable = modelTable;
        }

        #endregion

        #region Properties

        /// <summary>
        /// 获取模型表
        /// </summary>
        public IModelTable<T> ModelTable { get; private set; }

        #endregion

        #region IPersistence Methods

        #region Query

        /// <summary>
        /// 确定是否存在指定条件的模型
        /// </summary>
        /// <param name="spec">表达式</param>
        /// <returns>是否存在</returns>
        public bool Exists(ISpecification<T> spec)
        {
            // The existence check goes through BuildWhereSQL, so the model table's WhereSub filter
            // is combined with the specification's condition.
            return CommonBLL.Exists(Database.WeldaVia_Boss_Order, ModelTable.TableName, BuildWhereSQL(spec));
        }

        /// <summary>
        /// 根据ID获取指定模型
        /// </summary>
        /// <param name="id">ID</param>
        /// <returns>model</returns>
        public T GetModel(int id)
        {
            // Stays null (default of a reference type) when no row matches, which is how callers
            // learn that the Id was not found.
            T model = default(T);
            var conds = new List<ConditionInfo>();
            // The Id travels as text inside the condition, e.g. id 42 becomes Value "42" compared
            // with Equal on the Id field.
            conds.Add(new ConditionInfo { FieldName = "Id", CompareType = CompareType.Equal, Value = id.ToString() });
            // No sort columns are passed because at most one row is expected for an Id.
            using (IDataReader reader = CommonBLL.GetReader(Database.WeldaVia_Boss_Order, ModelTable.TableName, ModelTable.Columns, null, conds))
            {
                // Only the first row is turned into a model; any further rows the reader holds are
                // ignored.
                if (reader.Read())
                {
                    model = ModelTable.ToModel(reader);
                }
                reader.Close();
            }

            // Returns null rather than throwing when nothing matched.
            return model;
        }

        /// <summary>
        /// 根据语句获取指定模型
        /// </summary>
        /// <param name="spec">表达式</param>
        /// <returns>model</returns>
        public T GetModel(ISpecification<T> spec)
        {
            T model = default(T);
            // Unlike GetList, no sort order is given here, so when the specification matches
            // several rows this code does not determine which one comes first and is returned.
            using (IDataReader reader = CommonBLL.GetReader(Database.WeldaVia_Boss_Order, ModelTable.TableName, ModelTable.Columns, null, BuildWhereSQL(spec)))
            {
                if (reader.Read())
                {
                    model = ModelTable.ToModel(reader);
                }
                reader.Close();
            }

            return model;
        }

        /// <summary>
        /// 根据语句获取指定模型集合
        /// </summary>
        /// <param name="spec">表达式</param>
        /// <returns>models</returns>
        public List<T> GetList(ISpecification<T> spec)
        {
            var models = new List<T>();
            // Rows come back ordered by the model table's SortColumns, and every row read is
            // converted and appended in that order.
            using (IDataReader reader = CommonBLL.GetReader(Database.WeldaVia_Boss_Order, ModelTable.TableName, ModelTable.Columns, ModelTable.SortColumns, BuildWhereSQL(spec)))
            {
                while (reader.Read())
                {
                    models.Add(ModelTable.ToModel(reader));
                }
                reader.Close();
            }

            return models;
        }

        #endregion

        #region Update

        /// <summary>
        /// 增加
        /// </summary>
        /// <param name="model">模型</param>
        /// <returns>影响的行数</returns>
        public int Add(T model)
        {
            // The dictionary produced by ToDictionary goes through the dictionary overload, so it
            // also gets the CreateDate handling.
            return Add(ModelTable.ToDictionary(model));
        }

        /// <summary>
        /// 增加
        /// </summary>
        /// <param name="model">模型</param>
        /// <returns>影响的行数</returns>
        public int Add(Dictionary<string, object> model)
        {
            // Ensures each inserted row carries a creation time; the caller's dictionary is
            // changed in place, so the caller sees the added or replaced CreateDate afterwards.
            if (model.ContainsKey("CreateDate"))
            {
                // A value of default(DateTime) counts as unset and is replaced with the current
                // time; Convert.ToDateTime(null) also yields that default, so a null CreateDate is
                // replaced too.
                if (Convert.ToDateTime(model["CreateDate"]) == default(DateTime))
                    model["CreateDate"] = DateTime.Now;
            }
            else
            {
                // When the key is missing altogether, a CreateDate of DateTime.Now is added.
                model.Add("CreateDate", DateTime.Now);
            }
            // Returns whatever count CommonBLL.Add reports for this single insert.
            return CommonBLL.Add(Database.WeldaVia_Boss_Order, ModelTable.TableName, model);
        }

        /// <summary>
        /// 增加多条数据（强类型List）
        /// </summary>
        /// <param name="models">数据集（强类型List）</param>
        /// <returns>影响的行数</returns>
        public int Add(List<T> models)
        {
            // A null list returns 0 without touching the database; an empty list is still handed
            // on to CommonBLL.
            if (models == null) return 0;
            List<Dictionary<string, object>> listDict = new List<Dictionary<string, object>>();
            foreach (var model in models)
            {
                listDict.Add(ModelTable.ToDictionary(model));
            }
            // The batch goes to the list overload, which passes the dictionaries on as built,
            // without the CreateDate stamping that the single-model insert applies.
            return Add(listDict);
        }

        /// <summary>
        /// 增加多条数据（Dictionary List）
        /// </summary>
        /// <param name="models">数据集（Dictionary List）</param>
        /// <returns>影响的行数</returns>
        public int Add(List<Dictionary<string, object>> models)
        {
            // All dictionaries in the list are inserted into the same table in one CommonBLL call.
            return CommonBLL.Add(Database.WeldaVia_Boss_Order, ModelTable.TableName, models);
        }

        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="id">id</param>
        /// <returns>影响的行数</returns>
        public int Delete(int id)
        {
            var conds = new List<ConditionInfo>();
            // Deletes by exact Id match; the count returned is 0 when no row has that Id, as
            // reported by CommonBLL.
            conds.Add(new ConditionInfo { FieldName = "Id", CompareType = CompareType.Equal, Value = id.ToString() });
            return CommonBLL.Delete(Database.WeldaVia_Boss_Order, ModelTable.TableName, conds);
        }

        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="spec">表达式</param>
        /// <returns>影响的行数</returns>
        public int Delete(ISpecification<T> spec)
        {
            // The where clause comes straight from the expression's SQL; BuildWhereSQL and the
            // model table's WhereSub are not applied on this path.
            return CommonBLL.Delete(Database.WeldaVia_Boss_Order, ModelTable.TableName, ConvertHelper.ExpressionToSQL(spec.Expression));
        }

        /// <summary>
        /// 更新
        /// </summary>
        /// <param name="newModel">最新模型</param>
        /// <param name="oldModel">最旧模型</param>
        /// <param name="spec">表达式</param>
        /// <returns>影响的行数</returns>
        public int Update(T newModel, T oldModel, ISpecification<T> spec)
        {
            // Both models are turned into dictionaries so that the comparison of old and new
            // values can happen key by key.
            return Update(ModelTable.ToDictionary(newModel), ModelTable.ToDictionary(oldModel), spec);
        }

        /// <summary>
        /// 更新
        /// </summary>
        /// <param name="newModel">最新模型</param>
        /// <param name="oldModel">最旧模型</param>
        /// <param name="spec">表达式</param>
        /// <returns>影响的行数</returns>
        public int Update(Dictionary<string, object> newModel, Dictionary<string, object> oldModel, ISpecification<T> spec)
        {
            // Only the result of CommonHelper.GetDifferents for the new and old dictionaries is
            // handed on as the set of columns to write, so the old model must be the state the row
            // had before the change.
            var diff = CommonHelper.GetDifferents(newModel, oldModel);
            // The condition is the expression's SQL alone, without WhereSub.
            return CommonBLL.Update(Database.WeldaVia_Boss_Order, ModelTable.TableName, diff, ConvertHelper.ExpressionToSQL(spec.Expression));
        }

        /// <summary>
        /// 更新
        /// </summary>
        /// <param name="newModel">最新模型</param>
        /// <param name="oldModel">最旧模型</param>
        /// <param name="id">更新条目</param>
        /// <returns>影响的行数</returns>
        public int Update(T newModel, T oldModel, int id)
        {
            // Converts both models, then the Id overload builds the Id condition and writes the
            // computed differences.
            return Update(ModelTable.ToDictionary(newModel), ModelTable.ToDictionary(oldModel), id);
        }

        /// <summary>
        /// 更新
        /// </summary>
        /// <param name="newModel">最新模型</param>
        /// <param name="oldModel">最旧模型</param>
        /// <param name="id">更新条目</param>
        /// <returns>影响的行数</returns>
        public int Update(Dictionary<string, object> newModel, Dictionary<string, object> oldModel, int id)
        {
            var conds = new List<ConditionInfo>();
            conds.Add(new ConditionInfo { FieldName = "Id", CompareType = CompareType.Equal, Value = id.ToString() });
            // The condition and the column set are independent: the Id picks the row, the
            // difference of the two dictionaries picks the columns.
            var diff = CommonHelper.GetDifferents(newModel, oldModel);
            return CommonBLL.Update(Database.WeldaVia_Boss_Order, ModelTable.TableName, diff, conds);
        }

        /// <summary>
        /// 更新
        /// </summary>
        /// <param name="model">模型</param>
        /// <param name="spec">表达式</param>
        /// <returns>影响的行数</returns>
        public int Update(T model, ISpecification<T> spec)
        {
            // No old model is involved here, so every key that ToDictionary produces is written.
            return Update(ModelTable.ToDictionary(model), spec);
        }

        /// <summary>
        /// 更新
        /// </summary>
        /// <param name="model">模型</param>
        /// <param name="spec">表达式</param>
        /// <returns>影响的行数</returns>
        public int Update(Dictionary<string, object> model, ISpecification<T> spec)
        {
            // The whole dictionary is written to all rows matched by the expression's SQL, without
            // comparing against earlier values.
            return CommonBLL.Update(Database.WeldaVia_Boss_Order, ModelTable.TableName, model, ConvertHelper.ExpressionToSQL(spec.Expression));
        }

        /// <summary>
        /// 更新
        /// </summary>
        /// <param name="model">模型</param>
        /// <returns>影响的行数</returns>
        public int Update(T model)
        {
            // The target row is taken from the dictionary's own "Id" entry, so this overload
            // depends on ToDictionary including an Id key.
            var dict = ModelTable.ToDictionary(model);
            // Convert.ToInt32 turns the stored Id value into the int that the Id overload then
            // formats back into text for the condition.
            return Update(dict, Convert.ToInt32(dict["Id"]));
        }

        /// <summary>
        /// 更新
        /// </summary>
        /// <param name="model">模型</param>
        /// <param name="id">id</param>
        /// <returns>影响的行数</returns>
        public int Update(Dictionary<string, object> model, int id)
        {
            var conds = new List<ConditionInfo>();
            conds.Add(new ConditionInfo { FieldName = "Id", CompareType = CompareType.Equal, Value = id.ToString() });
            // Writes every entry of the dictionary to the row whose Id matches.
            return CommonBLL.Update(Database.WeldaVia_Boss_Order, ModelTable.TableName, model, conds);
        }

        #endregion

        #region Query - Transaction

        /// <summary>
        /// 确定是否存在指定条件的模型
        /// </summary>
        /// <param name="transaction">事务</param>
        /// <param name="spec">表达式</param>
        /// <returns>是否存在</returns>
        public bool Exists(IDbTransaction transaction, ISpecification<T> spec)
        {
            // Same check as the non-transactional Exists, but it runs on the transaction's
            // connection, so it can see rows written earlier in that transaction.
            return CommonBLL.Exists(transaction, ModelTable.TableName, BuildWhereSQL(spec));
        }

        /// <summary>
        /// 根据ID获取指定模型
        /// </summary>
        /// <param name="transaction">事务</param>
        /// <param name="id">ID</param>
        /// <returns>model</returns>
        public T GetModel(IDbTransaction transaction, int id)
        {
            T model = default(T);
            var conds = new List<ConditionInfo>();
            conds.Add(new ConditionInfo { FieldName = "Id", CompareType = CompareType.Equal, Value = id.ToString() });
            // Reads within the transaction; as in the other Id lookup, null is returned when no
            // row has that Id.
            using (IDataReader reader = CommonBLL.GetReader(transaction, ModelTable.TableName, ModelTable.Columns, null, conds))
            {
                if (reader.Read())
                {
                    model = ModelTable.ToModel(reader);
                }
                reader.Close();
            }

            return model;
        }

        /// <summary>
        /// 根据语句获取指定模型
        /// </summary>
        /// <param name="transaction">事务</param>
        /// <param name="spec">表达式</param>
        /// <returns>model</returns>
        public T GetModel(IDbTransaction transaction, ISpecification<T> spec)
        {
            T model = default(T);
            // Returns only the first row read, with no sort order given, and null when nothing
            // matches the combined condition.
            using (IDataReader reader = CommonBLL.GetReader(transaction, ModelTable.TableName, ModelTable.Columns, null, BuildWhereSQL(spec)))
            {
                if (reader.Read())
                {
                    model = ModelTable.ToModel(reader);
                }
                reader.Close();
            }

            return model;
        }

        /// <summary>
        /// 根据语句获取指定模型集合
        /// </summary>
        /// <param name="transaction">事务</param>
        /// <param name="spec">表达式</param>
        /// <returns>models</returns>
        public List<T> GetList(IDbTransaction transaction, ISpecification<T> spec)
        {
            var models = new List<T>();
            // Rows are read within the transaction and ordered by SortColumns, like the
            // non-transactional GetList.
            using (IDataReader reader = CommonBLL.GetReader(transaction, ModelTable.TableName, ModelTable.Columns, ModelTable.SortColumns, BuildWhereSQL(spec)))
            {
                while (reader.Read())
                {
                    models.Add(ModelTable.ToModel(reader));
                }
                reader.Close();
            }

            return models;
        }

        #endregion

        #region Update - Transaction

        /// <summary>
        /// 增加
        /// </summary>
        /// <param name="transaction">事务</param>
        /// <param name="model">模型</param>
        /// <returns>影响的行数</returns>
        public int Add(IDbTransaction transaction, T model)
        {
            // Converts the model and inserts it through the transaction-bound dictionary overload.
            return Add(transaction, ModelTable.ToDictionary(model));
        }

        /// <summary>
        /// 增加
        /// </summary>
        /// <param name="transaction">事务</param>
        /// <param name="model">模型</param>
        /// <returns>影响的行数</returns>
        public int Add(IDbTransaction transaction, Dictionary<string, object> model)
        {
            // The dictionary is passed on as given; no CreateDate is added or filled in on this
            // transactional path.
            return CommonBLL.Add(transaction, ModelTable.TableName, model);
        }

        /// <summary>
        /// 增加多条数据（强类型List）
        /// </summary>
        /// <param name="transaction">事务</param>
        /// <param name="models">数据集（强类型List）</param>
        /// <returns>影响的行数</returns>
        public int Add(IDbTransaction transaction, List<T> models)
        {
            // A null list returns 0 without touching the transaction.
            if (models == null) return 0;
            List<Dictionary<string, object>> listDict = new List<Dictionary<string, object>>();
            foreach (var model in models)
            {
                listDict.Add(ModelTable.ToDictionary(model));
            }
            return Add(transaction, listDict);
        }

        /// <summary>
        /// 增加多条数据（Dictionary List）
        /// </summary>
        /// <param name="transaction">事务</param>
        /// <param name="models">数据集（Dictionary List）</param>
        /// <returns>影响的行数</returns>
        public int Add(IDbTransaction transaction, List<Dictionary<string, object>> models)
        {
            // All rows are inserted through the caller's transaction, so they commit or roll back
            // together with the caller's other work.
            return CommonBLL.Add(transaction, ModelTable.TableName, models);
        }

        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="transaction">事务</param>
        /// <param name="id">id</param>
        /// <returns>影响的行数</returns>
        public int Delete(IDbTransaction transaction, int id)
        {
            var conds = new List<ConditionInfo>();
            conds.Add(new ConditionInfo { FieldName = "Id", CompareType = CompareType.Equal, Value = id.ToString() });
            // Deletes by Id inside the transaction; nothing is final until the caller commits.
            return CommonBLL.Delete(transaction, ModelTable.TableName, conds);
        }

        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="transaction">事务</param>
        /// <param name="spec">表达式</param>
        /// <returns>影响的行数</returns>
        public int Delete(IDbTransaction transaction, ISpecification<T> spec)
        {
            // Like the non-transactional form, this uses the expression's SQL directly, without
            // WhereSub.
            return CommonBLL.Delete(transaction, ModelTable.TableName, ConvertHelper.ExpressionToSQL(spec.Expression));
        }

        /// <summary>
        /// 更新
        /// </summary>
        /// <param name="transaction">事务</param>
        /// <param name="newModel">最新模型</param>
        /// <param name="oldModel">最旧模型</param>
        /// <param name="spec">表达式</param>
        /// <returns>影响的行数</returns>
        public int Update(IDbTransaction transaction, T newModel, T oldModel, ISpecification<T> spec)
        {
            return Update(transaction, ModelTable.ToDictionary(newModel), ModelTable.ToDictionary(oldModel), spec);
        }

        /// <summary>
        /// 更新
        /// </summary>
        /// <param name="transaction">事务</param>
        /// <param name="newModel">最新模型</param>
        /// <param name="oldModel">最旧模型</param>
        /// <param name="spec">表达式</param>
        /// <returns>影响的行数</returns>
        public int Update(IDbTransaction transaction, Dictionary<string, object> newModel, Dictionary<string, object> oldModel, ISpecification<T> spec)
        {
            // Only the columns that GetDifferents returns for the new and old dictionaries are
            // written, to the rows selected by the expression.
            var diff = CommonHelper.GetDifferents(newModel, oldModel);
            return CommonBLL.Update(transaction, ModelTable.TableName, diff, ConvertHelper.ExpressionToSQL(spec.Expression));
        }

        /// <summary>
        /// 更新
        /// </summary>
        /// <param name="transaction">事务</param>
        /// <param name="newModel">最新模型</param>
        /// <param name="oldModel">最旧模型</param>
        /// <param name="id">更新条目</param>
        /// <returns>影响的行数</returns>
        public int Update(IDbTransaction transaction, T newModel, T oldModel, int id)
        {
            return Update(transaction, ModelTable.ToDictionary(newModel), ModelTable.ToDictionary(oldModel), id);
        }

        /// <summary>
        /// 更新
        /// </summary>
        /// <param name="transaction">事务</param>
        /// <param name="newModel">最新模型</param>
        /// <param name="oldModel">最旧模型</param>
        /// <param name="id">更新条目</param>
        /// <returns>影响的行数</returns>
        public int Update(IDbTransaction transaction, Dictionary<string, object> newModel, Dictionary<string, object> oldModel, int id)
        {
            var conds = new List<ConditionInfo>();
            conds.Add(new ConditionInfo { FieldName = "Id", CompareType = CompareType.Equal, Value = id.ToString() });
            // The Id condition selects the row; the dictionary differences select which columns
            // change.
            var diff = CommonHelper.GetDifferents(newModel, oldModel);
            return CommonBLL.Update(transaction, ModelTable.TableName, diff, conds);
        }

        /// <summary>
        /// 更新
        /// </summary>
        /// <param name="transaction">事务</param>
        /// <param name="model">模型</param>
        /// <param name="spec">表达式</param>
        /// <returns>影响的行数</returns>
        public int Update(IDbTransaction transaction, T model, ISpecification<T> spec)
        {
            // Every key of the converted model is written, as no old model is available to compare
            // against.
            return Update(transaction, ModelTable.ToDictionary(model), spec);
        }

        /// <summary>
        /// 更新
        /// </summary>
        /// <param name="transaction">事务</param>
        /// <param name="model">模型</param>
        /// <param name="spec">表达式</param>
        /// <returns>影响的行数</returns>
        public int Update(IDbTransaction transaction, Dictionary<string, object> model, ISpecification<T> spec)
        {
            // Writes the full dictionary to all rows matched by the expression inside the
            // transaction.
            return CommonBLL.Update(transaction, ModelTable.TableName, model, ConvertHelper.ExpressionToSQL(spec.Expression));
        }

        /// <summary>
        /// 更新
        /// </summary>
        /// <param name="transaction">事务</param>
        /// <param name="model">模型</param>
        /// <returns>影响的行数</returns>
        public int Update(IDbTransaction transaction, T model)
        {
            var dict = ModelTable.ToDictionary(model);
            // Reads the row Id from the dictionary's "Id" entry and updates that row inside the
            // transaction.
            return Update(transaction, dict, Convert.ToInt32(dict["Id"]));
        }

        /// <summary>
        /// 更新
        /// </summary>
        /// <param name="transaction">事务</param>
        /// <param name="model">模型</param>
        /// <param name="id">id</param>
        /// <returns>影响的行数</returns>
        public int Update(IDbTransaction transaction, Dictionary<string, object> model, int id)
        {
            var conds = new List<ConditionInfo>();
            conds.Add(new ConditionInfo { FieldName = "Id", CompareType = CompareType.Equal, Value = id.ToString() });
            // All dictionary entries are written to the matching Id within the caller's
            // transaction.
            return CommonBLL.Update(transaction, ModelTable.TableName, model, conds);
        }

        #endregion

        #region Public

        #region BuildWhereSQL

        /// <summary>
        /// 创建附加条件后的语句
        /// </summary>
        /// <param name="spec">表达式</param>
        /// <returns>SQL语句</returns>
        private string BuildWhereSQL(ISpecification<T> spec)
        {
            // Used by the Exists, GetModel(spec) and GetList paths to turn the specification into
            // a where clause for CommonBLL.
            var sql = ConvertHelper.ExpressionToSQL(spec.Expression);
            if (!string.IsNullOrEmpty(ModelTable.WhereSub))
            {
                // With no condition from the expression, the table's fixed filter becomes the
                // whole clause.
                if (string.IsNullOrEmpty(sql))
                {
                    sql = ModelTable.WhereSub;
                }
                else
                {
                    // Each side is wrapped in parentheses so an OR in either part stays inside it;
                    // e.g. WhereSub "A = 1" and expression SQL "B = 2 OR C = 3" give "(A = 1) AND
                    // (B = 2 OR C = 3)", keeping rows with C = 3 but A other than 1 out.
                    sql = string.Format("({0}) AND ({1})", ModelTable.WhereSub, sql);
                }
            }
            // When WhereSub is null or empty, the expression's SQL is returned unchanged.
            return sql;
        }

        #endregion

        #endregion

        #endregion
    }

    #endregion
}
