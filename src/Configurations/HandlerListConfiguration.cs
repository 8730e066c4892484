/*
 * Reads a section of Role elements into a Hashtable keyed by the pattern attribute, each value an
 * inner Hashtable with the type attribute under "type" and the redirect attribute under
 * "Redirect".
 */
using System.Configuration;
using System.Collections;

namespace Ralrotix.Web.Configurations
{
    /// <summary>
    /// 处理者配置器
    /// </summary>
    public class HandlerListConfiguration
        : IConfigurationSectionHandler
    {
        public object Create(object parent, object configContext, System.Xml.XmlNode section)
        {
            Hashtable table = new Hashtable();
            foreach (System.Xml.XmlNode node in section.ChildNodes)
            {
                //除了类型与Url跳转URL外，不可含有其他节点
                switch (node.Name)
                {
                    case "Role":
                        Hashtable ht = new Hashtable();
                        // A missing type, redirect or pattern attribute gives a null from the
                        // indexer and throws on .Value, and a repeated pattern makes Hashtable.Add
                        // throw.
                        ht.Add("type", node.Attributes["type"].Value);
                        ht.Add("Redirect", node.Attributes["redirect"].Value);
                        table.Add(node.Attributes["pattern"].Value, ht);
                        break;
                    default:
                        throw new ConfigurationErrorsException("不可识别的配置项", node);
                }
            }
            return table;
        }
    }
}
