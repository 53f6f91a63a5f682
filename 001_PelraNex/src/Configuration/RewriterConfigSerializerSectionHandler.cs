/*
 * Builds a RewriterConfiguration from a configuration section by running the section's XML node
 * through an XmlSerializer, ignoring the parent and context arguments.
 */
using System.Configuration;
using System.Xml;
using System.Xml.Serialization;

namespace PelraNex.Configuration{
	public class RewriterConfigSerializerSectionHandler : IConfigurationSectionHandler{
		public object Create(object parent, object configContext, XmlNode section){
			XmlSerializer serializer = new XmlSerializer(typeof(RewriterConfiguration));
			return serializer.Deserialize(new XmlNodeReader(section));
		}
	}
}
