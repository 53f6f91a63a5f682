/*
 * Static data access for the forum. Each method builds one SQL statement whose {0}, {1}…
 * placeholders are filled from its arguments in order, then runs it through DataProvider.Query for
 * tables or DataProvider.Execute for commands and single values. Rows are mapped into Forum, Post,
 * Topic, ForumPermission, Resource and ImageIndex objects. Topic lists, counts and searches share
 * the TopicColumns and TopicsOf fragments so that paging and totals agree. New forums and links
 * are appended at max+1, and ChangeSortOrder rewrites a whole sibling list as 0..n-1. No state is
 * held between calls beyond the _Posts table binding.
 */
using System;
using System.Collections;
using System.Data;
using PelraNex.Security;
using Meta.Data;

namespace DorreTor.Components.Providers
{
	/// <summary>
	/// 论坛数据（版块、帖子、权限、链接、资料、图片、搜索）的数据库访问
	/// </summary>
	public class CommonDataProvider
	{
		/// <summary>
		/// Bound to the posts table. Only AddPost uses it, passing column values positionally to
		/// Insert and casting the result to the new post id.
		/// </summary>
		private static DataProvider _Posts = new DataProvider("posts");

		// 主题列表的列：{4} 回复数、{7} 点击数、{9} postid、{10} subject
		private const string TopicColumns = "select p.topicid, p.forumid, p.userid, p.postauthor,"
			+ " (select count(*) from posts r where r.topicid = p.topicid and r.postlevel > 1 and r.isapproved)::int as totalposts,"
			+ " p.postdate, p.postdate as topicdate, p.totalviews, p.islocked, p.postid, p.subject"
			+ " from posts p join forums f on f.forumid = p.forumid";

		// 版块或其下的子版块中已审核的主题
		private const string TopicsOf = " where p.postlevel = 1 and p.isapproved and (p.forumid = {0} or f.parentid = {0})";

		#region 版块

		/// <summary>
		/// Maps one forums row by column name. Each cast unboxes directly, so the columns must come
		/// back as int and bool; forumtype is read as an int and then converted to ForumType.
		/// </summary>
		public static Forum FormatForum(DataRow dr)
		{
			Forum f = new Forum();
			f.ForumId = (int)dr["forumid"];
			f.ParentId = (int)dr["parentid"];
			f.Name = dr["name"].ToString();
			f.Description = dr["description"].ToString();
			f.ForumType = (ForumType)(int)dr["forumtype"];
			f.IsGroup = (bool)dr["isgroup"];
			f.IsActive = (bool)dr["isactive"];
			return f;
		}

		/// <summary>
		/// Returns null when no forum has that id, so callers must check before use.
		/// </summary>
		public static Forum GetForum(int forumId)
		{
			DataTable dt = DataProvider.Query("select * from forums where forumid = {0}", forumId);
			return dt.Rows.Count == 0 ? null : FormatForum(dt.Rows[0]);
		}

		/// <summary>
		/// mode：0 版块，1 分组，2 两者；按 SortOrder 排列，带主题数、帖子数
		/// </summary>
		private static DataTable GetForums(string where, object value, int mode)
		{
			// where is pasted into the SQL as text and may use {0}, which value fills, while mode
			// fills {1}. The mode test passes every row when mode is 2; otherwise it compares
			// isgroup with (mode = 1), so mode 1 keeps groups and mode 0 or any other value keeps
			// plain forums. totaltopics counts approved first posts and totalposts counts all
			// approved posts, both in that forum only and not in its children.
			return DataProvider.Query("select f.*,"
				+ " (select count(*) from posts p where p.forumid = f.forumid and p.postlevel = 1 and p.isapproved)::int as totaltopics,"
				+ " (select count(*) from posts p where p.forumid = f.forumid and p.isapproved)::int as totalposts"
				+ " from forums f where " + where + " and ({1} = 2 or f.isgroup = ({1} = 1)) order by f.sortorder, f.forumid", value, mode);
		}

		/// <summary>
		/// Top-level forums (parentid -1) of one type.
		/// </summary>
		public static DataTable GetForumGroup(ForumType type, int mode)
		{
			return GetForums("f.parentid = -1 and f.forumtype = {0}", (int)type, mode);
		}

		/// <summary>
		/// Direct children of parentId, of any type.
		/// </summary>
		public static DataTable GetForumGroup(int parentId, int mode)
		{
			return GetForums("f.parentid = {0}", parentId, mode);
		}

