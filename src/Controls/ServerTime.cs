/*
 * A web control that shows a ticking clock set to server time. In PreRender it puts a shared
 * script in the page head, added once per page, that works out how many seconds the browser clock
 * is behind the server clock. It then adds a function named ST plus the ClientID that redraws this
 * control's element every second. RenderContents registers a startup call to that function.
 * AddAttributesToRender writes the Style text onto the element whose id the function looks up. No
 * script is emitted unless the page has a server-side head.
 */
using System;
using System.Linq;
using System.Text;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.Design;
using System.ComponentModel;

namespace Ralrotix.Web.Controls
{
[ToolboxData("<{0}:ServerTime Style=\"font-family: Arial, sans-serif, 'Still Time'; font-weight: bold;color: #CC0000; font-size: 20px;\" runat=\"server\"></{0}:ServerTime>")]
[DefaultProperty("ServerTime1")]
[Designer(typeof(ServerTimeDesigner))]
    public class ServerTime : WebControl,INamingContainer
    {
        #region properties

        /// <summary>
        /// Kept in ViewState so it survives postbacks; reads as an empty string when never set.
        /// </summary>
        [Description("时间样式")]
        [Category("Appearance")]
        [Browsable(true)]
        public string Style
        {
            get
            {
                if (ViewState["Style"] == null)
                {
                    return "";
                }
                else
                {
                    return (string)ViewState["Style"];
                }
            }
            set
            {
                ViewState["Style"]=value;
            }
        }

        #endregion

        #region methods
        /// <summary>
        /// Both scripts are built here, before rendering, because anything added to the head must
        /// be in place before the page renders the head.
        /// </summary>
        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            StringBuilder ret = new StringBuilder();
            if (Page != null && Page.Header != null)
            {
                // Globals shared by every clock on the page; only the first control's copy of them
                // reaches the head.
                ret.Append("var clocktext;" + Environment.NewLine);
                ret.Append("var sec,hr,min;" + Environment.NewLine);

                // The server's local time is baked into the page in one format whatever the
                // culture, with slashes so Date.parse can read it, e.g. "2024/02/03 10:00:00".
                ret.Append("var NowTime = \"" + DateTime.UtcNow.ToLocalTime().ToString("yyyy/MM/dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture) + "\";" + Environment.NewLine);
                ret.Append("var ClientTime = new Date();" + Environment.NewLine);
                // Offset in whole seconds, server minus browser: if the server is 30 s ahead,
                // Date.parse(NowTime) - getTime() is 30000 and this gives 30. It is fixed once,
                // when the head script runs, so the time between server render and script run
                // counts into it.
                ret.Append("var diffSecond = parseInt(parseInt((Date.parse(NowTime)-ClientTime.getTime()))/1000);" + Environment.NewLine);
                string scriptId = "ServerTimeJS";
                // The fixed id keeps the offset script to one copy when a page holds several
                // clocks, and all their functions share diffSecond.
                if (Page.Header.FindControl(scriptId) == null)
                {
                    System.Web.UI.HtmlControls.HtmlGenericControl variablesScript = new System.Web.UI.HtmlControls.HtmlGenericControl();
                    variablesScript.ID = scriptId;
                    variablesScript.TagName = HtmlTextWriterTag.Script.ToString();
                    variablesScript.Attributes["language"] = "javascript";
                    variablesScript.Attributes["type"] = "text/javascript";
                    variablesScript.InnerHtml = ret.ToString();
                    Page.Header.Controls.Add(variablesScript);
                }
                ret.Length = 0;
                // Naming the function after ClientID keeps several clocks on one page apart.
                ret.Append("function ST" + ClientID + "() {" + Environment.NewLine);

                ret.Append("    var today = new Date();  " + Environment.NewLine);
                ret.Append("    sec = today.getSeconds();" + Environment.NewLine);
                // setSeconds carries over into minutes, hours and days, so a negative or large
                // offset still yields a valid date.
                ret.Append("    today.setSeconds(sec+diffSecond);" + Environment.NewLine);
                ret.Append("    year=today.getFullYear();" + Environment.NewLine);
                ret.Append("    month=today.getMonth()+1;" + Environment.NewLine);
                ret.Append("    day=today.getDate();" + Environment.NewLine);
                ret.Append("    hr = today.getHours(); " + Environment.NewLine);
                ret.Append("    min = today.getMinutes(); " + Environment.NewLine);
                ret.Append("    sec = today.getSeconds();" + Environment.NewLine);
                // Only hour, minute and second get a leading zero, e.g. 7 becomes "07"; month and
                // day print unpadded.
                ret.Append("    if (hr <= 9) hr = \"0\" + hr; " + Environment.NewLine);
                ret.Append("    if (min <= 9) min = \"0\" + min; " + Environment.NewLine);
                ret.Append("    if (sec <= 9) sec = \"0\" + sec; " + Environment.NewLine);


                ret.Append("    var clocktext =year + \"-\" + month + \"-\" + day + \"&nbsp;\" + hr + \":\" + min + \":\" + sec; " + Environment.NewLine);
                // Re-arms itself every 1000 ms, so the clock keeps ticking while the page stays
                // open.
                ret.Append("    clocktimer = setTimeout(\"ST" + ClientID + "()\", 1000); " + Environment.NewLine);
                ret.Append("    var showtime=document.getElementById(\"" + ClientID + "\");" + Environment.NewLine);
                ret.Append("    showtime.innerHTML = clocktext;" + Environment.NewLine);
                ret.Append("}");
                // Unlike the shared script, this one has no id and is added on every PreRender of
                // each control.
                System.Web.UI.HtmlControls.HtmlGenericControl clockScript = new System.Web.UI.HtmlControls.HtmlGenericControl();
                clockScript.TagName = HtmlTextWriterTag.Script.ToString();
                clockScript.Attributes["language"] = "javascript";
                clockScript.Attributes["type"] = "text/javascript";
                clockScript.InnerHtml = ret.ToString();
                Page.Header.Controls.Add(clockScript);
            }
        }

        /// <summary>
        /// Keeps the base attributes, including the id the script looks up, and adds the Style text
        /// as the style attribute.
        /// </summary>
        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            base.AddAttributesToRender(writer);
            writer.AddAttribute(HtmlTextWriterAttribute.Style, Style);
        }
        /// <summary>
        /// The element starts with whatever base renders; the time text comes from the script on
        /// its first tick.
        /// </summary>
        protected override void RenderContents(HtmlTextWriter writer)
        {
            base.RenderContents(writer);
            // The startup call is keyed by ClientID, so each clock starts once even if rendered
            // more than once. Without a server head there is no clock function to call.
            if (Page.Header != null)
                this.Page.ClientScript.RegisterStartupScript(this.GetType(), "ServerTime" + this.ClientID, "<script type=\"text/javascript\" language=\"javascript\">ST" + this.ClientID + "();</script>");
        }

        #endregion

  }
}
