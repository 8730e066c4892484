/*
 * xUnit tests of the paging output. Most load Paging.aspx or the Pager MVC view through Browser
 * and cut out one pager's HTML with Pager. The RenderPager theories instead build the pager
 * directly from fake request objects that carry only a raw URL. Shown then reduces that HTML to a
 * line such as "prev 1 ... 3 4 [5] 6 7 ... 10 next" for comparison.
 */
using System.Linq;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.Mvc;
using System.Web.Routing;
using Ralrotix.Web.UI;
using Xunit;

namespace Ralrotix.Web.Tests
{
    /// <summary>
    /// The paging control in Get and Post mode and UI.Pagination's links (example/Paging.aspx), and the MVC pager
    /// (example/Views/Pager/Index.aspx).
    /// </summary>
    [Collection("Site")]
    public class PagingTests
    {
        private static string Pager(string page, string id)
        {
            // Lazy match: the text up to the first </div> after the opening tag with that id, or
            // an empty string when the id is absent.
            return Regex.Match(page, "<div id=\"" + id + "\"[^>]*>(.*?)</div>", RegexOptions.Singleline).Groups[1].Value;
        }

        [Fact]
        public void GetMode_LinksKeepTheQueryAndReplaceThePageNumber()
        {
            string pager = Pager(new Browser().Get("/Paging.aspx?type=3&pages=5&x=1"), "GetPager");
            // Page 5 of 10 shows pages 3 to 7, two on either side, with the current one in <b>.
            // The links swap in the page number and keep type and x in their places.
            Assert.StartsWith("\n\t<a href=\"/Paging.aspx?type=3&amp;pages=3&amp;x=1\" class=\"pagenumber\">3</a>"
                + "<a href=\"/Paging.aspx?type=3&amp;pages=4&amp;x=1\" class=\"pagenumber\">4</a><b class=\"current\">5</b>"
                + "<a href=\"/Paging.aspx?type=3&amp;pages=6&amp;x=1\" class=\"pagenumber\">6</a>"
                + "<a href=\"/Paging.aspx?type=3&amp;pages=7&amp;x=1\" class=\"pagenumber\">7</a>...&nbsp;&nbsp;共10页&nbsp;&nbsp;共100条", pager);
            // The jump box builds the same URL in script, putting the typed value where the page
            // number goes.
            Assert.Contains("<input id=\"GetPager_input\" type=\"text\" onkeypress=\"if(event.keyCode==13){location.href='/Paging.aspx?type=3&amp;pages='+this.value+'&amp;x=1';return false;}\"", pager);
            Assert.Contains("onclick=\"location.href='/Paging.aspx?type=3&amp;pages='+document.getElementById('GetPager_input').value+'&amp;x=1';\"", pager);

            Assert.Contains("<a href=\"/Paging.aspx?type=3&amp;pages=2\" class=\"pagenumber\">2</a>", Pager(new Browser().Get("/Paging.aspx?type=3"), "GetPager"));
            // Without a query string the links are relative (?pages=2) rather than starting from
            // the path.
            Assert.Contains("<a href=\"?pages=2\" class=\"pagenumber\">2</a>", Pager(new Browser().Get("/Paging.aspx"), "GetPager"));
            // An empty pages value counts as page 1 and keeps its place before x.
            Assert.Contains("<b class=\"current\">1</b><a href=\"/Paging.aspx?pages=2&amp;x=1\" class=\"pagenumber\">2</a>", Pager(new Browser().Get("/Paging.aspx?pages=&x=1"), "GetPager"));
        }

        [Theory]
        [InlineData("99", 10)]
        [InlineData("0", 1)]
        [InlineData("x", 1)]
        public void GetMode_PageFromTheQueryIsClamped(string pages, int current)
        {
            // 99 is above the 10 pages and is cut to 10; 0 and a non-number both give 1.
            Assert.Contains("<b class=\"current\">" + current + "</b>", Pager(new Browser().Get("/Paging.aspx?pages=" + pages), "GetPager"));
        }

        [Fact]
        public void PostMode_LinksPostBackAndThePostBackShowsThatPage()
        {
            Browser browser = new Browser();
            string page = browser.Get("/Paging.aspx");
            // In post mode a link posts back with the pager's id as event target and the page
            // number as argument.
            Assert.Contains("<a href=\"javascript:__doPostBack(&#39;PostPager&#39;,&#39;3&#39;)\" class=\"pagenumber\">3</a>", Pager(page, "PostPager"));
            page = browser.Post("/Paging.aspx", page, "__EVENTTARGET", "PostPager", "__EVENTARGUMENT", "3");
            // Two postbacks in a row: the second starts from the page the first returned, and it
            // ends on page 4.
            page = browser.Post("/Paging.aspx", page, "__EVENTTARGET", "PostPager", "__EVENTARGUMENT", "4");
            Assert.Contains("<b class=\"current\">4</b>", Pager(page, "PostPager"));
            Assert.Contains("Post 当前页: 4", page);
            // Post mode writes no page input box.
            Assert.DoesNotContain("page_input", Pager(page, "PostPager"));
        }

