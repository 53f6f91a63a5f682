/*
 * Loads XML config files into typed objects, keeps them in one shared Hashtable held in MCache,
 * and writes them back. Instance looks a name up in that table and deserializes the file on a
 * miss. SaveConfig stores the object, serializes it and clears its Changed flag. A
 * FileSystemWatcher on the config folder clears a file's entry when the file is written, so the
 * next Instance call reads it again. Execute, run as a job, saves every cached config whose
 * Changed flag is set.
 */
namespace PelraNex.Configuration
{
    using System;
    using System.IO;
    using System.Collections;
    using System.Web;

    /// <summary>
    /// ConfigManager 配置文件管理运类提供
    /// 读取，写入、监控各种config格式的配置文件
    /// 用这里可以很方便的按格式化处理各种config文件
    /// 如Meta.Web自定义的是NameValueConfig格式的config文件
    /// 但您又想读取，写入其他格式如：
    /// &lt;config>
    ///   &lt;item key="1" value="2"/>
    /// &lt;/config>
    /// 这样的格式呢，就需要写一个 如下的ConfigType
    /// ConfigType 提供对config文件的序列化写入方法 
    /// 同时给出获得的示例 由于是序列化类型，请有xml序列化基础的人操作
    /// 请小心处理异常
    /// 用法
    /// a.只从文件读取自定义格式的配置文件
    ///      Generalconfig  hr = GetGeneralConfig as Generalconfig;
    /// b.用新创建了不类型的config
    ///      NameValueConfig config = ConfigManager.Instance("sms.config", typeof(NameValueConfig)) as NameValueConfig;
    /// c.为了置性能，可以定时更新文件 例如 每分钟，将其最新的保存到文件
    /// 手动操作是 先判断在保存 这种和硬件IO操作尽量少的方面
    ///           if (config.Changed()) ConfigManager.SaveConfig(config);
    ///           至此完全完成操作 Changed()操作是用来标记发生改变了 用户确保只有在文件发生改变的情况下才自动保存
    ///           在 IJob Execute(JobNode node)方式中也是如此则最不需要改变时就不需要更新了 只读
    /// </summary>
    public class ConfigManager : IJob
    {
        /// <summary>
        /// Goes through Instance with the type ProviderManager returns for "GeneralConfigProvider",
        /// so it returns the cached object, or null if loading failed.
        /// </summary>
        public static object GetGeneralConfig 
        {
            get 
            {
                return Instance("general.config", ProviderManager.GetProviderType("GeneralConfigProvider"));
            }
        }

        /// <summary>
        /// 保存通用配置
        /// </summary>
        public static void SaveGeneralConfig()
        {
            SaveConfig("general.config", GetGeneralConfig as IConfig);
        }

        static object lockHelper = new object();
        static FileSystemWatcher watcher;

        private static Hashtable GetConfigs()
        {                   
            string _cachekey = "____configs";
            string path = MContext.Current.MapPath(AppSettings.ConfigPath);
            Hashtable ht = MCache.Get(_cachekey) as Hashtable;
            if (ht == null)
            {
                ht = new Hashtable();
                MCache.Max(_cachekey, ht);
                // The watcher of a table dropped from the cache is released with it.
                if (watcher != null) watcher.Dispose();
                watcher = new FileSystemWatcher();
                // Watches the whole folder, not one file, so a write to any file there fires
                // watcher_Changed with that file's name.
                watcher.Path = Path.GetDirectoryName(path);

                watcher.NotifyFilter = NotifyFilters.LastWrite;
                watcher.Changed += new FileSystemEventHandler(watcher_Changed);
                watcher.EnableRaisingEvents = true;
            }
            return ht;
        }

      
        /// <summary>
        /// 通过配置名配置和配置类型构造config类型
        /// object obj = ConfigManager.Instance("sms.config", typeof(NameValueConfig));
        /// 首先会判断有没有在当前类型有没有先行保存的值
        /// </summary>
        /// <param name="configName"></param>
        /// <param name="configType"></param>
        /// <returns></returns>
        public static object Instance(string configName, Type configType)
        {          
            HttpContext ctx = HttpContext.Current;
            string path = "";
            if (ctx == null)
            {
                // The application's folder stands for the "~/" of the virtual path.
                path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, AppSettings.ConfigPath.TrimStart('~', '/'));
            }
            else
            {
                path = ctx.Server.MapPath(AppSettings.ConfigPath);
            }
            Hashtable ht = GetConfigs();
            //首先进行计算缓存是否存在
            object obj = ht[configName];
            if (obj == null)
            {
                lock (ConfigManager.lockHelper)
                {
                    try
                    {
                        // A missing or unreadable file is swallowed here: nothing is stored and
                        // null is returned, so the next call tries the file again.
                        obj = SerializationHelper.Load(configType, Path.Combine(path, configName));
                        ht[configName] = obj;
                    }
                    catch
                    {
                    }
                }
            }
            return obj;
        }
        
        private static void watcher_Changed(object sender, FileSystemEventArgs e)
        {
            Hashtable ht = GetConfigs();
            // Sets the entry to null rather than removing it; Instance treats both alike. e.Name
            // is the file name relative to the watched folder, matching the configName keys used
            // by Instance.
            ht[e.Name] = null;
        }

        /// <summary>
        /// 保存此配置的新配置 同时保存该用户缓存的值
        /// </summary>
        /// <param name="configName">配置名</param>
        /// <param name="config">配置</param>
        public static void SaveConfig(string configName, IConfig config)
        {           
            string path = MContext.Current.MapPath(AppSettings.ConfigPath);
            Hashtable ht = GetConfigs();
            ht[configName] = config;

            SerializationHelper.Save(config, path + configName);

            // Clearing the flag after the write keeps Execute from saving the same object again on
            // its next run.
            config.Changed(false);
        }

        /// <summary>
        /// 保存此配置的新配置 同时保存该用户缓存的值
        /// </summary>
        /// <param name="config">配置</param>
        public static void SaveConfig(IConfig config)
        {
            string configName = config.GetConfigfile();
            string path = MContext.Current.MapPath(AppSettings.ConfigPath);
            Hashtable ht = GetConfigs();
            ht[configName] = config;

            SerializationHelper.Save(config, path + configName);

            config.Changed(false);
        }

        #region IJob 成员

        public void Execute(JobNode node)
        {
            Hashtable ht = GetConfigs();
            if (ht != null)
            {
                // The keys are copied first because SaveConfig assigns into this Hashtable, and
                // changing it while enumerating its Keys would throw.
                foreach (object key in new ArrayList(ht.Keys))
                {
                    IConfig config = ht[key] as IConfig;
                    // Entries cleared by the watcher are null and are skipped, as are values that
                    // do not implement IConfig.
                    if (config!=null && config.Changed())
                    {
                        SaveConfig(key.ToString(),config);
                    }                   
                }
            }
        }

        #endregion
    }
}
