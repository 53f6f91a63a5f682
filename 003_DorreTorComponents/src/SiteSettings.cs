/*
 * Static access to the name/value pairs of the "System" configuration section, loaded on first use
 * and kept in a static field for later calls.
 */
using System;
using System.Configuration;
using System.Collections.Specialized;

namespace DorreTor.Components
{
	/// <summary>
	/// 实用类，用于读取此应用程序的配置值
	/// </summary>
    public class SiteSettings
    {
        private static NameValueCollection settings;

        public static string Setting(string name)
        {
            if (settings == null)
                settings = ConfigurationManager.GetSection("System") as NameValueCollection;
            return settings[name];
        }

        /// <summary>
        /// Returns -1 when the setting is missing or not an integer, since int.Parse throws in both
        /// cases and any exception is caught. E.g. "abc" gives -1 and "25" gives 25.
        /// </summary>
        public static int GetIntFromSettings(string name)
        {
            try
            {
                return int.Parse(Setting(name));
            }
            catch
            {
                return -1;
            }
        }

        /// <summary>
        /// 帖子在发表后是否需要审核
        /// </summary>
        public static bool Approve
        {
            get
            {
                string appValue = Setting("Approve");
                // "1" or "true" in any letter case counts as enabled. Any other value, or none, is off.
                if (appValue == "1" || (appValue != null && appValue.ToLower() == "true"))
                    return true;
                else
                    return false;
            }
        }
    }
}
