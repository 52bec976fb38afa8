/*
 * Carries paging numbers with one page of results; PagedResult takes both in its constructor and
 * exposes them read-only.
 */
namespace Library.Model
{
    /// <summary>
    /// 分页信息
    /// </summary>
    public class PagedInfo
    {
        /// <summary>
        /// 页码，从1开始
        /// </summary>
        public int PageIndex { get; set; }

        public int PageSize { get; set; }

        /// <summary>
        /// Not computed here; whoever fills it sets, say, 3 for 45 records at size 20.
        /// </summary>
        public int PageCount { get; set; }

        public int RecordCount { get; set; }
    }

    /// <summary>
    /// 分页结果
    /// </summary>
    public class PagedResult<T>
    {
        public PagedResult(PagedInfo pagedInfo, T result)
        {
            PagedInfo = pagedInfo;
            Result = result;
        }

        public PagedInfo PagedInfo { get; private set; }

        public T Result { get; private set; }
    }
}
