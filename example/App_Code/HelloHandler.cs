using System.Web;
using Ralrotix.Web.HttpHandlers;

/// <summary>
/// Serves the "type" Role of HandlerConfiguration (hello/*.aspx).
/// </summary>
public class HelloHandler : BaseHttpHandler
{
    public override void ProcessRequest(HttpContext context)
    {
        context.Response.ContentType = "text/plain";
        context.Response.Write("HelloHandler served " + context.Request.Path);
    }
}
