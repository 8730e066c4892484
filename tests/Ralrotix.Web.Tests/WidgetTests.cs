/*
 * Checks the markup that ReportGraph, SwitchPanel and XmlSelect write on Widgets.aspx, mostly by
 * pulling values out with regular expressions in page order and comparing them as arrays. One test
 * builds a SwitchPanelProvider in memory without the site; the others go through Browser and post
 * back to check state kept or applied on postback.
 */
using System.IO;
using System.Text.RegularExpressions;
using System.Web.UI;
using Ralrotix.Web.Controls;
using Xunit;

namespace Ralrotix.Web.Tests
{
    /// <summary>
    /// ReportGraph, SwitchPanelProvider and XmlSelect on example/Widgets.aspx.
    /// </summary>
    [Collection("Site")]
    public class WidgetTests
    {
        private static string Graph(string page, string id)
        {
            // Non-greedy, so it ends at the first "\n</table>" after the id; a missing id gives an
            // empty string.
            return Regex.Match(page, "<table id=\"" + id + "\".*?\n</table>", RegexOptions.Singleline).Value;
        }

        [Fact]
        public void ReportGraph_Horizontal_DrawsAColumnOfBarsPerRowUnderTheHourLabels()
        {
            Browser browser = new Browser();
            string page = browser.Get("/Widgets.aspx");
            string graph = Graph(page, "HourGraph");
            Assert.Contains("<span id=\"HourGraph_computer\"></span>&nbsp;&nbsp;平均：90&nbsp;&nbsp;合计: 180</td>", graph);
            // The orders (150) are the tallest bar: the scale covers every field.
            Assert.Equal(new[] { "150", "113", "76", "39" }, Matches(graph, "<td style=\"vertical-align:top; text-align:right;\">(\\d+)</td>"));
            // Heights scale with value against the largest: 150 gets 286.62px and 120 gets 120/150
            // × 286.62 = 229.30.
            Assert.Equal(new[] { "#5EC707 229.30 120", "#3366CC 57.32 30", "#5EC707 114.65 60", "#3366CC 286.62 150" },
                Matches(graph, "<div style=\"background-color:(#\\w+); height:([\\d.]+)px; width:5px;cursor:pointer;\" title=\"(\\d+)\" onclick=\"ReportGraphComputer\\(this,'HourGraph_computer'\\)\">"));
            Assert.Equal(2, Regex.Matches(graph, "<td style=\"text-align:center; width:50%; vertical-align:bottom\">").Count);
            Assert.Equal(new[] { "9:00", "10:00" }, Matches(graph, "valign=\"top\">(\\d+:\\d+)</td>"));
            // Hour labels follow the request's Accept-Language: "9:00" without one, "9:00 AM" for
            // en-US.
            Assert.Equal(new[] { "9:00 AM", "10:00 AM" }, Matches(Graph(new Browser("en-US").Get("/Widgets.aspx"), "HourGraph"), "valign=\"top\">([^<]+)</td>"));
            Assert.Contains("<strong>访问与订单</strong>", graph);
            Assert.Contains("<span id=\"EmptyGraph_computer\"></span>&nbsp;&nbsp;平均：0&nbsp;&nbsp;合计: 0</td>", Graph(page, "EmptyGraph"));
            // Posting back leaves the graph's markup exactly as first rendered.
            Assert.Equal(graph, Graph(browser.Post("/Widgets.aspx", page, "Choose", "选择"), "HourGraph"));
        }

        [Fact]
        public void ReportGraph_Vertical_LabelsEachValueWithItsRowInItsFieldsColourAndClosesTheHeaderWithoutTotal()
        {
            string page = new Browser().Get("/Widgets.aspx");
            string graph = Graph(page, "PageGraph");
            Assert.Contains("<span id=\"PageGraph_computer\"></span>&nbsp;&nbsp;平均：90</td>", graph);
            Assert.DoesNotContain("合计", graph);
            // Percent is each value over 180: 120/180 gives 66.67 and 150/180 gives 83.33; widths
            // match the horizontal heights.
            Assert.Equal(new[] { "首页 #5EC707 229.30 120 66.67", "首页 #3366CC 57.32 30 16.67", "列表 #5EC707 114.65 60 33.33", "列表 #3366CC 286.62 150 83.33" },
                Matches(graph, "padding-right:3px;\">(\\w+) </td><td[^>]*><div style=\"display:inline-block;[^\"]*background-color:(#\\w+); width:([\\d.]+)px;[^\"]*\" title=\"(\\d+)\"[^>]*></div> ([\\d.]+)%</td>"));
            // Several graphs share one copy of the script.
            Assert.Single(Regex.Matches(page, "function ReportGraphComputer"));
        }

