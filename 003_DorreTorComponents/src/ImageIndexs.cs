/*
 * Reads image index data through the data provider, with a cache in front. The full table is
 * cached under the key Index and each post's entry under Index-{postId}. Writes go to the provider
 * first and then drop the affected keys, so the next read reloads.
 */
using System;

using System.Data;

using Meta.Data;

using DorreTor.Components.Providers;

namespace DorreTor.Components
{
	public class ImageIndexs
	{

		public static DataTable GetIndexs()
		{
			string cacheKey = "Index";
			
			DataTable indexs = PelraNex.CacheData.Get ( cacheKey ) as DataTable;
			if ( indexs == null ) 
			{
				indexs = CommonDataProvider.GetIndexs();
							
				PelraNex.CacheData.Insert ( cacheKey, indexs, 6 );
			}
			
			return indexs;
		}

		public static ImageIndex GetIndex(int postId)
		{
			string cacheKey = string.Format( "Index-{0}", postId.ToString());
			
			ImageIndex index = PelraNex.CacheData.Get ( cacheKey ) as ImageIndex;
			if ( index == null ) 
			{
				index = CommonDataProvider.GetIndex(postId);
							
				PelraNex.CacheData.Insert ( cacheKey, index, 6 );
			}
			
			return index;
		}

		public static void CreateIndex(ImageIndex index)
		{
			CommonDataProvider.CreateIndex ( index );
			// Only the list key is dropped here, while update and delete also drop the per-post
			// key, e.g. Index-12 for post 12.
			PelraNex.CacheData.Remove ( "Index" );
		}

		public static void UpdateIndex(ImageIndex index)
		{
			CommonDataProvider.UpdateIndex( index );
			PelraNex.CacheData.Remove ( "Index" );
			PelraNex.CacheData.Remove( string.Format( "Index-{0}", index.PostId.ToString()) );
		}

		public static void DeleteIndex(int postId)
		{
			CommonDataProvider.DeleteIndex ( postId );
			PelraNex.CacheData.Remove ( "Index" );
			PelraNex.CacheData.Remove( string.Format( "Index-{0}", postId.ToString()) );
		}
	}
}