		/// <summary>
		/// 新版块排在同级之末，取用默认权限（forumid -1）
		/// </summary>
		public static int CreateForum(string name, ForumType type, int parentId, bool isGroup)
		{
			// sortorder is one past the largest among the siblings, or 0 for a first child:
			// siblings at 0, 1 and 2 give 3. The insert must come first because returning forumid
			// supplies the id that the permission copy needs.
			int forumId = (int)DataProvider.Execute("insert into forums (parentid, name, forumtype, isgroup, sortorder)"
				+ " values ({0}, {1}, {2}, {3}, (select coalesce(max(sortorder) + 1, 0) from forums where parentid = {0})) returning forumid",
				parentId, name, (int)type, isGroup);
			// Copies every role row stored under forumid -1 as the new forum's starting
			// permissions. If there are none, the forum starts with no permission rows.
			DataProvider.Execute("insert into ms_permissions (forumid, roleid, allowmask, denymask)"
				+ " select {0}, roleid, allowmask, denymask from ms_permissions where forumid = -1", forumId);
			return forumId;
		}

		public static void ChangeForumSortOrder(int forumId, bool moveUp)
		{
			// Siblings are listed in the same sortorder, forumid order used for display. The
			// update template takes the forum id as {0} and its new position as {1}.
			ChangeSortOrder(DataProvider.Query("select forumid from forums"
				+ " where parentid = (select parentid from forums where forumid = {0}) order by sortorder, forumid", forumId),
				"update forums set sortorder = {1} where forumid = {0}", forumId, moveUp);
		}

		/// <summary>
		/// 与相邻的一项交换位置，再按新次序重排 sortorder
		/// </summary>
		private static void ChangeSortOrder(DataTable ids, string update, int id, bool moveUp)
		{
			ArrayList list = new ArrayList();
			foreach (DataRow dr in ids.Rows)
				list.Add((int)dr[0]);
			// IndexOf compares the boxed ints by value; -1 means id is not in the list.
			int i = list.IndexOf(id);
			int j = moveUp ? i - 1 : i + 1;
			// An unknown id, moving the first item up or moving the last item down all leave
			// everything unchanged.
			if (i < 0 || j < 0 || j >= list.Count)
				return;
			list[i] = list[j];
			list[j] = id;
			// Every row is rewritten with its index, so gaps and ties in the old values disappear.
			// For example, ids [5, 8, 9] with 9 moving up become [5, 9, 8] and get orders 0, 1 and
			// 2. Each update is its own statement.
			for (int k = 0; k < list.Count; k++)
				DataProvider.Execute(update, list[k], k);
		}

		#endregion

		#region 帖子

		/// <summary>
		/// Fills the given instance instead of creating one, so GetTopic can pass a Topic and keep
		/// its type; the same object is returned.
		/// </summary>
		private static Post FormatPost(DataRow dr, Post p)
		{
			p.PostId = (int)dr["postid"];
			p.TopicId = (int)dr["topicid"];
			p.ParentId = (int)dr["parentid"];
			p.PostLevel = (int)dr["postlevel"];
			p.SortOrder = (int)dr["sortorder"];
			p.ForumId = (int)dr["forumid"];
			p.UserId = (int)dr["userid"];
			p.Subject = dr["subject"].ToString();
			p.Body = dr["body"].ToString();
			p.Author = dr["postauthor"].ToString();
			p.PostDate = (DateTime)dr["postdate"];
			p.IsApproved = (bool)dr["isapproved"];
			p.IsLocked = (bool)dr["islocked"];
			p.TotalViews = (int)dr["totalviews"];
			return p;
		}

		public static Post GetPost(int postId, bool trackViews)
		{
			// The count is raised before the read, so the returned TotalViews includes this view.
			// For an unknown id the update touches no row and null is returned.
			if (trackViews)
				DataProvider.Execute("update posts set totalviews = totalviews + 1 where postid = {0}", postId);
			DataTable dt = DataProvider.Query("select * from posts where postid = {0}", postId);
			return dt.Rows.Count == 0 ? null : FormatPost(dt.Rows[0], new Post());
		}

