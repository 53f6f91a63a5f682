/*
 * Static lookups for topic lists and single topics that check a store before calling
 * CommonDataProvider. List results go into CacheData with CacheData.MinuteFactor and low priority,
 * keyed by every argument, so different pages or sizes never share an entry. A single Topic is
 * kept in ContextData.Current.Items, so repeat calls with the same id reuse it.
 */
using System.Data;
using System.Web.Caching;
using PelraNex;
using DorreTor.Components.Providers;
namespace DorreTor.Components
{
	public class Topics
	{
		public static DataTable GetTopics (ref int pcount , int psize , int pid , int forumId)
		{
			// The total count is read on every call, even on a cache hit; only the page rows are
			// cached. They are keyed by forumId, psize and pid, for example Forum-Topics-7-20-3.
			pcount = CommonDataProvider.GetTopicsCount (forumId);
			string cacheKey = string.Format ("Forum-Topics-{0}-{1}-{2}" , forumId , psize , pid);
			DataTable dt = CacheData.Get (cacheKey) as DataTable;
			if(dt != null)return dt;
			dt = CommonDataProvider.GetTopics (forumId,psize,pid);
			CacheData.Insert (cacheKey , dt , CacheData.MinuteFactor , CacheItemPriority.Low);
			return dt;
		}
		
		public static DataTable GetTopics (int forumId , int top)
		{
			string cacheKey = string.Format ("Forum-Topics-Top-{0}-{1}" , forumId , top);
			DataTable dt = CacheData.Get (cacheKey) as DataTable;
			if(dt != null)return dt;
			dt = CommonDataProvider.GetTopics (forumId,top);
			CacheData.Insert (cacheKey , dt , CacheData.MinuteFactor , CacheItemPriority.Low);
			return dt;
		}

		public static Topic GetTopic (int TopicId)
		{
			string contextKey = "Topic-" + TopicId;
			Topic t = ContextData.Current.Items[contextKey] as Topic ;
			// The item is added only on a miss, so the same key is not added twice by this path.
			if(t == null)
			{
				t = CommonDataProvider.GetTopic (TopicId);
				ContextData.Current .Items.Add (contextKey , t);
			}
			return t;
		}
		
		public static DataTable GetHotTopics(ForumType type , int top)
		{
			string cachekey = string.Format("Forum-HotTopics-{0}-{1}",type,top);
			DataTable hottopics = CacheData.Get(cachekey) as  DataTable;
			if(hottopics != null)return hottopics;
			hottopics = CommonDataProvider.GetHotTopics (type , top);
			CacheData.Insert(cachekey,hottopics , CacheData.MinuteFactor, CacheItemPriority.Low);
			return hottopics;
		}

		public static DataTable GetHotTopics(int forumId , int top)
		{
			// The id segment keeps these keys apart from the by-type keys. For example, forum 3
			// with top 10 caches under Forum-HotTopics-id-3-10.
			string cachekey = string.Format("Forum-HotTopics-id-{0}-{1}",forumId,top);
			DataTable hottopics = CacheData.Get(cachekey) as  DataTable;
			if(hottopics != null)return hottopics;
			hottopics = CommonDataProvider.GetHotTopics (forumId , top);
			CacheData.Insert(cachekey,hottopics , CacheData.MinuteFactor, CacheItemPriority.Low);
			return hottopics;
		}
	}
}
