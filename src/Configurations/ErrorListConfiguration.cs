/*
 * Turns a configuration section of Add elements into a Hashtable keyed by each Key attribute,
 * whose value is an inner Hashtable holding the Value attribute under "Info" and the needLogin
 * attribute under "needLogin", both kept as raw strings.
 */
using System.Configuration;
using System.Collections;

namespace Ralrotix.Web.Configurations
{
    /// <summary>
    /// 错误处理器配置工具
    /// </summary>
    public class ErrorListConfiguration : IConfigurationSectionHandler
    {
        /// <summary>
        /// 创建错误信息列表
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="configContext"></param>
        /// <param name="section"></param>
        /// <returns></returns>
        public object Create(object parent, object configContext, System.Xml.XmlNode section)
        {
            Hashtable table = new Hashtable();
            foreach (System.Xml.XmlNode node in section.ChildNodes)
            {
                // Any other child stops loading with a ConfigurationErrorsException, including an
                // XML comment, whose Name is "#comment"; a repeated Key makes Hashtable.Add throw.
                switch (node.Name)
                {
                    case "Add":
                        Hashtable ht = new Hashtable();
                        ht.Add("Info", node.Attributes["Value"].Value);
                        ht.Add("needLogin", node.Attributes["needLogin"].Value);
                        table.Add(node.Attributes["Key"].Value, ht);//添加信息
                        break;
                    default:
                        throw new ConfigurationErrorsException("不可识别的配置项", node);
                }
            }
            return table;
        }
    }
}
