<%@ Page Language="C#" %>
<%@ Implements Interface="Ralrotix.Web.Controls.ISurveyPage" %>
<script runat="server">
    private string guid;

    /// <summary>The respondent: kept in a cookie that the first visit sets.</summary>
    public string GUID
    {
        get
        {
            if (guid == null)
            {
                HttpCookie cookie = Request.Cookies["SurveyGuid"];
                if (cookie == null)
                {
                    cookie = new HttpCookie("SurveyGuid", Guid.NewGuid().ToString("N"));
                    Response.Cookies.Add(cookie);
                }
                guid = cookie.Value;
            }
            return guid;
        }
    }

    public bool IsReport
    {
        get { return Request.QueryString["report"] == "1"; }
    }

    public bool IsUpdate { get; set; }

    protected void Submit_Click(object sender, EventArgs e)
    {
        IsUpdate = true;
    }
</script>
<!DOCTYPE html>
<html>
<head runat="server"><title>调查</title></head>
<body>
  <form id="form1" runat="server">
    <div id="colors">
      <p>你最喜欢的颜色? (选一种, 或写下别的颜色)</p>
      <rx:SurveyRadioButton ID="Red" runat="server" Question="最喜欢的颜色" Answer="红" ClientName="color" IsShowTotal="true" />
      <rx:SurveyRadioButton ID="Blue" runat="server" Question="最喜欢的颜色" Answer="蓝" ClientName="color" IsShowTotal="true" />
      <rx:SurveyTextBox ID="OtherColor" runat="server" Question="别的颜色" />
    </div>
    <rx:SurveyValidator ID="ColorValidator" runat="server" ControlToValidate="OtherColor" SurveyRadioButtonClientName="color"
        MinCheckednumber="1" MaxCheckedNumber="2" ErrorMessage="请选一种颜色或写下别的颜色" />
    <div id="fruits">
      <p>你喜欢哪些水果?</p>
      <rx:SurveyCheckBox ID="Apple" runat="server" Question="喜欢的水果" Answer="苹果" IsShowTotal="true" />
      <rx:SurveyCheckBox ID="Pear" runat="server" Question="喜欢的水果" Answer="梨" IsShowTotal="true" />
      <rx:SurveyCheckBox ID="Grape" runat="server" Question="喜欢的水果" Answer="葡萄" IsShowTotal="true" />
    </div>
    <asp:Button ID="Submit" runat="server" Text="提交" OnClick="Submit_Click" />
    <asp:Button ID="Refresh" runat="server" Text="刷新" CausesValidation="false" />
    <p><a href="Survey.aspx?report=1">报表</a> | <a href="Default.aspx">首页</a></p>
  </form>
</body>
</html>
