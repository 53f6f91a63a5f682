/*
 * Loads template.config once per application domain into a static table that maps each key
 * attribute to its whole XML node, which GetTemplate looks up.
 */
namespace PelraNex.Configuration
{
	using System.Xml;
	using System.Collections;
	using System.Web;
	using PelraNex.Configuration;
	using System.Web.Caching;
	
	public class Template
	{
        static Hashtable ht;

		static Template()
		{
			string _cachekey="_______templates";
			// The static constructor runs only once, so ht keeps the table read here even after
			// the cache entry is evicted.
			ht= MCache.Get(_cachekey) as Hashtable;
			if(ht==null)
			{
				string file=AppSettings.ConfigPath+"template.config";
				string filename = MContext.Current.MapPath(file);
				CacheDependency cd=new CacheDependency(filename);
				ht=new Hashtable();
				XmlDocument xmlDoc = new XmlDocument();
				xmlDoc.Load(filename);
				foreach(XmlNode n in xmlDoc.SelectSingleNode("root").ChildNodes)
				{
					if(n.NodeType != XmlNodeType.Comment)
					{
						// A duplicate key makes Add throw inside the static constructor, which
						// leaves Template unusable for the life of the domain.
						ht.Add(n.Attributes["key"].Value,n);
					}
				}
			
				MCache.Max(_cachekey,ht,cd);
			}
		}
		
		public static XmlNode GetTemplate(string key)
		{			
			return ht[key] as XmlNode;
		}

	}
}
