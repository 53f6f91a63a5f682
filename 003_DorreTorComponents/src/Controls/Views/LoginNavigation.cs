/*
 * Builds the signed-in user's greeting and fills two menu bars with links. Profile and password
 * links are always added. The control-panel link is added for any admin role, and the moderation
 * link only for the "Moderates" role. The logout link goes to whichever bar does not hold the
 * moderation link.
 */
using System.Web;
using System.Web.UI.WebControls;
using PelraNex;
using PelraNex.Controls;
using PelraNex.Configuration;
using PelraNex.Controls.Template;
using BaseTemplateControl = PelraNex.Controls.Template.BaseTemplateControl;

namespace DorreTor.Components.Controls.Views
{
	/// <summary>
	/// Summary description for LoginNavigation.
	/// </summary>
	public class LoginNavigation : BaseTemplateControl
	{
		private Menubar Leftbar,Rightbar;
		private PelraNex.ContextData context;
		private Literal Userhi;
		protected override void AttachChildControls()
		{
			Leftbar=(Menubar)this.FindControl("Leftbar");
			Rightbar=(Menubar)this.FindControl("Rightbar");
			Userhi=(Literal)this.FindControl("Userhi");
		
			context=ContextData.Current;
			PelraNex.Security.User user=context.User;
			// The nickname is HTML-encoded because it is placed inside literal markup.
			Userhi.Text="<FONT face='宋体' color='red'>"+HttpUtility.HtmlEncode(user.NickName)+",您好,你已经成功登录!</FONT>";
			

			Leftbar.Items.Add(CreateMenubarItem("帐户资料","~/user/EditProfile.aspx",true));
			// The password page link carries the current user's own id, so that page treats the
			// viewer as the account owner.
			Rightbar.Items.Add(CreateMenubarItem("更改密码","~/admin/security/password.aspx?userid="+user.UserId,true));
	
			// Set before the role checks below run.
			AdminSettings.FileLocation="~/admin.config";
			bool moderatesOnRight=false;
			if(AdminSettings.InAdminRoles())
			{
				Leftbar.Items.Add(CreateMenubarItem("控制面版","~/admin/default.aspx",true));
				if (AdminSettings.InAdminRoles("Moderates")) 
				{
					Rightbar.Items.Add(CreateMenubarItem("版务管理","~/admin/forums/Moderates.aspx",true));
					moderatesOnRight=true;
				}
			}

			// Logout goes to the left bar only when the right bar received the moderation link.
			if(moderatesOnRight)
				Leftbar.Items.Add(CreateMenubarItem("注销登录","~/logout.aspx",false));
			else
				Rightbar.Items.Add(CreateMenubarItem("注销登录","~/logout.aspx",false));
			


		}
		/// <summary>
		/// Builds a menu item; when newWindow is true its target is "_blank", otherwise no target
		/// is set.
		/// </summary>
		public static MenubarItem CreateMenubarItem(string text,string url,bool newWindow)
		{
			MenubarItem item=new MenubarItem();
			item.Text=text;
			item.NavigateUrl=url;
			if (newWindow)
				item.Target="_blank";
			return item;
		}
	}
}
