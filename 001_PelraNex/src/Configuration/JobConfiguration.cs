/*
 * Holds the "SiteJobs" section: a job list, a run interval in minutes and a single-thread flag.
 * GetConfig serves it from MCache; on a miss it reads the section from configuration and caches it
 * with a dependency on web.config.
 */
namespace PelraNex.Configuration
{
	using System;
	using System.Xml.Serialization;
	using System.Xml;
	using System.Configuration;
  

    [Serializable, XmlRoot("SiteJobs")]
	public class JobConfiguration
	{
		private JobNodeCollection jobs;

		public static JobConfiguration GetConfig()
		{
			// A miss, or a cached value of another type, falls through to a fresh read.
			JobConfiguration config = MCache.Get("SiteJobs") as JobConfiguration;
			if(config == null)
			{
				// If the section is absent this is null, and null is what the caller gets.
				config = System.Configuration.ConfigurationManager.GetSection("SiteJobs") as JobConfiguration;
				MCache.Max("SiteJobs",config,new System.Web.Caching.CacheDependency(MContext.Current.MapPath("~/web.config")));
			}
			return config;
		}

		public JobNodeCollection Jobs
		{
			get
			{
				return jobs;
			}
			set
			{
				jobs = value;
			}
		}
		[XmlAttribute("Minutes")]
		public int Minutes
		{
			get
			{
				return _minutes;
			}
			set
			{
				_minutes = value;
			}
		}

		[XmlAttribute("SingleThread")]
		public bool SingleThread
		{
			get
			{
				return _singleThread;
			}
			set
			{
				_singleThread = value;
			}
		}
		/// <summary>
		/// These initial values stand unless the section's attributes set others.
		/// </summary>
		private bool _singleThread = true;
		private int _minutes = 15;
	}
}
