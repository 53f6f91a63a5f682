/*
 * Restricts the item types this collection editor offers to three: a text box, a drop-down list
 * and a file box input item.
 */
using System;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Web.UI;

namespace PelraNex
{
namespace Controls
{
namespace Design
{
	public class InputCollectionEditor:ItemCollectionEditor
	{

		public InputCollectionEditor(Type type):base(type)
		{
		}
		protected override Type[] CreateNewItemTypes()
		{
			return new Type[]{
								 typeof(InputTextBox),
								 typeof(InputDropDownList),
								 typeof(InputFileBox)
							 };
		}
	}
}
}
}
