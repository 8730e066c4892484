<%@ Page Language="C#" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>分页</title></head>
<body>
  <form id="form1" runat="server">
    <h2>Get</h2>
    <rx:Pagination ID="GetPager" runat="server" Count="100" PageNum="10" />
    <h2>Post</h2>
    <rx:Pagination ID="PostPager" runat="server" Count="100" PageNum="10" Mode="Post" />
    <p id="postpage">Post 当前页: <%= PostPager.CurrentPageIndex %></p>
    <h2>Ralrotix.Web.UI.Pagination</h2>
    <p id="links"><%= new Ralrotix.Web.UI.Pagination(new HttpRequestWrapper(Request), 15, GetPager.CurrentPageIndex, 31) %></p>
    <p><a href="Default.aspx">首页</a></p>
  </form>
</body>
</html>
