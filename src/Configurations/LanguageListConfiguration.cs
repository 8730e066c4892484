/*
 * Loads a section of Add elements into a flat Hashtable mapping each Key attribute to its Value
 * string; any other element name throws, and a repeated Key makes Hashtable.Add throw.
 */
using System.Configuration;
using System.Collections;

namespace Ralrotix.Web.Configurations
{
    /// <summary>
    /// 参数配置工具
    /// </summary>
    public class LanguageListConfiguration : IConfigurationSectionHandler
    {
        public object Create(object parent, object configContext, System.Xml.XmlNode section)
        {
            Hashtable table = new Hashtable();
            foreach (System.Xml.XmlNode node in section.ChildNodes)
            {
                switch (node.Name)
                {
                    case "Add":
                        // For an element with Key "a" and Value "b" the table gains the entry "a"
                        // to "b".
                        table.Add(node.Attributes["Key"].Value, node.Attributes["Value"].Value);
                        break;
                    default:
                        throw new ConfigurationErrorsException("不可识别的配置项", node);
                }
            }
            return table;
        }
    }
}
