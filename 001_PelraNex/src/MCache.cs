/*
 * Wraps HttpRuntime.Cache with static helpers. Insert stores an item with an absolute expiry the
 * given number of seconds from now. Max stores it with no expiry at above-normal priority. Minute
 * and Hour give durations scaled by one shared factor set through ResetFactor. A null object is
 * never stored.
 */
using System;
using System.Web;
using System.Web.Caching;

namespace PelraNex
{
	/// <summary>
	/// 站点缓存：HttpRuntime.Cache 之上的静态外观。时间以秒计，Minute、Hour 乘以 CacheFactor。
	/// </summary>
	public class MCache
	{
		/// <summary>
		/// Shared by every caller in the application domain; with factor 3, Minute is 180 seconds
		/// and Hour is 10800.
		/// </summary>
		private static int factor = 1;

		/// <summary>
		/// 按 general.config 的 CacheFactor 重设缓存时间的倍数；小于 1 时为 1
		/// </summary>
		public static void ResetFactor(int cacheFactor)
		{
			factor = cacheFactor < 1 ? 1 : cacheFactor;
		}

		public static int Minute
		{
			get { return 60 * factor; }
		}

		public static int Hour
		{
			get { return 3600 * factor; }
		}

		protected static Cache Cache
		{
			get { return HttpRuntime.Cache; }
		}

		public static object Get(string key)
		{
			return Cache.Get(key);
		}

		/// <summary>
		/// 不过期地缓存，直到依赖项改变
		/// </summary>
		public static void Max(string key, object obj)
		{
			Max(key, obj, null);
		}

		public static void Max(string key, object obj, CacheDependency dep)
		{
			if (obj != null)
				Cache.Insert(key, obj, dep, Cache.NoAbsoluteExpiration, Cache.NoSlidingExpiration, CacheItemPriority.AboveNormal, null);
		}

		public static void Insert(string key, object obj, int seconds)
		{
			Insert(key, obj, null, seconds);
		}

		public static void Insert(string key, object obj, CacheDependency dep, int seconds)
		{
			Insert(key, obj, dep, seconds, CacheItemPriority.Normal);
		}

		protected static void Insert(string key, object obj, CacheDependency dep, int seconds, CacheItemPriority priority)
		{
			// The expiry is absolute, so reading the item does not extend its life.
			if (obj != null)
				Cache.Insert(key, obj, dep, DateTime.Now.AddSeconds(seconds), Cache.NoSlidingExpiration, priority, null);
		}

		public static void Remove(string key)
		{
			Cache.Remove(key);
		}
	}
}
