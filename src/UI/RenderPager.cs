/*
 * Builds the HTML list items of a numbered pager for an MVC view. The constructor turns the
 * request's raw URL into a link template with a [%page%] placeholder in its pageIndex parameter.
 * RenderHtml works out a window of page numbers around the current page. It emits previous, first,
 * window, last and next items, and GeneratePageLink makes each link from the template.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.Mvc;

namespace Ralrotix.Web.UI
{
    public class RenderPager
    {
        private ViewContext viewContext;
        private readonly int currentPage;
        private readonly int pageSize;
        private readonly int totalCount;
        private readonly int toDisplayCount;
        private readonly string pagelink;

        /// <summary>
        /// 用于输出分页标签
        /// </summary>
        /// <remarks>
        /// 分页链接以当前请求的地址为基础,替换或追加pageIndex参数
        /// </remarks>
        /// <param name="viewContext"></param>
        /// <param name="currentPage"></param>
        /// <param name="pageSize"></param>
        /// <param name="totalCount"></param>
        /// <param name="toDisplayCount"></param>
        public RenderPager(ViewContext viewContext, int currentPage, int pageSize, int totalCount, int toDisplayCount)
        {
            this.viewContext = viewContext;
            this.currentPage = currentPage;
            this.pageSize = pageSize;
            this.totalCount = totalCount;
            this.toDisplayCount = toDisplayCount;

            string url = viewContext.RequestContext.HttpContext.Request.RawUrl;
            // Matches pageIndex with or without a number, ignoring case; the first matched text is
            // then replaced wherever it occurs, so ?a=1&pageIndex=3 becomes
            // ?a=1&pageIndex=[%page%].
            Regex indexRegex = new Regex("pageIndex=(\\d+)|pageIndex=", RegexOptions.IgnoreCase);
            MatchCollection matchUrl = indexRegex.Matches(url);
            if (matchUrl.Count > 0)
            {
                pagelink = url.Replace(matchUrl[0].ToString(), "pageIndex=[%page%]");
            }
            else
            {
                // With no existing pageIndex the parameter is appended, starting the query string
                // with ? or extending it with &.
                if (url.IndexOf("?") < 0)
                {
                    pagelink = url + "?pageIndex=[%page%]";
                }
                else
                {
                    pagelink = url + "&pageIndex=[%page%]";
                }
            }
        }

        public string RenderHtml()
        {
            // One page or less needs no pager, so the empty string is returned.
            if (totalCount <= pageSize)
                return string.Empty;
            // Rounded up: 95 items at 10 per page gives 10 pages.
            int pagecount = (int)Math.Ceiling((double)totalCount / pageSize);
            int startPos = 1;
            int endPos = toDisplayCount;
            if (pagecount < toDisplayCount)
                endPos = pagecount;

            //前后个数
            int cn = toDisplayCount / 2;

            //总页数大于显示数量
            if (pagecount > toDisplayCount)
            {
                //起始位置
                int preIndex = currentPage - cn;
                // With 10 pages and toDisplayCount 5 (cn 2): page 6 gives start 4 and end 8, shown
                // as 1 ... 4–8 ... 10. Page 9 gets start 6 from the clamp below and end 10. Page 1
                // keeps start 1 and the initial end of 5.
                if (preIndex > 1)
                    startPos = preIndex;
                //防止最后几个页码超页码
                if (preIndex > pagecount - toDisplayCount)
                    startPos = pagecount - toDisplayCount + 1;

                //结束位置
                int lastIndex = currentPage + cn;
                //防止前几个页码不够
                if (currentPage >= pagecount - cn)
                    endPos = pagecount;
                else if (lastIndex > toDisplayCount)
                    endPos = lastIndex;

            }
            StringBuilder sb = new StringBuilder();
            // Previous and next links appear only when the current page has a neighbour in that
            // direction.
            if (currentPage > 1)
            {
               sb.Append("<li class=\"text\">" + GeneratePageLink("<前一页", currentPage - 1) + "</li>");
            }
            // When the window doesn't start at 1, page 1 and an ellipsis come first; the ellipsis
            // sits between list items, not inside one.
            if (startPos > 1)
            {
                sb.Append("<li>" + GeneratePageLink("1", 1) + "</li>");
                sb.Append("...");
            }
            for (int i = startPos; i <= endPos; i++)
            {
                if (i == currentPage)
                {
                    // The current page is drawn as a link that goes nowhere, with class page.
                    sb.AppendFormat("<li class=\"page\"><a href=\"javascript:void(0);\">{0}</a></li>", i);
                }
                else
                {
                    sb.Append("<li>" + GeneratePageLink(i.ToString(), i) + "</li>");
                }
            }
            if (endPos < pagecount)
            {
                sb.Append("...");
                sb.Append("<li>" + GeneratePageLink(pagecount.ToString(), pagecount) + "</li>");
            }
            if (currentPage < pagecount)
            {
                sb.Append("<li class=\"text\">" + GeneratePageLink("后一页>", currentPage + 1) + "</li>");
            }
            return sb.ToString();
        }

        private string GeneratePageLink(string linkText, int pageNumber)
        {
            // The placeholder is replaced by the page number and the whole URL is
            // attribute-encoded, so an & in the query string is written as &amp; in the href;
            // linkText is written as given.
            return string.Format(" <a href=\"{0}\">{1}</a> ",HttpUtility.HtmlAttributeEncode(pagelink.Replace("[%page%]", pageNumber.ToString())), linkText);
        }
    }
}
