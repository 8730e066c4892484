/*
 * Base for survey controls that keeps one question and its answer, saves the posted answer to the
 * SuperSurvey table and shows either the input form or a vote bar for a report. The page must
 * implement ISurveyPage, which decides report versus form, whether saving is allowed, and the
 * respondent GUID. On a postback LoadPostData copies the form field named ClientName into
 * PostData. OnPreRender then inserts it and registers the control for the next postback. Render
 * either calls the subclass's RenderMe or draws RenderReport. DBValue runs its SELECT lazily on
 * first read and caches the rows; RenderReport and AnswerCount read them through the subclass's
 * drc.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.Text;
using System.Web.UI;
using Ralrotix.Utility;

namespace Ralrotix.Web.Controls
{
    /// <summary>
    /// 调查表的基类
    /// </summary>
    [DefaultProperty("Question")]
    public abstract class AbstractSurvey : Control, IPostBackDataHandler
    {
        #region 属性
        /// <summary>
        /// 是否显示标签
        /// </summary>
        public abstract bool IsShowLable { get; set; }
        /// <summary>
        /// 问题
        /// </summary>
        public string Question
        {
            get
            {
                // Question is also a filter in both the SELECT in DBValue and the INSERT in
                // OnPreRender, so changing it between requests points the control at a different
                // set of stored rows.
                object value = this.ViewState["Question"];
                if (value != null)
                {
                    return (string)value;
                }
                return string.Empty;
            }
            set
            {
                this.ViewState["Question"] = value;
            }
        }
        /// <summary>
        /// 答案
        /// </summary>
        [DefaultValue("")]
        public string Answer
        {
            get
            {
                object value = this.ViewState["Answer"];
                if (value != null)
                {
                    return (string)value;
                }
                return string.Empty;
            }
            set
            {
                this.ViewState["Answer"] = value;
            }
        }
        /// <summary>
        /// Cache for AnswerCount; zero doubles as "not yet counted", so a control whose real count
        /// is zero rescans drc on every read.
        /// </summary>
        private int _answercount;
        /// <summary>
        /// 答案的个数(统计报表时用到)
        /// </summary>
        /// <remarks>
        /// 强调,只有统计报表时,没有重新post数据时才能调用.
        /// </remarks>
        public int AnswerCount
        {
            get
            {
                // Counts the drc rows stored under the current respondent's GUID; with 3 such rows
                // among 10 in drc the result is 3.
                if (this._answercount == 0 && this.drc.Length > 0)
                {
                    ISurveyPage surveypage = this.Page as ISurveyPage;
                    foreach (DataRow dr in this.drc)
                    {
                        if (dr["Guid"].ToString() == surveypage.GUID)
                        {
                            this._answercount++;
                        }
                    }
                }
                return this._answercount;
            }
        }
        /// <summary>
        /// 是否显示总票数
        /// </summary>
        public bool IsShowTotal
        {
            get
            {
                // Unset reads as false; when true, DBValue drops the Guid filter and RenderCount
                // writes the vote total.
                object value = this.ViewState["IsShowTotal"];
                return ((value != null) && ((bool)value));
            }
            set
            {
                this.ViewState["IsShowTotal"] = value;
            }
        }
        /// <summary>
        /// Post数据
        /// </summary>
        private string _postdata = string.Empty;
        /// <summary>
        /// Post数据
        /// </summary>
        public string PostData
        {
            get
            {
                return this._postdata;
            }
            set
            {
                this._postdata = value;
            }
        }
        /// <summary>
        /// 标题栏的数据
        /// </summary>
        private string _title = string.Empty;
        /// <summary>
        /// 给HTML输出标题标签
        /// </summary>
        public string Title
        {
            get { return _title; }
            set { _title = value; }
        }

        /// <summary>
        /// Holds the query result for the life of this control instance, so the SELECT runs at most
        /// once per request, on first read.
        /// </summary>
        private DataTable _dbvalue;
        protected DataTable DBValue
        {
            get
            {
                if (this._dbvalue == null)
                {
                    ISurveyPage surveypage = this.Page as ISurveyPage;
                    StringBuilder builder = new StringBuilder();
                    builder.Append(" SELECT Answer,ControlName,Guid FROM [dbo].[SuperSurvey]");
                    // WHERE 1=1 lets every later condition, optional or not, be appended with a
                    // leading AND.
                    builder.Append(" WHERE 1=1");
                    //之所以要这样判断,是因为在统计时,不需要去判断guid,而在正式使用时,需要判断
                    if (!surveypage.IsReport && !this.IsShowTotal)
                    {
                        // Without this condition the rows of every respondent to the question come
                        // back, which the report and the total count need.
                        builder.Append(" AND Guid=@Guid");
                    }
                    builder.Append(" AND ControlName=@ControlName");
                    builder.Append(" AND url=@url");
                    builder.Append(" AND Question=@Question");
                    // The values below are assigned by index in this order: 0 Question, 1 Guid, 2
                    // ControlName, 3 url, 4 title.
                    SqlParameter[] parameters = { 
                             new SqlParameter("@Question",SqlDbType.VarChar,200)
                            ,new SqlParameter("@Guid", SqlDbType.VarChar, 100)
                            ,new SqlParameter("@ControlName", SqlDbType.VarChar, 200)
                            ,new SqlParameter("@url", SqlDbType.VarChar, 400)
                            ,new SqlParameter("@title", SqlDbType.VarChar, 200)};
                    parameters[0].Value = this.Question;
                    parameters[1].Value = surveypage.GUID;
                    // ControlName is the runtime type name of the concrete subclass, such as
                    // SurveyTextBox, so each control type sees only its own rows.
                    parameters[2].Value = this.GetType().Name;
                    //执行规则: 假如遇到带? 号的地址,则取?号前面, 新增url字段,条件中使用url字段.
                    string url = this.Page.Request.Url.ToString();
                    // Keeping only the part before the first '?' means the same page reached with
                    // different query strings shares one set of stored answers.
                    if (url.IndexOf('?') > -1)
                    {
                        url = url.Substring(0, url.IndexOf('?'));
                    }
                    parameters[3].Value = url;
                    parameters[4].Value = this.Page.Title;
                    // Column 0 of the result is Answer, as listed first in the SELECT;
                    // SurveyTextBox reads it by that index.
                    this._dbvalue = MSSQLPlus.ExecuteDataTable(CommandType.Text, builder, parameters);
                }
                return this._dbvalue;
            }
        }
        /// <summary>
        /// 客户端点击脚本
        /// </summary>
        public string ClientClick
        {
            get
            {
                // SurveyTextBox writes this as the onclick attribute when it is non-empty.
                object value = this.ViewState["ClientClick"];
                if (value != null)
                {
                    return (string)value;
                }
                return string.Empty;
            }
            set
            {
                this.ViewState["ClientClick"] = value;
            }
        }
        /// <summary>
        /// 客户端Name属性
        /// </summary>
        public string ClientName
        {
            get
            {
                // The form field name: RenderMe writes it as the name attribute and LoadPostData
                // reads the posted value under it, so the two must agree; when unset it falls back
                // to UniqueID.
                object value = this.ViewState["ClientName"];
                if (value != null)
                {
                    return (string)value;
                }
                return this.UniqueID;
            }
            set
            {
                this.ViewState["ClientName"] = value;
            }
        }
        #endregion

        /// <summary>
        /// Saving happens late in the page cycle, after postback data is loaded and validators have
        /// run, so Page.IsValid reflects them.
        /// </summary>
        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            ISurveyPage surveypage = this.Page as ISurveyPage;
            // All four must hold: something was posted, the page is a form rather than a report,
            // the page allows updates, and validation passed; an empty or missing post stores
            // nothing.
            if (!string.IsNullOrEmpty(this.PostData) && !surveypage.IsReport && surveypage.IsUpdate && this.Page.IsValid)
            {
                StringBuilder builder = new StringBuilder();
                //执行规则: 假如遇到带? 号的地址,则取?号前面, 新增url字段,条件中使用url字段.
                builder.Append(" INSERT INTO [dbo].[SuperSurvey]([Question], [Answer], [Guid],CreateTime, ControlName, url,title)");
                builder.Append(" SELECT @Question,@Answer,@Guid,@CreateTime,@ControlName,@url,@title");
                // NOT EXISTS keeps a repeated post from adding a row twice for the same question,
                // answer, respondent Guid, control type and url; a different answer from the same
                // respondent still adds a new row.
                builder.Append(" WHERE NOT EXISTS(");
                builder.Append(" SELECT * FROM [dbo].[SuperSurvey]");
                builder.Append(" WHERE Question=@Question");
                builder.Append(" AND Answer=@Answer");
                builder.Append(" AND Guid=@Guid");
                builder.Append(" AND ControlName=@ControlName");
                builder.Append(" AND Url=@url");
                builder.Append(" )");
                SqlParameter[] parameters ={
                             new SqlParameter("@Question", SqlDbType.VarChar, 200),
                             new SqlParameter("@Answer", SqlDbType.VarChar, -1),
                             new SqlParameter("@Guid", SqlDbType.VarChar, 100),
                             new SqlParameter("@CreateTime", SqlDbType.DateTime),
                             new SqlParameter("@ControlName", SqlDbType.VarChar, 200),
                             new SqlParameter("@url", SqlDbType.VarChar, 400),
                             new SqlParameter("@title", SqlDbType.VarChar, 200)                           
                             };
                parameters[0].Value = this.Question;
                parameters[1].Value = this.PostData;
                parameters[2].Value = surveypage.GUID;
                // CreateTime is stored in UTC.
                parameters[3].Value = DateTime.UtcNow;
                parameters[4].Value = this.GetType().Name;
                // The same trimming at '?' as in DBValue, so the stored url matches the url the
                // SELECT filters on.
                if (this.Page.Request.Url.ToString().IndexOf("?") > 0)
                {
                    parameters[5].Value = this.Page.Request.Url.ToString().Substring(0, this.Page.Request.Url.ToString().IndexOf("?"));
                }
                else
                {
                    parameters[5].Value = this.Page.Request.Url.ToString();
                }
                parameters[6].Value = this.Page.Title;
                MSSQLPlus.ExecuteNonQuery(CommandType.Text, builder, parameters);

            }
            // Registering on every request makes ASP.NET call LoadPostData on the next postback
            // even though the posted field is named ClientName rather than UniqueID; without it
            // PostData would stay empty and nothing would be saved.
            this.Page.RegisterRequiresPostBack(this);
        }
        /// <summary>
        /// 输出表单内容
        /// </summary>
        /// <param name="writer"></param>
        protected override void Render(HtmlTextWriter writer)
        {
            // The page is expected to implement ISurveyPage; the same 'as' cast followed by member
            // access is used throughout this class.
            ISurveyPage surveypage = this.Page as ISurveyPage;
            if (surveypage.IsReport)
            {
                this.RenderReport(writer);
            }
            else
            {
                this.RenderMe(writer);
            }
        }
        /// <summary>
        /// 输出表单内容
        /// </summary>
        /// <param name="writer"></param>
        protected abstract void RenderMe(HtmlTextWriter writer);
        /// <summary>
        /// 统计报表时需要
        /// </summary>
        /// <param name="writer"></param>
        protected virtual void RenderReport(HtmlTextWriter writer)
        {
            // Draws only when drc is non-null and DBValue has rows; the row check also keeps the
            // percentage below from dividing by zero.
            if ((this.drc != null) && (this.DBValue.Rows.Count != 0))
            {
                writer.AddStyleAttribute(HtmlTextWriterStyle.Width, "100%");
                writer.AddStyleAttribute(HtmlTextWriterStyle.Margin, "0px");
                writer.AddStyleAttribute(HtmlTextWriterStyle.ListStyleType, "none");
                writer.AddStyleAttribute(HtmlTextWriterStyle.TextAlign, "left");
                writer.RenderBeginTag(HtmlTextWriterTag.Ul);
                if (this.IsShowLable)
                {
                    writer.AddStyleAttribute(HtmlTextWriterStyle.Display, "inline");
                    writer.RenderBeginTag(HtmlTextWriterTag.Li);
                    writer.Write(this.Answer);
                    writer.RenderEndTag();
                    // This style is not applied to the label item, whose tag is already closed;
                    // HtmlTextWriter holds it for the next begin tag, the bar's li, which puts a
                    // gap after the label.
                    writer.AddStyleAttribute(HtmlTextWriterStyle.MarginLeft, "5px");
                }
                writer.AddStyleAttribute(HtmlTextWriterStyle.Display, "inline");
                writer.RenderBeginTag(HtmlTextWriterTag.Li);
                if (this.drc.Length > 0)
                {
                    writer.AddAttribute(HtmlTextWriterAttribute.Src, this.Page.ClientScript.GetWebResourceUrl(base.GetType(), "Ralrotix.Web.Controls.Survey.bar1.gif"));
                    int share = 0;
                    if (this.DBValue.Rows.Count > 0 && this.drc.Length > 0)
                    {
                        // Share of all DBValue rows that fall in drc, rounded down: 3 of 8 rows
                        // gives floor(37.5) = 37.
                        share = Convert.ToInt32(Math.Floor((this.drc.Length * 100.0) / this.DBValue.Rows.Count));
                        string alt = "该项目共获得{0}票，\n占总票数{1}的{2}%";
                        alt = string.Format(alt, this.drc.Length, this.DBValue.Rows.Count, share);
                        writer.AddAttribute(HtmlTextWriterAttribute.Alt, alt);
                        // The bar is drawn 10 points narrower than the percentage and never below
                        // 0, so 37 becomes 27% and 6 becomes 0%; the alt text keeps the unreduced
                        // figure.
                        share = Math.Max(0, share - 10);
                    }
                    writer.AddStyleAttribute(HtmlTextWriterStyle.Width, share + "%");
                    writer.AddStyleAttribute(HtmlTextWriterStyle.Height, "10px");
                    writer.RenderBeginTag(HtmlTextWriterTag.Img);
                    writer.RenderEndTag();
                    // The raw vote count follows the bar.
                    writer.Write(" " + this.drc.Length);
                }
                writer.RenderEndTag();
                writer.RenderEndTag();
            }
        }
        /// <summary>
        /// 显示统计报表需要的表头部份的票数
        /// </summary>
        /// <param name="writer"></param>
        protected void RenderCount(HtmlTextWriter writer)
        {
            // Writes a bracketed vote count such as [5票] only when IsShowTotal is on.
            if (this.IsShowTotal)
            {
                writer.Write("[");
                writer.AddAttribute(HtmlTextWriterAttribute.Class, "count");
                writer.RenderBeginTag(HtmlTextWriterTag.Span);
                writer.Write(this.drc.Length);
                writer.Write("票");
                writer.RenderEndTag();
                writer.Write("]");
            }
        }
        #region IPostBackDataHandler 成员
        /// <summary>
        /// Post数据
        /// </summary>
        /// <param name="postDataKey"></param>
        /// <param name="postCollection"></param>
        /// <returns></returns>
        public virtual bool LoadPostData(string postDataKey, NameValueCollection postCollection)
        {
            // A missing field yields null, which leaves PostData empty of content and skips the
            // insert in OnPreRender; returning false means RaisePostDataChangedEvent is never
            // called.
            this.PostData = postCollection[this.ClientName];
            return false;
        }
        /// <summary>
        /// Post改变数据
        /// </summary>
        public virtual void RaisePostDataChangedEvent()
        {

        }
        #endregion

        /// <summary>
        /// Subclasses return the DBValue rows that belong to them; RenderReport treats null as
        /// nothing to draw.
        /// </summary>
        protected abstract DataRow[] drc { get; }
    }
}
