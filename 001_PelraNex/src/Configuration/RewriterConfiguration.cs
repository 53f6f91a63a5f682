/*
 * Holds the URL rewriting rules read from the RewriterUrls section of web.config, cached in MCache
 * until web.config changes.
 */
namespace PelraNex.Configuration
{
	using System;
	using System.Xml.Serialization;
	using System.Configuration;
	using System.Web;
	using System.Web.Caching;
	/// <summary>
	/// Configuration Instance RewriterUrls
	/// </summary>
	[XmlRoot("RewriterUrls")]
	[Serializable]
	public class RewriterConfiguration
	{
		public static RewriterConfiguration GetConfig() 
		{
			if(MCache.Get("RewriterUrls")==null)
			{
				// Whatever the section returns is cached; the cast below requires it to be a
				// RewriterConfiguration, or InvalidCastException is thrown.
				MCache.Max("RewriterUrls",ConfigurationManager.GetSection("RewriterUrls"), new CacheDependency( MContext.Current.MapPath("~/web.config")));
			}
			return ((RewriterConfiguration)MCache.Get("RewriterUrls"));
		}

		private RewriterRuleCollection rules;
		public RewriterRuleCollection Rules
		{
			get { return this.rules; }
			set { this.rules = value; }
		}
	}
}
