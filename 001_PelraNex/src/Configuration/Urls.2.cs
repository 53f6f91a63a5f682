using System;
using System.Web;
using System.Collections.Specialized;
using System.Configuration;

namespace PelraNex.Configuration
{
	/// <summary>
	/// Urls 的摘要说明。
	/// </summary>
	public class Urls
	{
		private const string key = "Urls";

		private NameValueCollection UrlsData;

		public Urls()
		{
			UrlsData = ConfigurationManager.GetSection(key) as NameValueCollection;
		}

		public Urls(string section)
		{
			UrlsData = ConfigurationManager.GetSection(section) as NameValueCollection;
		}

		public static Urls Instance()
		{
			// On a cache miss a fresh instance is read from the 'Urls' section. Refresh removes
			// the cached one.
			Urls urls = CacheData.Get(key) as Urls;
			if(urls == null)
			{
				urls = new Urls();
			}
			return urls;
		}

		public virtual string FormatUrl(string name, params object[] parameters)
		{
			if(UrlsData == null)
				return "#";
			else
			{
				// A missing section or name gives '#'. '^' becomes '&', so
				// 'list.aspx?id={0}^p={1}' with 5 and 2 gives 'list.aspx?id=5&p=2'.
				string temp = UrlsData[name.ToLower()];
				temp = temp == null ? "#" : temp;
				temp = temp.Replace("^", "&"); 
				return string.Format(temp, parameters);
			}
		}

		public virtual string this[string name]
		{
			get
			{
				if(UrlsData == null)
					return "#";
				else
				{
					string temp = UrlsData[name.ToLower()];
					temp = temp == null ? "#" : temp;
					temp = temp.Replace("^", "&"); 
					return temp;
				}
			}
		}

		public static void Refresh()
		{
			CacheData.Remove(key);
		}
	}
}
