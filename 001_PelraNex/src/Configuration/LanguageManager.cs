/*
 * Reads the supported languages from languages.config into a key-to-name collection and caches it
 * against that file, so editing the file reloads it. A requested language maps to itself when
 * listed, or to a fallback otherwise.
 */
using System;
using System.Collections.Specialized;
using System.Xml;
using System.Web;
using System.Web.Caching;

namespace PelraNex.Configuration
{
	/// <summary>
	/// 语言管理
	/// </summary>
	public class LanguageManager
	{
		
		public static NameValueCollection GetSupportedLanguages()
		{
			MContext context=MContext.Current;
			string cacheKey="____supportedLanguages";
			// The cache is checked first, and the file is parsed only on a miss, so later calls
			// share one collection.
			NameValueCollection nv= MCache.Get(cacheKey) as NameValueCollection;
			if(nv==null)
			{
				string file=context.MapPath(AppSettings.ConfigPath+"languages.config");
				CacheDependency fileDependency =new CacheDependency(file);
				nv=new NameValueCollection();
				XmlDocument xmlDoc=new XmlDocument();
				xmlDoc.Load(file);
				foreach(XmlNode node in xmlDoc.SelectSingleNode("root").ChildNodes)
				{
					// Comment nodes under root are skipped, and every other child must carry key
					// and name attributes. A repeated key adds a second value under that key.
					if(node.NodeType!=XmlNodeType.Comment)
					{
						nv.Add(node.Attributes["key"].Value,node.Attributes["name"].Value);
					}
				}
				MCache.Max(cacheKey,nv,fileDependency);
			}
			return nv;
		}

		public static string GetSupportedLanguage(string language)
		{
			return GetSupportedLanguage(language,GeneralConfig.Language);
		}

		public static string GetSupportedLanguage(string language,string languageDefault)
		{
			NameValueCollection nv=GetSupportedLanguages();
			// A listed key whose name is empty counts as unsupported and gets the fallback.
			string value=nv[language];
			if(!String.IsNullOrEmpty(value))
			{ return language;}
			return languageDefault;				
		}
	}
}
