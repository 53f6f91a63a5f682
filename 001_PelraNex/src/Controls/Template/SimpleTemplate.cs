/*
 * When a control built by the template data-binds inside a DataGrid row, each AttributeFormat
 * becomes an HTML attribute on it. The value comes from evaluating its expression against the
 * row's data item, then OnDataBinding runs.
 */
using System;
using System.ComponentModel.Design;

using System.Web.Caching;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace PelraNex.Controls.Template
{
	/// <summary>
	/// DataGrid集合列的简单模版类，可以方便的设置模版
	/// </summary>
	public class SimpleTemplate : PelraNex.Controls.SimpleTemplate
	{
		public SimpleTemplate(Type control, string id) : base(control, id)
		{
		}

		protected override void control_DataBinding(object sender, EventArgs e)
		{

			WebControl control = (WebControl)sender;
			// The sender must be a WebControl directly inside a DataGridItem, otherwise the casts
			// throw.
			DataGridItem container = (DataGridItem)control.NamingContainer;
			
			foreach (AttributeFormat val in AttributeFormats)
			{
				// With no format string the value is cast to string. With "id_{0}" and value 5 it
				// becomes "id_5".
				if (val.FormatString == null || val.FormatString == string.Empty)
					control.Attributes.Add(val.Key, (string)DataBinder.Eval(container.DataItem, val.Expression));
				else
					control.Attributes.Add(val.Key, string.Format(val.FormatString, DataBinder.Eval(container.DataItem, val.Expression)));
			}
			
			OnDataBinding(sender, e);
		}

	}
}
