/*
 * Gives the CustomContainer design-time verbs that add a new list of one of three kinds to the
 * container's ListItems. Each verb wraps the change in component-changing and component-changed
 * notifications and then redraws the control. When the container has no lists and empty header and
 * footer text, it shows a placeholder instead of the rendered HTML.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Web.UI;
using System.Web.UI.Design;
using System.Windows.Forms;

using PelraNex.Controls;

namespace PelraNex.Controls.Design
{
	public class CustomContainerDesigner : ControlDesigner
	{
		/// <summary>
		/// Built on first access to Verbs and reused after that.
		/// </summary>
		private DesignerVerbCollection   _Verbs;

		#region 继承属性

		public override bool AllowResize
		{
			get{ return true; }
		}

		public override DesignerVerbCollection Verbs
		{
			get
			{
				// The labels are shown in the designer's verb menu, and each one is bound to one
				// of the add handlers below.
				if(_Verbs == null)
					_Verbs = new DesignerVerbCollection( 
						new DesignerVerb[]
							{
								new DesignerVerb("简单列表" , new EventHandler(this.OnAddSimple)),
								new DesignerVerb("图片列表" , new EventHandler(this.OnAddImage)),
								new DesignerVerb("搜索列表" , new EventHandler(this.OnAddSearch))
							}
						);
				return _Verbs;
			}
		}

		#endregion

		#region 内部方法

		private void OnAddSimple(object sender, EventArgs e)
		{
			CustomContainer container = (CustomContainer)this.Component;
			// If no property has this name, the handler does nothing and no change is raised.
			PropertyDescriptor descriptor = GetPropertyDescriptor(container, "ListItems");
			if(descriptor != null)
			{
				//验证行为
				this.RaiseComponentChanging(descriptor);
				//更换行为
				SimpleList list = new SimpleList();
				// The change happens between the changing and changed notifications so the design
				// host can record it against the ListItems property.
				container.ListItems.Add(list);
				this.RaiseComponentChanged(descriptor, null, null);
				//刷新状态
				UpdateDesignTimeHtml();
			}
		}

		private void OnAddImage(object sender, EventArgs e)
		{
			CustomContainer container = (CustomContainer)this.Component;
			PropertyDescriptor descriptor = GetPropertyDescriptor(container, "ListItems");
			if(descriptor != null)
			{
				//验证行为
				this.RaiseComponentChanging(descriptor);
				//更换行为
				SpecialList list = new SpecialList();
				// Same steps as OnAddSimple, but a SpecialList is added.
				container.ListItems.Add(list);
				this.RaiseComponentChanged(descriptor, null, null);
				//刷新状态
				UpdateDesignTimeHtml();
			}
		}

		private void OnAddSearch(object sender, EventArgs e)
		{
			CustomContainer container = (CustomContainer)this.Component;
			PropertyDescriptor descriptor = GetPropertyDescriptor(container, "ListItems");
			if(descriptor != null)
			{
				//验证行为
				this.RaiseComponentChanging(descriptor);
				//更换行为
				SearchList list = new SearchList();
				// Same steps as OnAddSimple, but a SearchList is added.
				container.ListItems.Add(list);
				this.RaiseComponentChanged(descriptor, null, null);
				//刷新状态
				UpdateDesignTimeHtml();
			}
		}

		/// <summary>
		/// 获取一个特定的属性描述器对象对CLR属性
		/// </summary>
		/// <param name="obj">包含属性的组件</param>
		/// <param name="propName">属性的名称</param>
		/// <returns></returns>
		internal static PropertyDescriptor GetPropertyDescriptor(object obj, string propName)
		{
			// 获得组件的属性的值
			PropertyDescriptorCollection pdc = TypeDescriptor.GetProperties(obj);

			// 如果属性的值集合为空,提前退出...
			if (pdc != null)
			{
				// 搜索“propName”包含它自身的集合对象
				foreach (PropertyDescriptor pd in pdc)
				{
					// 如果找到具体的对象属性返回一个PropertyDescriptor。
					if (pd.Name == propName)
					{
						// The match is exact and case-sensitive, and the first descriptor with
						// that name is returned.
						return pd;
					}
				}
			}
			return null;
		}

		#endregion

		#region 可视化设计

		public override string GetDesignTimeHtml() 
		{
			CustomContainer container = (CustomContainer)this.Component;

			// The placeholder is used only when all three are empty; any list or any header or
			// footer text switches to the real rendering.
			if (container.ListItems.Count == 0 && container.Header.Text == string.Empty && container.Footer.Text == string.Empty) 
			{
				return CreatePlaceHolderDesignTimeHtml("尚未设置任何属性");
			} 
			else
				return base.GetDesignTimeHtml();
		}

		#endregion
	}	
}
