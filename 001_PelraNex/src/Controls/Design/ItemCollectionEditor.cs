using System;
using System.ComponentModel.Design;

namespace PelraNex.Controls.Design
{
	/// <summary>
	/// 项集合编辑器的公共基类（框架中的同名类为 internal）；子类以 CreateNewItemTypes 给出可新建的项类型
	/// </summary>
	public class ItemCollectionEditor : CollectionEditor
	{
		public ItemCollectionEditor(Type type) : base(type)
		{
		}
	}
}
