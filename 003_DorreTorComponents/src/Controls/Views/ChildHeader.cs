/*
 * Builds a forum section header. It reads "forumid" and "parent" from the query string, with -1
 * when absent, and publishes the forum's name as the page title. It also sets the template's
 * "menu" list to show the forums under the enclosing group.
 */
using System.Web.UI;
using System.Web.UI.WebControls;

using PelraNex;
using PelraNex.Controls;
using PelraNex.Controls.Template;
using BaseTemplateControl = PelraNex.Controls.Template.BaseTemplateControl;
using PelraNex.Security;


namespace DorreTor.Components.Controls.Views
{
	/// <summary>
	/// 版块页头
	/// </summary>
	public class ChildHeader : BaseTemplateControl
	{
		ListMenu menu;

		protected override void AttachChildControls()
		{
			ContextData c = ContextData.Current;
			forumId = c.GetIntFromQueryString("forumid",-1);
			parent = c.GetIntFromQueryString("parent",-1);
			
			Forum f = forumId>-1?Forums.GetForum(forumId):Forums .GetForum(parent);
			Context.Items.Add("pagetitle",f.Name);
			menu= this.FindControl("menu") as ListMenu;
			if(forumId > -1)
			{
				// Inside the condition, f is replaced by its parent forum, so the menu lists the
				// children of that group parent. Otherwise the menu is hidden. When only "parent"
				// is given, the menu keeps its template settings.
				if(f.ParentId > -1 && (f = Forums.GetForum(f.ParentId)).IsGroup)
				{
					menu.ParentId = f.ForumId;
				}
				else
				{
					menu.Visible = false;
				}
			}
		

		}
		int parent = -1;
		int forumId = -1;
	}
}
