/*
 * Gives the MapPathbar design-time verbs, with a single verb that appends a node to Nodes whose
 * text is a fixed prefix plus a running number and whose link is "#". The add is wrapped in
 * component-change notifications and then the control is redrawn. A placeholder is shown while
 * there are no nodes.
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
	public class NavigationBarDesigner : ControlDesigner
	{
		/// <summary>
		/// Static, so the counter is shared by every designer instance in the process: a second bar
		/// continues numbering where the first stopped.
		/// </summary>
		private static int index = 1;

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
				if(_Verbs == null)
					_Verbs = new DesignerVerbCollection( 
						new DesignerVerb[]
							{
								new DesignerVerb("增加连接" , new EventHandler(this.OnAddLnk))
							}
						);
				return _Verbs;
			}
		}

		#endregion

		#region 内部方法

		private void OnAddLnk(object sender, EventArgs e)
		{
			MapPathbar bar = (MapPathbar)this.Component;
			// Returns null when the component has no Nodes property, and then nothing is added.
			PropertyDescriptor descriptor = GetPropertyDescriptor(bar, "Nodes");
			if(descriptor != null)
			{
				//验证行为
				this.RaiseComponentChanging(descriptor);
				//更换行为
				bar.Nodes.Add("位置" + index, "#");
				this.RaiseComponentChanged(descriptor, null, null);
				//刷新状态
				UpdateDesignTimeHtml();
				// The counter advances only after a node was added, so the first three adds
				// produce suffixes 1, 2 and 3.
				index++;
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
						return pd;
					}
				}
			}
			// Linear scan by exact name, the same as the lookup in CustomContainerDesigner.
			return null;
		}

		#endregion

		#region 可视化设计

		public override string GetDesignTimeHtml() 
		{
			MapPathbar bar = (MapPathbar)this.Component;

			if (bar.Nodes.Count == 0) 
			{
				return CreatePlaceHolderDesignTimeHtml("尚未设置");
			} 
			else
				return base.GetDesignTimeHtml();
		}

		#endregion
	}	
}
