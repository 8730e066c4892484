<%@ Page Language="C#" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Windows Media Player: 音频</title>
  <script type="text/javascript" src="/js/wmp.js"></script>
</head>
<body>
  <form id="form1" runat="server">
    <h2>WindowsMediaPlayer (音频, 默认大小)</h2>
    <rx:WindowsMediaPlayer ID="Radio" runat="server" MediaAddress="/media/tone.wav" isAudio="true" AutoStart="false" StartTime="2" />
    <p><a href="Default.aspx">首页</a></p>
  </form>
</body>
</html>
