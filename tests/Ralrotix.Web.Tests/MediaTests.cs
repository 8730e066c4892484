/*
 * xUnit tests that load Media.aspx and Audio.aspx through Browser and match the rendered HTML of
 * the Flash, swfobject, jwplayer and WindowsMediaPlayer controls. Head cuts out the head element
 * so that script and style blocks can be counted there: several controls share one script, and it
 * must be registered once. The WindowsMediaPlayer test also checks how the control bar's CSS
 * offsets follow the player width.
 */
using System.Text.RegularExpressions;
using System.Web.UI;
using Ralrotix.Web.Controls;
using Xunit;

namespace Ralrotix.Web.Tests
{
    /// <summary>
    /// The Flash and video controls and WindowsMediaPlayer on example/Media.aspx.
    /// </summary>
    [Collection("Site")]
    public class MediaTests
    {
        /// <summary>
        /// Greedy match from the first &lt;head&gt; to the last &lt;/head&gt;. Singleline lets it
        /// span lines, and a page without a head gives an empty string.
        /// </summary>
        private static string Head(string page)
        {
            return Regex.Match(page, "<head>.*</head>", RegexOptions.Singleline).Value;
        }

        [Fact]
        public void FlashAndVideoControls_WriteTheirMarkupAndEachHeadScriptOnce()
        {
            string page = new Browser().Get("/Media.aspx");
            // Each Flash control writes two objects, one with the ActiveX classid and one typed
            // application/x-shockwave-flash, so each flashvars param is counted twice.
            Assert.Contains("<object id=\"Banner\" classid=\"clsid:D27CDB6E-AE6D-11cf-96B8-444553540000\" width=\"300px\" height=\"100px\">\n\t<param name=\"movie\" value=\"/Flash/banner.swf\" />", page);
            Assert.Contains("<object id=\"Banner\" type=\"application/x-shockwave-flash\" data=\"/Flash/banner.swf\" width=\"300px\" height=\"100px\">", page);
            Assert.Equal(2, Regex.Matches(page, "<param name=\"flashvars\" value=\"title=Hello&color=red\" />").Count);

            Assert.Contains("<object id=\"videoPlayer\" classid=\"clsid:D27CDB6E-AE6D-11cf-96B8-444553540000\" width=\"320px\" height=\"280px\">\n\t<param name=\"movie\" value=\"/Flash/rtmpt.swf\" />", page);
            // Here the flashvars separators arrive encoded as &amp;, unlike the banner's raw &.
            Assert.Equal(2, Regex.Matches(page, "<param name=\"flashvars\" value=\"fileName=/media/intro.flv&amp;widescreen=false&amp;autoStart=1&amp;img=/media/intro.jpg\" />").Count);

            // The radioPlayer markup has two spaces before classid, and this match depends on
            // them.
            Assert.Contains("<object id=\"radioPlayer\"  classid=\"clsid:D27CDB6E-AE6D-11cf-96B8-444553540000\" width=\"318px\" height=\"64px\">\n\t<param name=\"movie\" value=\"/Flash/yp_rtmpt.swf\" />", page);
            Assert.Equal(2, Regex.Matches(page, "<param name=\"flashvars\" value=\"zb=/live/radio\" />").Count);

            foreach (string[] movie in new[] { new[] { "Movie", "Hello" }, new[] { "Movie2", "World" } })
            {
                Assert.Contains("<div id=\"" + movie[0] + "\">", page);
                Assert.Contains("swfobject.embedSWF(\"/Flash/movie.swf\", \"" + movie[0] + "\", \"300px\", \"200px\", \"9.0.0\", \"/Flash/expressInstall.swf\", " + movie[0] + "_flashvars, params, attributes);", page);
                // Four lines of other setup sit between params and the copy into the per-movie
                // variable (Movie_flashvars, Movie2_flashvars), so each movie keeps its own
                // flashvars under its id.
                Assert.Matches("var flashvars = \\{};\nflashvars.title = \"" + movie[1] + "\";\nvar params = \\{};\n(.*\n){4}var " + movie[0] + "_flashvars = flashvars;", page);
            }

            // Only clip1's setup carries an image and an events block with an onTime handler;
            // clip2 fills its container at 100%.
            Assert.Contains("<div id=\"clip1\">视频播放</div>\n<script type=\"text/javascript\">\njwplayer(\"clip1\").setup({\n    flashplayer: \"/Flash/jwplayer.swf\",\n    file: \"/media/tone.wav\",\n"
                + "    controlbar: \"bottom\",\n    image: \"/media/clip1.jpg\",\n    width: \"320px\",\n    height: \"180px\",\n    events: {\n        onTime: function (event) {\nshowTime(event);\n", page);
            Assert.Contains("jwplayer(\"clip2\").setup({\n    flashplayer: \"/Flash/jwplayer.swf\",\n    file: \"/media/clip2.mp4\",\n    controlbar: \"bottom\",\n    width: \"100%\",\n    height: \"100%\"});", page);

            string head = Head(page);
            // Though several controls use them, each shared script appears exactly once in the
            // head.
            Assert.Single(Regex.Matches(head, "<Script id=\"swfformfix2\" language=\"javascript\" type=\"text/javascript\" src=\"/Flash/swfformfix2.js\"></Script>"));
            Assert.Single(Regex.Matches(head, "<Script id=\"swfobject\" language=\"javascript\" type=\"text/javascript\" src=\"/Flash/swfobject.js\"></Script>"));
            Assert.Single(Regex.Matches(head, "<Script id=\"jwplayerjs\" language=\"javascript\" type=\"text/javascript\" src=\"/js/jwplayer.js\"></Script>"));
        }

