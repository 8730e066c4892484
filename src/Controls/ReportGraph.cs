/*
 * Draws a bar chart as HTML tables from bound data. PerformDataBinding reads a label field and one
 * or more integer value fields from each item, scales the bars against the largest value, and
 * stores the finished markup in the Html ViewState entry. RenderContents writes that markup inside
 * the control's table tag. RepeatDirection Horizontal gives vertical columns grouped per item; any
 * other value gives one horizontal bar per value. OnPreRender registers a page script that adds up
 * the values of clicked bars into a span in the header. Every property except Html is a plain
 * field, so only Html is kept across postbacks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Web;
using System.Web.UI;

namespace Ralrotix.Web.Controls
{
    /// <summary>
    /// 报表图形
    /// </summary>
    public class ReportGraph : System.Web.UI.WebControls.DataBoundControl
    {
        #region 成员变量
        /// <summary>
        /// 线条颜色 随机
        /// </summary>
        private string _color = "#5EC707";
        /// <summary>
        /// 第二标题
        /// </summary>
        private string _secondtitle = string.Empty;
        /// <summary>
        /// Left unset, this is Horizontal, the enum's first value, which selects the column layout.
        /// </summary>
        private System.Web.UI.WebControls.RepeatDirection _repeatdirection;

        /// <summary>
        /// 是否显示平均值
        /// </summary>
        private bool _showavg = true;

        /// <summary>
        /// 是否显示总合计
        /// </summary>
        private bool _showtotal = true;

        /// <summary>
        /// UI标识
        /// </summary>
        private string _textfiled = string.Empty;

        /// <summary>
        /// 标题
        /// </summary>
        private string _title = string.Empty;

        /// <summary>
        /// 值标识
        /// </summary>
        private string _valuefiled = string.Empty;

        /// <summary>
        /// Markup built in PerformDataBinding and written by RenderContents, kept in ViewState for
        /// postbacks that do not bind again; it stays empty when ValueFiled is empty or no data is
        /// bound, so only the outer table renders.
        /// </summary>
        private string Html
        {
            get { return (string)ViewState["Html"] ?? string.Empty; }
            set { ViewState["Html"] = value; }
        }
        #endregion

        #region 属性
        /// <summary>
        /// 线条颜色 随机
        /// </summary>
        public string Color
        {
            // Comma-separated HTML colors, one per value field in order; fields beyond the list
            // get a random color. Example: "#f00,#00f" with three fields gives red, blue, then a
            // random color.
            get { return _color; }
            set { _color = value; }
        }

        /// <summary>
        /// 横向排列纵向排列
        /// </summary>
        public System.Web.UI.WebControls.RepeatDirection RepeatDirection
        {
            get { return _repeatdirection; }
            set { _repeatdirection = value; }
        }


        /// <summary>
        /// When non-empty, it is HTML-encoded and centred in a row below the chart.
        /// </summary>
        public string SecondTitle
        {
            get { return _secondtitle; }
            set { _secondtitle = value; }
        }

        /// <summary>
        /// 是否显示平均值
        /// </summary>
        public bool ShowAvg
        {
            get { return _showavg; }
            set { _showavg = value; }
        }

        /// <summary>
        /// 是否显示总合计
        /// </summary>
        public bool ShowTotal
        {
            get { return _showtotal; }
            set { _showtotal = value; }
        }

        /// <summary>
        /// 时间UI标识
        /// </summary>
        public string TextFiled
        {
            // The property read from each used item for its label. In the Horizontal layout the
            // label must parse as an hour, because the X-axis turns it into a time.
            get { return _textfiled; }
            set { _textfiled = value; }
        }

        /// <summary>
        /// 标题
        /// </summary>
        public string Title
        {
            get { return _title; }
            set { _title = value; }
        }

        /// <summary>
        /// 值标识
        /// </summary>
        public string ValueFiled
        {
            // Comma-separated property names. The first field decides whether a row is used and
            // supplies the total; every field is drawn as a bar and counts for the maximum.
            get { return _valuefiled; }
            set { _valuefiled = value; }
        }

        protected override System.Web.UI.HtmlTextWriterTag TagKey
        {
            // Makes the control render as a table element, so the rows built during binding sit
            // directly inside it and the control's attributes land on the table.
            get { return System.Web.UI.HtmlTextWriterTag.Table; }
        }

        #endregion

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            System.Text.StringBuilder strscript = new System.Text.StringBuilder();
            // The script reads a bar's value from its title attribute. The first click puts that
            // value in the span, and later clicks parse the previous sum back out of the span text
            // and add to it. Example: clicking bars of 5 and then 7 shows 12.
            strscript.Append(" function ReportGraphComputer(e,displayid)\n");
            strscript.Append("     {\n");
            strscript.Append("         var oSpan = document.getElementById(displayid);\n");
            strscript.Append("         var i = parseInt(e.title);\n");
            strscript.Append("         \n");
            strscript.Append("         if(oSpan.innerHTML == \"\")\n");
            strscript.Append("         {\n");
            strscript.Append("             oSpan.innerHTML =\"Computer \" + i;\n");
            strscript.Append("             \n");
            strscript.Append("             return;\n");
            strscript.Append("         }\n");
            strscript.Append("         \n");
            strscript.Append("         var c = parseInt(oSpan.innerHTML.replace(\"Computer \",\"\"));\n");
            strscript.Append("         c += i;\n");
            strscript.Append("         \n");
            strscript.Append("         oSpan.innerHTML =\"Computer \" + c;\n");
            strscript.Append("     }\n");

            if (!this.Page.ClientScript.IsClientScriptBlockRegistered("ReportGraph"))
            {
                // A second registration with the same type and key is ignored, so several graphs
                // share one function and each passes its own span id.
                this.Page.ClientScript.RegisterClientScriptBlock(this.GetType(), "ReportGraph", strscript.ToString(), true);
            }
        }

        /// <summary>
        /// 控件数据绑定方法
        /// </summary>
        /// <param name="data">数据集</param>
        protected override void PerformDataBinding(IEnumerable data)
        {
            // The same id is used by the header span and by every bar's onclick, so clicks on this
            // graph add up only in this graph's header.
            string computerId = this.ClientID + "_computer";
            base.PerformDataBinding(data);
            // With no value fields nothing is built, and Html keeps whatever it held before.
            if (_valuefiled != String.Empty)
            {
                string[] fields = _valuefiled.Split(',');
                // Holds fields.Length values per used item, in field order; lstText holds one
                // label per used item.
                List<int> lstValue = new List<int>();
                List<String> lstText = new List<string>();
                List<Color> lstcolor = new List<Color>();
                Random r = new Random();

                String[] colors = _color.Split(',');
                int i = 0;


                // Builds one color per field, so lstcolor.Count equals fields.Length and the color
                // index below lines up with each value's field.
                for (i = 0; i < fields.Length; i++)
                {
                    Color c;
                    if (i < colors.Length)
                    {
                        c = System.Drawing.ColorTranslator.FromHtml(colors[i]);
                    }
                    else
                    {
                        // Random is seeded from the clock, so colors for extra fields can change
                        // from one binding to the next.
                        c = System.Drawing.Color.FromArgb(r.Next());
                    }
                    lstcolor.Add(c);
                }

                if (data != null)
                {
                    int maxValue = 0;
                    int total = 0;
                    // An item is used only if its first field holds a boxed int; other items are
                    // skipped, label included. For a used item, each field's text is parsed as an
                    // int and appended. Example: fields "A,B" with two items give A1, B1, A2, B2.
                    foreach (Object o in data)
                    {
                        Object obj = System.Web.UI.DataBinder.GetPropertyValue(o, fields[0]);
                        if (obj is int)
                        {
                            maxValue = (int)obj > maxValue ? (int)obj : maxValue;//获取最大值
                            total += (int)obj;
                            lstText.Add(System.Web.UI.DataBinder.GetPropertyValue(o, this.TextFiled).ToString());
                            foreach (String f in fields)
                            {
                                obj = System.Web.UI.DataBinder.GetPropertyValue(o, f);
                                lstValue.Add(int.Parse(obj.ToString()));
                                maxValue = Math.Max(maxValue, lstValue[lstValue.Count - 1]);
                            }
                        }
                    }
                    // The maximum across all fields before scaling, kept for the Y-axis labels.
                    int rawMaxValue = maxValue;
                    // Integer scaling to 5% above the largest value, so no bar reaches full size.
                    // Example: a maximum of 200 gives 210. Bars are drawn only for values above
                    // zero, so the divisor is at least 1 whenever a bar is drawn.
                    maxValue = maxValue * 105 / 100;



                    #region 输出脚本
                    StringBuilder sbHtml = new StringBuilder();
                    #region 表头

                    sbHtml.Append("<tr>\n");
                    sbHtml.Append("    <td align=\"left\" ");
                    sbHtml.AppendFormat("    colspan=\"{0}\" ", lstValue.Count);
                    sbHtml.Append("    style=\"height:30px;\">\n");
                    sbHtml.Append("    <table style=\"width:100%\">");
                    sbHtml.Append("    <tr>");
                    sbHtml.Append("        <td><strong>" + HttpUtility.HtmlEncode(this.Title) + "</strong></td>\n");
                    // Starts empty and is filled by the click script with the running sum.
                    sbHtml.Append("        <td style=\"text-align:right\"><span id=\"" + computerId + "\"></span>");
                    if (this.ShowAvg)
                    {
                        // Integer division of the first field's total over the rows; 0 when no row
                        // matched.
                        sbHtml.Append("&nbsp;&nbsp;平均：" + (total / Math.Max(1, lstText.Count)));
                    }
                    if (this.ShowTotal)
                    {
                        sbHtml.AppendFormat("&nbsp;&nbsp;合计: {0}", total);
                    }
                    sbHtml.Append("</td>\n");
                    sbHtml.Append("    </tr>");
                    sbHtml.Append("    </table>");
                    sbHtml.Append("    </td>\n");
                    sbHtml.Append("</tr>\n");
                    #endregion

                    #region 横向
                    if (this.RepeatDirection == System.Web.UI.WebControls.RepeatDirection.Horizontal)
                    {
                        sbHtml.Append("<tr>\n");
                        sbHtml.Append("    <!-- Y轴 -->\n");
                        sbHtml.Append("    <td style=\"width:30px;text-align:right; height:100%;\" cellspacing=\"0\" cellpadding=\"0\">\n");
                        sbHtml.Append("        <table style=\"height:100%\">\n");
                        // Four labels step down from the raw maximum by a quarter each, using
                        // integer division, and zero itself is not labelled. Example: a maximum of
                        // 200 gives 200, 150, 100, 50.
                        for (i = 0; i < 4; i++)
                        {
                            sbHtml.Append("<tr>\n");
                            sbHtml.Append("    <td style=\"vertical-align:top; text-align:right;\">" + (rawMaxValue - ((rawMaxValue / 4) * i)) + "</td>\n");
                            sbHtml.Append("</tr>\n");
                        }
                        sbHtml.Append("        </table>\n");
                        sbHtml.Append("    </td>\n");

                        //柱状图
                        sbHtml.Append("    <td style=\"padding:0px 5px 0px 5px;\">\n");
                        // The chart area is Height minus 30 for the header and 20 for the axis
                        // row, so Height must be set in pixels. Example: 300px gives 250.
                        int height = (int)this.Height.Value - 30 - 20;
                        sbHtml.Append("        <table style=\"background-color:White; border:1px solid black; width:100%;height:" + height.ToString() + "px\" background=\"/PagesAdmin/images/tu_back.gif\" cellspacing=\"0\" cellpadding=\"0\">\n");

                        sbHtml.Append("<tr>\n");
                        // Equal percentage width for each row column. Example: 7 rows gives 14%.
                        int width = 100 / Math.Max(1, lstText.Count);
                        int color = 0;
                        double h = 0;
                        for (i = 0; i < lstValue.Count; i++)
                        {

                            //重复头
                            if (i % fields.Length == 0)
                            {
                                // All of an item's values share one cell. The cell opens on the
                                // item's first value and closes once i + 1 is a multiple of the
                                // field count, giving one column per item in data order.
                                sbHtml.Append("<td style=\"text-align:center; width:" + width.ToString() + "%; vertical-align:bottom\">");
                                sbHtml.Append("<table cellspacing=\"0\" cellpadding=\"0\"><tr>");
                            }

                            //绘制
                            if (lstValue[i] > 0)
                            {
                                //计算
                                h = (height * 1.0) * lstValue[i] / maxValue;
                                // h is the area height times value over the scaled maximum.
                                // Example: an area of 250, a value of 100 and a scale of 210 give
                                // 119.05px.
                                sbHtml.Append("<td valign=\"bottom\">");
                                sbHtml.Append("<div style=\"background-color:");
                                sbHtml.Append(System.Drawing.ColorTranslator.ToHtml(lstcolor[color]));
                                sbHtml.Append("; height:" + h.ToString("F") + "px; width:5px;cursor:pointer;\" title=\"" + lstValue[i] + "\" onclick=\"ReportGraphComputer(this,'" + computerId + "')\">");
                                sbHtml.Append("</div></td>");
                            }
                            // Advanced even when no bar was drawn, so each value keeps the color
                            // of its field.
                            color++;
                            if (color == lstcolor.Count)
                            {
                                color = 0;
                            }
                            if (((i + 1) % fields.Length) == 0)
                            {
                                sbHtml.Append("</tr></table>");
                                sbHtml.Append("</td>\n");
                            }
                        }
                        sbHtml.Append("</tr>\n");
                        sbHtml.Append("        </table>   \n");
                        sbHtml.Append("    </td>\n");
                        sbHtml.Append("</tr>\n");

                        //X轴
                        sbHtml.Append("<tr>\n");
                        sbHtml.Append("    <td>\n");
                        sbHtml.Append("    </td>\n");
                        sbHtml.Append("    <td valign=\"top\">\n");
                        sbHtml.Append("        <table style=\"width:100%;\" cellpadding=\"0\" cellspacing=\"0\">\n");
                        sbHtml.Append("<tr>\n");
                        foreach (String t in lstText)
                        {
                            // Reads the label as the hour of a time and shows it as the culture's
                            // short time, e.g. "9" as "9:00".
                            sbHtml.Append("    <td style=\"text-align:center; width:" + width.ToString() + "%;\" valign=\"top\">" + DateTime.Parse(t + ":00", System.Globalization.CultureInfo.InvariantCulture).ToShortTimeString() + "</td>\n");
                        }
                        sbHtml.Append("</tr>\n");
                        sbHtml.Append("        </table>\n");
                        sbHtml.Append("    </td>\n");
                        sbHtml.Append("</tr>\n");
                    }
                    #endregion

                    #region 纵向
                    else
                    {
                        //条状图
                        double width = 0;
                        // Bar lengths are measured against Width minus 150, which leaves room for
                        // the 120px label column. Example: 550px gives 400.
                        int maxWidth = (int)(this.Width.Value - 150);
                        int color = 0;
                        sbHtml.Append("<tr><td colspan=\"2\" valign=\"top\">");
                        sbHtml.Append("<table cellspacing=\"0\" cellpadding=\"0\">\n");
                        sbHtml.Append("<tr><td></td><td style=\"border-bottom:1px solid black;\">&nbsp;</td></tr>");
                        // One row per value; lstText holds one label per data row, so value i
                        // takes the label of its row, i / fields.Length.
                        for (i = 0; i < lstValue.Count; i++)
                        {
                            sbHtml.Append("<tr>");
                            sbHtml.Append("<td width=\"120px\" align=\"right\" style=\"padding-right:3px;\">" + HttpUtility.HtmlEncode(lstText[i / fields.Length]) + " </td>");
                            // Values of 0 or less get a label cell but no bar cell.
                            if (lstValue[i] > 0)
                            {
                                // Example: maxWidth 400, a value of 100 and a scale of 210 give
                                // 190.48px.
                                width = (maxWidth * 1.0) * lstValue[i] / maxValue;
                                sbHtml.Append("<td style=\"background-color:White; border-left:1px solid black;border-right:1px solid black;\">");
                                sbHtml.Append("<div style=\"display:inline-block;margin-bottom:3px;background-color:");
                                sbHtml.Append(System.Drawing.ColorTranslator.ToHtml(lstcolor[color]));
                                sbHtml.Append("; width:" + width.ToString("F") + "px; overflow:hidden;height:5px;cursor:pointer;\" title=\"" + lstValue[i] + "\" onclick=\"ReportGraphComputer(this,'" + computerId + "')\"></div>");
                                // The share of the first field's total, as a percent with two
                                // decimals. Values from other fields are divided by the same
                                // total, so their share can go past 100%. Example: 50 of 200 gives
                                // 25.00%.
                                sbHtml.Append(" " + (100 * (lstValue[i] * 1.0 / total)).ToString("n2") + "%");
                                sbHtml.Append("</td>");
                            }
                            color++;
                            if (color == lstcolor.Count)
                            {
                                color = 0;
                            }
                            sbHtml.Append("</tr>");
                        }
                        sbHtml.Append("<tr><td></td><td style=\"border-top:1px solid black;height:1px;\">&nbsp;</td></tr>");
                        sbHtml.Append("</table>");
                        sbHtml.Append("</td></tr>");
                    }
                    #endregion

                    if (!String.IsNullOrEmpty(this.SecondTitle))
                    {
                        sbHtml.Append("<tr>\n");
                        sbHtml.Append("    <td align=\"left\" ");
                        sbHtml.AppendFormat("    colspan=\"{0}\" ", lstValue.Count);
                        sbHtml.Append("    style=\"height:30px;text-align:center;\">\n");
                        sbHtml.Append("    <table style=\"width:100%\">");
                        sbHtml.Append("    <tr>");
                        sbHtml.Append("        <td style=\"text-align:center;\"><strong>" + HttpUtility.HtmlEncode(this.SecondTitle) + "</strong></td>\n");
                        sbHtml.Append("    </tr>");
                        sbHtml.Append("    </table>");
                        sbHtml.Append("    </td>\n");
                        sbHtml.Append("</tr>\n");
                    }


                    // Reached only when data is non-null, so binding a null source leaves the
                    // earlier markup in place.
                    Html = sbHtml.ToString();
                    #endregion
                }
            }
        }

        /// <summary>
        /// 输出
        /// </summary>
        /// <param name="writer"></param>
        protected override void RenderContents(HtmlTextWriter writer)
        {
            base.RenderContents(writer);
            // Writes the markup built during binding, or on a postback without binding the markup
            // kept in ViewState.
            writer.Write(Html);
        }
    }
}
