/*
 * Design-time property editor that opens the modal URL picker for an image path. EditValue finds
 * the component being edited and passes it to UrlBuilder.BuildUrl, together with the caption,
 * filter and options from the virtual properties. When the dialog returns nothing, the old value
 * is kept.
 */
namespace PelraNex.Controls.Design
{
	using System;
	using System.ComponentModel;
	using System.Drawing.Design;
	using System.Web.UI.Design;
	using System.Windows.Forms.Design;

	/// <summary>
	/// Subclasses change the dialog by overriding Caption, Filter or Options.
	/// </summary>
	public class ObjectUrlEditor : UITypeEditor
	{
		// 编辑器标题，值取自于属性：UrlEditor.Caption
		protected virtual string Caption
		{
			get{ return "Select Image"; }
		}
		
		// UrlBuilder对话框的文件过滤功能
		protected virtual string Filter
		{
			get{ return "Image Files (*.gif;*.jpg;*.jpeg;*.bmp;*.wmf;*.png)|*.gif;*.jpg;*.jpeg;*.bmp;*.wmf;*.png|All Files (*.*)|*.*"; }
		}

		// UrlEditor.Options
		protected virtual UrlBuilderOptions Options
		{
			get{ return UrlBuilderOptions.None; }
		}
		
		// 重写UITypeEditor的方法，返回编辑器的样式
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.Modal;
		}

		// 执行编辑事件
		public override object EditValue( ITypeDescriptorContext context, IServiceProvider provider, object value )
		{
			if ( provider != null )
			{
				IWindowsFormsEditorService svc = (IWindowsFormsEditorService)provider.GetService( typeof( IWindowsFormsEditorService ) );

				if ( svc != null )
				{
					object instance=null;
					// context.Instance is an object array when several objects are selected; only
					// the first element is checked, and only a BaseItem is edited.
					if(context.Instance is BaseItem)
					{
						instance = context.Instance;
					}
					else if(context.Instance is object[])
					{
						object[] cs = (object[])context.Instance;
						if(cs[0] is BaseItem)
						{
							instance = cs[0];
						}
					}
					if(instance!=null)
					{
						if(instance is IComponent)
						{
							// The current value is passed as the starting URL, so it must be a
							// string or null.
							string str = UrlBuilder.BuildUrl( (IComponent)instance, null, (string)value, Caption, Filter, Options );
							// A null result leaves value unchanged.
							if ( str != null )
								value = str;
						}
					}
				}
			}
			return value;
		}
	}
}
