/*
 * Checks that a survey question received a number of answers between a minimum and a maximum. On
 * the server, EvaluateIsValid counts at most two answers: a non-empty value in ControlToValidate
 * and a non-empty posted form field named by SurveyRadioButtonClientName. For uplevel browsers,
 * OnPreRender registers a JavaScript evaluation function once per page. AddAttributesToRender ties
 * this validator to that function through expando attributes carrying min and max.
 */
using System;
using System.Text;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Ralrotix.Web.Controls
{
    /// <summary>
    /// 验证最小选择数
    /// </summary>
    /// 
    public class SurveyValidator : BaseValidator
    {
        /// <summary>
        /// Form field name of a radio group; when set, a non-empty posted value under it counts as
        /// one answer on the server.
        /// </summary>
        public string SurveyRadioButtonClientName
        {
            get
            {
                object value = this.ViewState["SurveyRadioButtonClientName"];
                if (value != null)
                {
                    return (string)value;
                }
                return string.Empty;
            }
            set
            {
                this.ViewState["SurveyRadioButtonClientName"] = value;
            }
        }
        /// <summary>
        /// 最大选中数
        /// </summary>
        public int MaxCheckedNumber
        {
            get
            {
                object value = this.ViewState["MaxCheckedNumber"];
                if (value != null)
                {
                    return (int)value;
                }
                // Without a stored value the allowed range is 0 to 1 answers, since
                // MinCheckednumber defaults to 0.
                return 1;
            }
            set
            {
                this.ViewState["MaxCheckedNumber"] = value;
            }
        }
        /// <summary>
        /// 最小选中数
        /// </summary>
        public int MinCheckednumber
        {
            get
            {
                object value = this.ViewState["MinCheckednumber"];
                if (value != null)
                {
                    return (int)value;
                }
                return 0;
            }
            set
            {
                this.ViewState["MinCheckednumber"] = value;
            }
        }
        /// <summary>
        /// 验证是否合法
        /// </summary>
        /// <returns></returns>
        protected override bool EvaluateIsValid()
        {
            // With the defaults 0 and 1: a filled text box plus a chosen radio gives 2, which
            // exceeds the maximum and fails; either one alone gives 1 and passes; neither gives 0
            // and also passes.
            int answered = 0;
            if (!string.IsNullOrEmpty(this.ControlToValidate))
            {
                // GetControlValidationValue reads the property named by the target's
                // ValidationProperty, which is Answer for SurveyTextBox.
                string controlValidationValue = base.GetControlValidationValue(this.ControlToValidate);
                if (!string.IsNullOrEmpty(controlValidationValue))
                {
                    answered++;
                }
            }
            // The value is read straight from the posted form rather than from a control, so only
            // the field name is needed.
            if ((!string.IsNullOrEmpty(this.SurveyRadioButtonClientName) && (!string.IsNullOrEmpty(this.Page.Request.Form[this.SurveyRadioButtonClientName]))))
            {
                answered++;
            }
            if ((answered >= this.MinCheckednumber) && (answered <= this.MaxCheckedNumber))
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// 添加输出内容
        /// </summary>
        /// <param name="writer"></param>
        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            base.AddAttributesToRender(writer);
            // The script hooks are emitted only for uplevel rendering, where ASP.NET client
            // validation runs.
            if (base.RenderUplevel)
            {
                string clientID = this.ClientID;
                // A null writer is passed, so each attribute goes through RegisterExpandoAttribute
                // and lands on the validator's client object rather than on its tag.
                this.AddExpandoAttribute(null, clientID, "evaluationfunction", "SurveyRadioButtonValidatorEvaluateIsValid", false);
                this.AddExpandoAttribute(null, clientID, "min", this.MinCheckednumber.ToString(), false);
                this.AddExpandoAttribute(null, clientID, "max", this.MaxCheckedNumber.ToString(), false);
            }
        }
        /// <summary>
        /// Writes the attribute on the tag when a writer is given; otherwise registers it as an
        /// expando for the element with controlId.
        /// </summary>
        private void AddExpandoAttribute(HtmlTextWriter writer, string controlId, string attributeName, string attributeValue, bool encode)
        {
            if (writer != null)
            {
                writer.AddAttribute(attributeName, attributeValue, encode);
            }
            else
            {
                this.Page.ClientScript.RegisterExpandoAttribute(controlId, attributeName, attributeValue, encode);
            }
        }
        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            // The key keeps the script block to a single copy however many validators are on the
            // page.
            if (!this.Page.ClientScript.IsClientScriptBlockRegistered("SurveyValidator_Javascript"))
            {
                StringBuilder stringBuilder = new StringBuilder();
                stringBuilder.Append(" <script type=\"text/javascript\">\n");
                stringBuilder.Append(" function SurveyRadioButtonValidatorEvaluateIsValid(val)\n");
                stringBuilder.Append(" {\n");
                stringBuilder.Append("     var ValueNumber = 0;\n");
                stringBuilder.Append("     var min = parseInt(val[\"min\"]);\n");
                stringBuilder.Append("     var max = parseInt(val[\"max\"]);\n");
                // ValidatorTrim and ValidatorGetValue belong to ASP.NET's client validation
                // script, which has to be loaded for this function to run.
                stringBuilder.Append("     if(ValidatorTrim(ValidatorGetValue(val.controltovalidate)) != \"\")\n");
                stringBuilder.Append("     {\n");
                stringBuilder.Append("         ValueNumber++;\n");
                stringBuilder.Append("     }\n");
                stringBuilder.Append("     \n");
                stringBuilder.Append("     //查找相关radio\n");
                // The client count differs from the server one: it climbs from the validated
                // element to its nearest enclosing DIV and adds one for each checked input inside,
                // so several checked inputs can each count.
                stringBuilder.Append("     var oDiv = document.getElementById(val.controltovalidate)\n");
                stringBuilder.Append("     \n");
                stringBuilder.Append("     while(oDiv.tagName != \"DIV\")\n");
                stringBuilder.Append("     {\n");
                stringBuilder.Append("         oDiv = oDiv.parentNode;\n");
                stringBuilder.Append("     }\n");
                stringBuilder.Append("     \n");
                stringBuilder.Append("     for(var i=0;i< oDiv.getElementsByTagName(\"INPUT\").length;i++)\n");
                stringBuilder.Append("     {\n");
                stringBuilder.Append("         var oRadio = oDiv.getElementsByTagName(\"INPUT\")[i];\n");
                stringBuilder.Append("         if(oRadio.checked == true)\n");
                stringBuilder.Append("         {\n");
                stringBuilder.Append("             ValueNumber++;\n");
                stringBuilder.Append("         }\n");
                stringBuilder.Append("     }\n");
                stringBuilder.Append("     \n");
                // The result uses the min and max expandos parsed as integers, the same bounds
                // EvaluateIsValid applies.
                stringBuilder.Append("     return (ValueNumber>=min && ValueNumber<=max);\n");
                stringBuilder.Append(" }\n");
                stringBuilder.Append(" </script>\n");
                // Registered under this validator's type with the same key checked above.
                this.Page.ClientScript.RegisterClientScriptBlock(base.GetType(), "SurveyValidator_Javascript", stringBuilder.ToString());
            }
        }
    }
}
