using System.Collections.Specialized;
using System.Configuration;

namespace PelraNex.Configuration
{
	/// <summary>
	/// web.config 中的设置：appSettings（主题、站点名等）与名值型配置节
	/// </summary>
	public class Settings
	{
		private string section;

		/// <param name="section">NameValueSectionHandler 处理的配置节名</param>
		public Settings(string section)
		{
			this.section = section;
		}

		/// <summary>
		/// 配置节中指定键的值，没有时为 null
		/// </summary>
		public string GetValue(string key)
		{
			NameValueCollection values = ConfigurationManager.GetSection(section) as NameValueCollection;
			return values == null ? null : values[key];
		}

		/// <summary>
		/// 当前主题目录，形如 "theme/default/"（appSettings 的 theme）
		/// </summary>
		public static string Theme
		{
			get { return PelraNex.Configuration.AppSettings.GetValue("theme"); }
			set { SetAppValue("theme", value); }
		}

		public static NameValueCollection AppSettings
		{
			get { return PelraNex.Configuration.AppSettings.SettingsData; }
		}

		/// <summary>
		/// 写入 web.config 的 appSettings
		/// </summary>
		public static void SetAppValue(string key, string value)
		{
			PelraNex.Configuration.AppSettings.SetValue(key, value);
		}
	}
}
