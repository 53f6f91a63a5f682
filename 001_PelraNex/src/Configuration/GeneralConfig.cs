/*
 * Reads and writes named settings on the object returned by ConfigManager.GetGeneralConfig,
 * matching property names by reflection without regard to case. Each static property forwards to
 * GetValue or SetValue with a fixed key, and the numeric ones read through GetIntFromSettings.
 * Reads come back as strings, and failures become fallback values: "" from GetValue, -1 or a
 * caller default for numbers, false for flags. SetValue reports a failure as false rather than
 * throwing.
 */
namespace PelraNex.Configuration
{
	using System;
	using System.Xml.Serialization;
	using System.Configuration;


	using System.Web;

	using System.Web.Caching;
 
	
	/// <summary>
	/// 配置管理器，属性名需与配置对象的属性名对应
	/// </summary>
	public class GeneralConfig
	{
		
		
		/// <summary>
		/// Reads -1 when the setting is missing or is not a whole number.
		/// </summary>
		public static int CacheFactor
		{
			set
			{
				SetValue("CacheFactor",value);
			}
			get
			{
				return GetIntFromSettings("CacheFactor");
			}
		}


        public static string RewritePath
        {
            get
            {
                return GetValue("rewritepath");
            }
            set
            {
                SetValue("rewritepath", value);
            }
        }
        public static string DefaultRewritePath
        {
            set
            {
                SetValue("defaultRewritePath", value);
            }
            get
            {
                return GetValue("defaultRewritePath");
            }
        }
		public static string Theme
		{
			set
			{
				SetValue("theme", value);
			}
			get
			{
				return GetValue("theme");
			}
		}


        public static string Language
        {
            set
            {
                SetValue("Language", value);
            }
            get
            {
                return GetValue("Language");
            }
        }


        public static string SiteTitle
        {
            set
            {
                SetValue("SiteTitle", value);
            }
            get
            {
                return GetValue("SiteTitle");
            }
        }

        public static int UserIsOnlineTimeWindow
        {
            set
            {
                SetValue("UserIsOnlineTimeWindow", value);
            }
            get
            {
                return GetIntFromSettings("UserIsOnlineTimeWindow");
            }
        }


        public static string DefaultRegisteUserGroup
        {
            set
            {
                SetValue("DefaultRegisteUserGroup", value);
            }
            get
            {
                return GetValue("DefaultRegisteUserGroup");
            }
        }

        public static string FileProtect
        {
            get
            {
                return GetValue("FileProtect");
            }
            set
            {
                SetValue("FileProtect", value);
            }
        }


        public static string FolderProtect
        {
            get
            {
                return GetValue("FolderProtect");
            }
            set
            {
                SetValue("FolderProtect", value);
            }
        }

        /// <summary>
        /// Stored under the key "FolderImage", not a key that matches this property's own name.
        /// </summary>
        public static string ProtectImage
        {
            get
            {
                return GetValue("FolderImage");
            }
            set
            {
                SetValue("FolderImage", value);
            }
        }

        public static string FileUrl
        {
            get
            {
                return GetValue("FileUrl");
            }
            set
            {
                SetValue("FileUrl", value);
            }
        }

        public static string Charset
        {
            get
            {
                return GetValue("Charset");
            }
            set
            {
                SetValue("Charset", value);
            }
        }

		/// <summary>
		/// 得到数值类型设置，失败时返回-1
		/// </summary>
		/// <param name="name">设置的名称</param>
		public static int GetIntFromSettings(string name)
		{
			// GetValue gives "" on any failure, and int.Parse("") throws, so a missing setting
			// lands in the catch; "30" gives 30, while "abc" or "99999999999" gives -1.
			try
			{
				return int.Parse(GetValue(name));
			}
			catch
			{
				return -1;
			}
		}
		/// <summary>
		/// Same parse as above, but the caller picks the fallback: GetIntFromSettings("X", 20)
		/// gives 20 when X is absent or unparsable.
		/// </summary>
		public static int GetIntFromSettings(string name,int defaultValue)
		{
			try
			{
				return int.Parse(GetValue(name));
			}
			catch
			{
				return defaultValue;
			}
		}
		public static bool GetBoolFromSettings(string name)
		{
			string str = GetValue(name);
			if(string.IsNullOrEmpty(str))
			{
				return false;
			}
			// Only "true" in any letter case, or exactly "1", counts as true; "yes", " true" and
			// "0" all give false.
			if(str.ToLower() == "true" || str == "1")
			{
				return true;
			}
			return false;
		}
        


		/// <summary>
		/// 使用反射设置任意类型的配置值
		/// </summary>
		public static bool SetValue(string name,object value)
		{
			try
			{
				object config = ConfigManager.GetGeneralConfig;
				System.Reflection.PropertyInfo[] pros = config.GetType().GetProperties();
				System.Reflection.PropertyInfo match = null;
				// The loop does not stop at the first hit, so if several properties match by name
				// ignoring case, the last one seen is used.
				foreach(System.Reflection.PropertyInfo pro in pros)
				{
					if(pro.Name.ToLower() == name.ToLower())
					{
						// The name "item" is taken to mean an indexer, and only one whose first
						// index parameter is a string is kept.
						if(name.ToLower() == "item")
						{
							if(pro.GetIndexParameters()[0].ParameterType == typeof(string))
							{
								match = pro;
							}
						}
						else
						{
							match = pro;
						}
					}
				}
				// With no match, match is null and this throws, which the catch turns into false;
				// a value of the wrong type for the property fails the same way.
				match.SetValue(config,value,null);
				return true;
			}
			catch
			{
				return false;
			}

		}
		public static string GetValue(string name)
		{
			// A null or empty name returns null, unlike every other failure here, which returns
			// "".
			if(string.IsNullOrEmpty(name))
			{
				return null;
			}
			
			object config = ConfigManager.GetGeneralConfig;
			System.Reflection.PropertyInfo[] pros;
			System.Reflection.PropertyInfo match;
			try
			{
				pros = config.GetType().GetProperties();
				match = null;
				foreach(System.Reflection.PropertyInfo pro in pros)
				{
					if(pro.Name.ToLower() == name.ToLower())
					{
						if(name.ToLower() == "item")
						{
							if(pro.GetIndexParameters()[0].ParameterType == typeof(string))
							{
								match = pro;
							}
						}
						else
						{
							match = pro;
						}
					}
				}
				// A property whose value is null makes ToString throw, so it reads as "", the same
				// as a missing property.
				return match.GetValue(config,null).ToString();
			}
			catch
			{
				return "";
			}
			
		}
	}
}
