/*
 * Holds one provider entry read from an XML element's attributes, with name and type kept apart
 * and every other attribute copied into Attributes.
 */
using System;
using System.Collections.Specialized;
using System.Xml;

namespace PelraNex{
	public class ConfigProvider{
		private string name;
		private string providerType;
		private NameValueCollection providerAttributes = new NameValueCollection();

		public ConfigProvider(XmlAttributeCollection attributes){
			// Both the name and the type attribute must be present, because the indexer returns
			// null for a missing attribute.
			name = attributes["name"].Value;
			providerType = attributes["type"].Value;
			foreach(XmlAttribute attribute in attributes){
				if(attribute.Name != "name" && attribute.Name != "type")
					providerAttributes.Add(attribute.Name, attribute.Value);
			}
		}

		public string Name{
			get{return name;}
		}

		public string Type{
			get{return providerType;}
		}

		public NameValueCollection Attributes{
			get{return providerAttributes;}
		}
	}
}
