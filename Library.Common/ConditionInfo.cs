/*
 * Describes one query filter term: a field, a comparison kind, a value, whether it joins the other
 * terms with And or Or, and its place within a group. CompareTo orders terms by GroupOrder first
 * and SortOrder second, so a list of conditions can be sorted into group and position order before
 * the terms are combined.
 */
using System;

namespace Library.Common
{
    /// <summary>
    /// 查询条件对应的类
    /// </summary>
    public class ConditionInfo : IComparable
    {
        #region 属性
        /// <summary>
        /// 是否为And条件（为false则为Or条件）
        /// </summary>
        public bool IsAndCondition
        {
            get;
            set;
        }

        /// <summary>
        /// 字段名
        /// </summary>
        public string FieldName
        {
            get;
            set;
        }

        /// <summary>
        /// 操作类名
        /// </summary>
        public CompareType CompareType
        {
            get;
            set;
        }

        /// <summary>
        /// 值
        /// </summary>
        public object Value
        {
            get;
            set;
        }

        /// <summary>
        /// 条件分组顺序
        /// </summary>
        public int GroupOrder
        {
            get;
            set;
        }
        /// <summary>
        /// 条件排序顺序
        /// </summary>
        public int SortOrder
        {
            get;
            set;
        }
        #endregion

        #region 构造函数

        /// <summary>
        /// 构造函数
        /// </summary>
        public ConditionInfo()
        {

        }
        /// <summary>
        /// 构造函数
        /// </summary>
        public ConditionInfo(bool isAndCondition, string fieldName, CompareType compareType
            , object value, int groupOrder, int sortOrder)
        {
            // The three-argument constructor below routes through here, giving an And term with
            // group 0 and sort 0.
            IsAndCondition = isAndCondition;
            FieldName = fieldName;
            this.CompareType = compareType;
            Value = value;
            GroupOrder = groupOrder;
            SortOrder = sortOrder;
        }
        /// <summary>
        /// 构造函数
        /// </summary>
        public ConditionInfo(string fieldName, CompareType compareType, object value)
            : this(true, fieldName, compareType, value, 0, 0)
        {

        }
        #endregion

        #region 接口
        /// <summary>
        /// 比较方法
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public int CompareTo(object obj)
        {
            // Anything that is not a ConditionInfo, including null, compares as -1, which places
            // this instance first. Example: group 1, sort 5 against group 2, sort 0 gives -1,
            // because the groups decide before sort order is looked at; equal groups fall through
            // to SortOrder.
            ConditionInfo condition = obj as ConditionInfo;
            if (condition == null) { return -1; }
            int res = GroupOrder.CompareTo(condition.GroupOrder);
            if (res != 0) { return res; }
            return SortOrder.CompareTo(condition.SortOrder);
        }
        #endregion
    }
}
