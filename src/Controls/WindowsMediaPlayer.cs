/*
 * Renders a Windows Media Player for ASP.NET Web Forms with its own image control bar, built from
 * server-side properties kept in ViewState. During OnLoad the control adds three things to the
 * page header, each once per page: a script tag for an embedded JavaScript resource, an inline
 * script, and a style block. The inline script's functions build the player element and wire the
 * play, stop, mute, full-screen, seek and volume controls. The style block sizes and places the
 * bar from the control's Width. A startup call to LoadPlayer is registered in both OnLoad and
 * OnPreRender under one key, so it is emitted once, and RenderContents writes the fixed-ID markup
 * that the script and styles look up.
 */
using System; 
using System.ComponentModel;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace Ralrotix.Web.Controls
{
    /// <summary>
    /// Windows Media Player控件
    /// </summary>
    [DefaultProperty("WindowsMediaPlayer"), ToolboxData("<{0}:WindowsMediaPlayer \r\n    AutoStart='False' runat='server'></{0}:WindowsMediaPlayer>")]
    public class WindowsMediaPlayer : WebControl, INamingContainer
    {
        /// <summary>
        /// 客户端ID
        /// </summary>
        public String ClientID
        {
            // Declared without override, so it hides Control.ClientID: code that reaches this
            // control through a Control reference still gets the framework-generated ID, not this
            // value.
            get
            {
                // Falls back to "mediaPlayer" when nothing is stored; the value becomes the id,
                // and for embed also the name, of the generated player element.
                if (ViewState["ClientID"] == null)
                    return "mediaPlayer";
                return (String)ViewState["ClientID"];
            }
            set
            {
                // Stored in ViewState, so a value set in code is kept across postbacks once view
                // state is being tracked.
                ViewState["ClientID"] = value;
            }
        }

        /// <summary>
        /// 媒体路径
        /// </summary>
        [Description("媒体路径"), Category("Appearance"), Browsable(true)]
        public String MediaAddress
        {
            get
            {
                // Empty string when unset; OnLoad JavaScript-string-encodes it before placing it
                // in the MediaPlayer constructor call inside LoadPlayer.
                if (ViewState["MediaAddress"] == null)
                    return "";
                return (String)ViewState["MediaAddress"];
            }
            set
            {
                ViewState["MediaAddress"] = value;
            }
        }

        /// <summary>
        /// 图片路径
        /// </summary>
        [Description("图片路径"), Category("Appearance"), Browsable(true)]
        public String ImgAddress
        {
            get
            {
                // With no stored value this returns the URL of the embedded placeholder image,
                // which needs Page to be set; RenderContents HTML-encodes only a stored value,
                // never this default.
                if (ViewState["ImgAddress"] == null)
                    return Page.ClientScript.GetWebResourceUrl(this.GetType(), "Ralrotix.Web.Controls.Player.WindowsMediaPlayer.images.top320x240.gif");
                return (String)ViewState["ImgAddress"];
            }
            set
            {
                ViewState["ImgAddress"] = value;
            }
        }

        /// <summary>
        /// 是否为音频
        /// </summary>
        [Description("是否为音频"), Category("Appearance"), Browsable(true), DefaultValue(false)]
        public Boolean isAudio
        {
            get
            {
                // Unset reads as false. On the server this flag only picks the initial display
                // rules in the generated CSS and becomes the lowercase true/false argument passed
                // to MediaPlayer.
                if (ViewState["isAudio"] == null)
                    return false;
                return (Boolean)ViewState["isAudio"];
            }
            set
            {
                ViewState["isAudio"] = value;
            }
        }

        /// <summary>
        /// 媒体是否自动开始
        /// </summary>
        [Description("媒体是否自动开始"), Category("Appearance"), Browsable(true), DefaultValue(true)]
        public Boolean AutoStart
        {
            get
            {
                // Unset reads as true, but the toolbox markup writes AutoStart='False', so a
                // control dropped from the toolbox does not autostart until changed.
                if (ViewState["AutoStart"] == null)
                    return true;
                return (Boolean)ViewState["AutoStart"];
            }
            set
            {
                ViewState["AutoStart"] = value;
            }
        }

        /// <summary>
        /// 媒体开始播放时间
        /// </summary>
        [Description("媒体开始播放时间"), Category("Appearance"), Browsable(true), DefaultValue("0")]
        public String StartTime
        {
            get
            {
                // The value is sent to the client as the player's "currentPosition" parameter, the
                // second to start at. It is kept as a string so it can go in as written.
                if (ViewState["StartTime"] == null)
                    return "0";
                return (String)ViewState["StartTime"];
            }
            set
            {
                // No parsing or range check happens here; whatever string is stored reaches the
                // client as written, apart from the encodings applied in OnLoad.
                ViewState["StartTime"] = value;
            }
        }

        #region 页面加载
        /// <summary>
        /// 加载脚本及CSS样式
        /// </summary>
        /// <param name="e"></param>
        protected override void OnLoad(EventArgs e)
        {
            // Raises the Load event before any header work is done.
            base.OnLoad(e);

            // Without a server-side head, Page.Header is null and nothing is registered, not even
            // the LoadPlayer startup call, so the rendered markup has no script or styles behind
            // it.
            if (this.Page != null && this.Page.Header != null)
            {
                //引入Js文件
                String strJsName = "WindowsMediaPlayerJS";
                // This lookup makes the script output once per page: a later instance finds the
                // first one's script tag and skips the whole block, inline script and LoadPlayer
                // registration included. The generated script therefore carries the first
                // instance's settings. Only this linked tag has an ID to find.
                if (this.Page.Header.FindControl(strJsName) == null)
                {
                    HtmlGenericControl hlJs = new HtmlGenericControl();
                    hlJs.ID = strJsName;
                    hlJs.TagName = HtmlTextWriterTag.Script.ToString();
                    hlJs.Attributes["language"] = "javascript";
                    hlJs.Attributes["type"] = "text/javascript";
                    // The URL is served from an assembly-embedded resource, which
                    // GetWebResourceUrl can only serve if that resource is declared as a
                    // WebResource in the assembly.
                    hlJs.Attributes["src"] = this.Page.ClientScript.GetWebResourceUrl(this.GetType(), "Ralrotix.Web.Controls.Player.WindowsMediaPlayer.WindowsMediaPlayer.js");
                    // Added before the inline script, so it comes first in the head. The inline
                    // functions read names such as MediaPlayer, isIE, isPlay, isPause, width,
                    // height and AddEvent that this generated text never declares, so those must
                    // exist on the page before the functions run.
                    this.Page.Header.Controls.Add(hlJs);

                    //创建客户端脚本
                    StringBuilder strScript = new StringBuilder();

                    //初始化Player
                    strScript.Append("var oPlayer;" + Environment.NewLine);
                    strScript.Append("function LoadPlayer() {" + Environment.NewLine);
                    // Width is raised to at least 230 so the fixed-offset bar parts fit, and
                    // height loses 30px for the bar, whose CSS height is 30px. Example: Width 400
                    // and Height 330 give "400" and "300", while an unset Width (Value 0) gives
                    // "230". The booleans become JavaScript literals because "True".ToLower() is
                    // "true".
                    strScript.AppendFormat("    oPlayer = new MediaPlayer(\"{0}\", \"{1}\", \"{2}\", {3}, {4});" + Environment.NewLine, Width.Value < 230 ? "230" : Width.Value.ToString(), (Height.Value - 30).ToString(), HttpUtility.JavaScriptStringEncode(MediaAddress), isAudio.ToString().ToLower(), AutoStart.ToString().ToLower());
                    strScript.Append("    oPlayer.Init();" + Environment.NewLine);
                    strScript.Append("}" + Environment.NewLine);

                    //创建播放器
                    strScript.Append("function InitPlayer() {" + Environment.NewLine);
                    // InitPlayer builds the player as a string: an ActiveX object tag when isIE is
                    // true, otherwise an embed of type application/x-ms-wmp. Both carry the same
                    // id, autostart, start position, invokeURLs 0, uiMode None and stretchToFit
                    // settings, so each browser gets an equal player that shows none of its own
                    // controls.
                    strScript.Append("    var strMMSPlayer;" + Environment.NewLine);
                    strScript.Append("    if (isIE == true) {" + Environment.NewLine);
                    // ClientID is HTML-attribute-encoded and then JavaScript-string-encoded
                    // because it lands in an attribute value that itself sits inside a JavaScript
                    // string literal. Width and height are concatenated on the client from script
                    // variables, not from the server values.
                    strScript.AppendFormat("    strMMSPlayer = \"<object id=\\\"{0}\\\" width=\\\"\" + width + \"px\\\" height=\\\"\" + height + \"px\\\" classid=\\\"CLSID:6BF52A52-394A-11d3-B153-00C04F79FAA6\\\" type=\\\"application/x-oleobject\\\">\";" + Environment.NewLine, HttpUtility.JavaScriptStringEncode(HttpUtility.HtmlAttributeEncode(ClientID)));
                    // autostart comes from the client-side isPlay flag at the moment InitPlayer
                    // runs, not directly from the AutoStart property.
                    strScript.Append("    strMMSPlayer += \"<param name=\\\"autostart\\\" value=\\\"\"+(isPlay ? \"1\" : \"0\")+\"\\\">\";" + Environment.NewLine);
                    // The same double encoding is used for StartTime. The object branch passes it
                    // as a param and the embed branch as an attribute, so both tags get the same
                    // starting second.
                    strScript.AppendFormat("    strMMSPlayer += \"<param name=\\\"currentPosition\\\" value=\\\"{0}\\\">\";" + Environment.NewLine, HttpUtility.JavaScriptStringEncode(HttpUtility.HtmlAttributeEncode(StartTime)));
                    strScript.Append("    strMMSPlayer += \"<param name=\\\"invokeURLs\\\" value=\\\"0\\\">\";" + Environment.NewLine);
                    strScript.Append("    strMMSPlayer += \"<param name=\\\"uiMode\\\" value=\\\"None\\\">\";" + Environment.NewLine);
                    strScript.Append("    strMMSPlayer += \"<param name=\\\"stretchToFit\\\" value=\\\"1\\\">\";" + Environment.NewLine);
                    strScript.Append("    strMMSPlayer += \"</object>\";" + Environment.NewLine);
                    strScript.Append("    }" + Environment.NewLine);
                    strScript.Append("    else {" + Environment.NewLine);
                    // The embed also gets a name attribute equal to its id.
                    strScript.AppendFormat("    strMMSPlayer = \"<embed id=\\\"{0}\\\" name=\\\"{0}\\\" width=\\\"\" + width + \"px\\\" height=\\\"\" + height + \"px\\\" type=\\\"application/x-ms-wmp\\\" \";" + Environment.NewLine, HttpUtility.JavaScriptStringEncode(HttpUtility.HtmlAttributeEncode(ClientID)));
                    strScript.Append("    strMMSPlayer += \"autostart=\\\"\"+(isPlay ? \"1\" : \"0\")+\"\\\" \";" + Environment.NewLine);
                    strScript.AppendFormat("    strMMSPlayer += \"currentPosition=\\\"{0}\\\" \";" + Environment.NewLine, HttpUtility.JavaScriptStringEncode(HttpUtility.HtmlAttributeEncode(StartTime)));
                    strScript.Append("    strMMSPlayer += \"invokeURLs=\\\"0\\\" \";" + Environment.NewLine);
                    strScript.Append("    strMMSPlayer += \"uiMode=\\\"None\\\" \";" + Environment.NewLine);
                    strScript.Append("    strMMSPlayer += \"stretchToFit=\\\"1\\\">\";" + Environment.NewLine);
                    strScript.Append("    strMMSPlayer += \"</embed>\";" + Environment.NewLine);
                    strScript.Append("    }" + Environment.NewLine);
                    // Replacing innerHTML drops any earlier player element in the host, so a
                    // second InitPlayer call rebuilds the player instead of adding another. The
                    // next statement points ooMediaPlayer at the new element by id. That lookup
                    // uses only JavaScript encoding, so it matches only while HTML-attribute
                    // encoding leaves ClientID unchanged, as it does for the default.
                    strScript.Append("    document.getElementById(\"WMP_objectHost\").innerHTML = strMMSPlayer;" + Environment.NewLine);

                    //为播放器prefix赋值
                    strScript.AppendFormat("   ooMediaPlayer = document.getElementById(\"{0}\");" + Environment.NewLine, HttpUtility.JavaScriptStringEncode(ClientID));

                    //确定是否为音频
                    strScript.Append("    if (isAudio == true) {" + Environment.NewLine);
                    // This is the script's own isAudio variable, not the server property. It
                    // repeats on the client the visibility the CSS sets at first: audio hides the
                    // video host and shows the image box. objectHost and imgBox are script globals
                    // not declared here.
                    strScript.Append("        objectHost.style.display = \"none\";" + Environment.NewLine);
                    strScript.Append("        imgBox.style.display = \"block\";" + Environment.NewLine);
                    strScript.Append("    }" + Environment.NewLine);
                    strScript.Append("    else {" + Environment.NewLine);
                    strScript.Append("        objectHost.style.display = \"block\";" + Environment.NewLine);
                    strScript.Append("        imgBox.style.display = \"none\";" + Environment.NewLine);
                    strScript.Append("    }" + Environment.NewLine);
                    strScript.Append("}" + Environment.NewLine);

                    //设置图片状态
                    strScript.Append("function setButton() {" + Environment.NewLine);

                    //进度条
                    strScript.Append(" btnWMPprogressBox.style.left = \"0px\";" + Environment.NewLine);
                    // setButton first puts the seek knob back at 0px with its disabled image.
                    strScript.AppendFormat(" btnWMPprogressBox.src = \"{0}\";" + Environment.NewLine, this.Page.ClientScript.GetWebResourceUrl(this.GetType(), "Ralrotix.Web.Controls.Player.WindowsMediaPlayer.images.vbox_disable.gif"));

                    //音量调节
                    strScript.Append(" btnWMPvoiceBox.style.left = \"27px\";" + Environment.NewLine);
                    // 27px places the 6px volume knob flush against the right end of the 33px
                    // volume track (33 - 6 = 27), the same start position the CSS gives it.
                    strScript.AppendFormat(" btnWMPvoiceBox.src = \"{0}\";" + Environment.NewLine, this.Page.ClientScript.GetWebResourceUrl(this.GetType(), "Ralrotix.Web.Controls.Player.WindowsMediaPlayer.images.voice_box.gif"));

                    // At playState 0 every button keeps its disabled image and gets no click or
                    // hover handler. In any other state the buttons get pointer cursors, live
                    // images and handlers.
                    strScript.Append("    if (ooMediaPlayer.playState == 0) {" + Environment.NewLine);
                    strScript.AppendFormat("        btnStart.src = \"{0}\";" + Environment.NewLine, this.Page.ClientScript.GetWebResourceUrl(this.GetType(), "Ralrotix.Web.Controls.Player.WindowsMediaPlayer.images.suspend_disable.gif"));
                    strScript.AppendFormat("        btnStop.src = \"{0}\";" + Environment.NewLine, this.Page.ClientScript.GetWebResourceUrl(this.GetType(), "Ralrotix.Web.Controls.Player.WindowsMediaPlayer.images.stop_disable.gif"));
                    strScript.AppendFormat("        btnFullScreen.src = \"{0}\";" + Environment.NewLine, this.Page.ClientScript.GetWebResourceUrl(this.GetType(), "Ralrotix.Web.Controls.Player.WindowsMediaPlayer.images.fullscreen_disable.gif"));
                    strScript.AppendFormat("        btnMute.src = \"{0}\";" + Environment.NewLine, this.Page.ClientScript.GetWebResourceUrl(this.GetType(), "Ralrotix.Web.Controls.Player.WindowsMediaPlayer.images.muteno_disable.gif"));
                    strScript.Append("    }" + Environment.NewLine);
                    strScript.Append("    else {" + Environment.NewLine);
                    strScript.Append("        btnStart.style.cursor = \"pointer\";" + Environment.NewLine);
                    strScript.Append("        btnStop.style.cursor = \"pointer\";" + Environment.NewLine);
                    strScript.Append("        btnFullScreen.style.cursor = \"pointer\";" + Environment.NewLine);
                    strScript.Append("        btnMute.style.cursor = \"pointer\";" + Environment.NewLine);
                    // The start button shows the pause image only while isPlay is true and isPause
                    // is false, and the play image otherwise. The same test recurs in the hover
                    // handlers, StartPlay and AllStopPlay, so the image always follows those two
                    // flags.
                    strScript.Append("        btnStart.src = ((isPlay == true  && isPause == false) ? \"" + this.Page.ClientScript.GetWebResourceUrl(this.GetType(), "Ralrotix.Web.Controls.Player.WindowsMediaPlayer.images.suspend_out.gif") + "\" : \"" + this.Page.ClientScript.GetWebResourceUrl(this.GetType(), "Ralrotix.Web.Controls.Player.WindowsMediaPlayer.images.play_out.gif") + "\");" + Environment.NewLine);
                    strScript.AppendFormat("        btnStop.src = \"{0}\";" + Environment.NewLine, this.Page.ClientScript.GetWebResourceUrl(this.GetType(), "Ralrotix.Web.Controls.Player.WindowsMediaPlayer.images.stop_out.gif"));
                    strScript.AppendFormat("        btnFullScreen.src = \"{0}\";" + Environment.NewLine, this.Page.ClientScript.GetWebResourceUrl(this.GetType(), "Ralrotix.Web.Controls.Player.WindowsMediaPlayer.images.fullscreen_out.gif"));
                    // The muted image is chosen only when volume is 0, and settings is read only
                    // after controls is found non-null.
                    strScript.Append("        btnMute.src = ((ooMediaPlayer.controls != null && ooMediaPlayer.settings.volume == 0) ? \"" + this.Page.ClientScript.GetWebResourceUrl(this.GetType(), "Ralrotix.Web.Controls.Player.WindowsMediaPlayer.images.mute_out.gif") + "\" : \"" + this.Page.ClientScript.GetWebResourceUrl(this.GetType(), "Ralrotix.Web.Controls.Player.WindowsMediaPlayer.images.muteno_out.gif") + "\");" + Environment.NewLine);
                    strScript.Append("        AddEvent(btnStart, \"click\", StartPlay);" + Environment.NewLine);
                    strScript.Append("        AddEvent(btnStart, \"mouseover\", function() { btnStart.src = ((isPlay == true  && isPause == false) ? \"" + this.Page.ClientScript.GetWebResourceUrl(this.GetType(), "Ralrotix.Web.Controls.Player.WindowsMediaPlayer.images.suspend_over.gif") + "\" : \"" + this.Page.ClientScript.GetWebResourceUrl(this.GetType(), "Ralrotix.Web.Controls.Player.WindowsMediaPlayer.images.play_over.gif") + "\"); });" + Environment.NewLine);
                    strScript.Append("        AddEvent(btnStart, \"mouseout\", function() { btnStart.src = ((isPlay == true  && isPause == false) ? \"" + this.Page.ClientScript.GetWebResourceUrl(this.GetType(), "Ralrotix.Web.Controls.Player.WindowsMediaPlayer.images.suspend_out.gif") + "\" : \"" + this.Page.ClientScript.GetWebResourceUrl(this.GetType(), "Ralrotix.Web.Controls.Player.WindowsMediaPlayer.images.play_out.gif") + "\"); });" + Environment.NewLine);
                    strScript.Append("        AddEvent(btnStop, \"click\", StopPlay);" + Environment.NewLine);
                    strScript.Append("        AddEvent(btnStop, \"mouseover\", function() { btnStop.src = \"" + this.Page.ClientScript.GetWebResourceUrl(this.GetType(), "Ralrotix.Web.Controls.Player.WindowsMediaPlayer.images.stop_over.gif") + "\"; });" + Environment.NewLine);
                    strScript.Append("        AddEvent(btnStop, \"mouseout\", function() { btnStop.src = \"" + this.Page.ClientScript.GetWebResourceUrl(this.GetType(), "Ralrotix.Web.Controls.Player.WindowsMediaPlayer.images.stop_out.gif") + "\"; });" + Environment.NewLine);
                    strScript.Append("        AddEvent(btnFullScreen, \"click\", FullScreen);" + Environment.NewLine);
                    strScript.Append("        AddEvent(btnFullScreen, \"mouseover\", function() { btnFullScreen.src = \"" + this.Page.ClientScript.GetWebResourceUrl(this.GetType(), "Ralrotix.Web.Controls.Player.WindowsMediaPlayer.images.fullscreen_over.gif") + "\"; });" + Environment.NewLine);
                    strScript.Append("        AddEvent(btnFullScreen, \"mouseout\", function() { btnFullScreen.src = \"" + this.Page.ClientScript.GetWebResourceUrl(this.GetType(), "Ralrotix.Web.Controls.Player.WindowsMediaPlayer.images.fullscreen_out.gif") + "\"; });" + Environment.NewLine);
                    strScript.Append("        AddEvent(btnMute, \"click\", Mute);" + Environment.NewLine);
                    strScript.Append("        AddEvent(btnMute, \"mouseover\", muteover);" + Environment.NewLine);
                    strScript.Append("        AddEvent(btnMute, \"mouseout\", muteout);" + Environment.NewLine);
                    strScript.Append("    }" + Environment.NewLine);
                    // The knobs get pointer cursors in both branches, even while the buttons stay
                    // disabled.
                    strScript.Append("    btnWMPprogressBox.style.cursor = \"pointer\";" + Environment.NewLine);
                    strScript.Append("    btnWMPvoiceBox.style.cursor = \"pointer\";" + Environment.NewLine);

                    //进度及音量条鼠标事件
                    strScript.Append("    AddEvent(document.body, \"mousemove\", MovePosition);" + Environment.NewLine);
                    // Move and up listeners sit on document.body rather than on the knobs, so a
                    // drag keeps tracking, and can still end, after the pointer leaves the small
                    // knob; mousedown on a knob is what starts a drag.
                    strScript.Append("    AddEvent(document.body, \"mouseup\", UpPosition);" + Environment.NewLine);
                    strScript.Append("    AddEvent(btnWMPprogressBox, \"mousedown\", DownPosition);" + Environment.NewLine);
                    strScript.Append("    AddEvent(document.body, \"mousemove\", MoveVolume);" + Environment.NewLine);
                    strScript.Append("    AddEvent(document.body, \"mouseup\", UpVolume);" + Environment.NewLine);
                    strScript.Append("    AddEvent(btnWMPvoiceBox, \"mousedown\", DownVolume);" + Environment.NewLine);
                    strScript.Append("}" + Environment.NewLine);

                    //播放
                    strScript.Append("function StartPlay() {" + Environment.NewLine);
                    // Non-live media accepts a click in playState 1, 2, 3 or 10, or when playState
                    // is null; live media only in playState 1. Each accepted click flips isPause
                    // and forces isPlay to true, so clicks alternate pause and resume.
                    // setPlayerState then applies the flags.
                    strScript.Append("    if (((ooMediaPlayer.playState == null || ooMediaPlayer.playState == 1 || ooMediaPlayer.playState == 2 || ooMediaPlayer.playState == 3 || ooMediaPlayer.playState == 10) && isLive == false) || (ooMediaPlayer.playState == 1  && isLive == true)) {" + Environment.NewLine);
                    strScript.Append("        isPause = !isPause;" + Environment.NewLine);
                    strScript.Append("        isPlay = true;" + Environment.NewLine);
                    // Uses the hover images, since the pointer is over the button when it is
                    // clicked.
                    strScript.Append("        btnStart.src = ((isPlay == true  && isPause == false) ? \"" + this.Page.ClientScript.GetWebResourceUrl(this.GetType(), "Ralrotix.Web.Controls.Player.WindowsMediaPlayer.images.suspend_over.gif") + "\" : \"" + this.Page.ClientScript.GetWebResourceUrl(this.GetType(), "Ralrotix.Web.Controls.Player.WindowsMediaPlayer.images.play_over.gif") + "\");" + Environment.NewLine);
                    strScript.Append("        setPlayerState();" + Environment.NewLine);
                    strScript.Append("    }" + Environment.NewLine);
                    strScript.Append("}" + Environment.NewLine);

                    //停止播放
                    strScript.Append("function StopPlay() {" + Environment.NewLine);                
                    // Stopping is allowed only from playState 1, 2, 3 or 10; any other state, 0
                    // included, ignores the click.
                    strScript.Append("    if (ooMediaPlayer.playState == 1 || ooMediaPlayer.playState == 2 || ooMediaPlayer.playState == 3 || ooMediaPlayer.playState == 10) {" + Environment.NewLine);
                    strScript.Append("        AllStopPlay();" + Environment.NewLine);
                    strScript.Append("    }" + Environment.NewLine);
                    strScript.Append("}" + Environment.NewLine);
                    // AllStopPlay checks no state: it sets the flags so the start button reads as
                    // play, passes them to setPlayerState, and returns the seek knob to 0px.
                    strScript.Append("function AllStopPlay() {" + Environment.NewLine);
                    strScript.Append("     isPause = true;" + Environment.NewLine);
                    strScript.Append("     isPlay = false;" + Environment.NewLine);
                    strScript.Append("     setPlayerState();" + Environment.NewLine);
                    strScript.Append("     btnStart.src = ((isPlay == true && isPause == false) ? \"" + this.Page.ClientScript.GetWebResourceUrl(this.GetType(), "Ralrotix.Web.Controls.Player.WindowsMediaPlayer.images.suspend_out.gif") + "\" : \"" + this.Page.ClientScript.GetWebResourceUrl(this.GetType(), "Ralrotix.Web.Controls.Player.WindowsMediaPlayer.images.play_out.gif") + "\");" + Environment.NewLine);
                    strScript.Append("     btnWMPprogressBox.style.left = \"0px\";" + Environment.NewLine);
                    strScript.Append("}" + Environment.NewLine);

                    //设置静音按钮图片状态
                    strScript.Append("function muteover() { btnMute.src = (ooMediaPlayer.settings.volume == 0 ? \"" + this.Page.ClientScript.GetWebResourceUrl(this.GetType(), "Ralrotix.Web.Controls.Player.WindowsMediaPlayer.images.mute_over.gif") + "\" : \"" + this.Page.ClientScript.GetWebResourceUrl(this.GetType(), "Ralrotix.Web.Controls.Player.WindowsMediaPlayer.images.muteno_over.gif") + "\"); }" + Environment.NewLine);
                    // muteover, just before, and muteout pick the muted image when volume is 0 and
                    // the unmuted one otherwise, using the hover or normal image set.
                    strScript.Append("function muteout() { btnMute.src = (ooMediaPlayer.settings.volume == 0 ? \"" + this.Page.ClientScript.GetWebResourceUrl(this.GetType(), "Ralrotix.Web.Controls.Player.WindowsMediaPlayer.images.mute_out.gif") + "\" : \"" + this.Page.ClientScript.GetWebResourceUrl(this.GetType(), "Ralrotix.Web.Controls.Player.WindowsMediaPlayer.images.muteno_out.gif") + "\"); }" + Environment.NewLine);

                    //设置音量
                    strScript.Append("function SetVolue(VolumeNum) {" + Environment.NewLine);
                    // SetVolue writes the volume only while isDragVolume is true, so calls outside
                    // a volume drag do nothing. The mute image is refreshed only when playState is
                    // not 0, which keeps setButton's disabled image until media is loaded.
                    strScript.Append("     if (isDragVolume == true) {" + Environment.NewLine);
                    strScript.Append("         ooMediaPlayer.settings.volume = VolumeNum;" + Environment.NewLine);
                    strScript.Append("         if (ooMediaPlayer.playState != 0) " + Environment.NewLine);
                    strScript.Append("       btnMute.src = (ooMediaPlayer.settings.volume == 0 ? \"" + this.Page.ClientScript.GetWebResourceUrl(this.GetType(), "Ralrotix.Web.Controls.Player.WindowsMediaPlayer.images.mute_out.gif") + "\" : \"" + this.Page.ClientScript.GetWebResourceUrl(this.GetType(), "Ralrotix.Web.Controls.Player.WindowsMediaPlayer.images.muteno_out.gif") + "\")" + Environment.NewLine);
                    strScript.Append("     }" + Environment.NewLine);
                    strScript.Append("}" + Environment.NewLine);

                    //状态字符串
                    strScript.Append("function setPlayerShow() {" + Environment.NewLine);
                    // setPlayerShow builds the status text. In playState 3 it shows
                    // position/duration, or "直播中" for live media, and moves the seek knob. In any
                    // other state it shows the player's status string, or "已停止" when controls is
                    // null.
                    strScript.Append("    var strState = null;" + Environment.NewLine);                
                    strScript.Append("    if (ooMediaPlayer.playState == 3) {" + Environment.NewLine);
                    // Live detection runs once, on the first pass in playState 3, and
                    // isSetProgress keeps it from running again. A duration of 0 at that moment
                    // sets isLive, which changes the states StartPlay accepts and turns off
                    // UpPosition and MovePosition.
                    strScript.Append("        if (isSetProgress == false) {" + Environment.NewLine);
                    strScript.Append("            if (ooMediaPlayer.currentMedia.Duration == 0){" + Environment.NewLine);
                    strScript.Append("                isLive = true;" + Environment.NewLine);
                    strScript.Append("            }" + Environment.NewLine);
                    strScript.Append("            isSetProgress = true;" + Environment.NewLine);
                    strScript.Append("        }" + Environment.NewLine);
                    strScript.Append("        if (ooMediaPlayer.currentMedia.Duration != 0 && isDragPosition == false) {" + Environment.NewLine);
                    // Seek travel is Width minus 230, with Width first raised to 230. Example:
                    // Width 400 gives 170, so 60 s into a 120 s file puts the knob at 60 / 120 *
                    // 170 = 85px. The knob is left alone while the user drags it or when duration
                    // is 0.
                    strScript.AppendFormat("            var j = (ooMediaPlayer.controls.currentPosition / ooMediaPlayer.currentMedia.Duration * {0});" + Environment.NewLine, Math.Max(230, Width.Value) - 230);
                    strScript.Append("            btnWMPprogressBox.style.left = j + \"px\";" + Environment.NewLine);
                    strScript.Append("        }" + Environment.NewLine);                
                    strScript.Append("        strState = (isLive == true ? \"直播中\" : (ooMediaPlayer.controls.currentPositionString + \"/\" + ooMediaPlayer.currentMedia.durationString));" + Environment.NewLine);
                    strScript.Append("    }" + Environment.NewLine);
                    strScript.Append("    else {" + Environment.NewLine);
                    strScript.Append("        strState = (ooMediaPlayer.controls != null ? ooMediaPlayer.status : \"已停止\");" + Environment.NewLine);
                    strScript.Append("    }" + Environment.NewLine);
                    // innerHTML is written only when the text changes, so repeated calls with the
                    // same status cost no DOM write.
                    strScript.Append("    if (strState != statusShow.innerHTML)" + Environment.NewLine);
                    strScript.Append("        statusShow.innerHTML = strState;" + Environment.NewLine);
                    strScript.Append("}" + Environment.NewLine);

                    //进度条放开调用方法
                    strScript.Append("function UpPosition() {" + Environment.NewLine);
                    // Skipped for live media, which also has no knob movement to read back.
                    strScript.Append("    if (isLive == false) {" + Environment.NewLine);
                    // Strips the last two characters of the left style, so "85px" becomes "85".
                    strScript.Append("        var i = btnWMPprogressBox.style.left.substring(0, (btnWMPprogressBox.style.left.length - 2));" + Environment.NewLine);
                    // Turns the knob offset into a fraction of the travel for SetPosition: with
                    // Width 400, 85 / 170 = 0.5. The drag flag is cleared afterwards.
                    strScript.AppendFormat("        SetPosition(i / {0});" + Environment.NewLine, Math.Max(230, Width.Value) - 230);
                    strScript.Append("        isDragPosition = false;" + Environment.NewLine);
                    strScript.Append("    }" + Environment.NewLine);
                    strScript.Append("}" + Environment.NewLine);

                    //当进度条被拖动时
                    strScript.Append("function MovePosition(evt) {" + Environment.NewLine);
                    // Runs only during a seek drag on non-live media.
                    strScript.Append("    if (isDragPosition == true && isLive == false) {" + Environment.NewLine);
                    strScript.Append("        var myEvent = evt ? evt : (window.event ? window.event : null);" + Environment.NewLine);
                    // Uses event.x where the browser provides it, else pageX, and adds
                    // positionLeftDistance to get the knob's new left.
                    strScript.Append("        var i = (myEvent.x ? myEvent.x : myEvent.pageX) + positionLeftDistance;" + Environment.NewLine);
                    // Accepts 0 through Width - 230 inclusive, since the bound is Width - 229 with
                    // a strict less-than; for Width 400 that is 0 to 170. A value outside leaves
                    // the knob where it was rather than clamping it.
                    strScript.Append("        if (i > -1 && i < " + (Math.Max(230, Width.Value) - 229).ToString() + ") {" + Environment.NewLine);
                    strScript.Append("            btnWMPprogressBox.style.left = i + 'px';" + Environment.NewLine);
                    strScript.Append("        }" + Environment.NewLine);
                    strScript.Append("    }" + Environment.NewLine);
                    strScript.Append("}" + Environment.NewLine);

                    // The inline script tag gets no ID, so the once-per-page check relies on the
                    // linked script tag added earlier.
                    HtmlGenericControl hlScript = new HtmlGenericControl();
                    hlScript.TagName = HtmlTextWriterTag.Script.ToString();
                    hlScript.Attributes["language"] = "javascript";
                    hlScript.Attributes["type"] = "text/javascript";
                    hlScript.InnerHtml = strScript.ToString();
                    this.Page.Header.Controls.Add(hlScript);

                    // Startup scripts render near the end of the form, after the markup from
                    // RenderContents, so LoadPlayer runs once WMP_objectHost and the bar elements
                    // exist.
                    this.Page.ClientScript.RegisterStartupScript(this.GetType(), "LoadPlayer", "<script type=\"text/javascript\" language=\"javascript\">LoadPlayer();</script>");
                }

                //引入CSS文件
                String strCssName = "WindowsMediaPlayerCss";
                // The same once-per-page check for the style block, keyed by the ID set on hlCss,
                // so the layout follows the first instance's Width.
                if (this.Page.Header.FindControl(strCssName) == null)
                {
                    StringBuilder strCSS = new StringBuilder();
                    strCSS.Append ("#WMP_objectHost {");
                    // These display:none rules set visibility before any script runs: audio hides
                    // the video host, and video hides the image box.
                    if (isAudio) {
	                    strCSS.Append("\tdisplay:none;");
                    }
		            strCSS.Append("}");
		            strCSS.Append("#Image_Box {");
                    if (isAudio==false) {
	                    strCSS.Append("\tdisplay:none;");
                    }
                    // The bar is 30px tall, matching the 30px taken from Height for the player and
                    // image.
                    strCSS.Append("\r\n                        }\r\n                        #WMP_controlBar {\r\n                            position:relative;\r\n                            height:30px;\r\n                    ");
                    // The bar uses the same 230 minimum as the player width, so the two line up.
                    strCSS.AppendFormat("\twidth:{0}px;", Width.Value < 230 ? "230" : Width.Value.ToString());
                    strCSS.Append("\tbackground:url(" + this.Page.ClientScript.GetWebResourceUrl(this.GetType(), "Ralrotix.Web.Controls.Player.WindowsMediaPlayer.images.control_bg.jpg") + ") repeat-x top;");
                    strCSS.Append("\r\n                        }\r\n                        #WMP_playBtn {\r\n                            position:absolute;\r\n                    \t    left:3px;\r\n                    \t    bottom:0px;\r\n                        }\r\n                        #WMP_stopBtn {\r\n                    \t    position:absolute;\r\n                    \t    left:30px;\r\n                    \t    bottom:5px;\r\n                        }\r\n                        #WMP_progressZone {\r\n                    ");
                    // Progress zone width is Width - 221. For Width 400 that is 179px starting at
                    // left 49px, which covers the 170px knob travel plus the 9px knob.
                    strCSS.AppendFormat("\twidth:{0}px;", (Math.Max(230, Width.Value) - 221));
                    strCSS.Append("\r\n                    \t    height:10px;\r\n                    \t    position:absolute;\r\n                    \t    left:49px;\r\n                    \t    bottom:9px;\r\n                    ");
                    strCSS.Append("\tbackground:url(" + this.Page.ClientScript.GetWebResourceUrl(this.GetType(), "Ralrotix.Web.Controls.Player.WindowsMediaPlayer.images.vzone_bg.gif") + ") no-repeat left top;");
                    strCSS.Append("\r\n                        }\r\n                        #WMP_progressBox {\r\n                    \t    overflow:hidden;\r\n                    \t    position:absolute;\r\n                    \t    left:3px;\r\n                    \t    top:0px;\r\n                    \t    width:9px;\r\n                    \t    height:10px;\r\n                    ");
                    strCSS.Append("\tbackground-image:url(" + this.Page.ClientScript.GetWebResourceUrl(this.GetType(), "Ralrotix.Web.Controls.Player.WindowsMediaPlayer.images.vbox_disable.gif") + ");");
                    strCSS.Append("\r\n                        }\r\n                        #WMP_progressColor {\r\n                    \t    overflow:hidden;\r\n                    \t    position:absolute;\r\n                    \t    left:2px;\r\n                    \t    top:3px;\r\n                    \t    width:1px;\r\n                    \t    height:4px;\r\n                    ");
                    strCSS.Append("\tbackground-image:url(" + this.Page.ClientScript.GetWebResourceUrl(this.GetType(), "Ralrotix.Web.Controls.Player.WindowsMediaPlayer.images.vColor.gif") + ");");
                    strCSS.Append("\r\n                        }\r\n                        #WMP_statusShow {\r\n                    \t    width:90px;\r\n                    \t    height:14px;\r\n                    \t    position:absolute;\r\n                    ");
                    // The right-side parts are placed from the right edge. For Width 400: status
                    // at 233px (90px wide), mute at 329px, volume track at 344px (33px wide) and
                    // full screen at 382px (14px wide, ending at 396px). At the 230 minimum they
                    // sit at 63, 159, 174 and 212.
                    strCSS.AppendFormat("\tleft:{0}px;", (Math.Max(230, Width.Value) - 167));
                    strCSS.Append("\tbottom:7px;");
                    strCSS.Append("\tbackground:url(" + this.Page.ClientScript.GetWebResourceUrl(this.GetType(), "Ralrotix.Web.Controls.Player.WindowsMediaPlayer.images.time_bg.gif") + ") no-repeat left top;");
                    strCSS.Append("\r\n                    \t    color:#fff;\r\n                    \t    font-size:10px;\r\n                    \t    text-align:center;\r\n                        }\r\n                        #WMP_muteBtn {\r\n                    \t    position:absolute;\r\n                    ");
                    strCSS.AppendFormat("\tleft:{0}px;", (Math.Max(230, Width.Value) - 71));
                    strCSS.Append("\r\n                    \t    bottom:10px;\r\n                        }\r\n                        #WMP_voiceZone {\r\n                    \t    width:33px;\r\n                    \t    height:6px;\r\n                    \t    position:absolute;\r\n                    ");
                    strCSS.AppendFormat("\tleft:{0}px;", (Math.Max(230, Width.Value) - 56));
                    strCSS.Append("\tbottom:12px;");
                    strCSS.Append("\tbackground:url(" + this.Page.ClientScript.GetWebResourceUrl(this.GetType(), "Ralrotix.Web.Controls.Player.WindowsMediaPlayer.images.voice_bg.gif") + ") no-repeat left top;");
                    strCSS.Append("\r\n                        }\r\n                        #WMP_voiceColor {\r\n                    \t    overflow:hidden;\r\n                    \t    position:absolute;\r\n                    \t    left:0px;\r\n                    \t    top:2px;\r\n                    \t    width:1px;\r\n                    \t    height:3px;\r\n                    ");
                    strCSS.Append("\tbackground-image:url(" + this.Page.ClientScript.GetWebResourceUrl(this.GetType(), "Ralrotix.Web.Controls.Player.WindowsMediaPlayer.images.voice_color.gif") + ");");
                    strCSS.Append("\r\n                        }\r\n                        #WMP_voiceBox {\r\n                    \t    overflow:hidden;\r\n                    \t    position:absolute;\r\n                    \t    left:27px;\r\n                    \t    top:0px;\r\n                    \t    width:6px;\r\n                    \t    height:6px;\r\n                    ");
                    strCSS.Append("\tbackground-image:url(" + this.Page.ClientScript.GetWebResourceUrl(this.GetType(), "Ralrotix.Web.Controls.Player.WindowsMediaPlayer.images.voice_box.gif") + ");");
                    strCSS.Append("}");
                    strCSS.Append("#WMP_fullScreenBtn {");
                    strCSS.Append("\tposition:absolute;");
                    strCSS.AppendFormat("\tleft:{0}px;", (Math.Max(230, Width.Value) - 18));
                    strCSS.Append("\tbottom:7px;");
                    strCSS.Append("}");

                    // Gets the ID that the lookup at the start of this block searches for.
                    HtmlGenericControl hlCss = new HtmlGenericControl();
                    hlCss.ID = strCssName;
                    hlCss.TagName = HtmlTextWriterTag.Style.ToString();
                    hlCss.Attributes["type"] = "text/css";
                    hlCss.InnerText = strCSS.ToString();
                    this.Page.Header.Controls.Add(hlCss);
                }
            }
        }
    /// <summary>
    /// 在界面层次控件预加载，并触发脚本加载事件
    /// </summary>
    /// <param name="e"></param>
        protected override void OnPreRender(EventArgs e)
        {
            // Uses the same type and key as OnLoad. ClientScriptManager keeps one startup script
            // per type and key, so LoadPlayer is emitted once when both calls run, and still
            // emitted when OnLoad skipped its block for a later instance.
            base.OnPreRender(e);
            if (this.Page != null && this.Page.Header != null)
            {
                this.Page.ClientScript.RegisterStartupScript(this.GetType(), "LoadPlayer", "<script type=\"text/javascript\" language=\"javascript\">LoadPlayer();</script>");
            }
        }
        #endregion

        #region 输出内容
        /// <summary>
        /// Writes, inside the control's own outer tag, a wrapper div holding the video host, the
        /// image box and the control bar, with every button starting on its disabled image. All
        /// element IDs are fixed strings matching the CSS selectors and the script's getElementById
        /// call, so this markup is not scoped per instance.
        /// </summary>
        protected override void RenderContents(HtmlTextWriter writer)
        {
            // Renders any child controls first; this class adds none itself.
            base.RenderContents(writer);
            
            //HTML内容
            StringBuilder strContent = new StringBuilder();

            strContent.Append("<div>" + Environment.NewLine);
            //视频框
            strContent.Append("  <div id=\"WMP_objectHost\"></div>" + Environment.NewLine);
            //图片
            String strImgSrc = ViewState["ImgAddress"] == null ? ImgAddress : HttpUtility.HtmlAttributeEncode(ImgAddress);
            // Only a stored image address is HTML-attribute-encoded. Image width uses the 230
            // minimum. Height is Height - 30, except that values under 255 become 225 unless
            // Height is exactly 30. Examples: 300 gives 270, 200 gives 225, an unset Height (0)
            // gives 225, and 30 gives 0.
            strContent.AppendFormat("  <div id=\"Image_Box\"><img id=\"ShowPic\" src=\"{0}\" width=\"{1}\" height=\"{2}\"></div>" + Environment.NewLine, strImgSrc, Width.Value < 230 ? "230" : Width.Value.ToString(), Height.Value < 255 && Height.Value != 30 ? "225" : (Height.Value - 30).ToString());
            //控制栏
            strContent.Append("  <div id=\"WMP_controlBar\"> <img id=\"WMP_playBtn\" src=\"" + this.Page.ClientScript.GetWebResourceUrl(this.GetType(), "Ralrotix.Web.Controls.Player.WindowsMediaPlayer.images.suspend_disable.gif") + "\" width=\"27\" height=\"30\" /> <img id=\"WMP_stopBtn\" src=\"" + this.Page.ClientScript.GetWebResourceUrl(this.GetType(), "Ralrotix.Web.Controls.Player.WindowsMediaPlayer.images.stop_disable.gif") + "\" width=\"19\" height=\"19\" />" + Environment.NewLine);
            //进度条容器
            strContent.Append("    <div id=\"WMP_progressZone\">" + Environment.NewLine);
            strContent.Append("      <div id=\"WMP_progressColor\"></div>" + Environment.NewLine);
            // The knob the script moves through style.left, inside the progress zone whose width
            // was computed in OnLoad.
            strContent.Append("      <div id=\"WMP_progressBox\"></div>" + Environment.NewLine);
            strContent.Append("    </div>" + Environment.NewLine);
            //播放状态
            strContent.Append("    <div id=\"WMP_statusShow\"></div>" + Environment.NewLine);
            //静音按钮
            strContent.Append("    <img id=\"WMP_muteBtn\" src=\"" + this.Page.ClientScript.GetWebResourceUrl(this.GetType(), "Ralrotix.Web.Controls.Player.WindowsMediaPlayer.images.muteno_disable.gif") + "\" width=\"10\" height=\"8\" />" + Environment.NewLine);
            //调节音量
            strContent.Append("    <div id=\"WMP_voiceZone\">" + Environment.NewLine);
            strContent.Append("      <div id=\"WMP_voiceColor\"></div>" + Environment.NewLine);
            // The knob starts at left 27px from the CSS, the same value setButton sets.
            strContent.Append("      <div id=\"WMP_voiceBox\"></div>" + Environment.NewLine);
            strContent.Append("    </div>" + Environment.NewLine);
            //全屏按钮
            strContent.Append("    <img id=\"WMP_fullScreenBtn\" src=\"" + this.Page.ClientScript.GetWebResourceUrl(this.GetType(), "Ralrotix.Web.Controls.Player.WindowsMediaPlayer.images.fullscreen_disable.gif") + "\" alt=\"全屏\" width=\"14\" height=\"14\" /> </div>" + Environment.NewLine);

            strContent.Append("</div>" + Environment.NewLine);

            // The StringBuilder goes through Write(object), which writes its ToString() text.
            writer.Write(strContent);
        }
        #endregion
    }
}
