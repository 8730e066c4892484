/*
 * Builds a plain paging block: a summary of totals and the current page, followed by one link per
 * page. Each link keeps the current request's path and query string, drops any existing page
 * parameter and appends PagesName with the page number. ToString returns null when there is at
 * most one page, so callers get nothing to show.
 */
using System;
using System.Web;
using System.Text;

namespace Ralrotix.Web.UI
{
    public class Pagination
    {
        readonly HttpRequestBase _request;
        readonly int _pageSize;
        readonly int _currentPage;
        readonly int _totalItemCount;
        /// <summary>
        /// Query parameter name that carries the page number; set it before calling ToString.
        /// </summary>
        private string _pagesName = "pages";

        public Pagination(HttpRequestBase request, int pageSize, int currentPage, int totalItemCount)
        {

            _request = request;
            _pageSize = pageSize;
            _currentPage = currentPage;
            _totalItemCount = totalItemCount;
        }


        public int PageCount
        {
            get
            {
                // Ceiling division, e.g. 31 items at 15 per page give 2 + 1 = 3 pages; a pageSize
                // of zero throws on the division.
                return _totalItemCount / _pageSize + (_totalItemCount % _pageSize == 0 ? 0 : 1);
            }
        }
        public string PagesName { get { return _pagesName; } set { _pagesName = value; } }

        public override string ToString()
        {
            if (PageCount > 1)
            {
                StringBuilder sb = new StringBuilder();
                sb.AppendFormat("共{0}条", _totalItemCount);
                sb.AppendFormat("每页{0}条", _pageSize);
                sb.AppendFormat("共{0}页", PageCount);
                sb.AppendFormat("当前为第{0}页", _currentPage);
                // One link per page, pages counting from 1.
                for (int i = 1; i <= PageCount; i++)
                {
                    // Attribute-encoded because the URL holds & separators.
                    sb.AppendFormat("<a href=\"{0}\">{1}</a>", HttpUtility.HtmlAttributeEncode(CreateUrl(i)), i.ToString());
                }
                return sb.ToString();
            }
            else
            {
                return null;
            }
        }
        /// <summary>
        /// E.g. on /list.aspx?q=a&amp;pages=2, page 3 gives /list.aspx?q=a&amp;pages=3; with no
        /// other parameters it is /list.aspx?pages=3.
        /// </summary>
        private string CreateUrl(int pageNumber)
        {
            String queryStr = CreateQueryString(_request.QueryString);
            string filePath = _request.FilePath;
            if (queryStr.Length > 0)
                return filePath + "?" + queryStr + "&" + PagesName + "=" + pageNumber.ToString();
            else
                return filePath + "?" + PagesName + "=" + pageNumber.ToString();
        }

        private string CreateQueryString(System.Collections.Specialized.NameValueCollection values)
        {
            StringBuilder sb = new StringBuilder();

            foreach (string key in values.Keys)
            {
                // The page parameter is dropped here so it is not repeated in the link. The match
                // is case-sensitive. A parameter without "=" has a null key and is kept as its value.
                if (!PagesName.Equals(key))
                {
                    // A key posted several times yields one pair per value.
                    foreach (string value in values.GetValues(key))
                    {
                        sb.AppendFormat(key == null ? "&{1}" : "&{0}={1}", HttpUtility.UrlEncode(key), HttpUtility.UrlEncode(value));

                    }
                }
            }
            // Every pair was written with a leading &, so the first one is removed.
            if (sb.Length > 0)
                sb.Remove(0, 1);
            return sb.ToString();
        }
    }
}
