using System.Collections.Specialized;
using System.Configuration;
using System.Web;
using System.Web.Configuration;
using System.Collections.Generic;

namespace PelraNex.Configuration
{
    /// <summary>
    ///  应用程序在Web.Conifg中所用到的AppSettings属性获取类
    ///  AppSettings有一系列性的属性及方法
    /// </summary>
    public class AppSettings
    {
        /// <summary>
        /// Once filled, this static field serves every later read in the app domain without
        /// consulting the cache again.
        /// </summary>
        private static NameValueCollection _settings;

        public static NameValueCollection SettingsData
        {
            get
            {
                if (_settings == null)
                {
                    _settings = MCache.Get("AppSettings") as NameValueCollection;
                    if (_settings == null)
                    {
                        _settings = ConfigurationManager.AppSettings;
                        // The dependency on web.config removes the cache entry whenever that file
                        // changes.
                        MCache.Max("AppSettings",
                            _settings,
                            new System.Web.Caching.CacheDependency(
                            MContext.Current.MapPath("~/web.config")
                            ));
                    }
                }
                return _settings;
            }
        }

        /// <summary>
        /// 根据配置项名称获得配置项的值
        /// </summary>
        /// <param name="key">配置项的名称</param>
        /// <returns></returns>
        public static string GetValue(string key)
        {
            // A missing key yields "" instead of null, so callers can test Length directly.
            string value = SettingsData[key];
            if (value != null)
                return value;
            else
                return "";
        }

        /// <summary>
        /// 设置某一项配置项的值
        /// </summary>
        /// <param name="key">配置名</param>
        /// <param name="val">配置值</param>
        public static void SetValue(string key, string val)
        {
            // Opens the application root web.config. Saving it normally makes ASP.NET restart the
            // application.
            System.Configuration.Configuration config = WebConfigurationManager.OpenWebConfiguration("~");
            KeyValueConfigurationElement element = config.AppSettings.Settings[key];
            element.Value = val;
            config.Save();
            // Drops the cached copy so the next cache lookup reads the new file.
            MCache.Remove("AppSettings");
            // Mono does not restart the application for a save made through the configuration
            // API, so it is restarted here, once, after the saving page has been written and sent.
            // The unload ends the page when the old application is out of service (DomainUnload),
            // before it stops this thread, which waits for it here; so the next request starts the
            // new application, which reads every setting cached from the file anew.
            ((System.Web.UI.Page)HttpContext.Current.Handler).Unload += delegate
            {
                HttpResponse response = HttpContext.Current.Response;
                response.Flush();
                System.AppDomain.CurrentDomain.DomainUnload += delegate { response.Close(); };
                HttpRuntime.UnloadAppDomain();
                System.Threading.Thread.Sleep(5000);
            };
        }

        public static string ConfigPath
        {
            get
            {
                string value = GetValue("configPath");
                if (!string.IsNullOrEmpty(value))
                {
                    return value;
                }
                else
                {
                    return "~/";
                }
            }
            set
            {
                AppSettings.SetValue("configPath", value);
            }
        }

        public static bool EnableUsersTracking
        {
            get
            {
                // GetValue returns "" for a missing key, and bool.Parse rejects that, so the
                // result is false. Only "true" or "false" parse, in any letter case.
                object value = GetValue("enableuserstracking");
                try
                {
                    if (value != null)
                        return bool.Parse(value.ToString());
                    else
                        return true;
                }
                catch
                {
                    return false;
                }
            }
            set
            {
                AppSettings.SetValue("enableuserstracking", value.ToString());
            }
        }
    }
}
