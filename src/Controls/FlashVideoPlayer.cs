/*
 * Renders a video player movie served from a fixed path as nested object tags: one for Internet
 * Explorer and one inside conditional comments for other browsers. The media to play is passed to
 * that movie only through flashvars. Settings live in ViewState, so they persist across postbacks.
 * Like FlashObject, it adds the shared script include to the page header in OnPreRender and
 * suppresses its own begin and end tags, so only the object markup is written. A file address and
 * a ZBFLVAddress each produce their own flashvars param when set.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.ComponentModel;

namespace Ralrotix.Web.Controls
{
    /// <summary>
    /// New instances dropped from the toolbox start at 320 by 280.
    /// </summary>
    [ToolboxData("<{0}:FlashVideoPlayer Width='320' Height='280' runat='server'></{0}:FlashVideoPlayer>")]
    [DefaultProperty("FlashVideoPlayer")]
    public class FlashVideoPlayer : WebControl, INamingContainer
    {
        /// <summary>
        /// 控件clientid
        /// </summary>
        public string ClientID
        {
            // Unlike FlashObject, this returns an empty string rather than the generated id when
            // nothing was set, so the outer object gets id="" unless ClientID is assigned.
            get
            {
                if (this.ViewState["ClientID"] == null)
                    return "";
                else
                    return (string)this.ViewState["ClientID"];
            }
            set
            {
                this.ViewState["ClientID"] = value;
            }
        }
        [Category("Appearance"), Description("直播媒体路径"), Browsable(true)]
        public string ZBFLVAddress
        {
            get
            {
                // Written as the zb value of a separate flashvars param, only when non-empty.
                if (this.ViewState["ZBFLVAddress"] == null)
                    return "";
                else
                    return (string)this.ViewState["ZBFLVAddress"];
            }
            set
            {
                this.ViewState["ZBFLVAddress"] = value;
            }
        }
        [Category("Appearance"), Browsable(true), Description("媒体路径")]
        public string FLVAddress
        {
            get
            {
                // Written as the fileName value of a flashvars param, only when non-empty.
                if (this.ViewState["FLVAddress"] == null)
                    return "";
                else
                    return (string)this.ViewState["FLVAddress"];
            }
            set
            {
                this.ViewState["FLVAddress"] = value;
            }
        }
        [Category("Appearance"), Browsable(true), Description("是否拉伸自适应")]
        public bool WideScreen
        {
            get
            {
                // Unset means false. The value is written as the lowercase text true or false in
                // the widescreen value.
                if (this.ViewState["WideScreen"] == null)
                    return false;
                else
                    return (bool)this.ViewState["WideScreen"];
            }
            set
            {
                this.ViewState["WideScreen"] = value;
            }
        }
        [Category("Appearance"), Browsable(true), Description("音频直播图片地址")]
        public string IMGAddress
        {
            get
            {
                // Appended as the img value in each flashvars param, only when non-empty.
                if (this.ViewState["IMGAddress"] == null)
                    return "";
                else
                    return (string)this.ViewState["IMGAddress"];
            }
            set
            {
                this.ViewState["IMGAddress"] = value;
            }
        }
        [Category("Appearance"), Browsable(true), Description("媒体是否自动开始"), DefaultValue(true)]
        public bool AutoStart
        {
            // Defaults to true when never set.
            get
            {
                if (this.ViewState["AutoStart"] == null)
                    return true;
                else
                    return (bool)this.ViewState["AutoStart"];
            }
            set
            {
                this.ViewState["AutoStart"] = value;
            }
        }
        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            // Skipped when the page has no runat=server head. Because the ID is the same one
            // FlashObject uses, a page mixing both controls still gets a single include.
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
        /// Empty so no span is written. As a result Style, CssClass and other WebControl attributes
        /// never appear in the output.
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
            // Only the outer object carries the id. An empty Unit falls back to 100%; the toolbox
            // defaults give width="320px" height="280px".
            writer.Write("<object id=\"" + this.ClientID + "\" classid=\"clsid:D27CDB6E-AE6D-11cf-96B8-444553540000\" width=\""+(string.IsNullOrEmpty(this.Width.ToString())?"100%":this.Width.ToString())+"\" height=\""+(string.IsNullOrEmpty(this.Height.ToString())?"100%":this.Height.ToString())+"\">"+System.Environment.NewLine);
            // The movie path is fixed, so switching media only changes the flashvars.
            writer.Write("\t<param name=\"movie\" value=\"/Flash/rtmpt.swf\" />" + System.Environment.NewLine);
            writer.Write("\t<param name=\"allowscriptaccess\" value=\"always\" />" + System.Environment.NewLine);
            writer.Write("  <param name=\"allowFullScreen\" value=\"true\" />" + System.Environment.NewLine);
            writer.Write("  <param name=\"wmode\" value=\"transparent\" />" + System.Environment.NewLine);
            if (!string.IsNullOrEmpty(this.FLVAddress))
            {
                // Pairs are separated by &amp; because this sits inside an HTML attribute. Values
                // are HTML-encoded but not URL-encoded, so an & or = in an address changes the
                // flashvars split.
                writer.Write("\t<param name=\"flashvars\" value=\"fileName=" + HttpUtility.HtmlAttributeEncode(this.FLVAddress));//文件名
                // Example: FLVAddress a.flv, WideScreen false, AutoStart true and no image give
                // fileName=a.flv&amp;widescreen=false&amp;autoStart=1.
                writer.Write("&amp;widescreen=" + this.WideScreen.ToString().ToLower());
                writer.Write("&amp;autoStart=" + (this.AutoStart ? "1" : "0"));
                if (!String.IsNullOrEmpty(this.IMGAddress))
                {
                    writer.Write("&amp;img=" + HttpUtility.HtmlAttributeEncode(this.IMGAddress));
                }
                writer.Write("\" />" + System.Environment.NewLine);
            }
            // When both addresses are set, each object gets two flashvars params, fileName first
            // and then zb, each with its own copy of widescreen, autoStart and img.
            if (!String.IsNullOrEmpty(this.ZBFLVAddress))
            {
                writer.Write("\t<param name=\"flashvars\" value=\"zb=" + HttpUtility.HtmlAttributeEncode(this.ZBFLVAddress));//文件名
                writer.Write("&amp;widescreen=" + this.WideScreen.ToString().ToLower());
                writer.Write("&amp;autoStart=" + (this.AutoStart ? "1" : "0"));
                if (!String.IsNullOrEmpty(this.IMGAddress))
                {
                    writer.Write("&amp;img=" + HttpUtility.HtmlAttributeEncode(this.IMGAddress));
                }
                writer.Write("\" />" + System.Environment.NewLine);
            } 
            writer.Write("\t<!--[if !IE]>-->" + System.Environment.NewLine);
            // The inner object for other browsers has no id and points at the same fixed movie,
            // repeating the outer object's params and flashvars.
            writer.Write("\t<object type=\"application/x-shockwave-flash\" data=\"/Flash/rtmpt.swf\" width=\"" + (string.IsNullOrEmpty(this.Width.ToString())?"100%":this.Width.ToString()) + "\" height=\""+(string.IsNullOrEmpty(this.Height.ToString())?"100%":this.Height.ToString())+"\">" + System.Environment.NewLine);
            writer.Write("\t\t<param name=\"allowscriptaccess\" value=\"always\" />" + System.Environment.NewLine);
            writer.Write("\t\t<param name=\"allowFullScreen\" value=\"true\" />" + System.Environment.NewLine);
            writer.Write("\t\t<param name=\"wmode\" value=\"transparent\" />" + System.Environment.NewLine);
            if (!string.IsNullOrEmpty(this.FLVAddress))
            {
                writer.Write("\t\t<param name=\"flashvars\" value=\"fileName=" + HttpUtility.HtmlAttributeEncode(this.FLVAddress));//文件名
                writer.Write("&amp;widescreen=" + this.WideScreen.ToString().ToLower());
                writer.Write("&amp;autoStart=" + (this.AutoStart ? "1" : "0"));
                if (!String.IsNullOrEmpty(this.IMGAddress))
                {
                    writer.Write("&amp;img=" + HttpUtility.HtmlAttributeEncode(this.IMGAddress));
                }
                writer.Write("\" />" + System.Environment.NewLine);
            }
            if (!String.IsNullOrEmpty(this.ZBFLVAddress))
            {
                writer.Write("\t\t<param name=\"flashvars\" value=\"zb=" + HttpUtility.HtmlAttributeEncode(this.ZBFLVAddress));//文件名
                writer.Write("&amp;widescreen=" + this.WideScreen.ToString().ToLower());
                writer.Write("&amp;autoStart=" + (this.AutoStart ? "1" : "0"));
                if (!String.IsNullOrEmpty(this.IMGAddress))
                {
                    writer.Write("&amp;img=" + HttpUtility.HtmlAttributeEncode(this.IMGAddress));
                }
                writer.Write("\" />" + System.Environment.NewLine);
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
