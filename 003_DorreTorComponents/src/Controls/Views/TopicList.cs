/*
 * Renders one forum's topic list inside a templated container. The forum comes from ForumId, which
 * OnLoad replaces with a positive forumid query value. Render builds the header and a new
 * SimpleList of topics on each render. With paging on, topics are fetched one page at a time with
 * a total count for the pager. With paging off, a single short list is shown with a header link to
 * the full list.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using PelraNex;
using PelraNex.Controls;
using System.Data;
using System.ComponentModel;
using DorreTor.Components.Controls.Views;

namespace DorreTor.Components.Controls.Views
{
	/// <summary>
	/// 论坛贴子列表
	/// </summary>
	public class TopicList :TemplateContainer
	{
		[
			Category("Data"),
			Description("论坛标识")
		]
		public int ForumId
		{
			get
			{
				object obj = ViewState["ForumId"];
				return obj == null ? -1 : (int)obj;
			}
			set { ViewState["ForumId"] = value;}
		}
		[
			Category("Data"),
			Description("每页显示数")
		]
		public int PageSize
		{
			get 
			{
				object obj = ViewState["PageSize"];
				return obj == null ? 50 : (int)obj;
			}
			set { ViewState["PageSize"] = value; }
		}


		[
			Category("Functionality"),
			Description("是否允许分页")
		]
		public bool AllowPaging
		{
			get
			{
				object obj = ViewState["AllowPaging"];
				return obj == null || (bool)obj;
			}
			set { ViewState["AllowPaging"] = value; }
		}

		[
			Category("Appearance"),
			Description("列表CSS")
		]
		public string ListCss
		{
			get
			{
				object obj = ViewState["ListCss"];
				return obj == null ? string.Empty : (string)obj;
			}
			set { ViewState["ListCss"] = value; }
		}

		protected override void OnLoad(EventArgs e)
		{
			int id=PelraNex.ContextData.Current.GetIntFromQueryString("forumid",-1);
			// Only ids above 0 replace the property, so a 0 or missing query value keeps what the
			// page set.
			if(id>0)
				ForumId=id;
			base.OnLoad (e);
		}

		protected override void Render(System.Web.UI.HtmlTextWriter writer)
		{
			// Nothing at all is rendered while the forum is unset.
			if(ForumId==-1)
				return;
			Forum forum=Forums.GetForum(ForumId);
			Header.Text="";
			string headerText="<img align='absmiddle' src='"+Globals.UrlBase+"/[theme]images/folder.gif'>";
			if(forum.IsGroup)
				headerText+="<img align='absmiddle' src='"+Globals.UrlBase+"/[theme]images/cate.gif'>";
			headerText+="&nbsp;"+forum.Name;
			// [theme] placeholders become the configured theme path.
			Header.Text=headerText.Replace("[theme]",PelraNex.Configuration.Settings.Theme);
			if(!AllowPaging)
			{
				Header.ShowMoreButton=true;
				Header.MoreImageUrl="~/[theme]images/more1.gif";
				if(forum.IsGroup)
					Header.MoreUrl=Globals.UrlBase+"/showgrouplist.aspx?parent="+ForumId+"";
				else
					Header.MoreUrl=Globals.UrlBase+"/showlist.aspx?forumid="+ForumId+"";
			}
			SimpleList slist=new SimpleList();
			if(ListCss!=string.Empty)
				slist.CssClass=ListCss;
			
			slist.Navigates.Add("<FONT face=\"宋体\">","");
			// {n} indexes a column of the topic row: column 10 is the link text and column 9 fills
			// the postid in the URL.
			slist.Navigates.Add("{10}",Globals.UrlBase+"/ShowOfficialPost.aspx?postid={9}");
			slist.Navigates.Add("({4}/{7})","");
			slist.Navigates.Add("</FONT>","");

			DataTable dt=null;
			// This is an assignment, not a comparison: the list takes AllowPaging, and the branch
			// follows that value.
			if(slist.AllowPaging=AllowPaging)
			{
				int totalData=0;
				dt=Topics.GetTopics(ref totalData,slist.PageSize,slist.PageIndex,ForumId);
				slist.Pagination.TotalData=totalData;
				slist.Pagination.CssClass="default";
			}
			else
				dt=Topics.GetTopics(ForumId,slist.PageSize);
			slist.DataSource=dt;
			slist.MaxLenght=20;
			base.ListItems.Add(slist);
			base.Render (writer);
			if(!AllowPaging)
				writer.Write("<br>");

		}


		public TopicList()
		{
		}
	}
}
