/*
 * Server controls that write media and survey markup. The three player controls keep their
 * settings in ViewState with empty-string defaults, drop the outer tag WebControl would wrap them
 * in, and in OnPreRender add their script files to the page head, checking a fixed element ID
 * first so each file is added once. Html5Video writes a div plus a jwplayer setup script,
 * FlashLiveAudioPlayer writes nested object tags for Internet Explorer and other browsers, and
 * Flash splits its work between head globals added in OnPreRender and a startup script registered
 * while rendering. SurveyRadioButton renders one survey answer as a labelled radio input.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.ComponentModel;
using System.Text;
using System.Web.Security;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Security.Cryptography;
using System.Web.UI;

namespace Ralrotix.Web.Controls
{
    /// <summary>
    /// Html5视频播放器控件
    /// </summary>
    [ToolboxData("<{0}:Html5Video runat='server'></{0}:Html5Video>")]
    [DefaultProperty("Html5Video")]
    public class Html5Video : WebControl, INamingContainer
    {
        #region 属性
        /// <summary>
        /// 客户端ID标签值
        /// </summary>
        public string ClientID
        {
            // Defaults to "mediaPlayer" when unset; the name shadows Control.ClientID, so this
            // value, not the generated ID, becomes the div id and the jwplayer target.
            get { return (ViewState["ClientID"] == null) ? "mediaPlayer" : (string)ViewState["ClientID"]; }
            set { ViewState["ClientID"] = value; }
        }

        /// <summary>
        /// 媒体地址
        /// </summary>
        [Category("Appearance")]
        [Browsable(true)]
        [Description("媒体路径")]
        public string VideoAddress
        {
            // A null ViewState entry reads back as an empty string, so the render code can test
            // each value with IsNullOrEmpty.
            get { return (ViewState["VideoAddress"] == null) ? "" : (string)ViewState["VideoAddress"]; }
            set { ViewState["VideoAddress"] = value; }
        }

        /// <summary>
        /// 图片路径
        /// </summary>
        [Category("Appearance")]
        [Browsable(true)]
        [Description("音频直播图片地址")]
        public string IMGAddress{
            get { return (ViewState["IMGAddress"] == null) ? "" : (string)ViewState["IMGAddress"]; }
            set { ViewState["IMGAddress"] = value; }
        }

        /// <summary>
        /// 调用方法
        /// </summary>
        [Category("Appearance")]
        [Browsable(true)]
        [Description("调用方法")]
        public string CallFunction {
            // Name of a client-side function; when set, RenderContents calls it from the player's
            // onTime event, passing the event object.
            get { return (ViewState["CallFunction"] == null) ? "" : (string)ViewState["CallFunction"]; }
            set { ViewState["CallFunction"] = value; }
        }
        #endregion
        #region 方法
        /// <summary>
        /// 用来清空父类控件输出的标签
        /// </summary>
        public override void RenderBeginTag(HtmlTextWriter writer)
        {
            // Returning without calling the base writes no wrapping span, so only the markup from
            // RenderContents reaches the page, and the style attributes that span would carry are
            // not written either.
            return;
        } 

        /// <summary>
        /// 用来清空父类控件输出的标签
        /// </summary>
        public override void RenderEndTag(HtmlTextWriter writer)
        {
            return;
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            // Page.Header is null unless the page's head element has runat=server, and then no
            // include is added.
            if (Page != null && Page.Header != null)
            {
                HtmlGenericControl jwplayer = new HtmlGenericControl();
                jwplayer.ID = "jwplayerjs";
                // The fixed ID "jwplayerjs" lets the first Html5Video on a page add the include
                // while every later one finds it and skips, so the file loads once however many
                // players there are.
                if (Page.Header.FindControl(jwplayer.ID) == null)
                {
                    jwplayer.TagName = HtmlTextWriterTag.Script.ToString();
                    jwplayer.Attributes["language"] = "javascript";
                    jwplayer.Attributes["type"] = "text/javascript";
                    jwplayer.Attributes["src"] = "/js/jwplayer.js";
                    Page.Header.Controls.Add(jwplayer);
                }
            }
        }

        /// <summary>
        /// 输出代码
        /// </summary>
        protected override void RenderContents(HtmlTextWriter writer)
        {
            // Renders any child controls ahead of the player markup.
            base.RenderContents(writer);

            #region <div ID="clientID">视频播放</div>

            writer.Write("<div id=\"" + HttpUtility.HtmlAttributeEncode(ClientID) + "\">视频播放</div>" + Environment.NewLine);

            #endregion

            #region <script type="text/javascript"></script>

            writer.Write("<script type=\"text/javascript\">" + Environment.NewLine);
            // ClientID is encoded two ways: as an HTML attribute for the div above and as a
            // JavaScript string literal here, so the same value fits both contexts.
            writer.Write("jwplayer(\"" + HttpUtility.JavaScriptStringEncode(ClientID) + "\").setup({" + Environment.NewLine); 
            writer.Write("    flashplayer: \"/Flash/jwplayer.swf\"," + Environment.NewLine);
            writer.Write("    file: \"" + HttpUtility.JavaScriptStringEncode(VideoAddress) + "\"," + Environment.NewLine);
            writer.Write("    controlbar: \"bottom\"," + Environment.NewLine);
            if (!String.IsNullOrEmpty(IMGAddress))
            {
                writer.Write("    image: \"" + HttpUtility.JavaScriptStringEncode(IMGAddress) + "\"," + Environment.NewLine);
            }
            // Unit.ToString gives an empty string for an unset Width, which falls back to "100%";
            // a Width of 320px is written as "320px".
            writer.Write("    width: \"" + ((String.IsNullOrEmpty(Width.ToString())) ? "100%" : Width.ToString()) + "\"," + Environment.NewLine);
            // Height is written without a trailing comma so the object literal stays valid when it
            // is the last property; the events block below supplies its own leading comma.
            writer.Write("    height: \"" + ((String.IsNullOrEmpty(Height.ToString())) ? "100%" : Height.ToString()) + "\"");

            if (!String.IsNullOrEmpty(CallFunction))
            {
                writer.Write("," + Environment.NewLine + "    events: {" + Environment.NewLine);
                writer.Write("        onTime: function (event) {" + Environment.NewLine);
                // CallFunction is written verbatim as a function name, so a value of onTick
                // produces onTick(event); inside the onTime handler.
                writer.Write( CallFunction + "(event);" + Environment.NewLine);
                writer.Write("        }" + Environment.NewLine);
                writer.Write("    }" + Environment.NewLine);
            }
            writer.Write("});" + Environment.NewLine);
            writer.Write("</script>" + Environment.NewLine);

            #endregion
        }
        #endregion
    }

    /// <summary>
    /// 播放flash控件
    /// </summary>
    [ToolboxData("<{0}:FlashLiveAudioPlayer Width='318' Height='64' runat='server'></{0}:FlashLiveAudioPlayer>")]
    [DefaultProperty("FlashLiveAudioPlayer")]
    public class FlashLiveAudioPlayer : WebControl, INamingContainer
    {
        #region 属性
        /// <summary>
        /// 客户端ID标签值
        /// </summary>
        public string ClientID{
            // Defaults to an empty string, which is then written as the outer object's id; like
            // the Html5Video property, it shadows Control.ClientID.
            get { return (ViewState["ClientID"] == null) ? "" : (string)ViewState["ClientID"]; }
            set { ViewState["ClientID"] = value; }
        }
        /// <summary>
        /// 直播媒体地址
        /// </summary>
        [Description("直播媒体路径")]
        [Category("Appearance")]
        [Browsable(true)]
        public string ZBFLVAddress {
            get { return (ViewState["ZBFLVAddress"] == null) ? "" : (string)ViewState["ZBFLVAddress"]; }
            set { ViewState["ZBFLVAddress"] = value; }
        }

        /// <summary>
        /// 媒体地址
        /// </summary>
        [Category("Appearance")]
        [Browsable(true)]
        [Description("媒体路径")]
        public string FLVAddress{
            get { return (ViewState["FLVAddress"] == null) ? "" : (string)ViewState["FLVAddress"]; }
            set { ViewState["FLVAddress"] = value; }
        }

        /// <summary>
        /// 提示点路径
        /// </summary>
        [Category("Appearance")]
        [Browsable(true)]
        [Description("提示点路径")]
        public string XMLAddress {
            get { return (ViewState["XMLAddress"] == null) ? "" : (string)ViewState["XMLAddress"]; }
            set { ViewState["XMLAddress"] = value; }
        }
        #endregion
        #region 方法
        /// <summary>
        /// Adds /Flash/swfformfix2.js to the head once per page; Flash uses the same ID
        /// "swfformfix2", so a page mixing both controls still gets a single include.
        /// </summary>
        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            if (Page != null && Page.Header != null)
            {
                HtmlGenericControl swfformfix = new HtmlGenericControl();
                swfformfix.ID = "swfformfix2";
                if (Page.Header.FindControl(swfformfix.ID) == null)
                {
                    swfformfix.TagName = HtmlTextWriterTag.Script.ToString();
                    swfformfix.Attributes["language"] = "javascript";
                    swfformfix.Attributes["type"] = "text/javascript";
                    swfformfix.Attributes["src"] = "/Flash/swfformfix2.js";
                    Page.Header.Controls.Add(swfformfix);
                }
            }
        }

        /// <summary>
        /// 用来清空父类控件输出的标签
        /// </summary>
        public override void RenderBeginTag(HtmlTextWriter writer)
        {
            return;
        }

        /// <summary>
        /// 用来清空父类控件输出的标签
        /// </summary>
        public override void RenderEndTag(HtmlTextWriter writer)
        {
            return;
        }

        /// <summary>
        /// 输出代码
        /// </summary>
        protected override void RenderContents(HtmlTextWriter writer)
        {
            base.RenderContents(writer);
            // Each property is HTML-attribute-encoded once up front because the same values are
            // written into both the outer and the inner object.
            string clientId = HttpUtility.HtmlAttributeEncode(ClientID);
            string flvAddress = HttpUtility.HtmlAttributeEncode(FLVAddress);
            string zbFlvAddress = HttpUtility.HtmlAttributeEncode(ZBFLVAddress);
            string xmlAddress = HttpUtility.HtmlAttributeEncode(XMLAddress);
            // Internet Explorer uses this outer object, identified by an ActiveX classid; Width
            // and Height go through Unit.ToString, so the toolbox default Width='318' appears as
            // "318px".
            writer.Write("<object id=\"" + clientId + "\"  classid=\"clsid:D27CDB6E-AE6D-11cf-96B8-444553540000\" width=\"" + Width + "\" height=\"" + Height + "\">" + Environment.NewLine);
            writer.Write("\t<param name=\"movie\" value=\"/Flash/yp_rtmpt.swf\" />" + Environment.NewLine);
            writer.Write("\t<param name=\"allowscriptaccess\" value=\"always\" />" + Environment.NewLine);
            writer.Write("\t\t<param name=\"allowFullScreen\" value=\"true\" />" + Environment.NewLine);

            // Each non-empty address gets its own flashvars param, FLVAddress as fileName and
            // ZBFLVAddress as zb, each followed by xml when XMLAddress is set; with only
            // FLVAddress a.flv and XMLAddress c.xml the value reads fileName=a.flv&amp;xml=c.xml.
            if (!String.IsNullOrEmpty(FLVAddress))
            {
                writer.Write("\t<param name=\"flashvars\" value=\"fileName=" + flvAddress);
                if (!String.IsNullOrEmpty(XMLAddress))
                {
                    // "&amp;" is the HTML-escaped ampersand, so the player receives
                    // "fileName=...&xml=...".
                    writer.Write("&amp;xml=" + xmlAddress);
                }
                writer.Write("\" />" + Environment.NewLine);
            }

            if (!String.IsNullOrEmpty(ZBFLVAddress))
            {
                writer.Write("\t<param name=\"flashvars\" value=\"zb=" + zbFlvAddress);
                if (!String.IsNullOrEmpty(XMLAddress))
                {
                    writer.Write("&amp;xml=" + xmlAddress);
                }
                writer.Write("\" />" + Environment.NewLine);
            }

            // Internet Explorer treats the [if !IE] block as a comment and skips the inner object,
            // while other browsers see ordinary comments around plain markup and use it; its
            // params repeat the outer ones because each object reads only its own.
            writer.Write("\t<!--[if !IE]>-->" + Environment.NewLine);
            writer.Write("\t<object type=\"application/x-shockwave-flash\" data=\"/Flash/yp_rtmpt.swf\" width=\"" + Width + "\" height=\"" + Height + "\">" + Environment.NewLine);
            writer.Write("\t\t<param name=\"allowscriptaccess\" value=\"always\" />" + Environment.NewLine);
            writer.Write("\t\t<param name=\"allowFullScreen\" value=\"true\" />" + Environment.NewLine);

            if (!String.IsNullOrEmpty(FLVAddress))
            {
                writer.Write("\t<param name=\"flashvars\" value=\"fileName=" + flvAddress);
                if (!String.IsNullOrEmpty(XMLAddress))
                {
                    writer.Write("&amp;xml=" + xmlAddress);
                }
                writer.Write("\" />" + Environment.NewLine);
            }

            if (!String.IsNullOrEmpty(ZBFLVAddress))
            {
                writer.Write("\t<param name=\"flashvars\" value=\"zb=" + zbFlvAddress);
                if (!String.IsNullOrEmpty(XMLAddress))
                {
                    writer.Write("&amp;xml=" + xmlAddress);
                }
                writer.Write("\" />" + Environment.NewLine); 
            }

            writer.Write("\t<!--<![endif]-->" + Environment.NewLine);
            // The download link sits inside both objects as fallback content, so it shows only
            // where the plugin cannot load the movie.
            writer.Write("\t\t<a href=\"http://www.adobe.com/go/getflashplayer\">" + Environment.NewLine);
            writer.Write("\t\t\t<img src=\"http://www.adobe.com/images/shared/download_buttons/get_flash_player.gif\" alt=\"Get Adobe Flash player\" />" + Environment.NewLine);
            writer.Write("\t\t</a>" + Environment.NewLine);
            writer.Write("\t<!--[if !IE]>-->" + Environment.NewLine);
            writer.Write("\t</object>" + Environment.NewLine);
            writer.Write("\t<!--<![endif]-->" + Environment.NewLine);
            writer.Write("</object>" + Environment.NewLine);
        }
        #endregion
    }

    /// <summary>
    /// 播放flash控件
    /// </summary>
    [ToolboxData("<{0}:Flash runat='server'></{0}:Flash>")]
    [DefaultProperty("Flash")]
    public class Flash : WebControl, INamingContainer
    {
        #region 属性
        /// <summary>
        /// 媒体地址
        /// </summary>
        [Category("Appearance")]
        [Browsable(true)]
        [Description("Flash路径")]
        public string FlashAddress{
            // Path of the .swf file, passed as the first argument to swfobject.embedSWF in the
            // startup script.
            get { return (ViewState["FlashAddress"] == null) ? "" : (string)ViewState["FlashAddress"]; }
            set { ViewState["FlashAddress"] = value; }
        }

        /// <summary>
        /// Flash参数
        /// </summary>
        [Browsable(true)]
        [Category("Appearance")]
        [Description("Flash参数")]
        public string strParameter{
            // JavaScript statements inserted verbatim into the head script right after var
            // flashvars = {};, so they are expected to fill that object, for example
            // flashvars.file = "song.mp3";.
            get { return (ViewState["strParameter"] == null) ? "" : (string)ViewState["strParameter"]; }
            set { ViewState["strParameter"] = value; }
        }
        #endregion
        #region 方法

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            if (Page != null && Page.Header != null)
            {
                HtmlGenericControl swfformfix = new HtmlGenericControl();
                swfformfix.ID = "swfformfix2";
                if (Page.Header.FindControl(swfformfix.ID) == null)
                {
                    swfformfix.TagName = HtmlTextWriterTag.Script.ToString();
                    swfformfix.Attributes["language"] = "javascript";
                    swfformfix.Attributes["type"] = "text/javascript";
                    swfformfix.Attributes["src"] = "/Flash/swfformfix2.js";
                    Page.Header.Controls.Add(swfformfix);
                }

                // this.ClientID here is the inherited Control.ClientID, since Flash declares no
                // property of that name; the head scripts are added only when it is non-empty.
                if(!String.IsNullOrEmpty(this.ClientID))
                {
                    HtmlGenericControl swfobject = new HtmlGenericControl();
                    swfobject.ID = "swfobject";
                    // swfobject.js is included once per page through its fixed ID, in the same way
                    // as swfformfix2.js above.
                    if(Page.Header.FindControl(swfobject.ID) == null)
                    {
                        swfobject.TagName = HtmlTextWriterTag.Script.ToString();
                        swfobject.Attributes["language"] = "javascript";
                        swfobject.Attributes["type"] = "text/javascript";
                        swfobject.Attributes["src"] = "/Flash/swfobject.js";
                        Page.Header.Controls.Add(swfobject);
                    }

                    // This inline block has no ID and is added on every PreRender, so each Flash
                    // control on a page declares the global flashvars, params and attributes again.
                    // Its own flashvars are kept as ClientID_flashvars for its startup script.
                    HtmlGenericControl globals = new HtmlGenericControl();
                    globals.TagName = HtmlTextWriterTag.Script.ToString();
                    globals.Attributes["language"] = "javascript";
                    globals.Attributes["type"] = "text/javascript";

                    StringBuilder sb = new StringBuilder();
                    sb.Append("var flashvars = {};" + Environment.NewLine);
                    sb.Append(strParameter + Environment.NewLine);

                    // params and attributes are global and rebuilt identically by every Flash
                    // control, so all startup scripts can pass the same names.
                    sb.Append("var params = {};" + Environment.NewLine);
                    sb.Append("params.allowscriptaccess = \"always\";"  + Environment.NewLine);
                    sb.Append("params.allownetworking = \"all\";" + Environment.NewLine);
                    sb.Append("params.wmode = \"window\";" + Environment.NewLine);
                    sb.Append("var attributes = {};" + Environment.NewLine);
                    // For a ClientID of Flash1 this writes var Flash1_flashvars = flashvars;,
                    // capturing this control's object before a later Flash control's block
                    // reassigns the shared flashvars variable.
                    sb.Append("var " + this.ClientID + "_flashvars = flashvars;" + Environment.NewLine);
                    globals.InnerHtml = sb.ToString();
                    Page.Header.Controls.Add(globals);
                }
            }
        }

        /// <summary>
        /// 用来清空父类控件输出的标签
        /// </summary>
        public override void RenderBeginTag(HtmlTextWriter writer)
        {
            return;
        }

        /// <summary>
        /// 用来清空父类控件输出的标签
        /// </summary>
        public override void RenderEndTag(HtmlTextWriter writer)
        {
            return;
        }

        /// <summary>
        /// 输出代码
        /// </summary>
        protected override void RenderContents(HtmlTextWriter writer)
        {
            base.RenderContents(writer);

            // swfobject replaces this div with the movie; when it cannot, the download link inside
            // stays visible.
            writer.Write("<div id=\"" + this.ClientID + "\">" + Environment.NewLine);
            writer.Write("  <a href=\"http://www.adobe.com/go/getflashplayer\" target=\"_blank\">" + Environment.NewLine);
            writer.Write("      <img src=\"http://www.adobe.com/images/shared/download_buttons/get_flash_player.gif\" alt=\"Get Adobe Flash player\" />" + Environment.NewLine);
            writer.Write("  </a>" + Environment.NewLine);
            writer.Write("</div>" + Environment.NewLine);

            #region 输出脚本
            // The script is registered under the same server-side-head condition as OnPreRender,
            // since it refers to the swfobject, params, attributes and flashvars names declared in
            // the head there.
            if (Page != null && Page.Header != null)
            {
                string strScript;
                strScript = "<script language=\"javascript\" type=\"text/javascript\">swfobject.embedSWF(\"";
                strScript += HttpUtility.JavaScriptStringEncode(FlashAddress) + "\", \"" + HttpUtility.JavaScriptStringEncode(this.ClientID) + "\", \"";
                // Width.Value is 0 for an unset Width, giving "100%", while Width 400px gives
                // "400px"; "9.0.0" is the minimum Flash Player version and expressInstall.swf the
                // upgrade movie swfobject offers below it.
                strScript += ((this.Width.Value == 0) ? "100%" : this.Width.ToString()) + "\", \"";
                strScript += ((this.Height.Value == 0) ? "100%" : this.Height.ToString()) + "\", \"9.0.0\", \"/Flash/expressInstall.swf\", " + this.ClientID + "_flashvars, params, attributes);</script>";

                // Startup scripts run after the page body, so the div above and the head globals
                // already exist. The key carries the ClientID, so each Flash control on a page
                // registers its own block once.
                Page.ClientScript.RegisterStartupScript(this.GetType(), "Alert" + this.ClientID, strScript);
            }
            #endregion
        }
        #endregion
    }

    /// <summary>
    /// RadioButton问卷项
    /// </summary>
    [ToolboxData("<{0}:SurveyRadioButton runat=\"server\" />")]
    public class SurveyRadioButton : AbstractSurvey
    {
        /// <summary>
        /// NavigateUrl and Checked live in plain fields rather than ViewState, so they are not
        /// restored on a postback.
        /// </summary>
        private string _navigateurl = string.Empty;
        private bool _checked = false;
        /// <summary>
        /// Rows cached by drc on first read and reused for the rest of the control's life.
        /// </summary>
        private DataRow[] _drc = null;

        /// <summary>
        /// The label text, link and count are shown unless ViewState holds false; an unset value
        /// counts as true.
        /// </summary>
        public override bool IsShowLable
        {
            get
            {
                object o = this.ViewState["IsShowLable"];
                if (o == null) return true;
                return (bool)o;
            }
            set { this.ViewState["IsShowLable"] = value; }
        }

        /// <summary>
        /// 选中
        /// </summary>
        public bool Checked
        {
            get { return _checked; }
            set { _checked = value; }
        }

        /// <summary>
        /// 跳转URL
        /// </summary>
        public string NavigateUrl
        {
            get { return _navigateurl; }
            set { _navigateurl = value; }
        }

        protected override DataRow[] drc
        {
            get
            {
                if (_drc == null)
                {
                    // DataTable.Select filter on the Answer column; single quotes are doubled, so
                    // an answer of it's becomes Answer= 'it''s', and a null Answer matches ''.
                    _drc = this.DBValue.Select("Answer= '" + (this.Answer ?? string.Empty).Replace("'", "''") + "'");
                }
                return _drc;
            }
        }

        /// <summary>
        /// 输出HTML
        /// </summary>
        /// <param name="writer"></param>
        protected override void RenderMe(HtmlTextWriter writer)
        {
            // The class attribute is queued before the label opens, so it lands on the label
            // element rather than on the input.
            if (this.AnswerCount > 0)
            {
                writer.AddAttribute(HtmlTextWriterAttribute.Class, "selected");
            }
            
            writer.RenderBeginTag(HtmlTextWriterTag.Label);
            // Checked wins first, then a positive AnswerCount; failing both, a postback with any
            // failed validator re-checks the input whose Answer equals the value posted under
            // ClientName, so the visitor's choice survives the redisplay.
            if (this.Checked)
            {
                writer.AddAttribute(HtmlTextWriterAttribute.Checked, "true");
            }
            else if(this.AnswerCount > 0)
            {
                writer.AddAttribute(HtmlTextWriterAttribute.Checked, "true");
            }
            else if (this.Page.IsPostBack && this.Page.Validators.Cast<IValidator>().Any(validator => !validator.IsValid))
            {
                string v = this.Page.Request.Form[this.ClientName];
                if (v == this.Answer)
                {
                    writer.AddAttribute(HtmlTextWriterAttribute.Checked, "true");
                }
            }
            // Attributes queued from here on attach to the input, because the writer applies
            // pending attributes to the next RenderBeginTag.
            if (!String.IsNullOrEmpty(this.Title))
            {
                writer.AddAttribute(HtmlTextWriterAttribute.Title, this.Title);
            }
            writer.AddAttribute(HtmlTextWriterAttribute.Type, "radio");
            writer.AddAttribute(HtmlTextWriterAttribute.Name, this.ClientName);
            writer.AddAttribute(HtmlTextWriterAttribute.Value, this.Answer);
            if (!String.IsNullOrEmpty(this.ClientClick))
            {
                writer.AddAttribute(HtmlTextWriterAttribute.Onclick, this.ClientClick);
            }
            // The input closes at once while the label stays open, so the answer text and count
            // render inside it and a click on the text selects the radio.
            writer.RenderBeginTag(HtmlTextWriterTag.Input);
            writer.RenderEndTag();
            if (this.IsShowLable)
            {
                // With a NavigateUrl the answer text becomes a link opened in a new window,
                // without one it is plain text, and WriteEncodedText HTML-encodes the Answer
                // either way.
                if (!String.IsNullOrEmpty(this.NavigateUrl))
                {
                    writer.AddAttribute(HtmlTextWriterAttribute.Target, "_blank");
                    writer.AddAttribute(HtmlTextWriterAttribute.Href, this.NavigateUrl);
                    writer.RenderBeginTag(HtmlTextWriterTag.A);
                }
                writer.WriteEncodedText(this.Answer);
                if (!String.IsNullOrEmpty(this.NavigateUrl))
                {
                    writer.RenderEndTag();
                }
                // RenderCount is called after the answer text, so whatever it writes stays inside
                // the label.
                this.RenderCount(writer);
            }
            // Closes the label opened at the top of the method.
            writer.RenderEndTag();
        }
    }
}
