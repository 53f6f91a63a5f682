/*
 * Binds the public properties of a data object to child controls whose IDs match the property
 * names and which implement IValue.
 */
namespace PelraNex.Controls
{
	using System;
	using System.ComponentModel;
	using System.Web;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using System.Reflection;

	[ToolboxItem(false)]
	public class ObjectViewControl:BaseTemplateControl
	{
		private object _object;
		/// <summary>
		/// Called only when DataSource is read while still null; this base version returns that
		/// null, so the object must come from the setter or an override.
		/// </summary>
		protected virtual object CreateObject()
		{
			return _object;
		}
		public virtual object DataSource
		{
			get 
			{
				if(this._object == null)
				{
					this._object = CreateObject();
				}
				return this._object;
			}
			set
			{
				this._object=value;
			}
		}
		protected override void AttachChildControls()
		{
			/*
			 解释每一个控件和属性名称相关联 
			 控件id与对象的属性名相同且实现IValue时
			 将自动把属性的值绑定到 该控件中*/
			object o=this.DataSource;
			if(o==null)
				return;
			Type t=o.GetType();
			System.Reflection.PropertyInfo[] pis=t.GetProperties();
			foreach(System.Reflection.PropertyInfo pi in pis)
			{
				IValue label= this.FindControl(pi.Name) as IValue;
				if(label != null)
				{
					label.Value = pi.GetValue(o,null);
				}
			}
		}
	}

}