		/// <summary>
		/// 主题（第一帖）及其回复数
		/// </summary>
		public static Topic GetTopic(int topicId)
		{
			// The topic is the level-1 post whose topicid matches. totalposts counts only approved
			// replies (postlevel above 1), so the first post is not included.
			DataTable dt = DataProvider.Query("select p.*, (select count(*) from posts r where r.topicid = p.topicid and r.postlevel > 1 and r.isapproved)::int as totalposts"
				+ " from posts p where p.topicid = {0} and p.postlevel = 1", topicId);
			if (dt.Rows.Count == 0)
				return null;
			// The cast holds because FormatPost returns the Topic instance it was given.
			Topic t = (Topic)FormatPost(dt.Rows[0], new Topic());
			t.TotalPosts = (int)dt.Rows[0]["totalposts"];
			// TopicDate is the first post's date.
			t.TopicDate = t.PostDate;
			return t;
		}

		/// <summary>
		/// 第一帖成为主题：其 topicid、parentid 为自己的 postid；作者的发帖数随之增加
		/// </summary>
		public static Post AddPost(Post post, User author)
		{
			// A missing Author falls back to the author's UserName, and the stored date is always
			// DateTime.Now, whatever post.PostDate holds.
			int postId = (int)_Posts.Insert(post.TopicId, post.ParentId, post.PostLevel, post.SortOrder, post.ForumId, author.UserId,
				post.Subject, post.Body, post.Author == null ? author.UserName : post.Author, DateTime.Now, post.IsApproved, post.IsLocked, post.TotalViews);
			// A topic's id is unknown until the insert returns it, so topicid and parentid are set
			// to it afterwards.
			if (post.PostLevel == 1)
				DataProvider.Execute("update posts set topicid = {0}, parentid = {0} where postid = {0}", postId);
			// totalposts rises for every post and totaltopics rises by 1 only for a topic, whether
			// or not the post is approved.
			DataProvider.Execute("update ms_profile set totalposts = totalposts + 1, totaltopics = totaltopics + {1} where userid = {0}",
				author.UserId, post.PostLevel == 1 ? 1 : 0);
			// Re-reads the post without counting a view, so the result carries the stored values;
			// the author is attached so that User needs no lookup.
			Post p = GetPost(postId, false);
			p.User = author;
			return p;
		}

		public static void UpdatePost(Post post)
		{
			// Only subject, body, islocked and isapproved change; ids, level, order, author and
			// date stay as stored.
			DataProvider.Execute("update posts set subject = {1}, body = {2}, islocked = {3}, isapproved = {4} where postid = {0}",
				post.PostId, post.Subject, post.Body, post.IsLocked, post.IsApproved);
		}

		/// <summary>
		/// 删除帖子及其回复；删除主题则删除整个主题
		/// </summary>
		public static void DeletePost(int postId)
		{
			// Removes the post and its direct replies (matching parentid). When the post is a
			// topic, the subquery yields its topicid and every post in the thread goes too. For a
			// reply the subquery is empty, so the topicid test matches nothing and deeper replies
			// stay.
			DataProvider.Execute("delete from posts where postid = {0} or parentid = {0}"
				+ " or topicid = (select topicid from posts where postid = {0} and postlevel = 1)", postId);
		}

		public static void Approve(int postId)
		{
			DataProvider.Execute("update posts set isapproved = true where postid = {0}", postId);
		}

		/// <summary>
		/// 各版块待审核的帖子数（ForumPost）
		/// </summary>
		public static ArrayList GetNoApprovedPostsInForum()
		{
			ArrayList list = new ArrayList();
			// One row per forum with unapproved posts; each becomes a ForumPost through a separate
			// GetForum query.
			foreach (DataRow dr in DataProvider.Query("select forumid, count(*)::int from posts where not isapproved group by forumid order by forumid").Rows)
				list.Add(new ForumPost(GetForum((int)dr[0]), (int)dr[1]));
			return list;
		}

		public static DataTable GetNoApprovedPosts(int forumId)
		{
			// Oldest first.
			return DataProvider.Query("select * from posts where forumid = {0} and not isapproved order by postdate", forumId);
		}

		/// <summary>
		/// 第 0 行为该帖，其后为同一主题中的回复
		/// </summary>
		public static DataTable GetPosts(int postId)
		{
			return GetPosts(postId, false);
		}

