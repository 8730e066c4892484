/*
 * Holds one page of items together with its page index, page size and total record count, all
 * taken from the arguments as given, with no checks.
 */
using System.Collections.Generic;

namespace Ralrotix.Web.UI
{
    /// <summary>
    /// 分页列表数据集
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class PageList<T> : List<T>
    {
        /// <summary>
        /// 当前页码
        /// </summary>
        public int PageIndex { get; private set; }
        /// <summary>
        /// 每页显示数
        /// </summary>
        public int PageSize { get; private set; }
        /// <summary>
        /// 总记录数
        /// </summary>
        public int TotalCount { get; private set; }

        /// <summary>
        /// source is copied into the list at once. TotalCount is stored as passed and does not
        /// depend on how many items source yields.
        /// </summary>
        public PageList(IEnumerable<T> source, int pageIndex, int pageSize, int totalCount)
        {
            PageIndex = pageIndex;
            PageSize = pageSize;
            TotalCount = totalCount;
            AddRange(source);
        }
    }
}
