using System.Data;

namespace Weldavia.Boss.BLL.Order
{
    /// <summary>
    /// Assign does nothing here: it never touches the transaction or the task and always returns an
    /// empty string.
    /// </summary>
    internal class DynamicDeal : IDeal
    {
        #region IDeal 成员

        /// <summary>
        /// 任务分派
        /// </summary>
        /// <param name="transaction">事务</param>
        /// <param name="task">需要处理的任务</param>
        /// <param name="sign">标识</param>
        /// <returns>返回结果</returns>
        public string Assign(IDbTransaction transaction, Task task, string sign)
        {
            return string.Empty;
        }

        #endregion
    }
}
