/*
 * Renders a Flash movie as two nested object tags. The outer one carries the ActiveX class id for
 * Internet Explorer; the inner one sits inside conditional comments for other browsers, and a
 * download link is the fallback content. The movie address, the flashvars text and a client id
 * override live in ViewState, so they survive postbacks. OnPreRender adds one shared script
 * include to the page header. The control's own begin and end tags are suppressed, so only the
 * object markup is written.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.ComponentModel;

namespace Ralrotix.Web.Controls
{
    /// <summary>
    /// Only the inline style from Attributes.CssStyle reaches the output. CssClass and the other
    /// WebControl attributes are dropped because the begin tag is never rendered.
    /// </summary>
    [ToolboxData("<{0}:FlashObject runat='server'></{0}:FlashObject>")]
    [DefaultProperty("Flash")]
    public class FlashObject : WebControl, INamingContainer
    {
        /// <summary>
        /// 控件clientid
        /// </summary>
        public string ClientID
        {
            // With no override this falls back to the id ASP.NET generates. A set value replaces
            // it, and setting an empty string makes rendering fall back to the server ID.
            get
            {
                if (this.ViewState["ClientID"] == null)
                    return base.ClientID;
                else
                    return (string)this.ViewState["ClientID"];
            }
            set
            {
                this.ViewState["ClientID"] = value;
            }
        }
        [Category("Appearance"), Description("Flash路径"), Browsable(true)]
        public string FlashAddress
        {
            get
            {
                // Empty when unset, so the movie param and the inner object's data attribute are
                // written with an empty value.
                if (this.ViewState["FlashAddress"] == null)
                    return "";
                else
                    return (string)this.ViewState["FlashAddress"];
            }
            set
            {
                this.ViewState["FlashAddress"] = value;
            }
        }
        [Category("Appearance"), Browsable(true), Description("Flash参数")]
        public string strParameter
        {
            get
            {
                if (this.ViewState["strParameter"] == null)
                    return "";
                else
                    return (string)this.ViewState["strParameter"];
            }
            set
            {
                this.ViewState["strParameter"] = value;
            }
        }
        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            // Skipped when the page has no runat=server head. The header is searched for the fixed
            // ID, so several instances, or a FlashVideoPlayer using the same ID, add the include
            // only once.
            if (this.Page != null && this.Page.Header != null)
            {
                System.Web.UI.HtmlControls.HtmlGenericControl swfformfix = new System.Web.UI.HtmlControls.HtmlGenericControl();
                swfformfix.ID = "swfformfix2";
                if (this.Page.Header.FindControl(swfformfix.ID) == null)
                {
                    swfformfix.TagName = HtmlTextWriterTag.Script.ToString();
                    swfformfix.Attributes["language"] = "javascript";
                    swfformfix.Attributes["type"] = "text/javascript";
                    swfformfix.Attributes["src"] = "/Flash/swfformfix2.js";
                    this.Page.Header.Controls.Add(swfformfix);
                }
            }
        }
        /// <summary>
        /// Replaces each double quote with &amp;quot; and leaves every other character as given,
        /// including &amp; and &lt;.
        /// </summary>
        private static string AttributeValue(string value)
        {
            return value.Replace("\"", "&quot;");
        }

        /// <summary>
        /// Left empty so no wrapping span is written; the object tag from RenderContents is the
        /// outermost element.
        /// </summary>
        public override void RenderBeginTag(HtmlTextWriter writer)
        {
        }

        public override void RenderEndTag(HtmlTextWriter writer)
        {
        }
        protected override void RenderContents(HtmlTextWriter writer)
        {
            base.RenderContents(writer);
            // The id comes from the ClientID override or generated id, else from the server ID,
            // else it is omitted. An unset Unit gives an empty string from ToString, so its size
            // becomes 100%. Example: Width set to 320 renders width="320px".
            writer.Write("<object " + (string.IsNullOrEmpty(this.ClientID) ? (string.IsNullOrEmpty(this.ID) ? "" : "id=\"" + this.ID + "\" ") : ("id=\"" + this.ClientID + "\" ")) + (this.Attributes.CssStyle.Count > 0 ? string.Format("style=\"{0}\"", this.Attributes.CssStyle.Value) : string.Empty) + "classid=\"clsid:D27CDB6E-AE6D-11cf-96B8-444553540000\" width=\"" + (string.IsNullOrEmpty(this.Width.ToString()) ? "100%" : this.Width.ToString()) + "\" height=\"" + (string.IsNullOrEmpty(this.Height.ToString()) ? "100%" : this.Height.ToString()) + "\">" + System.Environment.NewLine);
            writer.Write("\t<param name=\"movie\" value=\"" + AttributeValue(this.FlashAddress) + "\" />" + System.Environment.NewLine);
            writer.Write("\t<param name=\"allowscriptaccess\" value=\"always\" />" + System.Environment.NewLine);
            writer.Write("\t\t<param name=\"allowFullScreen\" value=\"true\" />" + System.Environment.NewLine);
            writer.Write("\t\t<param name=\"wmode\" value=\"transparent\" />" + System.Environment.NewLine);
            if (!string.IsNullOrEmpty(this.strParameter))
            {
                // Passed through as written, apart from quote escaping, so the caller supplies the
                // flashvars string already encoded with &amp; separators.
                writer.Write("\t<param name=\"flashvars\" value=\"" + AttributeValue(this.strParameter) + "\" />" + System.Environment.NewLine);
            }
            // Internet Explorer skips what sits between these conditional comments while other
            // browsers parse it, so only they see the inner object, which repeats the id, style
            // and params.
            writer.Write("\t<!--[if !IE]>-->" + System.Environment.NewLine);
            writer.Write("\t<object " + (string.IsNullOrEmpty(this.ClientID) ? (string.IsNullOrEmpty(this.ID) ? "" : "id=\"" + this.ID + "\" ") : ("id=\"" + this.ClientID + "\" ")) + (this.Attributes.CssStyle.Count > 0 ? string.Format("style=\"{0}\"", this.Attributes.CssStyle.Value) : string.Empty) + "type=\"application/x-shockwave-flash\" data=\"" + AttributeValue(this.FlashAddress) + "\" width=\"" + (string.IsNullOrEmpty(this.Width.ToString()) ? "100%" : this.Width.ToString()) + "\" height=\"" + (string.IsNullOrEmpty(this.Height.ToString()) ? "100%" : this.Height.ToString()) + "\">" + System.Environment.NewLine);
            writer.Write("\t\t<param name=\"allowscriptaccess\" value=\"always\" />" + System.Environment.NewLine);
            writer.Write("\t\t<param name=\"allowFullScreen\" value=\"true\" />" + System.Environment.NewLine);
            writer.Write("\t\t<param name=\"wmode\" value=\"transparent\" />" + System.Environment.NewLine);
            if (!string.IsNullOrEmpty(this.strParameter))
            {
                writer.Write("\t<param name=\"flashvars\" value=\"" + AttributeValue(this.strParameter) + "\" />" + System.Environment.NewLine);
            }
            writer.Write("\t<!--<![endif]-->" + System.Environment.NewLine);
            // Fallback content, shown when neither object can load the plugin.
            writer.Write("\t\t<a href=\"http://www.adobe.com/go/getflashplayer\">" + System.Environment.NewLine);
            writer.Write("\t\t\t<img src=\"http://www.adobe.com/images/shared/download_buttons/get_flash_player.gif\" alt=\"Get Adobe Flash player\" />" + System.Environment.NewLine);
            writer.Write("\t\t</a>" + System.Environment.NewLine);
            writer.Write("\t<!--[if !IE]>-->" + System.Environment.NewLine);
            writer.Write("\t</object>" + System.Environment.NewLine);
            writer.Write("\t<!--<![endif]-->" + System.Environment.NewLine);
            writer.Write("</object>" + System.Environment.NewLine);
        }
    }
}
