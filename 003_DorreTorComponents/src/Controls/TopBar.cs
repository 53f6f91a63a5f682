/*
 * Builds the top menu in its constructor from the current request. It adds home and list entries,
 * then either login and register links for anonymous visitors, or an admin or account link plus
 * logout for signed-in users. Any exception during the build is swallowed, which leaves the items
 * added before it.
 */
using PelraNex;
using PelraNex.Configuration;
using PelraNex.Controls;

namespace DorreTor.Components.Controls
{
	public class TopBar:PelraNex.Controls.Menubar
	{
		private ContextData context;
		public TopBar()
		{
			try
			{
				context=ContextData.Current;
				PelraNex.Security.User user=context.User;
				Items.Clear();
				Items.Add(CreateMenubarItem("首页","~/default.aspx"));
				Items.Add(CreateMenubarItem(FunctionLabel.ShowGroupList));
				Items.Add(CreateMenubarItem(FunctionLabel.ShowForumList));
				if(!context.Context.Request.IsAuthenticated)
				{
					Items.Add(CreateMenubarItem("登录","~/login.aspx"));
					Items.Add(CreateMenubarItem("注册","~/user/createuser.aspx"));
				}
				else
				{
					AdminSettings.FileLocation = "~/admin.config";
					if(AdminSettings.InAdminRoles())
						Items.Add(CreateMenubarItem("管理","~/admin"));
					else
						Items.Add(CreateMenubarItem("帐户","~/user/EditProfile.aspx"));
					Items.Add(CreateMenubarItem("退出","~/logout.aspx"));
				}
			}
			catch{}
		}

		public static MenubarItem CreateMenubarItem(string text,string url)
		{
			MenubarItem item=new MenubarItem();
			item.Text=text;
			item.NavigateUrl=url;
			return item;
		}

		/// <summary>
		/// Sets only FunctionLabel and an empty Text, with no NavigateUrl.
		/// </summary>
		public static MenubarItem CreateMenubarItem(FunctionLabel fun)
		{
			MenubarItem item=new MenubarItem();
			item.FunctionLabel=fun;
			item.Text="";
			return item;
		}

	}
}
