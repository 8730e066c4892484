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
                string CacheId = "RemoveCache";
                if (page.Header.FindControl(CacheId) == null)
                {
                    HtmlMeta CacheControlMeta1 = new HtmlMeta();
                    CacheControlMeta1.ID = CacheId;
                    CacheControlMeta1.HttpEquiv = "nocache";
                    CacheControlMeta1.Content = "no-cache";
                    page.Header.Controls.Add(CacheControlMeta1);

                    HtmlMeta CacheControlMeta2 = new HtmlMeta();
                    CacheControlMeta2.HttpEquiv = "Pragma";
                    CacheControlMeta2.Content = "no-cache";
                    page.Header.Controls.Add(CacheControlMeta2);

                    HtmlMeta CacheControlMeta3 = new HtmlMeta();
                    CacheControlMeta3.HttpEquiv = "Cache-Control";
                    CacheControlMeta3.Content = "no-cache";
                    page.Header.Controls.Add(CacheControlMeta3);

                    HtmlMeta CacheControlMeta4 = new HtmlMeta();
                    CacheControlMeta4.HttpEquiv = "Expires";
                    CacheControlMeta4.Content = "0";
                    page.Header.Controls.Add(CacheControlMeta4);
                }
            }
        }
    }
}