        private static string[] Matches(string text, string pattern)
        {
            // Each match becomes groups 1 onward joined by spaces, e.g. "#5EC707", "229.30", "120"
            // give "#5EC707 229.30 120".
            MatchCollection matches = Regex.Matches(text, pattern);
            string[] values = new string[matches.Count];
            for (int i = 0; i < values.Length; i++)
            {
                GroupCollection groups = matches[i].Groups;
                values[i] = groups[1].Value;
                for (int g = 2; g < groups.Count; g++)
                {
                    values[i] += " " + groups[g].Value;
                }
            }
            return values;
        }

        [Fact]
        public void SwitchPanels_WriteOneTabPerPanelAndShowTheFirst()
        {
            string page = new Browser().Get("/Widgets.aspx");
            // The first tab gets option1ed and the rest option1, each onclick naming its panel's
            // client ID.
            Assert.Contains("<div class=\"optionbg\">\n\t<span class=\"option1ed\" onclick=\"return SwitchPanelshift('Tabs_News',this)\">新闻</span>"
                + "<span class=\"option1\" onclick=\"return SwitchPanelshift('Tabs_Sports',this)\">体育</span>"
                + "<span class=\"option1\" onclick=\"return SwitchPanelshift('Tabs_Music',this)\">音乐</span>\n</div>", page);
            Assert.Contains("<div class=\"info\">\n\t<div id=\"Tabs_News\">\n\t\t新闻内容\n\t</div><div id=\"Tabs_Sports\" style=\"display: none;\">", page);
            Assert.Contains("<div id=\"Tabs_Music\" style=\"display: none;\">", page);
            // Stylesheet and script are linked once each.
            Assert.Single(Regex.Matches(page, "<link id=\"SwitchPanelCss\" href=\"/WebResource.axd[^\"]*\" type=\"text/css\" rel=\"stylesheet\" />"));
            Assert.Single(Regex.Matches(page, "<Script id=\"SwitchPanelJS\" language=\"javascript\" type=\"text/javascript\" src=\"/WebResource.axd"));
        }

        [Fact]
        public void SwitchPanelProvider_KeepsOnlySwitchPanelChildren()
        {
            SwitchPanelProvider provider = new SwitchPanelProvider { ID = "Tabs" };
            // Children go in through IParserAccessor, the way markup children are added.
            IParserAccessor parser = provider;
            parser.AddParsedSubObject(new SwitchPanel { ID = "A", PanelName = "甲" });
            parser.AddParsedSubObject(new LiteralControl("文字"));
            parser.AddParsedSubObject(new SwitchPanel { ID = "B", PanelName = "乙" });
            StringWriter html = new StringWriter();
            provider.RenderControl(new HtmlTextWriter(html));
            // The LiteralControl is dropped, leaving two children and none of its text.
            Assert.Equal(2, provider.Controls.Count);
            Assert.DoesNotContain("文字", html.ToString());
            Assert.Contains(">甲</span><span class=\"option1\" onclick=\"return SwitchPanelshift('Tabs_B',this)\">乙</span>", html.ToString());
        }

        [Fact]
        public void XmlSelect_WritesALevelPerDepth_AndAPostBackGivesTheChosenNames()
        {
            Browser browser = new Browser();
            string page = browser.Get("/Widgets.aspx");
            foreach (string id in new[] { "RegionByPath", "RegionByUrl" })
            {
                // Option values are XPath positions; the first level lists two regions and the
                // second the first region's children.
                Assert.Contains("<span id=\"" + id + "\" name=\"" + id + "\"><select id=\"" + id + "_ctl0\" name=\"" + id + "$ctl0\" onchange=\"changeitem(this,'"
                    + id + "_ctl','" + id + "$ctl','/regions.xml')\"><option value=\"/*/*[1]\">Beijing</option><option value=\"/*/*[2]\">Guangdong</option></select>"
                    + "<select id=\"" + id + "_ctl1\"", page);
                Assert.Contains("<option value=\"/*/*[1]/*[1]\">Haidian</option><option value=\"/*/*[1]/*[2]\">Chaoyang</option></select></span>", page);
            }
            Assert.Single(Regex.Matches(page, "<script src=\"/WebResource.axd[^\"]*\" type=\"text/javascript\"></script>"));

            page = browser.Post("/Widgets.aspx", page, "RegionByPath$ctl0", "/*/*[2]", "RegionByPath$ctl1", "/*/*[2]/*[1]", "RegionByPath$ctl2", "/*/*[2]/*[1]/*[2]",
                "RegionByUrl$ctl0", "/*/*", "Choose", "选择");
            Assert.Contains("已选: <span id=\"Chosen\">Guangdong Guangzhou Yuexiu / =</span>", page);
            Assert.Contains("<option value=\"/*/*[2]\" selected=\"selected\">Guangdong</option>", page);
            // The posted choices come back as selected options.
            Assert.Contains("<option value=\"/*/*[2]/*[1]/*[2]\" selected=\"selected\">Yuexiu</option></select></span>", page);
        }
    }
}
