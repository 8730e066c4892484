<%@ Page Language="C#" %>
<%@ Import Namespace="System.Collections" %>
<script runat="server">
    protected Hashtable Errors = (Hashtable)ConfigurationManager.GetSection("ErrorConfiguration");
    protected Hashtable Languages = (Hashtable)ConfigurationManager.GetSection("LanguageConfiguration");

    protected void Page_Load(object sender, EventArgs e)
    {
        new Ralrotix.Web.Controls.RemoveHtmlCache().Attach(this);
    }
</script>
<!DOCTYPE html>
<html>
<head runat="server"><title>Ralrotix.Web example</title></head>
<body>
  <form id="form1" runat="server">
    <h1>Ralrotix.Web example</h1>
    <ul>
      <li><a href="Survey.aspx">调查</a> (<a href="Survey.aspx?report=1">报表</a>)</li>
      <li><a href="Paging.aspx">分页</a></li>
      <li><a href="Widgets.aspx">图表, 标签页, XML 下拉框</a></li>
      <li><a href="Media.aspx">Flash / 视频 / Windows Media Player</a></li>
      <li><a href="Audio.aspx">Windows Media Player: 音频</a></li>
      <li><a href="Pager">MVC Html.Pager</a></li>
      <li><a href="news/42.aspx">news/42.aspx</a> ("jump") and <a href="hello/world.aspx">hello/world.aspx</a> ("type")</li>
    </ul>
    <p>服务器时间: <rx:ServerTime ID="Clock1" runat="server" />, <rx:ServerTime ID="Clock2" runat="server" /></p>
    <h2>ErrorConfiguration</h2>
    <ul id="errors">
      <% foreach (DictionaryEntry entry in Errors) { Hashtable error = (Hashtable)entry.Value; %>
      <li><%= entry.Key %>: <%= error["Info"] %> (needLogin=<%= error["needLogin"] %>)</li>
      <% } %>
    </ul>
    <h2>LanguageConfiguration</h2>
    <ul id="languages">
      <% foreach (DictionaryEntry entry in Languages) { %>
      <li><%= entry.Key %>: <%= entry.Value %></li>
      <% } %>
    </ul>
  </form>
</body>
</html>
