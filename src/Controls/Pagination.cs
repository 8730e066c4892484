/*
 * Renders a page-number bar inside a div: up to two links before and after the current page, a
 * trailing ellipsis when more pages follow, the page and item totals, and in Get mode a jump box.
 * Count and PageNum give PageCount, which bounds CurrentPageIndex. In Get mode each link and the
 * jump box rebuild the current URL with the page number as a query parameter, and the getter reads
 * it back from the query string on the next request. In Post mode the links raise postbacks to
 * this control, RaisePostBackEvent stores the chosen page in view state, and rendering then reads
 * it.
 */
using System;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

namespace Ralrotix.Web.Controls
{
    /// <summary>
    /// 分页控件
    /// 2011-12-24 add Mode属性。Post模式提交表单，Get模式不提交表单
    /// </summary>
    public class Pagination : WebControl, INamingContainer, IPostBackEventHandler
    {
        #region Properties
        /// <summary>
        /// 总数量
        /// </summary>
        public int Count
        {
            get
            {
                // Kept in view state so it survives postbacks; 0 until set, which makes PageCount
                // 0 and leaves the bar empty.
                return (int)(ViewState["Count"] ?? 0);
            }
            set
            {
                ViewState["Count"] = value;
            }
        }

        /// <summary>
        /// 每页条数
        /// </summary>
        public int PageNum
        {
            get
            {
                // Defaults to 20 items per page. PageCount divides by this value, so it has to be
                // nonzero.
                return (int)(ViewState["PageNum"] ?? 20);
            }
            set
            {
                ViewState["PageNum"] = value;
            }
        }

        /// <summary>
        /// 当前页
        /// </summary>
        public int CurrentPageIndex
        {
            get
            {
                // Starts at 1. int.TryParse writes 0 into cpi when parsing fails, and the clamp
                // below turns that back into 1.
                int cpi = 1;
                if (Mode == PaginationMode.Get)
                {
                    // Get mode ignores view state and reads the query string: the configured
                    // parameter name first, then the literal "pages" when that name is empty or
                    // absent.
                    if (!string.IsNullOrEmpty(PagesName) && Page.Request.QueryString[PagesName] != null)
                    {
                        int.TryParse(Page.Request.QueryString[PagesName], out cpi);
                    }
                    else if (Page.Request.QueryString["pages"] != null)
                    {
                        int.TryParse(Page.Request.QueryString["pages"], out cpi);
                    }
                }
                else
                {
                    // Post mode reads what the setter stored, normally through RaisePostBackEvent.
                    if (ViewState["CurrentPageIndex"] != null)
                    {
                        int.TryParse(ViewState["CurrentPageIndex"].ToString(), out cpi);
                    }
                }
                // Clamps to 1..PageCount, upper bound first, so with PageCount 0 the result is
                // still 1. With PageCount 5, pages=9 gives 5 and pages=abc gives 1.
                cpi = cpi > PageCount ? PageCount : cpi;
                cpi = cpi < 1 ? 1 : cpi;
                return cpi;
            }
            set
            {
                // Stored unclamped. Only Post mode reads it back; in Get mode the getter takes the
                // query string instead.
                ViewState["CurrentPageIndex"] = value;
            }
        }

        /// <summary>
        /// 总页数
        /// </summary>
        public int PageCount
        {
            get
            {
                // Ceiling of Count / PageNum: Count 45 with PageNum 20 gives 2 + 1 = 3 pages,
                // Count 40 gives exactly 2, Count 0 gives 0.
                return Count / PageNum + (Count % PageNum == 0 ? 0 : 1);
            }
        }

        /// <summary>
        /// CssUrl
        /// </summary>
        public string CssUrl
        {
            get
            {
                // Without an explicit URL, falls back to the stylesheet embedded in the assembly
                // as a web resource.
                if (ViewState["CssUrl"] == null)
                {
                    return Page.ClientScript.GetWebResourceUrl(
                        GetType(),
                        "Ralrotix.Web.Controls.Pagination.Pagination.css");
                }
                return ViewState["CssUrl"].ToString();
            }
            set
            {
                ViewState["CssUrl"] = value;
            }
        }

