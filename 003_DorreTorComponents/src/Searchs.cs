/*
 * Passes the forum id, keywords and mode unchanged to CommonDataProvider.Search and returns its
 * DataTable, without any caching.
 */
using System.Web.Caching;
using System.Security.Cryptography;
using System.Data;

using PelraNex;
using DorreTor.Components.Providers;

namespace DorreTor.Components
{
	/// <summary>
	/// 搜索
	/// </summary>
	public class Searchs
	{
		/// <summary>
		/// 搜索数据
		/// </summary>
		/// <returns></returns>
		public static DataTable GetSearchData(int forumId,string keywords, int mode)
		{
			return CommonDataProvider.Search(forumId,keywords, mode);
		}
	}
}
