/*
 * Collection editor that offers six list item types, SimpleList through ForumList, when the user
 * adds an item; the choice comes from the CreateNewItemTypes override.
 */
using System;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Web.UI.Design;
using System.Web.UI.Design.WebControls;
using System.ComponentModel.Design;
using System.Windows.Forms.Design;

namespace PelraNex.Controls.Design{
	public class ListCollectionEditor : ItemCollectionEditor{
		public ListCollectionEditor(Type type)
			: base(type){
		}

		/// <seealso cref="ItemCollectionEditor.CreateNewItemTypes"/>
		protected override Type[] CreateNewItemTypes(){
			return new Type[]{
				
										typeof(SimpleList),
										typeof(SpecialList),
										typeof(SearchList),
										typeof(PictureList),
										typeof(DataColumnList),
										typeof(ForumList)
											};
		}

	}
}
