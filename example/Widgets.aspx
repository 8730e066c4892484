<%@ Page Language="C#" %>
<script runat="server">
    protected void Page_Load(object sender, EventArgs e)
    {
        // Bound on the first visit only: the graphs keep their markup over a postback.
        if (IsPostBack)
        {
            return;
        }
        // Visits is an object so that one row can leave it out: ReportGraph skips a row whose first field is not an int.
        var rows = new[] {
            new { Hour = "9", Name = "首页", Visits = (object)120, Orders = 30 },
            new { Hour = "10", Name = "列表", Visits = (object)60, Orders = 150 },
            new { Hour = "11", Name = "未统计", Visits = (object)null, Orders = 5 },
        };
        HourGraph.DataSource = rows;
        HourGraph.DataBind();
        PageGraph.DataSource = rows;
        PageGraph.DataBind();
        EmptyGraph.DataSource = new object[0];
        EmptyGraph.DataBind();
    }

    protected void Choose_Click(object sender, EventArgs e)
    {
        Chosen.Text = RegionByPath.Text + " / " + RegionByUrl.Text;
    }
</script>
<!DOCTYPE html>
<html>
<head runat="server"><title>图表, 标签页, XML 下拉框</title></head>
<body>
  <form id="form1" runat="server">
    <rx:ReportGraph ID="HourGraph" runat="server" Title="每小时访问" SecondTitle="访问与订单" TextFiled="Hour" ValueFiled="Visits,Orders"
        Color="#5EC707,#3366CC" RepeatDirection="Horizontal" Width="500px" Height="350px" />
    <rx:ReportGraph ID="PageGraph" runat="server" Title="各页访问" TextFiled="Name" ValueFiled="Visits,Orders"
        Color="#5EC707,#3366CC" RepeatDirection="Vertical" ShowTotal="false" Width="450px" />
    <rx:ReportGraph ID="EmptyGraph" runat="server" Title="今天" TextFiled="Hour" ValueFiled="Visits" RepeatDirection="Horizontal" Width="500px" Height="200px" />

    <rx:SwitchPanelProvider ID="Tabs" runat="server">
      <rx:SwitchPanel ID="News" runat="server" PanelName="新闻">新闻内容</rx:SwitchPanel>
      <rx:SwitchPanel ID="Sports" runat="server" PanelName="体育">体育内容</rx:SwitchPanel>
      <rx:SwitchPanel ID="Music" runat="server" PanelName="音乐">音乐内容</rx:SwitchPanel>
    </rx:SwitchPanelProvider>

    <p>XmlPath: <rx:XmlSelect ID="RegionByPath" runat="server" XmlPath="/regions.xml" /></p>
    <p>XmlUrl: <rx:XmlSelect ID="RegionByUrl" runat="server" XmlUrl="/regions.xml" /></p>
    <asp:Button ID="Choose" runat="server" Text="选择" OnClick="Choose_Click" />
    <p>已选: <asp:Label ID="Chosen" runat="server" /></p>
    <p><a href="Default.aspx">首页</a></p>
  </form>
</body>
</html>
