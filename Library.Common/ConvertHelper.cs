/*
 * Turns DataReader rows into dictionaries and lambda predicates into SQL WHERE text.
 * ExpressionToSQL unwraps the lambda and gives its body to Condition, which recurses through AND,
 * OR and NOT and sends each comparison to Comparison. Comparison finds the column side with
 * ColumnName, evaluates the other side by compiling it, and renders it with Operator and Literal.
 * Values go into the text as literals, not parameters, and any shape not handled throws
 * NotSupportedException.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq.Expressions;

namespace Library.Common
{
    /// <summary>
    /// 数据转换
    /// </summary>
    public static class ConvertHelper
    {
        #region DataReader

        /// <summary>
        /// 每行一个字典（列名不区分大小写），读完后关闭DataReader
        /// </summary>
        public static List<Dictionary<string, object>> ReaderToDictionaryList(IDataReader reader)
        {
            var list = new List<Dictionary<string, object>>();
            // The using disposes the reader even if a read throws, which for readers from
            // SqlHelper's ExecuteReader also closes the connection.
            using (reader)
            {
                while (reader.Read())
                {
                    list.Add(RowToDictionary(reader));
                }
                reader.Close();
            }
            return list;
        }

        /// <summary>
        /// 第一行的字典，没有数据时返回null，读完后关闭DataReader
        /// </summary>
        public static Dictionary<string, object> ReaderToDictionary(IDataReader reader)
        {
            Dictionary<string, object> dictionary = null;
            using (reader)
            {
                // Only the first row is copied; any later rows are dropped when the reader closes.
                if (reader.Read())
                {
                    dictionary = RowToDictionary(reader);
                }
                reader.Close();
            }
            return dictionary;
        }

        private static Dictionary<string, object> RowToDictionary(IDataRecord record)
        {
            var dictionary = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            for (int i = 0; i < record.FieldCount; i++)
            {
                // Assignment, not Add: of two same-named columns the later one wins instead of
                // throwing.
                dictionary[record.GetName(i)] = record.GetValue(i);
            }
            return dictionary;
        }

        #endregion

        #region Expression

        /// <summary>
        /// 把Lambda表达式转换为WHERE条件（不含WHERE关键字），值以常量写入
        /// </summary>
        public static string ExpressionToSQL(Expression expression)
        {
            var lambda = expression as LambdaExpression;
            // Takes a whole lambda such as x => x.Age > 3 or a bare body.
            Expression body = lambda != null ? lambda.Body : expression;
            var constant = body as ConstantExpression;
            // x => true means no filter and yields an empty string; a constant false is not
            // special-cased and throws in Condition.
            if (constant != null && Equals(constant.Value, true))
            {
                return string.Empty;
            }
            return Condition(body);
        }

        private static string Condition(Expression node)
        {
            switch (node.NodeType)
            {
                case ExpressionType.AndAlso:
                case ExpressionType.OrElse:
                    var logic = (BinaryExpression)node;
                    // Every AND or OR is parenthesized, so x => x.A == 1 && (x.B == 2 || x.C == 3)
                    // becomes ([A]=1 AND ([B]=2 OR [C]=3)) and SQL precedence cannot regroup it.
                    return string.Format("({0} {1} {2})", Condition(logic.Left),
                        node.NodeType == ExpressionType.AndAlso ? "AND" : "OR", Condition(logic.Right));
                case ExpressionType.Not:
                    return string.Format("NOT ({0})", Condition(((UnaryExpression)node).Operand));
                case ExpressionType.Equal:
                case ExpressionType.NotEqual:
                case ExpressionType.LessThan:
                case ExpressionType.LessThanOrEqual:
                case ExpressionType.GreaterThan:
                case ExpressionType.GreaterThanOrEqual:
                    return Comparison((BinaryExpression)node);
                case ExpressionType.MemberAccess:
                    // x => x.Enabled becomes [Enabled]=1; a member not read straight off the
                    // parameter, such as a captured variable or x.A.B, gives null and throws
                    // below.
                    string column = ColumnName(node);
                    if (column != null)
                    {
                        return column + "=1";
                    }
                    break;
            }
            throw new NotSupportedException(string.Format("Expression node {0} ({1}) is not supported.", node.NodeType, node));
        }

        private static string Comparison(BinaryExpression node)
        {
            ExpressionType type = node.NodeType;
            string column = ColumnName(node.Left);
            Expression valueNode = node.Right;
            // With the column on the right, as in 5 < x.Age, the sides swap and Mirror flips the
            // operator, giving [Age]>5.
            if (column == null)
            {
                column = ColumnName(node.Right);
                valueNode = node.Left;
                type = Mirror(type);
            }
            // Comparing two columns, as in x.A == x.B, is rejected, since only one side can become
            // a literal.
            if (column == null || DependsOnParameter(valueNode))
            {
                throw new NotSupportedException(string.Format("Comparison {0} is not supported.", node));
            }
            // The value side is compiled and run now, so captured variables and method calls are
            // read at conversion time.
            object value = Expression.Lambda(valueNode).Compile().DynamicInvoke();
            // Null is allowed only with == and !=: x.Name == null becomes [Name] IS NULL, because
            // = NULL never matches in SQL.
            if (value == null)
            {
                if (type == ExpressionType.Equal) return column + " IS NULL";
                if (type == ExpressionType.NotEqual) return column + " IS NOT NULL";
                throw new NotSupportedException(string.Format("Comparison {0} with null is not supported.", node));
            }
            return string.Format("{0}{1}{2}", column, Operator(type), Literal(value));
        }

        private static string ColumnName(Expression node)
        {
            // Casts are peeled off so the member still counts as a column; an enum property
            // compared with an enum value, for instance, compiles to Convert(x.Kind) == constant.
            while (node.NodeType == ExpressionType.Convert || node.NodeType == ExpressionType.ConvertChecked)
            {
                node = ((UnaryExpression)node).Operand;
            }
            var member = node as MemberExpression;
            if (member != null && member.Expression != null && member.Expression.NodeType == ExpressionType.Parameter)
            {
                return string.Format("[{0}]", member.Member.Name);
            }
            return null;
        }

        private static bool DependsOnParameter(Expression node)
        {
            var finder = new ParameterFinder();
            finder.Visit(node);
            return finder.Found;
        }

        /// <summary>
        /// Flags any parameter anywhere below the node, including a nested lambda's own parameter,
        /// so x.Id == ids.First(y =&gt; y &gt; 0) is rejected too.
        /// </summary>
        private class ParameterFinder : ExpressionVisitor
        {
            public bool Found { get; private set; }

            protected override Expression VisitParameter(ParameterExpression node)
            {
                Found = true;
                return node;
            }
        }

        private static ExpressionType Mirror(ExpressionType type)
        {
            switch (type)
            {
                case ExpressionType.LessThan: return ExpressionType.GreaterThan;
                case ExpressionType.LessThanOrEqual: return ExpressionType.GreaterThanOrEqual;
                case ExpressionType.GreaterThan: return ExpressionType.LessThan;
                case ExpressionType.GreaterThanOrEqual: return ExpressionType.LessThanOrEqual;
                default: return type;
            }
        }

        private static string Operator(ExpressionType type)
        {
            switch (type)
            {
                case ExpressionType.Equal: return "=";
                case ExpressionType.NotEqual: return "<>";
                case ExpressionType.LessThan: return "<";
                case ExpressionType.LessThanOrEqual: return "<=";
                case ExpressionType.GreaterThan: return ">";
                default: return ">=";
            }
        }

        private static string Literal(object value)
        {
            if (value is string || value is char)
            {
                // Embedded quotes are doubled, so O'Brien is written as 'O''Brien'.
                return string.Format("'{0}'", value.ToString().Replace("'", "''"));
            }
            if (value is bool)
            {
                return (bool)value ? "1" : "0";
            }
            if (value is DateTime)
            {
                return string.Format("'{0}'", ((DateTime)value).ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture));
            }
            if (value is Enum)
            {
                // Enums are written as their underlying number, so a member with value 2 becomes
                // 2.
                value = Convert.ChangeType(value, Enum.GetUnderlyingType(value.GetType()));
            }
            // && binds before ||, so this takes IConvertible primitives or decimal; invariant
            // culture writes 1.5, not 1,5. Guid or TimeSpan values throw.
            if (value is IConvertible && value.GetType().IsPrimitive || value is decimal)
            {
                return Convert.ToString(value, CultureInfo.InvariantCulture);
            }
            throw new NotSupportedException(string.Format("Value of type {0} is not supported.", value.GetType()));
        }

        #endregion
    }
}
