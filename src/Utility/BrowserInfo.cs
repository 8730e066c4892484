using System;
using System.Web;

namespace Ralrotix.Utility
{
    /// <summary>
    /// 当前请求的浏览器信息
    /// </summary>
    public class BrowserInfo
    {
        /// <summary>
        /// 站点根地址: 协议 + 主机 + 端口 + 应用程序路径, 不带结尾的"/", 如 http://127.0.0.1:8080
        /// </summary>
        public string SiteRoot
        {
            get
            {
                HttpRequest request = HttpContext.Current.Request;
                return request.Url.GetLeftPart(UriPartial.Authority) + request.ApplicationPath.TrimEnd('/');
            }
        }
    }
}
