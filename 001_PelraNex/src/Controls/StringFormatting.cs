/*
 * Fills text templates with values taken by name from an object. FormatField parses each token
 * into a name and options; the value comes from a matching property or, failing that, a string
 * indexer. Option "n" supplies text for an empty name or a null value, "t" gives a date format,
 * and a positive "l" truncates through Utils.UnicodeSubString with "r". The brace overload also
 * expands list values, formatting each item with the delimiter overload and using option "a" as
 * the item template.
 */
namespace PelraNex.Controls
{

	using System;
	using System.Text;
	using System.Text.RegularExpressions;
	using System.Reflection;

	using System.Web;

	public class StringFormatting
	{


		
		public static string Format(object obj,string format,string begin,string end)
		{
			Type dataType = obj.GetType();
			// A string is not searched for tokens; only the exact text begin+end is replaced, e.g.
			// "[##]" when begin is "[#" and end is "#]".
			if(dataType == typeof(string))
			{
				return format.Replace(begin + end,obj.ToString());
			}
			
			
			PropertyInfo[] pros = dataType.GetProperties();
			
			string result = format; 
			// Only the first character of each delimiter is escaped, which is enough for "[#" and
			// "#]"; the lazy group takes the shortest text up to end.
			string pat = @"\"+begin+@"(?<value>.*?)\"+end;
			Regex r=new Regex(pat, RegexOptions.IgnoreCase | RegexOptions.Multiline | RegexOptions.Singleline);
			
			for (Match m=r.Match(format);m.Success;m=m.NextMatch())
			{
				string keyValue = m.Groups["value"].Value;
				FormatField field = new FormatField(keyValue);
				if(string.IsNullOrEmpty(field.Name))
				{
					// Replace hits every copy of the token, so a repeated token is filled at its
					// first match, and later matches of it change nothing further.
					result = result.Replace(m.Value,field.GetString("n"));
				}
				else
				{
					object proValue = GetPropertyValue(obj,pros,field.Name);
					if(proValue == null)
					{
						result = result.Replace(m.Value,field.GetString("n"));
					}
					else
					{
						if(proValue.GetType() == typeof(DateTime))
						{
							proValue = ((DateTime)proValue).ToString(field.GetString("t"));
						}
						string f_str = proValue.ToString();
						if(field.GetInt("l") > 0)
						{
							// If the value holds a tag pair such as <b>long text</b>, only the
							// inner text is cut and the tag is rebuilt. f_str then becomes just
							// that element, with a space after the tag name ("<b >", the cut text,
							// "</b>"), and any text outside the element is dropped.
							string htmlpat = @"<(?<tag>[\w]+?)\s*(?<attribute>[^>]*)>(?<key>.*?)</\1>";
							Regex hr=new Regex(htmlpat, RegexOptions.IgnoreCase | RegexOptions.Multiline | RegexOptions.Singleline);
							Match hm = hr.Match(f_str);
							if(hm.Success)
							{
								string tag = hm.Groups["tag"].Value;
								string attribute = hm.Groups["attribute"].Value;
								string tv = hm.Groups["key"].Value;
						
								f_str = "<"+tag + " " + attribute + ">" + Utils.UnicodeSubString(tv,field.GetInt("l"),field.GetString("r")) + "</"+tag+">";
							}
							else
							{
								f_str = Utils.UnicodeSubString(f_str,field.GetInt("l"),field.GetString("r"));
							}
						}
						result = result.Replace(m.Value,f_str);
					}
				}
			}
			
			
			
			return result;
		}

