/*
 * A menu bar for one forum group. At render time it adds a home item for the group, followed by
 * the group's children, nesting sub-groups recursively in the same way as the site header menu.
 */
using System.Data;

using PelraNex;
using PelraNex.Controls;
using PelraNex.Configuration;
using Meta.Common;
using System.Web.UI;
using DorreTor.Components.Providers;

namespace DorreTor.Components.Controls.Views
{
    public class ListMenu : Menubar
    {
        /// <summary>
        /// -1 means not set; Render then takes the id from the "parent" query string, which also
        /// defaults to -1.
        /// </summary>
        private int parent = -1;

        public int ParentId
        {
            get { return parent; }
            set { parent = value; }
        }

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

        protected override void Render(HtmlTextWriter writer)
        {
            if (parent == -1)
                parent = ContextData.Current.GetIntFromQueryString("parent", -1);
            DataTable t = Forums.GetForumGroup(ParentId, 2);
            MenubarItem m = new MenubarItem();
            Forum f = Forums.GetForum(parent);
            // The first item links back to the group itself, labelled with its name plus 首页. E.g.
            // group 5 gives ID default_5, linking to showgrouplist.aspx?parent=5.
            m.Text = f.Name + "首页";
            m.ID = "default_" + f.ForumId.ToString();
            m.NavigateUrl = "~/showgrouplist.aspx?parent=" + parent;

            Items.Add(m);

            InitMenu(t, Items);
            base.Render(writer);
        }
    }
}
