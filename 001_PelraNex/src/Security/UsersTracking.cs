/*
 * On each request while tracking is enabled, records the visitor's latest URL, address and
 * referrer in a synchronized table. The table is cached under "UsersTracking" with no expiry and
 * holds one entry per visitor.
 */
using System;
using System.Collections;
using System.Web;
using PelraNex.Configuration;

namespace PelraNex.Security
{
	/// <summary>
	/// 在线跟踪：appSettings 的 enableuserstracking 为 true 时，每个请求记下访问者的最后动作
	/// （登录用户按用户名，匿名访问者按 IP），存于缓存 "UsersTracking" 的表中
	/// </summary>
	public class UsersTracking
	{
		public static void Tracking(HttpContext context)
		{
			if (!AppSettings.EnableUsersTracking)
				return;
			Hashtable tracks = MCache.Get("UsersTracking") as Hashtable;
			if (tracks == null)
			{
				tracks = Hashtable.Synchronized(new Hashtable());
				MCache.Max("UsersTracking", tracks);
			}
			bool registed = context.Request.IsAuthenticated;
			string ip = context.Request.UserHostAddress;
			string name = registed ? context.User.Identity.Name : Users.AnonymousUser;
			string referrer = context.Request.UrlReferrer == null ? "" : context.Request.UrlReferrer.ToString();
			// Signed-in users are keyed by name and anonymous visitors by IP, so each new request
			// under the same key overwrites the earlier entry.
			string id = registed ? name : ip;
			tracks[id] = new Track(id, name, registed, context.Request.RawUrl, ip, "", referrer, true);
		}
	}
}
