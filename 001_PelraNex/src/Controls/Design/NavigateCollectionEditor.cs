/*
 * Lets the designer edit a NavigateCollection as a list of LinkItem objects. GetItems turns each
 * key and its value into a LinkItem, the editor lets the user change them, and SetItems clears the
 * collection and writes the edited pairs back.
 */
using System;
using System.Web.UI;
using System.ComponentModel.Design;
using System.Web.UI.Design.WebControls;

namespace PelraNex.Controls.Design {
	#region 菜单集合

	public class NavigateCollectionEditor : CollectionEditor 
	{
		public NavigateCollectionEditor(Type type) : base(type)
		{
			
		}

		protected override Type[] CreateNewItemTypes() {
			Type[] types = new Type[1];
			types[0] = typeof(LinkItem);
			return types;
		}

		protected override Type CreateCollectionItemType() {
			return typeof(LinkItem);
		}

		/// <summary>
		/// 拾出集合中的元素
		/// </summary>
		/// <param name="editValue">待拾出元素的集合</param>
		protected override object[] GetItems(object editValue) 
		{
			// Any other value opens the editor with no items.
			if(editValue  is NavigateCollection)
			{
				NavigateCollection collection = (NavigateCollection)editValue;
				
				object[] items = new object[collection.Keys.Count];
				for(int i=0;i<collection.Keys.Count;i++)
				{
					string key = collection.Keys[i];
					items[i] = new LinkItem(key,collection[key]);
				}
				return items;
			}
			else
				return new object[0];
		}

		/// <summary>
		/// 将一个元素集合转化为对应的集合
		/// </summary>
		protected override object SetItems(object editValue, object[] value) 
			{
				if(editValue is NavigateCollection)
				{
                    NavigateCollection collection = (NavigateCollection)editValue;
					// The collection is rebuilt from scratch, so removed entries vanish and the
					// order follows the editor list; items whose Text is still empty, such as a
					// new untouched LinkItem, are dropped.
					collection.Clear();
					for(int i=0;i<value.Length;i++)
					{
						LinkItem item = (LinkItem)value[i];
						if(item.Text!= string.Empty)
						{
							collection.Add(item.Text,item.Link);
						}
					}
				}
				return editValue;
		}
	}

	#endregion 
}
