/*
 * Keeps name-value pairs that round-trip through one URL-encoded query string: AppendText parses
 * such text in, the indexer reads and writes single values, and ValueString writes them all back
 * out.
 */
using System.Collections.Specialized;
using System.Text;
using System.Web;

namespace PelraNex
{
	/// <summary>
	/// 自定义属性集合，以 "name=value&amp;name2=value2"（URL 编码）的文本保存
	/// </summary>
	public class CustomPropertys
	{
		private NameValueCollection values = new NameValueCollection();

		public CustomPropertys()
		{
		}

		public CustomPropertys(string serialized)
		{
			AppendText(serialized);
		}

		/// <summary>
		/// 把保存的文本中的属性加入本集合，同名的被覆盖
		/// </summary>
		public void AppendText(string serialized)
		{
			if (string.IsNullOrEmpty(serialized))
				return;
			NameValueCollection parsed = HttpUtility.ParseQueryString(serialized);
			foreach (string key in parsed.AllKeys)
			{
				// A part without '=', such as "b" in "a=1&b", parses with a null key and is
				// dropped.
				if (key != null)
					values[key] = parsed[key];
			}
		}

		/// <summary>
		/// 保存用的文本
		/// </summary>
		public string ValueString
		{
			get
			{
				StringBuilder sb = new StringBuilder();
				foreach (string key in values.AllKeys)
				{
					if (sb.Length > 0)
						sb.Append('&');
					// A name repeated in parsed text keeps its comma-joined values: "a=1&a=2"
					// gives a = "1,2", which is written back as a=1%2c2.
					sb.Append(HttpUtility.UrlEncode(key)).Append('=').Append(HttpUtility.UrlEncode(values[key]));
				}
				return sb.ToString();
			}
		}

		public string this[string name]
		{
			get { return values[name]; }
			set { values[name] = value; }
		}
	}
}
