/*
 * Provides the rewrite rule type, whose LookFor and SendTo XmlSerializer fills from same-named
 * attributes. It also provides a section handler that deserializes its whole configuration section
 * into a RewriterConfiguration.
 */
using System;
using System.Configuration;
using System.Xml;
using System.Xml.Serialization;

namespace PelraNex.Configuration
{
	[Serializable()]
	public class RewriterRule
	{
		private string lookFor;
		
		[XmlAttribute("LookFor")]
		public string LookFor
		{
			get{ return lookFor;}
			set{ this.lookFor = value;}
		}

		private string sendTo; 
		[XmlAttribute("SendTo")]
		public string SendTo
		{
			get{return sendTo;}
			set{this.sendTo = value;}
		}
	}

	
	public class RewriterConfigSectionHandler:IConfigurationSectionHandler
	{
		//将XML文件中检索到的内容传送到配置中心类

		public object Create(object parent, object configContext, XmlNode section)
		{

													
			//创建XML串行器对象

			XmlSerializer xmlserial= new XmlSerializer(typeof(RewriterConfiguration));

			//将XML节（section）转换为XML节点读取器（XmlNodeReader）
			
			XmlNodeReader reader= new XmlNodeReader(section);
			// The section's root element must match what XmlSerializer expects for
			// RewriterConfiguration, otherwise Deserialize throws.
			return xmlserial.Deserialize(reader);

		}
	}
	
}
