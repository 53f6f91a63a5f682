/*
 * Turns a configuration section into a JobConfiguration object by running XmlSerializer over the
 * section's XML node.
 */
namespace PelraNex.Configuration
{
	using System.Xml;
	using System.Xml.Serialization;
	using System.Configuration;

	public class JobConfigSectionHandler : IConfigurationSectionHandler 
	{
		/// <summary>
		/// section 根节点为WebConfig中的section配置节对应的xml节点
		/// </summary>
        public object Create(object parent, object configContext, XmlNode section)
        {
            // The section element must match the root name XmlSerializer expects for
            // JobConfiguration, or Deserialize throws.
            XmlSerializer xs = new XmlSerializer(typeof(JobConfiguration));
            return xs.Deserialize(new XmlNodeReader(section));
        }
	}
}
