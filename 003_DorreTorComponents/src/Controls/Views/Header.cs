/*
 * Builds the site's top menu bar when the template's child controls are attached. News forum
 * groups come first as nested menu items, then the tool links from the site map file that the
 * current user's roles allow, then a fixed forum link. Group rows are read through Forums and
 * turned into Forum objects by CommonDataProvider. Groups link to a group list page and recurse
 * into their children, while plain forums link to a list page.
 */
using System;
using System.IO;
using System.Data;

using PelraNex;
using PelraNex.Editors;
using PelraNex.Controls;
using PelraNex.Controls.Template;
using BaseTemplateControl = PelraNex.Controls.Template.BaseTemplateControl;
using PelraNex.Configuration;
using Meta.Common;
using PelraNex.Security;
using DorreTor.Components.Providers;

namespace DorreTor.Components.Controls.Views
{
    public class Header: BaseTemplateControl
    {
        private Menubar menus;
        private ContextData context;
        private string selectmenu;

        protected override void AttachChildControls()
        {
            context = ContextData.Current;

            menus = (Menubar)this.FindControl("menus");
            menus.MenuItemStyle.CssClass = "menuitem";

            // GetTools reads from whatever FileLocation points to at call time. The location is
            // therefore set to the site map file just before the call and switched to
            // ~/admin.config straight after.
            AdminSettings.FileLocation = "~/SiteMap.config";

            ToolItemCollection tools = AdminSettings.GetTools();
            AdminSettings.FileLocation = "~/admin.config";

            // Clearing first means the bar holds only the items added below, in this order.
            menus.Items.Clear();
            //菜单
            DataTable t = Forums.GetForumGroup(ForumType.News, 2);
            InitMenu(t, menus.Items);

            selectmenu = GetSelect(tools.ToolItems);
            AddItem(menus, tools.ToolItems);

            AddForum(menus);
        }

        /// <summary>
        /// Recursive: each group row adds its children under the new item's ChildItems, so nesting
        /// depth follows the group tree. Item IDs are "menu_" plus the forum id, e.g. menu_12.
        /// </summary>
        private void InitMenu(DataTable t, MenubarItemCollection ms)
        {
            foreach (DataRow r in t.Rows)
            {
                Forum f = CommonDataProvider.FormatForum(r);
                MenubarItem m = new MenubarItem();
                m.Text = f.Name;
                m.ID = "menu_" + f.ForumId.ToString();
                ms.Add(m);
                if (f.IsGroup)
                {
                    m.NavigateUrl = "~/showgrouplist.aspx?parent=" + f.ForumId.ToString();

                    InitMenu(Forums.GetForumGroup(f.ForumId, 2), m.ChildItems);
                }
                else
                    m.NavigateUrl = "~/showlist.aspx?forumid=" + f.ForumId.ToString();
            }
        }

        /// <summary>
        /// Matches the current page's file name, lowercased and without its extension, against each
        /// tool's Name and then its comma-separated Selects list. E.g. /admin/EditUser.aspx gives
        /// "edituser", and a tool named Users with Selects "edituser,roles" returns "users".
        /// Returns "default" when nothing matches.
        /// </summary>
        private string GetSelect(ToolItem[] tools)
        {
            string fileName = Path.GetFileNameWithoutExtension(Page.Request.FilePath).ToLower();
            foreach (ToolItem item in tools)
            {
                if (item.Name.ToLower() == fileName)
                {
                    return fileName;
                }
                if (item.HasSelects)
                {
                    string[] names = item.Selects.Split(',');
                    foreach (string name in names)
                    {
                        if (name.ToLower() == fileName)
                            return item.Name.ToLower();
                    }
                }
            }
            return "default";
        }

        private void AddItem(Menubar bar, ToolItem[] tools)
        {
            foreach (ToolItem item in tools)
            {
                bool b = true;
                // A tool with roles is shown only if the user is in at least one of them; the
                // assignment inside the condition stops at the first match. Tools without roles
                // are always shown.
                if (item.HasRoles)
                {
                    string[] roles = item.Roles.Split(',');
                    b = false;
                    foreach (string r in roles)
                    {
                        if (b = Roles.IsUserInRole(r))
                            break;
                    }
                }
                if (!b)
                    continue;
                MenubarItem mi = new MenubarItem();
                mi.Text = item.Text;
                mi.ID = item.Name;
                mi.NavigateUrl = item.Href;
                mi.Target = item.Target;
                bar.Items.Add(mi);
            }
        }

        private void AddForum(Menubar bar)
        {
            MenubarItem mi = new MenubarItem();
            mi.Text = "论坛";
            mi.ID = "toolforum";
            mi.NavigateUrl = "~/forum/default.aspx";
            bar.Items.Add(mi);
        }
    }
}
