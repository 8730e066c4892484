/*
 * Contract exposing a survey page's GUID, report flag and update flag.
 */
using System.Web.UI;

namespace Ralrotix.Web.Controls
{
    public interface ISurveyPage
    {
        string GUID { get;}
        bool IsReport { get; }
        bool IsUpdate { get; set; }
    }
}
