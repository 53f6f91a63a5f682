/*
 * Reads a flat key/value XML file into a NameValueCollection, caches it in MCache with a
 * dependency on the file, and wraps it in a new NameValueConfig on every call; GetAppSettings
 * wraps web.config appSettings the same way.
 */
namespace PelraNex.Configuration
{
    using System;
    using System.Collections.Specialized;
    using System.Configuration;
    using System.Web;
    using System.Web.Caching;
    using System.Xml;

    public class NameValueConfigManager
    {
        public static NameValueConfig GetConfig(string name) 
        {
            string _cachekey = "____config:" + name;

            NameValueCollection ht = MCache.Get(_cachekey) as NameValueCollection;
            
            if (ht == null)
            {
                string filename;

                // A bare name such as "sms" resolves to the config folder plus "sms.config"; a
                // name with a slash is mapped as its own virtual path and also gets ".config"
                // appended.
                if (name.IndexOf("/") < 0)
                {
                    string fileDir = MContext.Current.MapPath(AppSettings.ConfigPath);
                    filename = fileDir + name + ".config";

                }
                else 
                {
                    filename = MContext.Current.MapPath(name) + ".config";
                }
                CacheDependency cd = new CacheDependency(filename);
                ht = new NameValueCollection();
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.Load(filename);
                foreach (XmlNode n in xmlDoc.SelectSingleNode("root").ChildNodes)
                {
                    if (n.NodeType != XmlNodeType.Comment)
                    {
                        // Each non-comment child of root needs key and value attributes; a
                        // repeated key is appended, so key a with values 1 and 2 reads back as
                        // "1,2".
                        ht.Add(n.Attributes["key"].Value, n.Attributes["value"].Value);
                    }
                }

                // The dependency evicts the entry when the file changes, so the next call parses
                // it again.
                MCache.Max(_cachekey, ht, cd);
            }
            return (new NameValueConfig(ht));
        }

        public static NameValueConfig GetAppSettings 
        {
            get 
            {
                return (new NameValueConfig(ConfigurationManager.AppSettings));
            }
        }
	}
}
