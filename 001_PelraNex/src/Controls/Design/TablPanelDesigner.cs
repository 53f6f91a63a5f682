/*
 * Supplies design-time behavior for a TabPanel: a resizable surface, an editor verb that appends a
 * new TabItem, and preview HTML. The verb runs OnAddButton, which looks up the Items property
 * descriptor, brackets the change with changing and changed notifications, and then refreshes the
 * preview. GetDesignTimeHtml shows a placeholder text while the panel has no tabs.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Web.UI;
using System.Web.UI.Design;
using System.Web.UI.WebControls;

namespace PelraNex.Controls.Design
{
	public class TablPanelDesigner:ControlDesigner
	{
		/// <summary>
		/// Built lazily by Verbs on first access and reused afterwards.
		/// </summary>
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
				if (this._Verbs == null)
				{
					this._Verbs = new DesignerVerbCollection(new DesignerVerb[]
				{
					#region DesignerVerb
					new DesignerVerb("增加选项卡", new EventHandler(this.OnAddButton))
					#endregion
				});
				}
				return this._Verbs;
			}
		}

		#endregion

		/// <summary>
		/// Scans the object's properties one by one, comparing names exactly and case-sensitively,
		/// and returns null when no property has that name.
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
			TabPanel control = (TabPanel)this.Component;
			PropertyDescriptor propDesc = GetPropertyDescriptor(control, "Items");
			if (propDesc != null)
			{
				// The changing/changed pair tells the designer host that Items is being edited, so
				// the added tab is tracked and persisted rather than left unrecorded.
				this.RaiseComponentChanging(propDesc);
				TabItem item = new TabItem();
				item.Text = item.ID;
				control.Items.Add(item);
				this.RaiseComponentChanged(propDesc, null, null);
				this.UpdateDesignTimeHtml();
			}
		}

		public override string GetDesignTimeHtml()
		{
			TabPanel panel = (TabPanel)this.Component;
			if (panel.Items.Count == 0)
			{
				// With no tabs the preview is plain text, e.g. a panel with ID "tp1" shows
				// [TabPanel-"tp1"].
				return "[TabPanel-\"" + panel.ID + "\"]";
			}
			bool reset = false;
			Unit width = Unit.Empty;
			// An unset width is replaced by 100% only while the base renders. The finally block
			// restores it, so the temporary value is not left on the component even if rendering
			// throws.
			if (panel.Width == Unit.Empty)
			{
				reset = true;
				width = panel.Width;
				panel.Width = Unit.Percentage(100.0);
			}
			string designTimeHtml;
			try
			{
				designTimeHtml = base.GetDesignTimeHtml();
			}
			finally
			{
				if (reset)
				{
					panel.Width = width;
				}
			}
			return designTimeHtml;

		}
	}
}
