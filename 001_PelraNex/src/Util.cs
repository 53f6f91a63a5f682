using System.Drawing;
using System.Web.UI;
using PelraNex.Configuration;

namespace PelraNex
{
	/// <summary>
	/// 控件用的地址与格式辅助方法；地址相对控件所在目录解析
	/// </summary>
	public class Util
	{
		/// <summary>
		/// 按控件解析地址，[theme] 换成当前主题目录
		/// </summary>
		public static string ResolveUrl(string url, Control control)
		{
			if (url == null)
				return null;
			return control.ResolveUrl(url.Replace("[theme]", Settings.Theme));
		}

		/// <summary>
		/// 相对地址指向当前主题目录，其余按控件解析
		/// </summary>
		public static string ResolveSinkUrl(string url, Control control)
		{
			if (url == null)
				return null;
			// A relative URL such as "images/a.gif" becomes "~/" plus the theme plus
			// "images/a.gif" before resolving; the theme value itself supplies any separator.
			return ResolveUrl(Utils.InTheme(url) ? "~/" + Settings.Theme + url : url, control);
		}

		/// <summary>
		/// 用数据源的各项填充 {0}、{1}… 格式
		/// </summary>
		public static string GetFormatValue(string format, object[] src)
		{
			if (string.IsNullOrEmpty(format))
				return string.Empty;
			return string.Format(format, src);
		}

		public static string ColorToHexString(Color color)
		{
			// Alpha is dropped: red 255, green 0 and blue 128 give "#FF0080".
			return string.Format("#{0:X2}{1:X2}{2:X2}", color.R, color.G, color.B);
		}
	}
}
