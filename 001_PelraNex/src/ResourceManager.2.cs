using System.Collections;
using System.Web;
using System.Web.Caching;
using System.Xml;

namespace PelraNex
{
	public class ResourceManager
	{
		static string cacheKey = "appresource";

		private static string _filePath;

		public static string FilePath
		{
			get
			{
				if (_filePath == null)
				{
					_filePath = PelraNex.Globals.HostUrl + "/" + HttpContext.Current.Request.ApplicationPath + "/Resources.xml" ;
				}
				return _filePath;
			}
			set
			{
				_filePath = value;
			}
		}

		private static Hashtable GetResource()
		{
			Hashtable resources = CacheData.Get(cacheKey) as Hashtable;
			if (resources == null) 
			{
				resources = new Hashtable();
				resources = LoadResource();
			}
			
			return resources;
		}

		private static Hashtable LoadResource()
		{
			CacheDependency dep = new CacheDependency(FilePath);

			Hashtable resources = new Hashtable();

			XmlDocument doc = new XmlDocument();
			doc.XmlResolver = null;

			try
			{
				doc.Load(FilePath);
			}
			catch
			{
				return resources;
			}

			foreach (XmlNode node in doc.SelectSingleNode("root").ChildNodes)
			{
				if (node.NodeType != XmlNodeType.Comment)
				{
					resources.Add(node.Attributes["name"].Value, node.Attributes["key"].Value);
				}
			}

			CacheData.Max(cacheKey,resources,dep);

			return resources;
		}

		public static string GetString(string name)
		{
			Hashtable resources = GetResource();
			
			string str = resources[name] as string;
			return str;
		}
	}
}
