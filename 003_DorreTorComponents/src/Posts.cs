/*
 * Static gateway between forum code and the data provider for posts. Single posts are cached per
 * request in the context items. Reply tables are cached under Forum-Posts-{postId}, and topic
 * lists are invalidated through the Forum-Topics-{forumId} pattern. Every write goes to the
 * provider first and then clears the cache entries it affects.
 */
using System.Collections;
using System.Web.UI.WebControls;
using System.Collections.Generic;
using PelraNex;
using PelraNex.Security;
using DorreTor.Components.Controls;
using DorreTor.Components.Controls.Views;
using DorreTor.Components.Providers;
using System.Data;

namespace DorreTor.Components
{
	public class Posts
	{
		public static Post GetPost(int postId)
		{
			return GetPost(postId, false);
		}
		
		public static Post GetPost(int postId, bool trackViews)
		{
			// A trackViews request always goes to the provider, bypassing the per-request copy,
			// and the fresh post then replaces that copy.
			ContextData ctx = ContextData.Current;
			
			//从缓存中取
			if (ctx.Items[ "Post" + postId ] == null || trackViews)
			{
				//从数据库中取得post
				Post p = CommonDataProvider.GetPost(postId, trackViews);
						
				//Clear the post cache, along with the thread cache
				CacheData.RemoveByPattern ( string.Format( "Forum-Topics-{0}", p.ForumId ) );			
				ctx.Items[ "Post" + postId ] = p;
				
				return p;
			}
			
			return ( Post ) ctx.Items[ "Post" + postId ];
		}

		public static ArrayList GetNoApprovedPostsInForum()
		{
			return CommonDataProvider.GetNoApprovedPostsInForum();
		}

		public static DataTable GetNoApprovedPosts(int forumId)
		{
			return CommonDataProvider.GetNoApprovedPosts ( forumId );
		}

		public static void Approve(int postid)
		{
			CommonDataProvider.Approve(postid);	
		}
		public static void DeletePost(int postid)
		{
			// The post is read before deletion because its ForumId and ParentId are needed to
			// clear caches afterwards.
			Post post = GetPost(postid);
			CommonDataProvider.DeletePost(postid);

			CacheData.RemoveByPattern ( string.Format( "Forum-Topics-{0}", post.ForumId ) );
			CacheData.RemoveByPattern ( string.Format( "Forum-Posts-{0}", post.ParentId ) );
		}
		public static Post AddPost(Post post)
		{
			return AddPost(post, ContextData.Current.User);
		}
		
		public static Post AddPost(Post post, User postAuthor)
		{
			ContextData ctx = ContextData.Current; 
			Post newPost = CommonDataProvider.AddPost ( post, postAuthor );
						
			CacheData.RemoveByPattern ( string.Format( "Forum-Topics-{0}", newPost.ForumId ) );
			
			// Only replies (level above 1) clear their parent's reply table; a top-level post
			// clears only the forum's topic entries.
			if ( newPost.PostLevel > 1 )
				CacheData.RemoveByPattern ( string.Format( "Forum-Posts-{0}", newPost.ParentId ) );
			
			return newPost;
		}
		
		public static DataTable GetPosts(int postId)
		{
			ContextData ctx = ContextData.Current;
		
			string cacheKey = string.Format ( "Forum-Posts-{0}", postId );
			
			DataTable posts = CacheData.Get ( cacheKey ) as DataTable;

			if ( posts == null ) 
			{
				//get the post
				posts = CommonDataProvider.GetPosts ( postId );
						
				//store the post
				CacheData.Insert ( cacheKey, posts, 6 );
			}
			
			return posts;
		}

		public static DataTable GetAdminPosts(int postId)
		{
			return CommonDataProvider.GetPosts ( postId, true );	//传入的第二个值代表是否是Admin
		}
		
		public static void ClearPosts(int postId)
		{
			string cacheKey = string.Format ( "Forum-Posts-{0}", postId );
			
			CacheData.Remove ( cacheKey );
		}
		
		public static void UpdatePost(Post post)
		{
			CommonDataProvider.UpdatePost ( post );
			
			CacheData.RemoveByPattern ( string.Format( "Forum-Topics-{0}", post.ForumId ) );
			CacheData.RemoveByPattern ( string.Format( "Forum-Posts-{0}", post.PostId ) );
			
			// A reply also clears its parent's table; for example, editing level-2 post 9 under
			// post 4 clears both Forum-Posts-9 and Forum-Posts-4.
			if ( post.PostLevel > 1 )
				CacheData.RemoveByPattern ( string.Format( "Forum-Posts-{0}", post.ParentId ) );
		}
	}
}
