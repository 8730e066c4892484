/*
 * Renders one survey answer as a checkbox inside a label, optionally followed by the answer text,
 * a link and a count. The box is shown ticked when AnswerCount is above zero. It is also ticked
 * after a postback with a failed validator when the posted value for its name equals its answer.
 * drc lazily selects the rows of DBValue whose Answer column matches this control's answer.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Data;

namespace Ralrotix.Web.Controls
{
	/// <summary>
	/// »áÊ¢¡¡¼¯¼à²âÏµÍ³ 
	/// </summary>
	[
	ToolboxData("<{0}:SurveyCheckBox runat=\"server\" />")]
	public class SurveyCheckBox : AbstractSurvey
	{
        private DataRow[] _drc = null;
        public override bool IsShowLable
        {
            get
            {
                object val = ViewState["IsShowLable"];
                // Defaults to true when never set.
                return val == null || (bool)val;
            }
            set
            {
                ViewState["IsShowLable"] = value;
            }
        }
        /// <summary>
        /// Held in a field, not ViewState, so it lasts only for the current request.
        /// </summary>
        private string _navigateurl = string.Empty;
        public string NavigateUrl
        {
            get {
                return _navigateurl;
            }
            set {
                _navigateurl = value;
            }
        }

        protected override DataRow[] drc
        {
            get
            {
                if (_drc == null)
                {
                    // Single quotes are doubled so the answer stays one string literal in the
                    // filter, e.g. it's gives Answer= 'it''s'; a null answer matches an empty
                    // string. The rows are cached after the first read.
                    _drc = DBValue.Select("Answer= '" + (Answer ?? string.Empty).Replace("'", "''") + "'");
                }
                return _drc;
            }
        }

        protected override void RenderMe(HtmlTextWriter writer)
        {
            // Attributes queue up for the next begin tag, so this class lands on the label.
            if (AnswerCount > 0)
                writer.AddAttribute(HtmlTextWriterAttribute.Class, "selected");

            writer.RenderBeginTag(HtmlTextWriterTag.Label);
            if (AnswerCount > 0)
                writer.AddAttribute(HtmlTextWriterAttribute.Checked, "true");
            else
            {
                // When AnswerCount is zero but validation failed on a postback, the posted value
                // is checked so the user's tick is not lost on redisplay.
                if (Page.IsPostBack && Page.Validators.Cast<IValidator>().Any(validator => !validator.IsValid))
                {
                    string keyvalue = Page.Request.Form[ClientName];

                    if (keyvalue == Answer)
                        writer.AddAttribute(HtmlTextWriterAttribute.Checked, "true");
                }

            }

            if (!string.IsNullOrEmpty(ClientClick))
                writer.AddAttribute(HtmlTextWriterAttribute.Onclick, ClientClick);
            if (!string.IsNullOrEmpty(Title))
                writer.AddAttribute(HtmlTextWriterAttribute.Title, Title);

            // These, and any checked, onclick or title attributes queued above, all go on the
            // input.
            writer.AddAttribute(HtmlTextWriterAttribute.Type, "checkbox");
            writer.AddAttribute(HtmlTextWriterAttribute.Name, ClientName);
            writer.AddAttribute(HtmlTextWriterAttribute.Value, Answer);
            writer.RenderBeginTag(HtmlTextWriterTag.Input);
            writer.RenderEndTag();
            if (IsShowLable)
            {
                // The answer text becomes a link opening in a new window only when NavigateUrl is
                // set.
                if (!string.IsNullOrEmpty(NavigateUrl)) {
                    writer.AddAttribute(HtmlTextWriterAttribute.Target, "_blank");
                    writer.AddAttribute(HtmlTextWriterAttribute.Href, NavigateUrl);
                    writer.RenderBeginTag(HtmlTextWriterTag.A);
                }
                writer.Write(Answer);
                if (!string.IsNullOrEmpty(NavigateUrl)) {
                    writer.RenderEndTag();
                }
                    // Runs only when the label text is shown.
                    RenderCount(writer);
                }
            writer.RenderEndTag();
        }
	}
}
