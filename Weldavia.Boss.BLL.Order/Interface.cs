using System;
using System.Data;
using System.Collections.Generic;
using System.Linq.Expressions;

using Library.Bll;

namespace Weldavia.Boss.BLL.Order
{
    /// <summary>
    /// 业务处理接口
    /// </summary>
    public interface IDeal
    {
        /// <summary>
        /// Assigns a handler to the task under the given rule sign inside the caller's transaction;
        /// by the convention here an empty string means success and any other text is an error
        /// message.
        /// </summary>
        string Assign(IDbTransaction transaction, Task task, string sign);
    }

    /// <summary>
    /// 规范接口
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public interface ISpecification<T>
    {
        /// <summary>
        /// Tests one object in memory; Expression carries the same condition as a tree so a
        /// persistence layer can turn it into a query.
        /// </summary>
        bool IsSatisfiedBy(T obj);

        Expression<Func<T, bool>> Expression { get; }
    }

    /// <summary>
    /// 持久化接口
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public interface IPersistence<T> where T : class
    {
        #region 查询数据

        /// <summary>
        /// 判断数据是否存在
        /// </summary>
        /// <param name="spec"></param>
        /// <returns></returns>
        bool Exists(ISpecification<T> spec);

        /// <summary>
        /// 获取数据模型
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        T GetModel(int id);

        /// <summary>
        /// 获取数据模型
        /// </summary>
        /// <param name="spec"></param>
        /// <returns></returns>
        T GetModel(ISpecification<T> spec);

        /// <summary>
        /// 获取数据模型集
        /// </summary>
        /// <param name="spec"></param>
        /// <returns></returns>
        List<T> GetList(ISpecification<T> spec);
               
        #endregion

        #region 执行命令

        #region 无事务

        #region 添加

        /// <summary>
        /// 添加数据
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        int Add(T model);

        /// <summary>
        /// 添加数据
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        int Add(Dictionary<string, object> model);

        /// <summary>
        /// 添加数据集
        /// </summary>
        /// <param name="models"></param>
        /// <returns></returns>
        int Add(List<T> models);

        /// <summary>
        /// 添加数据集
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        int Add(List<Dictionary<string, object>> models);

        #endregion

        #region 删除

        /// <summary>
        /// 删除数据
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        int Delete(int id);

        /// <summary>
        /// 删除数据
        /// </summary>
        /// <param name="spec"></param>
        /// <returns></returns>
        int Delete(ISpecification<T> spec);
   
        #endregion

        #region 更新

        /// <summary>
        /// 更新数据
        /// </summary>
        /// <param name="newModel"></param>
        /// <param name="oldModel"></param>
        /// <param name="spec"></param>
        /// <returns></returns>
        int Update(T newModel, T oldModel, ISpecification<T> spec);

        /// <summary>
        /// 更新数据
        /// </summary>
        /// <param name="newModel"></param>
        /// <param name="oldModel"></param>
        /// <param name="spec"></param>
        /// <returns></returns>
        int Update(Dictionary<string, object> newModel, Dictionary<string, object> oldModel, ISpecification<T> spec);

        /// <summary>
        /// 更新数据
        /// </summary>
        /// <param name="newModel"></param>
        /// <param name="oldModel"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        int Update(T newModel, T oldModel, int id);

        /// <summary>
        /// 更新数据
        /// </summary>
        /// <param name="newModel"></param>
        /// <param name="oldModel"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        int Update(Dictionary<string, object> newModel, Dictionary<string, object> oldModel, int id);

        /// <summary>
        /// 更新数据
        /// </summary>
        /// <param name="model"></param>
        /// <param name="spec"></param>
        /// <returns></returns>
        int Update(T model, ISpecification<T> spec);

        /// <summary>
        /// 更新数据
        /// </summary>
        /// <param name="model"></param>
        /// <param name="spec"></param>
        /// <returns></returns>
        int Update(Dictionary<string, object> model, ISpecification<T> spec);

        /// <summary>
        /// 更新数据
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        int Update(T model);

        /// <summary>
        /// 更新数据
        /// </summary>
        /// <param name="model"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        int Update(Dictionary<string, object> model, int id);

        #endregion

        #endregion

        #region 有事务

        #region 查询数据

        /// <summary>
        /// 判断数据是否存在
        /// </summary>
        /// <param name="spec"></param>
        /// <returns></returns>
        bool Exists(IDbTransaction transaction, ISpecification<T> spec);

        /// <summary>
        /// 获取数据模型
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        T GetModel(IDbTransaction transaction, int id);

        /// <summary>
        /// 获取数据模型
        /// </summary>
        /// <param name="spec"></param>
        /// <returns></returns>
        T GetModel(IDbTransaction transaction, ISpecification<T> spec);

        /// <summary>
        /// 获取数据模型集
        /// </summary>
        /// <param name="spec"></param>
        /// <returns></returns>
        List<T> GetList(IDbTransaction transaction, ISpecification<T> spec);

        #endregion

        #region 添加

        /// <summary>
        /// 添加数据
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        int Add(IDbTransaction transaction, T model);

        /// <summary>
        /// 添加数据
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        int Add(IDbTransaction transaction, Dictionary<string, object> model);

        /// <summary>
        /// 添加数据集
        /// </summary>
        /// <param name="models"></param>
        /// <returns></returns>
        int Add(IDbTransaction transaction, List<T> models);

        /// <summary>
        /// 添加数据集
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        int Add(IDbTransaction transaction, List<Dictionary<string, object>> models);

        #endregion

        #region 删除

        /// <summary>
        /// 删除数据
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        int Delete(IDbTransaction transaction, int id);

        /// <summary>
        /// 删除数据
        /// </summary>
        /// <param name="spec"></param>
        /// <returns></returns>
        int Delete(IDbTransaction transaction, ISpecification<T> spec);

        #endregion

        #region 更新

        /// <summary>
        /// 更新数据
        /// </summary>
        /// <param name="newModel"></param>
        /// <param name="oldModel"></param>
        /// <param name="spec"></param>
        /// <returns></returns>
        int Update(IDbTransaction transaction, T newModel, T oldModel, ISpecification<T> spec);

        /// <summary>
        /// 更新数据
        /// </summary>
        /// <param name="newModel"></param>
        /// <param name="oldModel"></param>
        /// <param name="spec"></param>
        /// <returns></returns>
        int Update(IDbTransaction transaction, Dictionary<string, object> newModel, Dictionary<string, object> oldModel, ISpecification<T> spec);

        /// <summary>
        /// 更新数据
        /// </summary>
        /// <param name="newModel"></param>
        /// <param name="oldModel"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        int Update(IDbTransaction transaction, T newModel, T oldModel, int id);

        /// <summary>
        /// 更新数据
        /// </summary>
        /// <param name="newModel"></param>
        /// <param name="oldModel"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        int Update(IDbTransaction transaction, Dictionary<string, object> newModel, Dictionary<string, object> oldModel, int id);

        /// <summary>
        /// 更新数据
        /// </summary>
        /// <param name="model"></param>
        /// <param name="spec"></param>
        /// <returns></returns>
        int Update(IDbTransaction transaction, T model, ISpecification<T> spec);

        /// <summary>
        /// 更新数据
        /// </summary>
        /// <param name="model"></param>
        /// <param name="spec"></param>
        /// <returns></returns>
        int Update(IDbTransaction transaction, Dictionary<string, object> model, ISpecification<T> spec);

        /// <summary>
        /// 更新数据
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        int Update(IDbTransaction transaction, T model);

        /// <summary>
        /// 更新数据
        /// </summary>
        /// <param name="model"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        int Update(IDbTransaction transaction, Dictionary<string, object> model, int id);

        #endregion

        #endregion

        #endregion
    }

    /// <summary>
    /// 定义具有相同结构的数据表信息
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public interface IModelTable<T>
    {
        /// <summary>
        /// 表名
        /// </summary>
        string TableName { get; }

        /// <summary>
        /// 字段名
        /// </summary>
        string Columns { get; }

        /// <summary>
        /// 数据库检索过滤子句
        /// </summary>
        string WhereSub { get; }

        /// <summary>
        /// 排序字段名
        /// </summary>
        string SortColumns { get; }

        /// <summary>
        /// 将读取器转换为数据模型
        /// </summary>
        /// <param name="reader"></param>
        /// <returns></returns>
        T ToModel(IDataReader reader);

        /// <summary>
        /// 将模型转换为字典类型
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        Dictionary<string, object> ToDictionary(T model);
    }
}
