/*
 * Wraps a lambda predicate over T in a specification object that Persistence can translate into
 * SQL and that can also be checked in memory.
 */
using System;
using System.Linq.Expressions;

namespace Weldavia.Boss.BLL.Order
{
    #region Specification

    #region Specification

    /// <summary>
    /// Specification模式类
    /// </summary>
    public abstract class Specification<T> : ISpecification<T>
    {
        /// <summary>
        /// 获取表达式
        /// </summary>
        public abstract Expression<Func<T, bool>> Expression { get; }

        /// <summary>
        /// 判断model是否满足条件
        /// </summary>
        public bool IsSatisfiedBy(T model)
        {
            // Compiles the expression tree on every call and runs it on the given model, so each
            // check pays the compile cost again.
            return Expression.Compile().Invoke(model);
        }

        /// <summary>
        /// 通过表达式建立Specification
        /// </summary>
        public static ISpecification<T> Eval(Expression<Func<T, bool>> expression)
        {
            // Lets callers write a lambda in place of defining a specification subclass.
            return new ExpressionSpec<T>(expression);
        }
    }

    #endregion

    #region ExpressionSpec

    /// <summary>
    /// 表达式的Specification模式类
    /// </summary>
    public class ExpressionSpec<T> : Specification<T>
    {
        private Expression<Func<T, bool>> _Expression;

        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="expression">表达式</param>
        public ExpressionSpec(Expression<Func<T, bool>> expression)
        {
            // The expression is kept as given and returned unchanged by the Expression property.
            this._Expression = expression;
        }

        /// <summary>
        /// 获取表达式
        /// </summary>
        public override Expression<Func<T, bool>> Expression { get { return _Expression; } }
    }

    #endregion

    #endregion
}
