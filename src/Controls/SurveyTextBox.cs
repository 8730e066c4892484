/*
 * Survey text field that renders either a single-line input or a textarea, filled with the answer
 * saved for this respondent. On the first request OnLoad copies the stored answer from DBValue
 * into Answer. On a postback LoadPostData sets Answer from the form, and the base class saves it
 * in OnPreRender. At render time a non-empty Value takes precedence over Answer, and
 * ValidationProperty points validators at Answer.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Collections.Specialized;
using System.Web.UI;

namespace Ralrotix.Web.Controls
{
    /// <summary>
    /// 调查表单 输入框
    /// </summary>
    [ValidationProperty("Answer")]
    [ToolboxData("<{0}:SurveyTextBox runat=\"server\" />")]
    public class SurveyTextBox : AbstractSurvey
    {
        private string _value;
        private DataRow[] _drc;

        /// <summary>
        /// Defaults to 50 and is written as a width in pixels.
        /// </summary>
        public int Width
        {
            get
            {
                object value = this.ViewState["Width"];
                if (value != null)
                {
                    return (int)value;
                }
                return 50;
            }
            set
            {
                this.ViewState["Width"] = value;
            }
        }
        /// <summary>
        /// The default of 0 gives a single-line input; any other value gives a textarea of that
        /// many pixels.
        /// </summary>
        public int Height
        {
            get
            {
                object value = this.ViewState["Height"];
                if (value != null)
                {
                    return (int)value;
                }
                return 0;
            }
            set
            {
                this.ViewState["Height"] = value;
            }
        }
        /// <summary>
        /// 指定验证组
        /// </summary>
        [Category("Behavior"), DefaultValue(""), Themeable(false), Description("PostBackControl_ValidationGroup")]
        public virtual string ValidationGroup
        {
            get
            {
                string str = (string)this.ViewState["ValidationGroup"];
                if (str != null)
                {
                    return str;
                }
                return string.Empty;
            }
            set
            {
                this.ViewState["ValidationGroup"] = value;
            }
        }
        /// <summary>
        /// 设置文本内容
        /// </summary>
        public string Value
        {
            get
            {
                return this._value;
            }
            set
            {
                this._value = value;
            }
        }

        /// <summary>
        /// Always false, and the setter ignores assignments, so RenderReport never draws a label
        /// item for this control.
        /// </summary>
        public override bool IsShowLable
        {
            get { return false; }
            set{}
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            //如果已输入数据,则直接填充数据给前台界面
            // On a postback LoadPostData has already set the posted text, which stays.
            if(!this.Page.IsPostBack && this.DBValue.Rows.Count>0)
            {
                // Column 0 is Answer from the DBValue SELECT; the query has no ORDER BY, so when
                // several answers are stored the one shown is whichever row the database returns
                // first.
                this.Answer = this.DBValue.Rows[0][0].ToString();
            }
        }
        
        /// <summary>
        /// Post数据
        /// </summary>
        /// <param name="postDataKey"></param>
        /// <param name="postCollection"></param>
        /// <returns></returns>
        public override bool LoadPostData(string postDataKey, NameValueCollection postCollection)
        {
            // Answer and, through the base call, PostData both receive the same posted string; a
            // missing field gives null, which Answer's getter reads back as empty.
            this.Answer = postCollection[this.ClientName];
            return base.LoadPostData(postDataKey, postCollection);
        }

        protected override DataRow[] drc
        {
            get
            {
                if (this._drc == null)
                {
                    // The filter uses the type name, the same value DBValue already filters
                    // ControlName on; the array is cached after the first read.
                    this._drc = DBValue.Select("ControlName= '"+this.GetType().Name+"'");
                }
                // Null is returned whenever the selection covers every DBValue row, including when
                // both are empty; RenderReport then draws nothing.
                if (this._drc.Length == this.DBValue.Rows.Count)
                {
                    return null;
                }
                return this._drc;
            }
        }

        protected override void RenderMe(HtmlTextWriter writer)
        {
            if (!string.IsNullOrEmpty(this.Title))
            {
                writer.AddAttribute(HtmlTextWriterAttribute.Title, this.Title);

            }
            writer.AddAttribute(HtmlTextWriterAttribute.Id, this.ClientID);
            writer.AddStyleAttribute(HtmlTextWriterStyle.Width, this.Width.ToString() + "px");
            writer.AddAttribute(HtmlTextWriterAttribute.Name, this.ClientName);
            if (!string.IsNullOrEmpty(this.ClientClick))
            {
                writer.AddAttribute(HtmlTextWriterAttribute.Onclick, this.ClientClick);
            }
            //如果数据有更改,则输出用户赋值.如果没有,则输出已保存数据
            if(!string.IsNullOrEmpty(this.Value))
            {
                // An empty Value leaves the loaded or posted Answer in place.
                this.Answer = this.Value;
            }
            if (this.Height == 0)
            {
                writer.AddAttribute(HtmlTextWriterAttribute.Type, "text");
                writer.AddAttribute(HtmlTextWriterAttribute.Value, this.Answer);
                writer.AddAttribute(HtmlTextWriterAttribute.Class, "text");
                writer.RenderBeginTag(HtmlTextWriterTag.Input);
                writer.RenderEndTag();
            }
            else
            {
                writer.AddStyleAttribute(HtmlTextWriterStyle.Height, this.Height.ToString() + "px");
                writer.RenderBeginTag(HtmlTextWriterTag.Textarea);
                // The textarea content is HTML-encoded, so answer text containing markup
                // characters shows literally.
                writer.WriteEncodedText(this.Answer);
                writer.RenderEndTag();
            }
        }
    }
}
