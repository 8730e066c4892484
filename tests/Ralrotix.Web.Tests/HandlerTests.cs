/*
 * xUnit tests of the example site's configuration. Two tests fetch pages through Browser and check
 * how the Roles route URLs and how Default.aspx shows the error and language tables. The rest hand
 * XML straight to each IConfigurationSectionHandler through Create and inspect the Hashtable it
 * returns. The Site collection keeps these tests from running in parallel with the other site
 * tests.
 */
using System;
using System.Collections;
using System.Configuration;
using System.Xml;
using Ralrotix.Web.Configurations;
using Xunit;

namespace Ralrotix.Web.Tests
{
    /// <summary>
    /// The example's web.config: UrlReWriteHandlerFactory on *.aspx with the HandlerConfiguration Roles, and the
    /// ErrorConfiguration and LanguageConfiguration sections that Default.aspx reads.
    /// </summary>
    [Collection("Site")]
    public class HandlerTests
    {
        [Fact]
        public void Roles_ServeJumpPagesAndTypeHandlers_AndUnmatchedUrlsServeThemselves()
        {
            Browser browser = new Browser();
            // A jump Role: /news/42.aspx is answered by the News page, which still sees the path
            // as requested.
            Assert.Contains("News page, requested as <span id=\"path\">/news/42.aspx</span>", browser.Get("/news/42.aspx"));
            // A type Role: the whole response is HelloHandler's plain text.
            Assert.Equal("HelloHandler served /hello/world.aspx", browser.Get("/hello/world.aspx"));
            // No Role matches /News.aspx, so the page itself is served.
            Assert.Contains("News page, requested as <span id=\"path\">/News.aspx</span>", browser.Get("/News.aspx"));
        }

        [Fact]
        public void ErrorAndLanguageSections_AreReadAsHashtables()
        {
            string page = new Browser().Get("/Default.aspx");
            Assert.Contains("<li>NotFound: 找不到页面 (needLogin=false)</li>", page);
            Assert.Contains("<li>NoRight: 请先登录 (needLogin=true)</li>", page);
            Assert.Contains("<li>Welcome: 欢迎</li>", page);
            Assert.Contains("<li>Goodbye: 再见</li>", page);
        }

        private static object Create(Type handler, string xml)
        {
            XmlDocument document = new XmlDocument();
            document.LoadXml(xml);
            // Only the section node is passed, with parent and context null, so these handlers
            // build their tables from the XML alone.
            return ((IConfigurationSectionHandler)Activator.CreateInstance(handler)).Create(null, null, document.DocumentElement);
        }

        [Fact]
        public void Sections_BuildTheirTables()
        {
            Hashtable roles = (Hashtable)Create(typeof(HandlerListConfiguration), "<s><Role type=\"jump\" pattern=\"a/(\\d+)\" redirect=\"~/A.aspx\"/></s>");
            // Roles are keyed by their pattern, with type kept under type and the redirect
            // attribute under Redirect.
            Assert.Equal("jump", ((Hashtable)roles["a/(\\d+)"])["type"]);
            Assert.Equal("~/A.aspx", ((Hashtable)roles["a/(\\d+)"])["Redirect"]);

            Hashtable errors = (Hashtable)Create(typeof(ErrorListConfiguration), "<s><Add Key=\"k\" Value=\"v\" needLogin=\"true\"/></s>");
            // Error entries map Key to an inner table holding Value as Info and needLogin as the
            // raw string.
            Assert.Equal("v", ((Hashtable)errors["k"])["Info"]);
            Assert.Equal("true", ((Hashtable)errors["k"])["needLogin"]);

            Hashtable languages = (Hashtable)Create(typeof(LanguageListConfiguration), "<s><Add Key=\"k\" Value=\"v\"/></s>");
            // Language entries map Key straight to Value, with no inner table.
            Assert.Equal("v", languages["k"]);
        }

        [Theory]
        [InlineData(typeof(HandlerListConfiguration), "<Role type=\"jump\" pattern=\"p\" redirect=\"r\"/>")]
        [InlineData(typeof(ErrorListConfiguration), "<Add Key=\"k\" Value=\"v\" needLogin=\"false\"/>")]
        [InlineData(typeof(LanguageListConfiguration), "<Add Key=\"k\" Value=\"v\"/>")]
        public void Sections_RefuseUnknownNodesAndRepeatedKeys(Type handler, string entry)
        {
            // A node other than the section's entry name is refused, and so is a comment node. A
            // repeated Key fails instead with ArgumentException.
            Assert.Throws<ConfigurationErrorsException>(() => Create(handler, "<s>" + entry + "<Remove Key=\"k\"/></s>"));
            Assert.Throws<ConfigurationErrorsException>(() => Create(handler, "<s><!-- note -->" + entry + "</s>"));
            Assert.Throws<ArgumentException>(() => Create(handler, "<s>" + entry + entry + "</s>"));
        }
    }
}
