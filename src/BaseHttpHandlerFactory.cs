/*
 * Turns a request URL into a compiled page. GetHandler removes the site root from the URL and asks
 * the build manager for a Page instance at the remaining virtual path. ReleaseHandler does
 * nothing.
 */
using System;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.Compilation;
using System.Web.UI;

using Ralrotix.Utility;

namespace Ralrotix.Web
{
    public abstract class BaseHttpHandlerFactory : IHttpHandlerFactory
    {
        #region IHttpHandlerFactory Members
        public virtual IHttpHandler GetHandler(HttpContext context, string requestType, string url, string path)
        {
            return BuildManager.CreateInstanceFromVirtualPath(GetVirtualPath(url, context), typeof(Page)) as Page;
        }

        protected string GetVirtualPath(string url, HttpContext context)
        {
            // SiteRoot is used as a regular expression pattern and matched case-insensitively.
            // Every match is removed, not only a leading one.
            return Regex.Replace(url, new BrowserInfo().SiteRoot, string.Empty, RegexOptions.IgnoreCase);
        }

        public virtual void ReleaseHandler(IHttpHandler handler)
        {
        }
        #endregion
    }
}
