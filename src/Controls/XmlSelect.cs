using System;
using System.Web.UI;
using System.Xml;
using System.Xml.XPath;
using System.IO;
using System.Text;
using System.ComponentModel;
using System.Drawing.Design;
using Ralrotix.Utility.Net;

namespace Ralrotix.Web.Controls
{
    [ToolboxData("<{0}:XmlSelect runat=\"server\" />")]
    public class XmlSelect : System.Web.UI.Control, IPostBackDataHandler, INamingContainer
    {
        private const string control_guid = "WEBCast_Web_Controls_XmlSelect";

        #region 私有方法

        private void FillControl(HtmlTextWriter writer)
        {
            XPathNodeIterator node;
            // Each select gets these prefixes plus its level number, e.g. name UniqueID$ctl0,
            // which LoadPostData reads back.
            string selectId = ClientID + "_ctl";
            string selectName = UniqueID + "$ctl";

            string parentnode = "/*";
            string uri = string.Empty;
            // One name per level, in order; XML element names cannot contain spaces, so splitting
            // on them is unambiguous.
            string[] items = Text.Split(' ');

            XPathNavigator xpnavigator = this.LoadXml();

            int index = 0;
            do
            {
                parentnode += "/*";
                node = xpnavigator.Select(parentnode);
                // A level without element children ends the chain and writes no select; an empty
                // root leaves the span empty.
                if (node.Count > 0)
                {
                    writer.WriteBeginTag("select");
                    writer.WriteAttribute("id", selectId + index.ToString());
                    writer.WriteAttribute("name", selectName + index.ToString());
                    // Enabled selects call the client function changeitem with the id and name
                    // prefixes and LocalPath; disabled ones only get the disabled attribute.
                    if (this.Enabled)
                    {
                        writer.WriteAttribute("onchange",
                            string.Format("changeitem(this,'{0}','{1}','{2}')", selectId, selectName, this.LocalPath));
                    }
                    else
                    {
                        writer.WriteAttribute("disabled", "disabled");
                    }
                    writer.Write('>');
                    if (uri == string.Empty)
                    {
                        int inner_index = 1;
                        string inner_uri = string.Empty;
                        while (node.MoveNext())
                        {
                            string name = node.Current.Clone().Name;
                            writer.WriteBeginTag("option");

                            inner_uri = parentnode + "[" + inner_index.ToString() + "]";
                            inner_index++;

                            writer.WriteAttribute("value", inner_uri);
                            // Preselects the option whose name matches this level's entry in Text.
                            // With duplicate names every match is marked selected and the last
                            // decides the next level.
                            if (index < items.Length && items[index] == name)
                            {
                                writer.WriteAttribute("selected", "selected");
                                uri = inner_uri;
                            }
                            writer.Write('>');
                            writer.Write(name);
                            writer.WriteEndTag("option");

                            // Until a match is found the first option's path is kept, so with no
                            // match the next level follows the first option, which the browser
                            // also shows as selected.
                            if (uri == string.Empty)
                            {
                                uri = inner_uri;
                            }
                        }
                    }
                    // The next pass lists the children of the chosen option.
                    parentnode = uri;
                    uri = string.Empty;
                    writer.WriteEndTag("select");
                    index++;
                }
            }
            while (node.Count > 0);
        }

        #endregion

        #region IPostBackDataHanlder 成员

        /// <summary>
        /// Called on postback only because OnPreRender registered the control; the span itself
        /// posts no value.
        /// </summary>
        public virtual bool LoadPostData(string postDataKey, System.Collections.Specialized.NameValueCollection postCollection)
        {
            string selectId = ClientID + "_ctl";
            string selectName = UniqueID + "$ctl";
            Text = string.Empty;
            string value = "";
            int index = 0;
            XPathNavigator xpnavigator = this.LoadXml();
            StringBuilder path = new StringBuilder("");
            do
            {
                // Each pass first appends the previous name and a space, so posted names A then B
                // build " A B " and the Trim below gives "A B". The loop stops at the first
                // missing select number.
                path.Append(value + " ");
                value = postCollection[selectName + index.ToString()];
                if (value != null)
                {
                    // The posted value is an option's XPath. Exactly one match gives its element
                    // name; any other count puts the literal " = " in its place.
                    XPathNodeIterator node = xpnavigator.Select(value);
                    if (node.Count == 1)
                    {
                        node.MoveNext();
                        value = node.Current.Name;
                    }
                    else
                    {
                        value = " = ";
                    }
                    index++;
                }
            } while (value != null);
            Text = path.ToString().Trim();
            // Returning false means the page never calls RaisePostDataChangedEvent for this
            // control.
            return false;
        }

