using System.Linq;
using System.Web.Mvc;
using Ralrotix.Web.UI;

/// <summary>
/// One page of 95 numbers, 10 a page, for Views/Pager/Index.aspx.
/// </summary>
public class PagerController : Controller
{
    public ActionResult Index(int? pageIndex)
    {
        int page = pageIndex ?? 1;
        return View(Enumerable.Range(1, 95).Skip((page - 1) * 10).Take(10).ToPageList(page, 10, 95));
    }
}
