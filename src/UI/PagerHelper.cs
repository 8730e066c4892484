/*
 * HtmlHelper extensions for paging. The two Pager overloads hand the view context and page figures
 * to RenderPager and return its HTML. ToPageList wraps a sequence with its page index, size and
 * total count in a PageList.
 */
using System.Collections.Generic;
using System.Web.Mvc;
using System.Collections;


namespace Ralrotix.Web.UI
{
    public static class PagerHelper
    {
        public static readonly int PageSize = 15;
        /// <summary>
        /// Number of pages to display that the three-argument Pager passes on.
        /// </summary>
        private const int defaultDisplayCount = 11;

        /// <summary>
        /// ·ÖÒ³
        /// </summary>
        /// <param name="currentPage">µ±Ç°Ò³</param>
        /// <param name="pageSize">Ò»Ò³ÏÔÊ¾µÄÊýÁ¿</param>
        /// <param name="totalCount">Òª·ÖÒ³µÄ×ÜÊýÁ¿</param>
        /// <param name="toDisplayCount">ÏÔÊ¾Ò³Êý</param>
        public static string Pager(this HtmlHelper htmlHelper, int currentPage, int pageSize, int totalCount, int toDisplayCount)
        {
            return new RenderPager(htmlHelper.ViewContext, currentPage, pageSize, totalCount, toDisplayCount).RenderHtml();
        }

        public static string Pager(this HtmlHelper htmlHelper, int currentPage, int pageSize, int totalCount)
        {
            return new RenderPager(htmlHelper.ViewContext, currentPage, pageSize, totalCount, defaultDisplayCount).RenderHtml();
        }

        public static PageList<T> ToPageList<T>(this IEnumerable<T> source, int pageIndex, int pageSize, int totalCount)
        {
            return new PageList<T>(source, pageIndex, pageSize, totalCount);
        }
    }
}
