/*
 * Collects helpers for array membership, lenient conversions, display-width truncation and URL
 * resolution. ResolveUrl replaces [theme] and resolves the URL against the application path.
 * ResolveSinkUrl first moves plain relative URLs into the theme folder.
 */
using System;
using System.Web;
using PelraNex.Configuration;

namespace PelraNex
{
	/// <summary>
	/// 通用的字符串、数组与路径辅助方法
	/// </summary>
	public class Utils
	{
		/// <summary>
		/// 判断字符串是否在数组中
		/// </summary>
		public static bool InArray(string str, string[] array, bool ignoreCase)
		{
			foreach (string s in array)
			{
				// Only the array entries are trimmed, not str, and a null entry in array throws
				// NullReferenceException.
				if (string.Compare(str, s.Trim(), ignoreCase) == 0)
					return true;
			}
			return false;
		}

		/// <summary>
		/// 判断第一个数组中是否有任一项在第二个数组中
		/// </summary>
		public static bool InArray(string[] strs, string[] array, bool ignoreCase)
		{
			foreach (string s in strs)
			{
				// Empty strings in strs are skipped, so they never match an empty entry in array.
				if (s.Length > 0 && InArray(s, array, ignoreCase))
					return true;
			}
			return false;
		}

		/// <summary>
		/// 把 ~ 开头的地址转为站点地址，[theme] 换成当前主题目录
		/// </summary>
		public static string ResolveUrl(string url)
		{
			if (url == null)
				return null;
			url = url.Replace("[theme]", Settings.Theme);
			// Outside a request, the application's virtual path from HttpRuntime is used, and "/"
			// when that is null too.
			string appPath = HttpContext.Current != null ? HttpContext.Current.Request.ApplicationPath : HttpRuntime.AppDomainAppVirtualPath;
			return RewriterUtils.ResolveUrl(appPath ?? "/", url);
		}

		/// <summary>
		/// 相对地址指向当前主题目录；~、/、../、带协议与 WebResource.axd 的地址不进主题目录
		/// </summary>
		public static string ResolveSinkUrl(string url)
		{
			if (url == null)
				return null;
			return ResolveUrl(InTheme(url) ? "~/" + Settings.Theme + url : url);
		}

		internal static bool InTheme(string url)
		{
			return url.Length > 0 && !url.StartsWith("~") && !url.StartsWith("/") && !url.StartsWith("../")
				&& url.IndexOf("[theme]") < 0 && url.IndexOf("://") < 0 && url.IndexOf("WebResource.axd", StringComparison.OrdinalIgnoreCase) < 0;
		}

		public static int ToInt(string str)
		{
			return ToInt(str, 0);
		}

		public static int ToInt(string str, int defaultValue)
		{
			int value;
			return int.TryParse(str, out value) ? value : defaultValue;
		}

		/// <summary>
		/// null 转为空字符串
		/// </summary>
		public static string ToString(string str)
		{
			return str ?? string.Empty;
		}

		public static DateTime ToDateTime(string str, DateTime defaultValue)
		{
			DateTime value;
			return DateTime.TryParse(str, out value) ? value : defaultValue;
		}

		/// <summary>
		/// 按显示宽度截取字符串（双字节字符计 2），截断时加上 tail
		/// </summary>
		public static string UnicodeSubString(string str, int length, string tail)
		{
			if (str == null)
				return string.Empty;
			int width = 0;
			for (int i = 0; i < str.Length; i++)
			{
				// Characters above 255 count 2: with length 5, "ab中文" reaches width 6 at the last
				// character and returns "ab中" plus tail, whose own width is not counted.
				width += str[i] > 255 ? 2 : 1;
				if (width > length)
					return str.Substring(0, i) + tail;
			}
			return str;
		}
	}
}
