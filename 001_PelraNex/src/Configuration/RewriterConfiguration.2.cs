using System;
using System.Configuration;
using System.Xml.Serialization;
using System.Web;

namespace PelraNex.Configuration
{
	/// <summary>
	/// Web配置常规
	/// </summary>
	[Serializable]
	[XmlRoot("RewriterUrls")]
	public class RewriterConfiguration
	{
		/// <summary>
		/// 获配置实体
		/// </summary>
		/// <returns>RewriterConfiguration</returns>
		public static RewriterConfiguration GetConfig()
		{
			// The section is read once and kept in the application cache under "RewriterUrls".
			// Later calls read the cached object.
			if (HttpContext.Current.Cache["RewriterUrls"] == null)
				HttpContext.Current.Cache.Insert("RewriterUrls", ConfigurationManager.GetSection("RewriterUrls"));
			// The section handler must produce a RewriterConfiguration, or the cast throws.
			return (RewriterConfiguration)HttpContext.Current.Cache["RewriterUrls"];
		}

		private RewriterRuleCollection rules;

		/// <summary>
		/// 设置或获取URL重写规则
		/// </summary>
		/// <value>RewriterRuleCollection</value>
		public RewriterRuleCollection Rules
		{
			get
			{
				return rules;
			}
			set
			{
				rules = value;
			}
		}
	}
}
