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
        private static string key = "Urls";

        /// <summary>
        /// Loads urls.config once and caches it with a file dependency, so editing the file causes
        /// a reload. A null XmlResolver keeps external resources from being fetched. Every
        /// non-comment child needs name and value attributes, or loading throws.
        /// </summary>
        private static NameValueCollection UrlsData
        {
            get
            {
                NameValueCollection nvc = MCache.Get(key) as NameValueCollection;
                if (nvc == null)
                {
                    MContext TheContext = MContext.Current;
                    string path = TheContext.MapPath(AppSettings.ConfigPath + "urls.config");
                    CacheDependency dep = new CacheDependency(path);

                    nvc = new NameValueCollection();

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
                    MCache.Max(key, nvc, dep);
                }
                return nvc;
            }
        }
        
            /// <summary>
            /// An unknown name gives "#". "^" stands for "&amp;" so values need no XML escaping,
            /// e.g. "a.aspx?id={0}^p={1}" with (5, 2) gives "a.aspx?id=5&amp;p=2".
            /// </summary>
            public static string FormatUrl(string name, params object[] parameters)
            {
                if (UrlsData == null)
                {
                    return "#";
                }
                string value = UrlsData[name.ToLower()];
                string url = value == null ? "#" : value;
                url = url.Replace("^", "&");
                return string.Format(url, parameters);
            }
        
        public static string GetUrl(string name)
        {
            if (UrlsData == null || string.IsNullOrEmpty(name))
            {
                return "#";
            }
            string value = UrlsData[name.ToLower()];
			string url = value == null ? "#" : value;
			url = url.Replace("^", "&");
			return url;
        }

        /// <summary>
        /// Drops the cached copy, so the next access rereads urls.config.
        /// </summary>
        public static void Refresh()
        {
            MCache.Remove(key);
        }
    }

}
