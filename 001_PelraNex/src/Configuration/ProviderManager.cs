/*
 * Resolves named providers from the Providers configuration section. The section's
 * name-to-type-name map and a table of created instances are both kept in MCache under fixed keys
 * with a dependency on web.config, so editing that file drops both. GetProviderType returns only
 * the Type, while Instance creates one object per name on first request and returns that same
 * object afterwards.
 */
using System;
using System.Configuration;
using System.Collections;
using System.Collections.Specialized;
using System.Xml.Serialization;

namespace PelraNex.Configuration
{
	//used Providers configuration
	/// <summary>
	/// ProviderManager
	/// </summary>
	public class ProviderManager
	{
        /// <summary>
        /// Reads the section only on a cache miss; if the section is absent coll is null, and both
        /// callers index the result, so they throw there.
        /// </summary>
        static NameValueCollection ProviderConfig() 
        {
            NameValueCollection coll = MCache.Get("____providers") as NameValueCollection;
            if (coll == null)
            {
                coll = ConfigurationManager.GetSection("Providers") as NameValueCollection;
                string file = MContext.Current.MapPath("~/web.config"); //config file
                MCache.Max("____providers", coll, new System.Web.Caching.CacheDependency (file));
            }
            return coll;
        }

        /// <summary>
        /// 获取配置类型
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
		public static Type GetProviderType(string name) 
		{
			string sType = ProviderConfig()[name];
			if (string.IsNullOrEmpty(sType))
			{
				throw new Exception("未找到配置类型:" +name);
			}
			try
			{
				// Type.GetType returns null for a type name it cannot resolve, so a caller can
				// receive null here rather than an exception.
				return System.Type.GetType(sType);
			}
			catch(Exception ex)
			{
				throw ex;
			}
		}

        /// <summary>
        /// 获取 提供者的实例
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public static object Instance(string name)
        {
            //从组件缓存中获取.
            Hashtable table = MCache.Get("____provider_data") as Hashtable;
            if (table == null)
            {
                table = new Hashtable();
                string file = MContext.Current.MapPath("~/web.config"); //config file
                MCache.Max("____provider_data", table, new System.Web.Caching.CacheDependency(file));
            }
            
            // The per-name instance cached in the shared table; later calls for the same name
            // return this object instead of creating another.
            object provider = table[name];
            if (provider == null)
            {
                //配置文件获取.
                string sType = ProviderConfig()[name];
                if (string.IsNullOrEmpty(sType))
                {
                    throw new Exception("未找到配置类型:" + name);
                }
                try
                {
                    Type type = System.Type.GetType(sType);
                    // CreateInstance needs a public parameterless constructor; an unresolved type
                    // name leaves type null, which makes CreateInstance throw, and that exception
                    // is rethrown.
                    provider = Activator.CreateInstance(type);
                    table[name] = provider;
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
            return provider;
        }
	}
}