		public static string Format(object obj,string format,string dateTimeFormat = "")
		{
			Type dataType = obj.GetType();
			
			PropertyInfo[] pros = dataType.GetProperties();
			
			string result = format; 
			// A token must start with a CJK ideograph, a Latin letter or an underscore, so numeric
			// placeholders such as {0} are left untouched.
			string pat = @"\{(?<value>[一-龥A-Za-z_]+?.*?)\}";
			Regex r=new Regex(pat, RegexOptions.IgnoreCase | RegexOptions.Multiline | RegexOptions.Singleline);
			
			for (Match m=r.Match(format);m.Success;m=m.NextMatch())
			{
				string keyValue = m.Groups["value"].Value;
				FormatField field = new FormatField(keyValue);
				if(string.IsNullOrEmpty(field.Name))
				{
					result = result.Replace(m.Value,field.GetString("n"));
				}
				else
				{
					object proValue = GetPropertyValue(obj,pros,field.Name);
					if(proValue == null)
					{
						result = result.Replace(m.Value,field.GetString("n"));
					}
					else
					{
						System.Collections.IList dataList;
						if(proValue.GetType() == typeof(DateTime))
						{
							// A date without a "t" option takes dateTimeFormat.
							proValue = ((DateTime)proValue).ToString(field.GetString("t") != "" ? field.GetString("t") : dateTimeFormat);
						}
						else if(IsList(proValue,out dataList))
						{
							string tempvalue = "";
							for(int i=0;i<dataList.Count;i++)
							{
								// Each item is formatted with the "[#" and "#]" delimiters and the
								// "a" template, and the pieces are joined; line breaks are then
								// stripped from the whole.
								tempvalue += Format(dataList[i],field.GetString("a"),"[#","#]");
							}
							tempvalue = tempvalue.Replace("\n","");
							tempvalue = tempvalue.Replace("\r","");
							proValue = tempvalue;
						}
						string f_str = proValue.ToString();
						if(field.GetInt("l") > 0)
						{
							string htmlpat = @"<(?<tag>[\w]+?)\s*(?<attribute>[^>]*)>(?<key>.*?)</\1>";
							Regex hr=new Regex(htmlpat, RegexOptions.IgnoreCase | RegexOptions.Multiline | RegexOptions.Singleline);
							Match hm = hr.Match(f_str);
							if(hm.Success)
							{
								string tag = hm.Groups["tag"].Value;
								string attribute = hm.Groups["attribute"].Value;
								string tv = hm.Groups["key"].Value;
						
								f_str = "<"+tag + " " + attribute + ">" + Utils.UnicodeSubString(tv,field.GetInt("l"),field.GetString("r")) + "</"+tag+">";
							}
							else
							{
								f_str = Utils.UnicodeSubString(f_str,field.GetInt("l"),field.GetString("r"));
							}
						}
						result = result.Replace(m.Value,f_str);
					}
				}
			}
			
			
			
			return result;
		}

		private static bool IsList(object dataSrc,out System.Collections.IList list)
		{
			list = null;
			Type dataType = dataSrc.GetType();
			// Interfaces are found by name, and IList is checked before IListSource.
			if(dataType.GetInterface("IList") != null)
			{
				list = (System.Collections.IList)dataSrc;
				return true;
			}
			else if(dataType.GetInterface("IListSource") != null)
			{
				System.ComponentModel.IListSource ls = (System.ComponentModel.IListSource)dataSrc;
				if(ls.ContainsListCollection)
				{
					System.Collections.IList tmplist = ls.GetList();
					// An IListSource holding no inner lists is treated as not a list, so its
					// ToString is printed.
					if(tmplist.Count == 0)
					{
						return false;
					}
					// Its one item lists the inner lists (a data set's tables) as properties; the
					// first is taken.
					list = (System.Collections.IList)((System.ComponentModel.ITypedList)tmplist).GetItemProperties(new System.ComponentModel.PropertyDescriptor[0])[0].GetValue(tmplist[0]);
				}
				else
				{
					// A DataTable takes this branch and yields its default view.
					list = ls.GetList();
				}
				return true;
			}
			return false;
		}

		private static string FilteringHtml(string htmlText)
		{
			return PelraNex.Regular.Filter.ClearHtml(htmlText);
		}

		/// <summary>
		/// Returns the property name when the value is null, and "" when no property is given.
		/// </summary>
		private static object GetPropertyValue(object o,PropertyInfo pro)
		{
			if(pro != null)
			{
				object ov = pro.GetValue(o,null);
				if(ov != null)
				{
					return ov;
				}
				else
				{
					return pro.Name;
				}
			}
			return "";
		}

		private static object GetPropertyValue(object o,PropertyInfo[] pros,string proName)
		{
			PropertyInfo pro = GetPropertyInfo(pros,proName);
			if(pro != null)
			{
				return pro.GetValue(o,null);
			}
			
			// Falls back to a string indexer, such as a data row's column lookup; if the indexer
			// throws, the token name itself is printed instead.
			pro = GetPropertyInfo(o.GetType().GetProperties(),"Item");
			if(pro != null)
			{
				try
				{
					return pro.GetValue(o,new object[]{proName});

				}
				catch
				{
					return proName;
				}
				
			}
			// With no matching property or indexer the result is null, which the callers replace
			// with option "n".
			return null;

		}

		private static PropertyInfo GetPropertyInfo(PropertyInfo[] pros,string name)
		{
			if(string.IsNullOrEmpty(name))
			{
				return null;
			}
			foreach(PropertyInfo pro in pros)
			{
				if(pro.Name.ToLower() == name.ToLower())
				{
					if(name.ToLower() == "item")
					{
						// A property named Item counts only when it is an indexer whose first
						// parameter is a string; a plain Item property or an int indexer is
						// skipped.
						if(pro.GetIndexParameters().Length > 0 && pro.GetIndexParameters()[0].ParameterType == typeof(string))
						{
							return pro;
						}
					}
					else
					{
						return pro;
					}
				}
			}
			return null;
		}
	}

}
