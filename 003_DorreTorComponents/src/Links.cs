/*
 * Serves the link table from a cache under the key Links, loading it from the data provider on a
 * miss. Adding, reordering and deleting each write through the provider and then remove that key,
 * so the next GetLinks call reloads the changed table.
 */
using System.Data;

using Meta.Data;

using DorreTor.Components.Providers;

namespace DorreTor.Components
{
	public class Links
	{
		public static DataTable GetLinks()
		{
			string cacheKey = "Links";
			
			DataTable links = PelraNex.CacheData.Get ( cacheKey ) as DataTable;
			if ( links == null ) 
			{
				links = CommonDataProvider.GetLinks();
							
				PelraNex.CacheData.Insert ( cacheKey, links, 6 );
			}
			
			return links;
		}

		public static void AddLink(string title, string url)
		{
			CommonDataProvider.AddLink ( title, url );
			
			PelraNex.CacheData.Remove ( "Links" );
		}

		public static void ChangeLinkSortOrder(int linkId, bool moveUp)
		{
			CommonDataProvider.ChangeLinkSortOrder ( linkId, moveUp );
			PelraNex.CacheData.Remove ( "Links" );
		}

		public static void DeleteLink(int linkId)
		{
			CommonDataProvider.DeleteLink ( linkId );
			PelraNex.CacheData.Remove ( "Links" );
		}
	}
}