        /// <summary>
        /// 页码出发方式：Get、Post
        /// </summary>
        public PaginationMode Mode
        {
            get
            {
                // Unset means Get, so links navigate by URL unless Post is chosen.
                object obj = ViewState["Mode"];
                if (obj == null)
                    return PaginationMode.Get;
                else
                    return (PaginationMode)obj;
            }
            set
            {
                ViewState["Mode"] = value;
            }
        }

        /// <summary>
        /// 页码参数名
        /// </summary>
        public string PagesName
        {
            get
            {
                // Defaults to "pages", the same name CurrentPageIndex falls back to.
                if (ViewState["PagesName"] == null)
                    return "pages";
                else
                    return ViewState["PagesName"].ToString();
            }
            set
            {
                ViewState["PagesName"] = value;
            }
        }
        #endregion
        #region Overrides
        /// <summary>
        /// Makes the outer element a div; RenderContents writes the bar inside it.
        /// </summary>
        protected override HtmlTextWriterTag TagKey
        {
            get
            {
                return HtmlTextWriterTag.Div;
            }
        }
        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            // Only a bar with more than one page gets the stylesheet and class, matching
            // RenderContents, which writes nothing for a single page. A page without a server-side
            // head gets neither.
            if (PageCount > 1 && Page != null && Page.Header != null)
            {
                string linkID = "PaginationCss";
                // The fixed ID means several Pagination controls on one page add a single link;
                // the first control to reach this point decides its href.
                if (Page.Header.FindControl(linkID) == null)
                {
                    HtmlLink link = new HtmlLink();
                    link.ID = linkID;
                    link.Href = CssUrl;
                    link.Attributes["type"] = "text/css";
                    link.Attributes["rel"] = "stylesheet";
                    Page.Header.Controls.Add(link);
                }
                // Set here, so the outer div carries this class only when page numbers are
                // rendered.
                this.CssClass = "pagenumber";
            }
        }
        protected override void RenderContents(HtmlTextWriter writer)
        {
            // Any child content is written first; the page bar follows it.
            base.RenderContents(writer);
            if (PageCount > 1)
            {
                // i = 1 and 2 give the pages two and one before the current one, and the guard
                // drops numbers below 1. Current page 2 writes only page 1; page 5 writes pages 3
                // and 4.
                for (int i = 1; i < 3; i++)
                {
                    if (this.CurrentPageIndex - 3 + i > 0)
                    {
                        if (this.Mode == PaginationMode.Get)
                        {
                            if (HttpContext.Current.Request.RawUrl.Contains(this.PagesName + "="))
                            {
                                // Rewrites the existing page number in the current URL: $1 keeps
                                // everything up to "name=", $3 everything after its value, which
                                // may be empty or not a number. For example
                                // "/list.aspx?type=3&pages=5&x=1" becomes "…pages=4&x=1".
                                // Without the name, the parameter is appended with "&" or starts a
                                // new query with "?".
                                writer.AddAttribute(HtmlTextWriterAttribute.Href, Regex.Replace(HttpContext.Current.Request.RawUrl,
                                    "(.+" + this.PagesName + "=)([^&]*)(.*)", "$1") + (this.CurrentPageIndex - 3 + i).ToString() +
                                Regex.Replace(HttpContext.Current.Request.RawUrl,
                                "(.+" + this.PagesName + "=)([^&]*)(.*)", "$3"));
                            }
                            else if (HttpContext.Current.Request.QueryString.Count != 0)
                                writer.AddAttribute(HtmlTextWriterAttribute.Href, HttpContext.Current.Request.RawUrl + "&" + this.PagesName + "=" + (this.CurrentPageIndex - 3 + i).ToString());
                            else
                                writer.AddAttribute(HtmlTextWriterAttribute.Href, "?" + this.PagesName + "=" + (this.CurrentPageIndex - 3 + i).ToString());
                            writer.AddAttribute(HtmlTextWriterAttribute.Class, "pagenumber");
                            writer.RenderBeginTag(HtmlTextWriterTag.A);
                            writer.Write((this.CurrentPageIndex - 3 + i).ToString());
                            writer.RenderEndTag();
                            // The Get-mode link is complete; skips the postback link below.
                            continue;
                        }

                        // Post mode: the link carries the page number as the postback argument,
                        // which RaisePostBackEvent parses.
                        PostBackOptions options = GetPostBackOptions(this.CurrentPageIndex - 3 + i);
                        string postBackEvent = null;
                        if (options != null)
                        {
                            // Passing true registers the argument for event validation, so the
                            // postback it triggers is accepted.
                            postBackEvent = Page.ClientScript.GetPostBackEventReference(options, true);
                        }
                        // Falls back to an inert href if no script reference was produced.
                        if (string.IsNullOrEmpty(postBackEvent))
                        {
                            postBackEvent = "javascript:void(0)";
                        }
                        writer.AddAttribute(HtmlTextWriterAttribute.Href, postBackEvent);
                        writer.AddAttribute(HtmlTextWriterAttribute.Class, "pagenumber");
                        writer.RenderBeginTag(HtmlTextWriterTag.A);
                        writer.Write((this.CurrentPageIndex - 3 + i).ToString());
                        writer.RenderEndTag();
                    }
                }
                // The current page is written as bold text, not as a link.
                writer.AddAttribute(HtmlTextWriterAttribute.Class, "current");
                writer.RenderBeginTag(HtmlTextWriterTag.B);
                writer.Write(CurrentPageIndex);
                writer.RenderEndTag();
                // Same two-page window after the current page, bounded by PageCount: current page
                // 9 of 10 writes only 10.
                for (int i = 1; i < 3; i++)
                {
                    if (this.CurrentPageIndex + i <= PageCount)
                    {
                        if (this.Mode == PaginationMode.Get)
                        {
                            if (HttpContext.Current.Request.RawUrl.Contains(this.PagesName + "="))
                            {
                                // Same URL rewrite as the links before the current page.
                                writer.AddAttribute(HtmlTextWriterAttribute.Href, Regex.Replace(HttpContext.Current.Request.RawUrl, "(.+" + this.PagesName + "=)([^&]*)(.*)", "$1") + (this.CurrentPageIndex + i).ToString() + Regex.Replace(HttpContext.Current.Request.RawUrl, "(.+" + this.PagesName + "=)([^&]*)(.*)", "$3"));
                            }
                            else if (HttpContext.Current.Request.QueryString.Count != 0)
                                writer.AddAttribute(HtmlTextWriterAttribute.Href, HttpContext.Current.Request.RawUrl + "&" + this.PagesName + "=" + (this.CurrentPageIndex + i).ToString());
                            else
                                writer.AddAttribute(HtmlTextWriterAttribute.Href, "?" + this.PagesName + "=" + (this.CurrentPageIndex + i).ToString());
                            writer.AddAttribute(HtmlTextWriterAttribute.Class, "pagenumber");
                            writer.RenderBeginTag(HtmlTextWriterTag.A);
                            writer.Write((this.CurrentPageIndex + i).ToString());
                            writer.RenderEndTag();
                            continue;
                        }

                        PostBackOptions options = GetPostBackOptions(this.CurrentPageIndex + i);
                        string postBackEvent = null;
                        if (options != null)
                        {
                            postBackEvent = Page.ClientScript.GetPostBackEventReference(options, true);
                        }
                        if (string.IsNullOrEmpty(postBackEvent))
                        {
                            postBackEvent = "javascript:void(0)";
                        }
                        writer.AddAttribute(HtmlTextWriterAttribute.Href, postBackEvent);
                        writer.AddAttribute(HtmlTextWriterAttribute.Class, "pagenumber");
                        writer.RenderBeginTag(HtmlTextWriterTag.A);
                        writer.Write((this.CurrentPageIndex + i).ToString());
                        writer.RenderEndTag();
                    }
                }
                // The ellipsis only trails the bar, when pages beyond current + 2 exist: current 5
                // of 10 shows 3 4 5 6 7 ..., and nothing is written before the first link.
                if (this.CurrentPageIndex + 2 < this.PageCount)
                {
                    writer.Write(
                       "...");
                }
                // Totals follow: the page count and then the item count, each wrapped in its
                // Chinese label.
                writer.Write("&nbsp;&nbsp;");
                writer.Write("共");
                writer.Write(PageCount);
                writer.Write("页");
                writer.Write("&nbsp;&nbsp;");
                writer.Write("共");
                writer.Write(Count);
                writer.Write("条");
                // The jump box and go button are written only in Get mode, since they navigate by
                // URL.
                if (this.Mode == PaginationMode.Get)
                {
                    writer.Write("&nbsp;&nbsp;");
                    writer.Write("到第");
                    // Enter (key code 13) navigates to the URL with the typed text as the page
                    // number and returns false to stop the default key action. The text is not
                    // checked here; a non-number reaches CurrentPageIndex, which turns it into
                    // page 1.
                    writer.Write("<input id=\"" + UniqueID + "_input\" type=\"text\" onkeypress=\"if(event.keyCode==13){location.href='");
                    if (HttpContext.Current.Request.RawUrl.Contains(this.PagesName + "="))
                    {
                        // As in the links above, [^&]* also replaces a page value that is empty or
                        // not a number. The typed text is inserted between the two halves.
                        writer.Write(EncodeScriptString(Regex.Replace(HttpContext.Current.Request.RawUrl, "(.+" + this.PagesName + "=)([^&]*)(.*)", "$1")) + "'+this.value+'" + EncodeScriptString(Regex.Replace(HttpContext.Current.Request.RawUrl, "(.+" + this.PagesName + "=)([^&]*)(.*)", "$3")) + "'");
                    }
                    else if (HttpContext.Current.Request.QueryString.Count != 0)
                        writer.Write(EncodeScriptString(HttpContext.Current.Request.RawUrl + "&" + this.PagesName + "=") + "'+this.value");
                    else
                        writer.Write(EncodeScriptString(HttpContext.Current.Request.RawUrl + "?" + this.PagesName + "=") + "'+this.value");
                    writer.Write(";return false;}\" class=\"page_input\"/>");
                    writer.Write("页");
                    // The button reads the text box by the id written on the input above; the
                    // "_input" suffix keeps it apart from the id of the control's own div.
                    writer.Write("<input id=\"btn" + UniqueID + "\" type=\"button\" value=\"go\" onclick=\"location.href='");
                    // The go button builds the same URL as pressing Enter in the text box.
                    if (HttpContext.Current.Request.RawUrl.Contains(this.PagesName + "="))
                        writer.Write(EncodeScriptString(Regex.Replace(HttpContext.Current.Request.RawUrl, "(.+" + this.PagesName + "=)([^&]*)(.*)", "$1")) + "'+document.getElementById('" + UniqueID + "_input').value+'" + EncodeScriptString(Regex.Replace(HttpContext.Current.Request.RawUrl, "(.+" + this.PagesName + "=)([^&]*)(.*)", "$3")) + "'");
                    else if (HttpContext.Current.Request.QueryString.Count != 0)
                        writer.Write(EncodeScriptString(HttpContext.Current.Request.RawUrl + "&" + this.PagesName + "=") + "'+document.getElementById('" + UniqueID + "_input').value");
                    else
                        writer.Write(EncodeScriptString(HttpContext.Current.Request.RawUrl + "?" + this.PagesName + "=") + "'+document.getElementById('" + UniqueID + "_input').value");
                    writer.Write(";\"/>");
                }
            }
        }