		/// <summary>
		/// isAdmin：含未审核的回复
		/// </summary>
		public static DataTable GetPosts(int postId, bool isAdmin)
		{
			// The requested post always comes back as row 0, whatever its level or approval,
			// because postid = {0} sorts true before false. Other rows are replies only (postlevel
			// above 1), so the topic post appears only when it is the one asked for. isAdmin true
			// also lets unapproved replies through.
			return DataProvider.Query("select * from posts where topicid = (select topicid from posts where postid = {0})"
				+ " and (postid = {0} or (postlevel > 1 and (isapproved or {1})))"
				+ " order by postid = {0} desc, sortorder, postid", postId, isAdmin);
		}

		#endregion

		#region 主题

		public static int GetTopicsCount(int forumId)
		{
			// Uses the same TopicsOf filter as GetTopics, so the count matches the pages.
			return (int)DataProvider.Execute("select count(*) from posts p join forums f on f.forumid = p.forumid" + TopicsOf, forumId);
		}

		/// <summary>
		/// pageIndex 从 1 开始
		/// </summary>
		public static DataTable GetTopics(int forumId, int pageSize, int pageIndex)
		{
			// Newest first with postid breaking ties, so pages do not overlap. pageSize 20 and
			// pageIndex 3 give offset 40, which is rows 41 to 60.
			return DataProvider.Query(TopicColumns + TopicsOf + " order by p.postdate desc, p.postid desc limit {1} offset {2}",
				forumId, pageSize, (pageIndex - 1) * pageSize);
		}

		public static DataTable GetTopics(int forumId, int top)
		{
			// The newest top topics, with the same filter and order as the paged overload.
			return DataProvider.Query(TopicColumns + TopicsOf + " order by p.postdate desc, p.postid desc limit {1}", forumId, top);
		}

		// 热帖的列：{0} 点击数、{1} forumid、{2} postid、{3} subject、{4} 版块名
		private const string HotColumns = "select p.totalviews, p.forumid, p.postid, p.subject, f.name"
			+ " from posts p join forums f on f.forumid = p.forumid where p.postlevel = 1 and p.isapproved and ";

		public static DataTable GetHotTopics(ForumType type, int top)
		{
			// The most viewed approved topics across all forums of the type, at any level.
			return DataProvider.Query(HotColumns + "f.forumtype = {0} order by p.totalviews desc, p.postid desc limit {1}", (int)type, top);
		}

		public static DataTable GetHotTopics(int forumId, int top)
		{
			// Same ranking, limited to the forum and its direct children.
			return DataProvider.Query(HotColumns + "(p.forumid = {0} or f.parentid = {0}) order by p.totalviews desc, p.postid desc limit {1}", forumId, top);
		}

		#endregion

		#region 权限

		private static ForumPermission FormatPermission(DataRow dr)
		{
			ForumPermission fp = new ForumPermission();
			fp.ForumId = (int)dr["forumid"];
			fp.RoleId = (int)dr["roleid"];
			// Masks are read as bigint and cast through long into PermissionAccess; the writers
			// below store them the same way.
			fp.AllowMask = (PermissionAccess)(long)dr["allowmask"];
			fp.DenyMask = (PermissionAccess)(long)dr["denymask"];
			return fp;
		}

		private static ArrayList FormatPermissions(DataTable dt)
		{
			ArrayList list = new ArrayList();
			foreach (DataRow dr in dt.Rows)
				list.Add(FormatPermission(dr));
			return list;
		}

		public static ArrayList GetPermissions(int forumId)
		{
			// Every role's row for the forum, ordered by role id.
			return FormatPermissions(DataProvider.Query("select * from ms_permissions where forumid = {0} order by roleid", forumId));
		}

		/// <summary>
		/// 用户所在角色及 Everyone 在该版块的权限
		/// </summary>
		public static ArrayList GetUserPermissions(int forumId, int userId)
		{
			// Rows for the user's roles plus the role named Everyone, whose name is passed as a
			// parameter. A row that matches both tests still appears once, and combining the masks
			// is left to the caller.
			return FormatPermissions(DataProvider.Query("select * from ms_permissions where forumid = {0}"
				+ " and (roleid in (select roleid from ms_usersinroles where userid = {1})"
				+ " or roleid in (select roleid from ms_roles where rolename = {2}))", forumId, userId, "Everyone"));
		}

		public static ForumPermission GetPermission(int forumId, int roleId)
		{
			DataTable dt = DataProvider.Query("select * from ms_permissions where forumid = {0} and roleid = {1}", forumId, roleId);
			// Null when that forum has no row for the role.
			return dt.Rows.Count == 0 ? null : FormatPermission(dt.Rows[0]);
		}