        [Fact]
        public void UIPagination_LinksEveryPageFromOneAndKeepsTheQuery()
        {
            string links = Regex.Match(new Browser().Get("/Paging.aspx?type=3&type=4&pages=2"), "<p id=\"links\">(.*?)</p>").Groups[1].Value;
            // 31 items at 15 a page round up to 3 pages, and every page from 1 is linked. Both
            // type values stay, in order.
            Assert.Equal("共31条每页15条共3页当前为第2页<a href=\"/Paging.aspx?type=3&amp;type=4&amp;pages=1\">1</a>"
                + "<a href=\"/Paging.aspx?type=3&amp;type=4&amp;pages=2\">2</a><a href=\"/Paging.aspx?type=3&amp;type=4&amp;pages=3\">3</a>", links);
            // A query key with no value, flag, is written back bare.
            Assert.Contains("<a href=\"/Paging.aspx?type=3&amp;flag&amp;pages=3\">3</a>", new Browser().Get("/Paging.aspx?type=3&flag&pages=2"));
        }

        [Fact]
        public void MvcPager_WritesLinksAroundThePageOfAPageList()
        {
            string page = new Browser().Get("/Pager?pageIndex=5&x=1");
            // Page 5 of the numbers 1 to 95 skips 40 and takes 10, giving 41 to 50.
            Assert.Contains("第5页, 每页10条, 共95条: <span id=\"items\">41 42 43 44 45 46 47 48 49 50</span>", page);
            Assert.Contains("<ul id=\"pager\"><li class=\"text\"> <a href=\"/Pager?pageIndex=4&amp;x=1\"><前一页</a> </li>"
                + "<li> <a href=\"/Pager?pageIndex=1&amp;x=1\">1</a> </li>...<li> <a href=\"/Pager?pageIndex=3&amp;x=1\">3</a> </li>", page);
            // The current page's link goes nowhere.
            Assert.Contains("<li class=\"page\"><a href=\"javascript:void(0);\">5</a></li>", page);
            Assert.Contains("<li> <a href=\"/Pager?pageIndex=7&amp;x=1\">7</a> </li>...<li> <a href=\"/Pager?pageIndex=10&amp;x=1\">10</a> </li>"
                + "<li class=\"text\"> <a href=\"/Pager?pageIndex=6&amp;x=1\">后一页></a> </li></ul>", page);
        }

        /// <summary>
        /// Only RawUrl is overridden; any other member keeps HttpRequestBase's default, which
        /// throws NotImplementedException.
        /// </summary>
        private class Request : HttpRequestBase
        {
            private readonly string url;

            public Request(string url)
            {
                this.url = url;
            }

            public override string RawUrl
            {
                get { return url; }
            }
        }

        private class Context : HttpContextBase
        {
            private readonly HttpRequestBase request;

            public Context(string url)
            {
                request = new Request(url);
            }

            public override HttpRequestBase Request
            {
                get { return request; }
            }
        }

        /// <summary>
        /// A ViewContext whose request context carries that URL and empty route data.
        /// </summary>
        private static ViewContext View(string url)
        {
            return new ViewContext { RequestContext = new RequestContext(new Context(url), new RouteData()) };
        }

        /// <summary>The pages RenderPager shows: links, [current] and "...", then prev / next.</summary>
        private static string Shown(string url, int current, int totalCount)
        {
            string html = new RenderPager(View(url), current, 10, totalCount, 5).RenderHtml();
            // Group 1 matches a linked page number and group 2 the current page, which is shown in
            // brackets; a match with neither group is "...".
            string pages = string.Join(" ", Regex.Matches(html, "<li> <a href=\"[^\"]*\">(\\d+)</a>|<li class=\"page\"><a[^>]*>(\\d+)|\\.\\.\\.").Cast<Match>()
                .Select(m => m.Groups[1].Success ? m.Groups[1].Value : m.Groups[2].Success ? "[" + m.Groups[2].Value + "]" : "..."));
            // prev and next are added when the previous-page and next-page link texts appear in
            // the HTML.
            return (html.Contains("前一页") ? "prev " : "") + pages + (html.Contains("后一页") ? " next" : "");
        }

        /// <summary>
        /// 95 items at 10 a page make 10 pages. A window of five pages sits around the current one
        /// and shifts at the ends: 1 to 5 for page 1, 6 to 10 for pages 9 and 10. The first and
        /// last page are added, with ... for any gap. A single page of 10 items shows nothing at
        /// all.
        /// </summary>
        [Theory]
        [InlineData(1, 95, "[1] 2 3 4 5 ... 10 next")]
        [InlineData(5, 95, "prev 1 ... 3 4 [5] 6 7 ... 10 next")]
        [InlineData(9, 95, "prev 1 ... 6 7 8 [9] 10 next")]
        [InlineData(10, 95, "prev 1 ... 6 7 8 9 [10]")]
        [InlineData(2, 30, "prev 1 [2] 3 next")]
        [InlineData(1, 10, "")]
        public void RenderPager_ShowsAWindowOfPagesAroundTheCurrentOne(int current, int totalCount, string shown)
        {
            Assert.Equal(shown, Shown("/list", current, totalCount));
        }

        /// <summary>
        /// pageIndex is matched whatever its case and replaced where it stands, empty or not, or
        /// appended when absent; &amp; is written as &amp;amp;.
        /// </summary>
        [Theory]
        [InlineData("/list", "/list?pageIndex=2")]
        [InlineData("/list?q=1", "/list?q=1&amp;pageIndex=2")]
        [InlineData("/list?PageIndex=7&q=1", "/list?pageIndex=2&amp;q=1")]
        [InlineData("/list?pageIndex=&q=1", "/list?pageIndex=2&amp;q=1")]
        public void RenderPager_SetsPageIndexInTheRequestUrl(string url, string link)
        {
            Assert.Contains("<a href=\"" + link + "\">2</a>", new RenderPager(View(url), 1, 10, 30, 5).RenderHtml());
        }
    }
}