        private XPathNavigator LoadXml()
        {
            try
            {
                XmlReaderSettings settings = new XmlReaderSettings();
                // DTDs are skipped and no resolver is set, so no external resources are fetched
                // while reading.
                settings.DtdProcessing = DtdProcessing.Ignore;
                settings.XmlResolver = null;
                using (XmlReader reader = XmlReader.Create(this.FullPath, settings))
                {
                    XPathDocument xpdoc = new XPathDocument(reader);
                    return xpdoc.CreateNavigator();
                }
            }
            catch (Exception ex)
            {
                // Any failure is rethrown as a plain Exception whose message starts with FullPath
                // and a "|" separator.
                throw new Exception(this.FullPath + "|" + ex.Message);
            }
        }

        #endregion

        #region override

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            if (this.Enabled)
            {
                // Registration applies to the next postback, so only an enabled control gets
                // LoadPostData; a disabled one keeps its Text from view state.
                this.Page.RegisterRequiresPostBack(this);
                this.Page.ClientScript.RegisterClientScriptResource(this.GetType(),
                    "Ralrotix.Web.Controls.XmlSelect.XmlSelect.js");
            }
        }

        protected override void Render(HtmlTextWriter writer)
        {
            if (this.Page != null)
            {
                // Throws unless the control sits inside a server-side form, since its values come
                // back as post data.
                this.Page.VerifyRenderingInServerForm(this);
            }
            writer.WriteBeginTag("span");
            // The id is written only when an ID is set; the name is always written.
            if (this.ID != null)
            {
                writer.WriteAttribute("id", ClientID);
            }
            writer.WriteAttribute("name", UniqueID);
            writer.Write('>');
            this.FillControl(writer);
            writer.WriteEndTag("span");
        }

        #endregion

        #region IPostBackDataHanlder 成员

        public virtual void RaisePostDataChangedEvent()
        {
        }

        #endregion

        #region 属性

        [DefaultValue(""), Category("Property"), Description("Description")]
        public bool Enabled
        {
            get
            {
                object o = ViewState["Enabled"];
                // Unset means enabled.
                return (o == null || (bool)o);
            }

            set
            {
                ViewState["Enabled"] = value;
            }
        }

        public string FullPath
        {
            get
            {
                // XmlPath takes priority and is mapped to a server file path. An XmlUrl starting
                // with "/" is prefixed with UrlHelper.Current.SiteRoot; any other XmlUrl is used
                // as is.
                if (XmlPath != string.Empty)
                {
                    return Page.Server.MapPath(XmlPath);
                }
                else if (XmlUrl!= string.Empty)
                {
                    if (XmlUrl.StartsWith("/"))
                    {
                        return UrlHelper.Current.SiteRoot + XmlUrl;
                    }
                    else
                    {
                        return XmlUrl;
                    }
                }
                return string.Empty;
            }
        }

        public string LocalPath
        {
            get
            {
                // Same priority as FullPath but unmapped; this is the value passed to the client
                // script.
                if (XmlPath != string.Empty)
                {
                    return XmlPath;
                }
                else if (XmlUrl != string.Empty)
                {
                    return XmlUrl;
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// Space-separated element names, one per level; empty when unset.
        /// </summary>
        public string Text
        {
            get
            {
                if (ViewState["Text"] != null)
                    return ViewState["Text"].ToString();
                else
                    return string.Empty;
            }
            set
            {
                ViewState["Text"] = value;
            }
        }

        /// <summary>
        /// 项目路径路径
        /// </summary>
        [Editor(typeof(System.Web.UI.Design.ImageUrlEditor), typeof(UITypeEditor))]
        public string XmlPath
        {
            get
            {
                Object o = ViewState["XmlPath"];
                if (o != null)
                {
                    return (string)o;
                }
                return string.Empty;
            }
            set
            {
                ViewState["XmlPath"] = value;
            }
        }

        /// <summary>
        /// 页面路径（非项目路径）
        /// </summary>
        public string XmlUrl
        {
            get
            {
                Object o = ViewState["XmlUrl"];
                if (o != null)
                {
                    return (string)o;
                }
                return string.Empty;
            }
            set
            {
                ViewState["XmlUrl"] = value;
            }
        }

        #endregion

        public override string ToString()
        {
            // Returns the selected path text.
            return Text;
        }
    }
}
