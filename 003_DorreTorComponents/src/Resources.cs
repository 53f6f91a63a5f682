using System.Data;
using System.Web.Caching;
using PelraNex;
using DorreTor.Components.Providers;

namespace DorreTor.Components
{
	/// <summary>
	/// 资讯
	/// </summary>
	public class Resources
	{
		
		/// <summary>
		/// 获取资源
		/// </summary>
		/// <param name="id"></param>
		/// <returns></returns>
		public static Resource GetResource(int id)
		{
			// The key includes the id, e.g. id 42 gives "Resource-id-42". UpdateResource removes
			// this key.
			string key = "Resource-id-{0}";
			Resource c=CacheData.Get(string.Format(key,id.ToString())) as Resource;
			if(c == null)
			{
				c = CommonDataProvider.GetResource(id);
				CacheData.Insert(string.Format(key,id.ToString()),c,6);
			}
			return c;
		}

		/// <summary>
		/// 获取资源
		/// </summary>
		/// <param name="code"></param>
		/// <returns></returns>
		public static Resource GetResource(string code)
		{
			string key = "Resource-code-{0}";
			Resource c=CacheData.Get(string.Format(key,code)) as Resource;
			if(c == null)
			{
				c = CommonDataProvider.GetResource(code);
				CacheData.Insert(string.Format(key,code),c,6);
			}
			return c;
		}

		/// <summary>
		/// 分页获取所有资源
		/// </summary>
		/// <returns></returns>
		public static DataTable GetResources(ref int pcount, int psize,int pid)
		{
			// The key holds page size and page index, e.g. "Resource-20-3". pcount is read from
			// the provider on every call and is not cached.
			string key = string.Format("Resource-{0}-{1}",psize,pid);
			DataTable dt = CacheData.Get(key) as DataTable;
			if(dt== null)
			{
				dt = CommonDataProvider.GetResources(psize,pid);
				CacheData.Insert(key,dt,6);
			}

			pcount = CommonDataProvider.ResourcesCount();
			return dt;
		}

		/// <summary>
		/// 按一级分类获取资源
		/// </summary>
		/// <param name="sty">分类</param>
		/// <returns></returns>
		public static DataTable GetResources(int sty)
		{
			string key ="Resource-sry-{0}";
			DataTable dt = CacheData.Get(string.Format(key,sty.ToString())) as DataTable;
			if(dt== null)
			{
				dt = CommonDataProvider.GetResources(sty);
				CacheData.Insert(string.Format(key,sty.ToString()),dt,6);
			}
			return dt;
		}

		/// <summary>
		/// 删除资源
		/// </summary>
		/// <param name="id"></param>
		public static void DeleteResource(int id)
		{
			CommonDataProvider.DeleteResource(id);
			CacheData.RemoveByPattern("^Resource-");
			CacheData.Remove(string.Format("Resource-sty-{0}",id.ToString()));
		}

		/// <summary>
		/// 添加资源
		/// </summary>
		/// <param name="r"></param>
		public static Resource AddResource(Resource r)
		{
			// The Resource- entries are removed before the provider call, so they are dropped even
			// if the insert fails.
			CacheData.RemoveByPattern("^Resource-");
			return CommonDataProvider.AddResource(r);
		}

		/// <summary>
		/// 更新资源
		/// </summary>
		/// <param name="r"></param>
		public static void UpdateResource(Resource r)
		{
			// The provider update runs first, so the id and code entries are dropped only after
			// the stored row has changed, and the next read reloads them.
			CommonDataProvider.UpdateResource(r);
			CacheData.RemoveByPattern("^Resource-");
			CacheData.Remove(string.Format("Resource-id-{0}",r.Id.ToString()));
			CacheData.Remove(string.Format("Resource-code-{0}",r.Code));
		}
	}
}
