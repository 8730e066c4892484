<%@ Page Language="C#" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Flash / 视频 / Windows Media Player</title>
  <script type="text/javascript" src="/js/wmp.js"></script>
  <script type="text/javascript">
    function showTime(event) { document.getElementById("position").innerHTML = Math.floor(event.position); }
  </script>
</head>
<body>
  <form id="form1" runat="server">
    <h2>FlashObject</h2>
    <rx:FlashObject ID="Banner" runat="server" FlashAddress="/Flash/banner.swf" strParameter="title=Hello&amp;color=red" Width="300px" Height="100px" />
    <h2>FlashVideoPlayer</h2>
    <rx:FlashVideoPlayer ID="Video" runat="server" ClientID="videoPlayer" FLVAddress="/media/intro.flv" IMGAddress="/media/intro.jpg" Width="320px" Height="280px" />
    <h2>Flash</h2>
    <rx:Flash ID="Movie" runat="server" FlashAddress="/Flash/movie.swf" strParameter="flashvars.title = &quot;Hello&quot;;" Width="300px" Height="200px" />
    <rx:Flash ID="Movie2" runat="server" FlashAddress="/Flash/movie.swf" strParameter="flashvars.title = &quot;World&quot;;" Width="300px" Height="200px" />
    <h2>FlashLiveAudioPlayer</h2>
    <rx:FlashLiveAudioPlayer ID="Radio" runat="server" ClientID="radioPlayer" ZBFLVAddress="/live/radio" Width="318px" Height="64px" />
    <h2>Html5Video</h2>
    <rx:Html5Video ID="Clip1" runat="server" ClientID="clip1" VideoAddress="/media/tone.wav" IMGAddress="/media/clip1.jpg" CallFunction="showTime" Width="320px" Height="180px" />
    <rx:Html5Video ID="Clip2" runat="server" ClientID="clip2" VideoAddress="/media/clip2.mp4" />
    <p>播放位置: <span id="position">0</span></p>
    <h2>WindowsMediaPlayer</h2>
    <rx:WindowsMediaPlayer ID="Wmp" runat="server" MediaAddress="/media/tone.wav" AutoStart="false" Width="400px" Height="300px" />
    <p><a href="Default.aspx">首页</a></p>
  </form>
</body>
</html>
