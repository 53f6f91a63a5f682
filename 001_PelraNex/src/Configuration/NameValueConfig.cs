/*
 * Wraps a NameValueCollection so configuration values can be read as strings, ints or booleans
 * without null checks, and can be listed as key/value items. Only code in the same assembly can
 * construct it, and every typed getter goes through Get, which turns a missing key into an empty
 * string.
 */
using System;
using System.Collections.Specialized;
using System.Xml.Serialization;
using System.Collections;
using System.Configuration;

namespace PelraNex.Configuration
{
	/// <summary>
	/// 用于键值的类(Config)
	/// </summary>
	public class NameValueConfig
	{
		/// <summary>
		/// Keeps the given collection itself rather than a copy, so later changes to it show
		/// through; a null collection makes every read throw.
		/// </summary>
		internal NameValueConfig(System.Collections.Specialized.NameValueCollection nvc)
		{
			config = nvc;
		}

		private NameValueCollection config;

        /// <summary>
        /// 获取对应的 NameValueCollection 实例
        /// </summary>
		public NameValueCollection GetConfig
		{
			get{return config;}
		}

        /// <summary>
        /// 根据键获值
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public string this[string key]
        {
            get { return Get(key); }
        }

        /// <summary>
        /// 根据键获值
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public string Get(string key)
        {
            string val = config[key];
            if (val != null) return val;
            return "";
        }

        /// <summary>
        /// 根据键获值
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public int GetInt(string key)
        {
            // Passes -1 as the second argument to Utils.ToInt together with the string from Get,
            // which is empty for a missing key.
            return Utils.ToInt(Get(key),-1);
        }

        /// <summary>
        /// 根据键获值
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public bool GetBool(string key)
        {
            string val = Get(key);
            // Lower-casing makes "True" and "TRUE" give true; anything else, including an empty or
            // missing value, gives false.
            return (val.ToLower() == "true");
        }

		/// <summary>
		/// 取得数组
		/// </summary>
		/// <returns></returns>
		public ArrayList GetArray()
		{
			// Builds a new list on every call, in the collection's key order; a key with several
			// values yields one item whose value is the collection's comma-joined string.
			ArrayList list = new ArrayList();
			foreach(string key in config.Keys)
			{
                list.Add(new CItem (key,config[key]));
			}
			return list;
		}

		/// <summary>
		/// 供数组,下转用
		/// </summary>
		public class CItem
		{
			private string key;
			private string val;
			public CItem(string k,string v)
			{
				this.key = k;
				this.val = v;
			}

			public string Key
			{
				get { return key; }
				set { key = value; }
			}

			public string Value
			{
				get { return val; }
				set { val = value; }
			}
		}
	}
}
