/*
 * xUnit tests that load Default.aspx and check the ServerTime clocks and the RemoveHtmlCache meta
 * tags. Two ServerTime controls share one ServerTimeJS head script, which holds the server time
 * and diffSecond once. Each clock still gets its own ST function, span and start call.
 */
using System.Text.RegularExpressions;
using Xunit;

namespace Ralrotix.Web.Tests
{
    /// <summary>
    /// ServerTime and RemoveHtmlCache on example/Default.aspx.
    /// </summary>
    [Collection("Site")]
    public class PageTests
    {
        [Fact]
        public void ServerTime_SharesOneServerTimeScriptAndStartsATickPerClock()
        {
            string page = new Browser().Get("/Default.aspx");
            // Under the default culture, month, day and hour may have one digit; the de-DE request
            // below must give two digits for each.
            Assert.Single(Regex.Matches(page, "<Script id=\"ServerTimeJS\" language=\"javascript\" type=\"text/javascript\">var clocktext;\nvar sec,hr,min;\nvar NowTime = \"\\d{4}/\\d+/\\d+ \\d+:\\d\\d:\\d\\d\";"));
            Assert.Matches("var NowTime = \"\\d{4}/\\d\\d/\\d\\d \\d\\d:\\d\\d:\\d\\d\";", new Browser("de-DE").Get("/Default.aspx"));
            Assert.Single(Regex.Matches(page, "var diffSecond"));
            foreach (string clock in new[] { "Clock1", "Clock2" })
            {
                Assert.Single(Regex.Matches(page, "function ST" + clock + "\\(\\) \\{"));
                // Each ST function re-arms itself every 1000 ms and writes into the span carrying
                // the clock's id.
                Assert.Contains("clocktimer = setTimeout(\"ST" + clock + "()\", 1000); \n    var showtime=document.getElementById(\"" + clock + "\");", page);
                Assert.Contains("<span id=\"" + clock + "\"", page);
                Assert.Single(Regex.Matches(page, "<script type=\"text/javascript\" language=\"javascript\">ST" + clock + "\\(\\);</script>"));
            }
        }

        [Fact]
        public void RemoveHtmlCache_AddsTheNoCacheMetaTagsToTheHead()
        {
            // The four meta tags follow the title directly and in this order, and only the first
            // carries an id.
            Assert.Contains("</title><meta id=\"RemoveCache\" http-equiv=\"nocache\" content=\"no-cache\"/><meta http-equiv=\"Pragma\" content=\"no-cache\"/>"
                + "<meta http-equiv=\"Cache-Control\" content=\"no-cache\"/><meta http-equiv=\"Expires\" content=\"0\"/>", new Browser().Get("/Default.aspx"));
        }
    }
}
