using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Web.UI;
using System.Web.UI.Design;
using System.Web.UI.WebControls;

namespace PelraNex.Controls.Design
{
	/// <summary>
	/// Designer for Menubar. It adds a verb that appends a menu item and widens the preview when no
	/// width is set.
	/// </summary>
	public class MenubarDesigner:ControlDesigner
	{
		private DesignerVerbCollection _Verbs;

		#region call back

		// Summary:
		//     Gets a value indicating the ability to resize a control in the design view.
		//
		// Returns:
		//     true if the control can be resized; otherwise, false.
		public override bool AllowResize { get { return true; } }

		// Summary:
		//     Gets the collection of designer verbs that are supported by the component.
		public override DesignerVerbCollection Verbs
		{
			get
			{
				// Verbs are built once and reused for the lifetime of the designer.
				if (this._Verbs == null)
				{
					string text = "增加菜单项";
					this._Verbs = new DesignerVerbCollection(new DesignerVerb[]{
																				   #region DesignerVerb
																				   new DesignerVerb(text, new EventHandler(this.OnAddButton))
																				   #endregion
																			   });
				}
				return this._Verbs;
			}
		}

		#endregion

		/// <summary>
		/// Exact, case-sensitive name match; returns null when the component has no such property.
		/// </summary>
		internal static PropertyDescriptor GetPropertyDescriptor(object obj, string propName)
		{
			PropertyDescriptorCollection props = TypeDescriptor.GetProperties(obj);
			if (props != null)
			{
				foreach (PropertyDescriptor prop in props)
				{
					if (prop.Name == propName)
					{
						return prop;
					}
				}
			}
			return null;
		}

		private void OnAddButton(object sender, EventArgs e)
		{
			Menubar control = (Menubar)this.Component;
			PropertyDescriptor propDesc = GetPropertyDescriptor(control, "Items");
			if (propDesc != null)
			{
				// The Changing/Changed pair brackets the Add so the designer host sees the Items
				// change and rewrites the markup.
				this.RaiseComponentChanging(propDesc);
				MenubarItem item = new MenubarItem();
				// Uses the count before the add, e.g. 3 items gives "MenuItem3". After a deletion,
				// a new name can repeat an existing one.
				item.Text = "MenuItem" +control.Items.Count.ToString();
				control.Items.Add(item);
				this.RaiseComponentChanged(propDesc, null, null);
				this.UpdateDesignTimeHtml();
			}
		}

		public override string GetDesignTimeHtml()
		{
			Menubar panel = (Menubar)this.Component;
			if (panel.Items.Count == 0)
			{
				// Placeholder when there are no items, e.g. [Menubar"Menubar1"].
				return "[Menubar\"" + panel.ID + "\"]";
			}
			bool flag = false;
			Unit empty = Unit.Empty;
			// An unset width is forced to 100% only for the preview. The finally block restores it
			// even if base rendering throws.
			if (panel.Width == Unit.Empty)
			{
				flag = true;
				empty = panel.Width;
				panel.Width = Unit.Percentage(100.0);
			}
			string designTimeHtml;
			try
			{
				designTimeHtml = base.GetDesignTimeHtml();
			}
			finally
			{
				if (flag)
				{
					panel.Width = empty;
				}
			}
			return designTimeHtml;
		}

	}
}
