/*
 * Base handler whose ProcessRequest does nothing; IsReusable returning false makes ASP.NET use a
 * fresh instance for each request.
 */
using System.Web;

namespace Ralrotix.Web.HttpHandlers
{
    /// <summary>
    /// 用于实现一个基本的Handler类
    /// </summary>
    public class BaseHttpHandler : IHttpHandler
    {
        public bool IsReusable
        {
            get { return false; }
        }

        public virtual void ProcessRequest(HttpContext context)
        { 
        }
    }
}
