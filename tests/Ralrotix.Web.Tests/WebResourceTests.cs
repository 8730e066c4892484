/*
 * Checks that every .gif, .jpg, .css and .js file under src/Controls reaches the browser unchanged
 * through WebResource.axd. It votes once so the report draws its bar images, downloads every
 * WebResource.axd address on four pages, and records each as its media type (the text before any
 * ';') plus its Base64 bytes. Each file on disk must equal one recorded pair.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web;
using Xunit;

namespace Ralrotix.Web.Tests
{
    /// <summary>
    /// The files under src/Controls that the controls load through WebResource.axd.
    /// </summary>
    [Collection("Site")]
    public class WebResourceTests
    {
        [Fact]
        public void EveryResourceTheControlsWrite_IsServedWithItsContentTypeAndBytes()
        {
            Browser voter = new Browser();
            SurveyTests.Vote(voter, "color", "蓝");
            List<string> served = new List<string>();
            foreach (string path in new[] { "/Paging.aspx", "/Widgets.aspx", "/Media.aspx", "/Survey.aspx?report=1" })
            {
                foreach (Match url in Regex.Matches(voter.Get(path), "/WebResource\\.axd\\?d=[^\"')]+"))
                {
                    string contentType;
                    byte[] data = Browser.Download(url.Value, out contentType);
                    served.Add(contentType.Split(';')[0] + " " + Convert.ToBase64String(data));
                }
            }

            Dictionary<string, string> types = new Dictionary<string, string> { { ".gif", "image/gif" }, { ".jpg", "image/jpeg" }, { ".css", "text/css" }, { ".js", "text/javascript" } };
            string[] files = Directory.GetFiles(Path.Combine(SiteFixture.Top, "src", "Controls"), "*.*", SearchOption.AllDirectories).Where(f => types.ContainsKey(Path.GetExtension(f))).ToArray();
            // Pins the file count, so adding or removing a file under src/Controls fails here
            // until this number changes.
            Assert.Equal(31, files.Length);
            foreach (string file in files)
            {
                Assert.True(served.Contains(types[Path.GetExtension(file)] + " " + Convert.ToBase64String(File.ReadAllBytes(file))), file + " is not served");
            }
        }
    }
}
