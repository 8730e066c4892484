namespace Ralrotix.Utility.Net
{
    /// <summary>
    /// 当前请求的地址工具
    /// </summary>
    public class UrlHelper
    {
        /// <summary>
        /// 当前请求
        /// </summary>
        public static UrlHelper Current
        {
            get { return new UrlHelper(); }
        }

        /// <summary>
        /// 站点根地址, 不带结尾的"/"
        /// </summary>
        public string SiteRoot
        {
            get { return new BrowserInfo().SiteRoot; }
        }
    }
}
