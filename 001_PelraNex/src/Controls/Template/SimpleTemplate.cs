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
	public class SimpleTemplate : ITemplate
	{
		/// <summary>
		/// DataBinding
		/// </summary>
		public event EventHandler DataBinding;

		/// <summary>
		/// Type and ID of the control created once per grid item. AttributeFormats supplies the
		/// attributes set from the item's data.
		/// </summary>
		private Type controltype;
		private string controlId;

		private AttributeFormatCollection _Items;
		/// <summary>
		/// New
		/// </summary>
		public SimpleTemplate(Type control, string id)
		{
			controltype = control;
			controlId = id;
			_Items = new AttributeFormatCollection();
		}

		/// <summary>
		/// 属性格式集合
		/// </summary>
		public AttributeFormatCollection AttributeFormats
		{
			get
			{
				return this._Items;
			}
		}

		/// <summary>
		/// DataBinding
		/// </summary>
		protected virtual void OnDataBinding(object sender, EventArgs e)
		{
			if (DataBinding != null)
			{
				DataBinding(sender, e);
			}
		}

		/// <summary>
		/// 对模版进行数据绑定，这是核心方法
		/// </summary>
		protected virtual void control_DataBinding(object sender, EventArgs e)
		{

			// The sender must be a WebControl whose naming container is a DataGridItem, or the
			// casts throw.
			WebControl control = (WebControl)sender;
			DataGridItem container = (DataGridItem)control.NamingContainer;
			
			foreach (AttributeFormat val in _Items)
			{
				// Without a format string the evaluated value must already be a string. With one,
				// any value is formatted: "user.aspx?id={0}" with 5 gives "user.aspx?id=5".
				if (val.FormatString == null || val.FormatString == string.Empty)
					control.Attributes.Add(val.Key, (string)DataBinder.Eval(container.DataItem, val.Expression));
				else
					control.Attributes.Add(val.Key, string.Format(val.FormatString, DataBinder.Eval(container.DataItem, val.Expression)));
			}
			
			// Subscribers run after the attributes have been set.
			OnDataBinding(sender, e);
		}

		/// <summary>
		/// 为了实现 System.Web.UI.ITemplate 接口，必须实现的方法
		/// 拦截数据绑定
		/// </summary>
		public void InstantiateIn(Control container)
		{
			
			// The type needs a public parameterless constructor and must derive from WebControl.
			// Each item's naming container keeps the shared ID unique.
			Control control=(WebControl)controltype.Assembly.CreateInstance(controltype.FullName);
			control.DataBinding += new EventHandler(control_DataBinding);
			control.ID = controlId;
			container.Controls.Add(control);
		}
	}
}
