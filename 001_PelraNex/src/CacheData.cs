/*
 * Extends the MCache facade over the shared HttpRuntime cache with a default insert lasting
 * MinuteFactor seconds (60 times the factor) and removal of every entry whose key matches a
 * regular expression.
 */
using System.Collections;
using System.Text.RegularExpressions;
using System.Web.Caching;

namespace PelraNex
{
	/// <summary>
	/// 与 MCache 同一个缓存，另一名称下的成员
	/// </summary>
	public class CacheData : MCache
	{
		public static int MinuteFactor
		{
			get { return Minute; }
		}

		public static void Insert(string key, object obj)
		{
			Insert(key, obj, MinuteFactor);
		}

		public static void Insert(string key, object obj, int seconds, CacheItemPriority priority)
		{
			Insert(key, obj, null, seconds, priority);
		}

		/// <summary>
		/// 移除键与正则表达式匹配的所有缓存项
		/// </summary>
		public static void RemoveByPattern(string pattern)
		{
			// Matching ignores case, so "^forum_" also removes "Forum_3"; keys are collected first
			// and removed only after the walk, so the cache is not altered while its enumerator is
			// in use.
			Regex regex = new Regex(pattern, RegexOptions.IgnoreCase | RegexOptions.Singleline);
			ArrayList keys = new ArrayList();
			IDictionaryEnumerator e = Cache.GetEnumerator();
			while (e.MoveNext())
			{
				if (regex.IsMatch(e.Key.ToString()))
					keys.Add(e.Key);
			}
			foreach (string key in keys)
				Cache.Remove(key);
		}
	}
}
