/*
 * Gives the current HttpContext and reads page templates embedded in the assembly under
 * "PelraNex.Resources." plus the name, caching each template's text with no expiry.
 */
using System.IO;
using System.Text;
using System.Web;

namespace PelraNex
{
	/// <summary>
	/// 当前请求与 PelraNex 自带的页面模板（Resources/*.page，嵌入程序集）
	/// </summary>
	public class WebHelper
	{
		public static HttpContext GetContext()
		{
			return HttpContext.Current;
		}

		/// <summary>
		/// 取得名为 name 的模板（如 Message.page、Progress.page），每次返回一份新的副本
		/// </summary>
		public static StringBuilder GetHtml(string name)
		{
			string key = "____template_" + name;
			string html = MCache.Get(key) as string;
			if (html == null)
			{
				using (Stream stream = typeof(WebHelper).Assembly.GetManifestResourceStream("PelraNex.Resources." + name))
				using (StreamReader reader = new StreamReader(stream, Encoding.UTF8))
				{
					html = reader.ReadToEnd();
				}
				MCache.Max(key, html);
			}
			// A new StringBuilder per call lets a caller edit its copy without changing the cached
			// text.
			return new StringBuilder(html);
		}
	}
}
