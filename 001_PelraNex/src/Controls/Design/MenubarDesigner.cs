/*
 * Gives the Menubar control its design-time behaviour: resizing is allowed, one designer verb adds
 * a new item to the menu's Items, and the preview HTML comes from the control's own rendering. The
 * add verb finds the Items property through GetPropertyDescriptor, so the change can be reported
 * to the designer before and after the collection is edited. It then asks for the preview to be
 * redrawn.
 */
using System;
using System.ComponentModel;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.Design;
using System.ComponentModel.Design;

namespace PelraNex.Controls.Design
{
	/// <summary>
	/// Summary description for MenubarDesigner.
	/// </summary>
	public class MenubarDesigner : System.Web.UI.Design.ControlDesigner
	{
		/// <summary>
		/// Created on the first read of Verbs and reused afterwards.
		/// </summary>
		private DesignerVerbCollection _Verbs;
		
		/// <summary>
		/// 获取一个值，该值指示控件是否可调整。
		/// </summary>
		/// <value></value>
		/// <returns>如果控件可以调整大小，则为 True，否则为 False。</returns>
		public override bool AllowResize 
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// Designer Action
		/// </summary>
		public override DesignerVerbCollection Verbs
		{
			get
			{
				if (_Verbs == null)
				{
					_Verbs = new DesignerVerbCollection(new DesignerVerb[] {new DesignerVerb("增加菜单项",
						new EventHandler(OnAddButton))});
				}
				return _Verbs;
			}
		}

        /// <summary>
        /// 通过名称获取属性的PropertyDescriptor
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="propName"></param>
        /// <returns></returns>
        internal static PropertyDescriptor GetPropertyDescriptor(Object obj, String propName)
        {
            PropertyDescriptorCollection props = TypeDescriptor.GetProperties(obj);
            // Returns the first property whose name matches exactly, or null when none matches.
            if (props != null)
                foreach (PropertyDescriptor prop in props)
                    if (prop.Name == propName) return prop;

            return null;
        }

        /// <summary>
        /// verbs成员增加栏目项
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
		private void OnAddButton(object sender, EventArgs e)
		{
			Menubar menu = (Menubar)Component;

            PropertyDescriptor propItems = GetPropertyDescriptor(menu, "Items");

			if (propItems != null)
			{
				// Changing and changed notifications bracket the edit so the designer host sees
				// the Items change; with three items already present the new one gets the text
				// MenuItem3.
				RaiseComponentChanging(propItems);
				MenubarItem item = new MenubarItem();
				item.Text = "MenuItem" + menu.Items.Count.ToString();
				menu.Items.Add(item);
				RaiseComponentChanged(propItems, null, null); 
				UpdateDesignTimeHtml();
			}
		}

        /// <summary>
        /// 返回网页设计时刻显示的控件Html
        /// </summary>
        /// <returns></returns>
        public override string GetDesignTimeHtml()
        {
            string s = String.Empty;

            Menubar menu = ((Menubar)this.Component);
            
            // With no items the base rendering has nothing to show, so a text placeholder carrying
            // the control ID is returned instead.
            if (menu.Items.Count == 0)
                return "[Menubar\"" + menu.ID + "\"]" ;

            bool reset = false;
            Unit width = Unit.Empty;

            // An empty width is set to 100% only while the base HTML is produced; the finally
            // block puts the saved empty width back even if rendering throws.
            if (menu.Width == Unit.Empty)
            {
                reset = true;
                width = menu.Width;
                menu.Width = Unit.Percentage(100);
            }

            try
            {
                s = base.GetDesignTimeHtml();
            }
            finally
            {
                if(reset)
                    menu.Width = width;
            }

            return s;
        }
    }
}