		public static void AddPermission(ForumPermission fp)
		{
			DataProvider.Execute("insert into ms_permissions (forumid, roleid, allowmask, denymask) values ({0}, {1}, {2}, {3})",
				fp.ForumId, fp.RoleId, (long)fp.AllowMask, (long)fp.DenyMask);
		}

		public static void UpdatePermission(ForumPermission fp)
		{
			// Matches on forum and role; when there is no such row, nothing changes.
			DataProvider.Execute("update ms_permissions set allowmask = {2}, denymask = {3} where forumid = {0} and roleid = {1}",
				fp.ForumId, fp.RoleId, (long)fp.AllowMask, (long)fp.DenyMask);
		}

		public static void RemovePermission(ForumPermission fp)
		{
			DataProvider.Execute("delete from ms_permissions where forumid = {0} and roleid = {1}", fp.ForumId, fp.RoleId);
		}

		public static void RemovePermission(int forumId)
		{
			// Clears every role's row for one forum.
			DataProvider.Execute("delete from ms_permissions where forumid = {0}", forumId);
		}

		public static void RemovePermission(Role role)
		{
			// Clears the role's rows in every forum.
			DataProvider.Execute("delete from ms_permissions where roleid = {0}", role.RoleId);
		}

		#endregion

		#region 友情链接

		public static DataTable GetLinks()
		{
			// In display order, with linkid breaking ties.
			return DataProvider.Query("select linkid, title, url, sortorder from links order by sortorder, linkid");
		}

		public static void AddLink(string title, string url)
		{
			// Appends after the largest sortorder, or at 0 when there are no links.
			DataProvider.Execute("insert into links (title, url, sortorder) values ({0}, {1}, (select coalesce(max(sortorder) + 1, 0) from links))", title, url);
		}

		public static void ChangeLinkSortOrder(int linkId, bool moveUp)
		{
			// All links form one list, so ordering is global and not per group.
			ChangeSortOrder(DataProvider.Query("select linkid from links order by sortorder, linkid"),
				"update links set sortorder = {1} where linkid = {0}", linkId, moveUp);
		}

		public static void DeleteLink(int linkId)
		{
			DataProvider.Execute("delete from links where linkid = {0}", linkId);
		}

		#endregion

		#region 资料

		private static Resource FormatResource(DataTable dt)
		{
			// Uses only the first row and returns null when there is none; the data column becomes
			// Text.
			if (dt.Rows.Count == 0)
				return null;
			DataRow dr = dt.Rows[0];
			Resource r = new Resource();
			r.Id = (int)dr["id"];
			r.Code = dr["code"].ToString();
			r.Title = dr["title"].ToString();
			r.Text = dr["data"].ToString();
			r.SortOrder = (int)dr["sortorder"];
			r.Style = (int)dr["style"];
			return r;
		}

		public static Resource GetResource(int id)
		{
			return FormatResource(DataProvider.Query("select * from resources where id = {0}", id));
		}

		public static Resource GetResource(string code)
		{
			// If several resources share a code, the first row the query returns is used.
			return FormatResource(DataProvider.Query("select * from resources where code = {0}", code));
		}

		/// <summary>
		/// pageIndex 从 1 开始
		/// </summary>
		public static DataTable GetResources(int pageSize, int pageIndex)
		{
			// pageSize 10 and pageIndex 2 give offset 10, which is the 11th to 20th resources by
			// sortorder and id.
			return DataProvider.Query("select * from resources order by sortorder, id limit {0} offset {1}", pageSize, (pageIndex - 1) * pageSize);
		}

		public static int ResourcesCount()
		{
			return (int)DataProvider.Execute("select count(*) from resources");
		}

		public static DataTable GetResources(int sty)
		{
			// All resources of one style, unpaged.
			return DataProvider.Query("select * from resources where style = {0} order by sortorder, id", sty);
		}

		public static void DeleteResource(int id)
		{
			DataProvider.Execute("delete from resources where id = {0}", id);
		}

		public static Resource AddResource(Resource r)
		{
			// The generated id is written back into the same object, which is then returned.
			r.Id = (int)DataProvider.Execute("insert into resources (code, title, data, sortorder, style) values ({0}, {1}, {2}, {3}, {4}) returning id",
				r.Code, r.Title, r.Text, r.SortOrder, r.Style);
			return r;
		}

