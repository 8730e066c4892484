using System.Web.UI;
using System.Web.UI.HtmlControls;

namespace Ralrotix.Web.Controls
{
    /// <summary>
    /// 移除客户端缓存
    /// </summary>
    public class RemoveHtmlCache
    {
        public void Attach(Page page)
        {
            if (page != null && page.Header != null)
            {
                string cacheId = "RemoveCache";
                // The first tag carries the ID RemoveCache and is looked up first, so calling
                // Attach again on the same page adds no duplicate tags.
                if (page.Header.FindControl(cacheId) == null)
                {
                    HtmlMeta noCacheMeta = new HtmlMeta();
                    noCacheMeta.ID = cacheId;
                    noCacheMeta.HttpEquiv = "nocache";
                    noCacheMeta.Content = "no-cache";
                    page.Header.Controls.Add(noCacheMeta);

                    HtmlMeta pragmaMeta = new HtmlMeta();
                    pragmaMeta.HttpEquiv = "Pragma";
                    pragmaMeta.Content = "no-cache";
                    page.Header.Controls.Add(pragmaMeta);

                    HtmlMeta cacheControlMeta = new HtmlMeta();
                    cacheControlMeta.HttpEquiv = "Cache-Control";
                    cacheControlMeta.Content = "no-cache";
                    page.Header.Controls.Add(cacheControlMeta);

                    HtmlMeta expiresMeta = new HtmlMeta();
                    expiresMeta.HttpEquiv = "Expires";
                    expiresMeta.Content = "0";
                    page.Header.Controls.Add(expiresMeta);
                }
            }
        }
    }
}
