<%@ Page Language="C#" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>News</title></head>
<body>
  <p>News page, requested as <span id="path"><%= Request.Path %></span></p>
</body>
</html>