		public static void UpdateResource(Resource r)
		{
			DataProvider.Execute("update resources set code = {1}, title = {2}, data = {3}, sortorder = {4}, style = {5} where id = {0}",
				r.Id, r.Code, r.Title, r.Text, r.SortOrder, r.Style);
		}

		#endregion

		#region 图片

		public static DataTable GetIndexs()
		{
			// Newest first by postdate, with postid breaking ties.
			return DataProvider.Query("select postid, imageurl, subject, comment, postdate from imageindex order by postdate desc, postid desc");
		}

		public static ImageIndex GetIndex(int postId)
		{
			DataTable dt = DataProvider.Query("select * from imageindex where postid = {0}", postId);
			if (dt.Rows.Count == 0)
				return null;
			ImageIndex index = new ImageIndex();
			// PostId comes from the argument and the other fields come from the single matching
			// row; null is returned when there is no row.
			index.PostId = postId;
			index.ImageUrl = dt.Rows[0]["imageurl"].ToString();
			index.Subject = dt.Rows[0]["subject"].ToString();
			index.Comment = dt.Rows[0]["comment"].ToString();
			index.PostDate = (DateTime)dt.Rows[0]["postdate"];
			return index;
		}

		public static void CreateIndex(ImageIndex index)
		{
			DataProvider.Execute("insert into imageindex (postid, imageurl, subject, comment, postdate) values ({0}, {1}, {2}, {3}, {4})",
				index.PostId, index.ImageUrl, index.Subject, index.Comment, index.PostDate);
		}

		public static void UpdateIndex(ImageIndex index)
		{
			// Keyed by postid; every other column is overwritten.
			DataProvider.Execute("update imageindex set imageurl = {1}, subject = {2}, comment = {3}, postdate = {4} where postid = {0}",
				index.PostId, index.ImageUrl, index.Subject, index.Comment, index.PostDate);
		}

		public static void DeleteIndex(int postId)
		{
			DataProvider.Execute("delete from imageindex where postid = {0}", postId);
		}

		public static _Image AddImage(_Image img)
		{
			// The new imageid is written back into img and the same object is returned.
			img.ImageId = (int)DataProvider.Execute("insert into images (creationdate, filename, realfilename, contenttype, contentsize, content)"
				+ " values ({0}, {1}, {2}, {3}, {4}, {5}) returning imageid",
				img.CreationDate, img.FileName, img.RealFileName, img.ContentType, img.ContentSize, img.Content);
			return img;
		}

		/// <summary>
		/// 以该文件名上传的图片的保存名
		/// </summary>
		public static string[] GetImages(string filename)
		{
			// One saved name per upload under that file name, oldest first; an empty array when
			// there are none.
			DataTable dt = DataProvider.Query("select realfilename from images where filename = {0} order by imageid", filename);
			string[] names = new string[dt.Rows.Count];
			for (int i = 0; i < names.Length; i++)
				names[i] = dt.Rows[i][0].ToString();
			return names;
		}

		public static DataTable GetImages()
		{
			// Lists every column except content, so the stored bytes are not loaded.
			return DataProvider.Query("select imageid, creationdate, filename, realfilename, contenttype, contentsize from images order by imageid");
		}

		#endregion

		/// <summary>
		/// 搜索主题：forumId 为版块（含其子版块），-1 为全部；mode 0 为论坛，其它为资讯；keywords 为空则不限
		/// </summary>
		public static DataTable Search(int forumId, string keywords, int mode)
		{
			// forumId -1 lifts the forum filter; otherwise the forum and its direct children
			// count. The type test compares two booleans, so mode 0 keeps only forumtype 0 forums
			// and any other mode keeps only the rest. Matching is a case-insensitive substring
			// test on subject or body, and null keywords are sent as an empty string.
			return DataProvider.Query("select p.* from posts p join forums f on f.forumid = p.forumid"
				+ " where p.postlevel = 1 and p.isapproved and ({0} = -1 or p.forumid = {0} or f.parentid = {0})"
				+ " and (f.forumtype = 0) = ({2} = 0)"
				+ " and (strpos(lower(p.subject), lower({1})) > 0 or strpos(lower(p.body), lower({1})) > 0)"
				+ " order by p.postdate desc, p.postid desc", forumId, keywords == null ? "" : keywords, mode);
		}
	}
}