        /// <summary>
        /// Escapes a URL piece for a single-quoted JavaScript literal, then HTML-encodes the result
        /// for the double-quoted event attribute. The browser undoes them in reverse order, HTML
        /// first and then script, so the order here matters.
        /// </summary>
        private static string EncodeScriptString(string value)
        {
            return HttpUtility.HtmlAttributeEncode(HttpUtility.JavaScriptStringEncode(value));
        }

        private PostBackOptions GetPostBackOptions(int index)
        {
            // The argument is the target page number as text; RequiresJavaScriptProtocol yields a
            // "javascript:" reference usable directly as an href.
            PostBackOptions options = new PostBackOptions(this, index.ToString());
            options.RequiresJavaScriptProtocol = true;
            return options;
        }

        #endregion

        #region IPostBackEventHandler 成员

        /// <summary>
        /// Runs on a postback raised by a Post-mode link. A non-numeric argument leaves the page
        /// unchanged; numbers are stored as given and clamped only when CurrentPageIndex is read.
        /// Postback events run before PreRender, so rendering already sees the new page.
        /// </summary>
        public void RaisePostBackEvent(string eventArgument)
        {
            int pageIndex;
            if (int.TryParse(eventArgument, out pageIndex))
            {
                this.CurrentPageIndex = pageIndex;
            }
        }

        #endregion
        /// <summary>
        /// Get navigates by query string; Post raises postbacks and keeps the page in view state.
        /// </summary>
        public enum PaginationMode
        {
            Get, Post
        }
    }
}
