<%@ Page Language="C#" Inherits="System.Web.Mvc.ViewPage" %>
<% PageList<int> list = (PageList<int>)Model; %>
<!DOCTYPE html>
<html>
<head><title>MVC pager</title></head>
<body>
  <p>第<%= list.PageIndex %>页, 每页<%= list.PageSize %>条, 共<%= list.TotalCount %>条: <span id="items"><%= string.Join(" ", list) %></span></p>
  <ul id="pager"><%= Html.Pager(list.PageIndex, list.PageSize, list.TotalCount, 5) %></ul>
  <p><a href="/Default.aspx">首页</a></p>
</body>
</html>
