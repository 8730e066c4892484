/*
 * Builds a tabbed panel group. SwitchPanelProvider accepts only SwitchPanel children from markup
 * and renders a strip of tab spans, one per child, followed by all children inside an info div.
 * The first child is set to display, and panels whose Display is false are written with
 * display:none. Each tab's onclick returns SwitchPanelshift with the panel's client ID and the tab
 * element, from the script that OnPreRender links into the head along with the stylesheet.
 * SwitchPanelBuilder maps the SwitchPanel tag to its type and drops whitespace between children.
 */
using System;
using System.Collections.Generic;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI;
namespace Ralrotix.Web.Controls
{
    /// <summary>
    /// The builder and AddParsedSubObject together limit parsed children to SwitchPanel controls.
    /// </summary>
    [
       ControlBuilder(typeof(SwitchPanelBuilder)),
       PersistChildren(false),
       ParseChildren(typeof(SwitchPanel))
   ]
    public class SwitchPanelProvider : WebControl, INamingContainer
    {
        #region Properties

        /// <summary>
        /// CssUrl
        /// </summary>
        public string CssUrl
        {
            get
            {
                // Without an explicit URL, uses the stylesheet embedded in the assembly.
                if (this.ViewState["CssUrl"] == null)
                {
                    return this.Page.ClientScript.GetWebResourceUrl(this.GetType(),
                        "Ralrotix.Web.Controls.SwitchPanel.SwitchPanel.css");
                }
                return this.ViewState["CssUrl"].ToString();
            }
            set
            {
                this.ViewState["CssUrl"] = value;
            }
        }

        #endregion

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            // The stylesheet and script are added whenever a head exists, regardless of the child
            // count.
            if (Page != null && Page.Header != null)
            {
                string csslinkId = "SwitchPanelCss";
                // Fixed IDs let several providers on one page share one stylesheet link and one
                // script element.
                if (this.Page.Header.FindControl(csslinkId) == null)
                {
                    HtmlLink cssLink = new HtmlLink();
                    cssLink.ID = csslinkId;
                    cssLink.Href = this.CssUrl;
                    cssLink.Attributes["type"] = "text/css";
                    cssLink.Attributes["rel"] = "stylesheet";
                    Page.Header.Controls.Add(cssLink);
                }

                string javascriptId = "SwitchPanelJS";
                if (Page.Header.FindControl(javascriptId) == null)
                {
                    HtmlGenericControl javascriptLink = new HtmlGenericControl();
                    javascriptLink.ID = javascriptId;
                    // The enum name "Script" becomes the element's tag name.
                    javascriptLink.TagName= HtmlTextWriterTag.Script.ToString();
                    javascriptLink.Attributes["language"] = "javascript";
                    javascriptLink.Attributes["type"] = "text/javascript";
                    javascriptLink.Attributes["src"] = Page.ClientScript.GetWebResourceUrl(this.GetType(),
                        "Ralrotix.Web.Controls.SwitchPanel.SwitchPanel.js");

                    Page.Header.Controls.Add(javascriptLink);
                }

            }
        }
        protected override void Render(HtmlTextWriter writer)
        {
            // With no children nothing is written, not even an outer tag, because this override
            // replaces the base rendering entirely.
            int count = this.Controls.Count;
            if (count > 0)
            {
                this.RenderSwitch(writer);
                writer.AddAttribute(HtmlTextWriterAttribute.Class, "info");
                writer.RenderBeginTag(HtmlTextWriterTag.Div);
                for (int i = 0; i < count; i++)
                {
                    this.Controls[i].RenderControl(writer);
                }
                writer.RenderEndTag();
            }
        }

        private void RenderSwitch(HtmlTextWriter writer)
        {
            int count = this.Controls.Count;
            writer.AddAttribute(HtmlTextWriterAttribute.Class, "optionbg");
            writer.RenderBeginTag(HtmlTextWriterTag.Div);
            // Tab i belongs to Controls[i]; the cast relies on every child being a SwitchPanel,
            // which AddParsedSubObject ensures for parsed markup.
            for (int i = 0; i < count; i++)
            {
                SwitchPanel panel = this.Controls[i] as SwitchPanel;
                // The first tab gets the highlighted class and its panel is set visible here,
                // before the panels render, so AddAttributesToRender omits display:none for it.
                if (i == 0)
                {
                    writer.AddAttribute(HtmlTextWriterAttribute.Class, "option1ed");
                    panel.Display = true;
                }
                else
                {
                    writer.AddAttribute(HtmlTextWriterAttribute.Class, "option1");
                }
                // false stops the writer from encoding the quotes inside the script call.
                writer.AddAttribute(HtmlTextWriterAttribute.Onclick,
                    "return SwitchPanelshift('" + panel.ClientID + "',this)",
                    false);
                writer.RenderBeginTag(HtmlTextWriterTag.Span);
                writer.Write(panel.PanelName);
                writer.RenderEndTag();
            }
            writer.RenderEndTag();
        }

        /// <summary>
        /// Drops every parsed child that is not a SwitchPanel, including literal text.
        /// </summary>
        protected override void AddParsedSubObject(object obj)
        {
            if (obj is SwitchPanel)
            {
                base.AddParsedSubObject(obj);
            }
        }
    }

    /// <summary>
    /// ParseChildren(false) keeps inner markup as child controls, so a panel can hold any content.
    /// </summary>
    [
       ParseChildren(false),
       PersistChildren(true)
   ]
    public class SwitchPanel : WebControl
    {
        #region Properties
        /// <summary>
        /// False until set; the provider sets it on the first panel during render.
        /// </summary>
        public bool Display
        {
            get
            {
                if (this.ViewState["Display"] == null)
                {
                    return false;
                }
                return (bool)this.ViewState["Display"];
            }
            set
            {
                this.ViewState["Display"] = value;
            }
        }
        public string PanelName
        {
            get
            {
                if (this.ViewState["PanelName"] == null)
                {
                    return string.Empty;
                }
                return (string)this.ViewState["PanelName"];
            }
            set
            {
                this.ViewState["PanelName"] = value;
            }
        }
        #endregion

        protected override HtmlTextWriterTag TagKey
        {
            get
            {
                return HtmlTextWriterTag.Div;
            }
        }
        /// <summary>
        /// Adds inline display:none only when Display is false, after the base attributes.
        /// </summary>
        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            base.AddAttributesToRender(writer);
            if (this.Display == false)
            {
                writer.AddAttribute(HtmlTextWriterAttribute.Style, "display: none;");
            }
        }
    }

    public class SwitchPanelBuilder : ControlBuilder
    {
        /// <summary>
        /// Whitespace between SwitchPanel tags does not become literal controls.
        /// </summary>
        public override bool AllowWhitespaceLiterals()
        {
            return false;
        }
        /// <summary>
        /// Case-insensitive match on the tag name; other tags get null from this builder.
        /// </summary>
        public override Type GetChildControlType(string tagName, System.Collections.IDictionary attribs)
        {
            if (string.Compare(tagName, "SwitchPanel", true) == 0)
            {
                return typeof(SwitchPanel);
            }
            return null;
        }

    }
}
