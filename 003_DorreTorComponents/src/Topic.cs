/*
 * Extends Post with a reply count and a topic date. It adds a static SortBy that defaults to
 * TopicDateDesc, and SortTopicsBy pairs each sort field with an ascending and a descending value.
 */
using System;
using PelraNex;
using PelraNex.Configuration;
using PelraNex.Data;
using PelraNex.Security;

namespace DorreTor.Components
{
	public class Topic:Post
	{
		public Topic()
		{		
		}

		private DateTime _TopicDate;

		#region 属性定义
		/// <summary>
		/// Static, so one setting is shared by all requests in the process.
		/// </summary>
		private static SortTopicsBy _SortBy = SortTopicsBy.TopicDateDesc;
		
		public static SortTopicsBy SortBy 
		{
			get{return _SortBy;}
			set{_SortBy = value;}
		}
		/// <summary>
		/// 回帖数量
		/// </summary>
		private int _TotalPosts;
		public int TotalPosts
		{
			get { return _TotalPosts; }
			set { _TotalPosts = value; }
		}

		public DateTime TopicDate 
		{
			get{return _TopicDate;}
			set{_TopicDate=value;}
		}
		#endregion

		public enum SortTopicsBy
		{
			Subject = 0,
			SubjectDesc = 1,
			Author = 2,
			AuthorDesc = 3,
			Replies = 4,
			RepliesDesc = 5,
			Views = 6,
			ViewsDesc = 7,
			TopicDate = 8,
			TopicDateDesc = 9
		}
	}
}