        [Fact]
        public void WindowsMediaPlayer_WritesItsControlBarAndOneScriptAndStyleSizedFromWidthAndHeight()
        {
            string page = new Browser().Get("/Media.aspx");
            string head = Head(page);
            Assert.Single(Regex.Matches(head, "<Script id=\"WindowsMediaPlayerJS\" language=\"javascript\" type=\"text/javascript\" src=\"/WebResource.axd"));
            // The 400 by 270 size here is the width that the CSS rules below are derived from.
            Assert.Single(Regex.Matches(head, "function LoadPlayer\\(\\) \\{\n    oPlayer = new MediaPlayer\\(\"400\", \"270\", \"/media/tone.wav\", false, false\\);\n    oPlayer.Init\\(\\);"));
            Assert.Contains("strMMSPlayer = \"<embed id=\\\"mediaPlayer\\\" name=\\\"mediaPlayer\\\" width=", head);
            // The progress track is the 179px zone less the 9px knob, which gives 170 steps.
            // Positions 0 to 170 pass the i < 171 test.
            Assert.Contains("SetPosition(i / 170);", head);
            Assert.Contains("if (i > -1 && i < 171) {", head);
            Assert.Single(Regex.Matches(head, "<Style id=\"WindowsMediaPlayerCss\" type=\"text/css\">"));
            // Each offset follows the 400px width: progressZone 400 - 221 = 179, statusShow 400 -
            // 167 = 233, muteBtn 400 - 71 = 329, voiceZone 400 - 56 = 344 and fullScreenBtn 400 -
            // 18 = 382. The Audio.aspx values below fit the same sums.
            foreach (string rule in new[] { "#WMP_controlBar \\{[^}]*width:400px;", "#WMP_progressZone \\{[^}]*width:179px;", "#WMP_statusShow \\{[^}]*left:233px;",
                "#WMP_muteBtn \\{[^}]*left:329px;", "#WMP_voiceZone \\{[^}]*left:344px;", "#WMP_fullScreenBtn \\{[^}]*left:382px;", "#Image_Box \\{\tdisplay:none;" })
            {
                Assert.Matches(rule, head);
            }
            // The player is started by a single LoadPlayer call in the body.
            Assert.Single(Regex.Matches(page, "<script type=\"text/javascript\" language=\"javascript\">LoadPlayer\\(\\);</script>"));
            // The body order is set: the object host, the hidden poster image sized like the
            // player, then the control bar opening with the play button.
            Assert.Matches("<div id=\"WMP_objectHost\"></div>\n  <div id=\"Image_Box\"><img id=\"ShowPic\" src=\"/WebResource.axd[^\"]*\" width=\"400\" height=\"270\"></div>\n  <div id=\"WMP_controlBar\"> <img id=\"WMP_playBtn\"", page);
            foreach (string id in new[] { "WMP_stopBtn", "WMP_progressBox", "WMP_statusShow", "WMP_muteBtn", "WMP_voiceBox", "WMP_fullScreenBtn" })
            {
                Assert.Contains("id=\"" + id + "\"", page);
            }

            // Without a Width the bar has its 230px minimum: the track is only the knob, and nothing sits left of 0.
            head = Head(new Browser().Get("/Audio.aspx"));
            // 230 - 221 leaves a 9px zone that is all knob, so the track length and the divisor
            // are 0, and only position 0 passes the i < 1 test.
            Assert.Contains("SetPosition(i / 0);", head);
            Assert.Contains("if (i > -1 && i < 1) {", head);
            foreach (string rule in new[] { "#WMP_controlBar \\{[^}]*width:230px;", "#WMP_progressZone \\{[^}]*width:9px;", "#WMP_statusShow \\{[^}]*left:63px;",
                "#WMP_muteBtn \\{[^}]*left:159px;", "#WMP_voiceZone \\{[^}]*left:174px;", "#WMP_fullScreenBtn \\{[^}]*left:212px;" })
            {
                Assert.Matches(rule, head);
            }
            // The designer markup in ToolboxData must give AutoStart a value that bool.TryParse
            // accepts. The toolbox text is the failure message.
            string toolbox = ((ToolboxDataAttribute)System.Attribute.GetCustomAttribute(typeof(WindowsMediaPlayer), typeof(ToolboxDataAttribute))).Data;
            Assert.True(bool.TryParse(Regex.Match(toolbox, "AutoStart='([^']*)'").Groups[1].Value, out bool _), toolbox);
        }
    }
}
