namespace PelraNex.Configuration
{
	using System;
	using System.Collections.Specialized;
    using System.Xml;
	using System.Xml.Serialization;
    using System.Configuration;
    using System.Web;
    using System.Web.Caching;
    using PelraNex;
	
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

		/// <summary>
		/// The "Urls" section of web.config, or else urls.config in the config path. The instance
		/// is cached and dropped when the file it was read from changes.
		/// </summary>
		public static Urls Instance()
		{
			Urls urls = CacheData.Get(key) as Urls;
			if(urls == null)
			{
				urls = new Urls();
				string file = MContext.Current.MapPath(AppSettings.ConfigPath + "urls.config");
				if(urls.UrlsData == null && System.IO.File.Exists(file))
					urls.UrlsData = LoadUrlsConfig(file);
				else
					file = MContext.Current.MapPath("~/web.config");
				CacheData.Max(key, urls, new CacheDependency(file));
			}
			return urls;
		}

        /// <summary>
        /// A null XmlResolver keeps external resources from being fetched. Every non-comment
        /// child needs name and value attributes, or loading throws.
        /// </summary>
        private static NameValueCollection LoadUrlsConfig(string path)
        {
                    NameValueCollection nvc = new NameValueCollection();

                    XmlDocument urlDoc = new XmlDocument();
                    urlDoc.XmlResolver = null;
                    urlDoc.Load(path);
                    
                    foreach (XmlNode url in urlDoc.SelectSingleNode("urls").ChildNodes)
                    {
                        if(url.NodeType != XmlNodeType.Comment)
                        {
                        // Keys are stored as written and looked up lowercased. This works because
                        // the default NameValueCollection comparer ignores case.
                        nvc.Add(url.Attributes["name"].Value, url.Attributes["value"].Value);
                        }
                    }
                    return nvc;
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

        /// <summary>
        /// An empty name gives "#".
        /// </summary>
        public static string GetUrl(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return "#";
            }
            return Instance()[name];
        }

        /// <summary>
        /// Drops the cached copy, so the next access rereads the urls.
        /// </summary>
        public static void Refresh()
        {
            MCache.Remove(key);
        }
    }

}
