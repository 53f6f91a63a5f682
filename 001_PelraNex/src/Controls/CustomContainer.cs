/*
 * Renders a page container whose content is a list of ListView controls, each followed by a
 * separator string, and then its child controls. ListItems holds the lists and its state is saved
 * with the control's own view state. A template control set through DataHandler joins the child
 * controls, and SkinFileUrl passes its value on to that handler.
 */
using System;
using System.Drawing;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.ComponentModel;
using System.ComponentModel.Design;

using PelraNex.Controls.Template;
using PelraNex.Controls.Design;

namespace PelraNex.Controls
{
	/// <summary>
	/// CustomContainer 的摘要说明。
	/// </summary>
	[
		Designer(typeof(PelraNex.Controls.Design.CustomContainerDesigner)),
		ToolboxData("<{0}:CustomContainer runat=server></{0}:CustomContainer>"),
		ToolboxBitmap (typeof(CustomContainer),"Resource.ListContainer.bmp")
	]
	public class CustomContainer : FileContainer
	{
		#region 构造和覆盖

		/// <summary>
		/// Created once in the constructor and never replaced, so ListItems needs no setter and the
		/// designer can add to it in place.
		/// </summary>
		private ListCollection _ListItems;
		/// <summary>
		/// The handler is also added to Controls, so it is rendered by RenderChildren after the
		/// lists.
		/// </summary>
		private BaseTemplateControl _DataHandler;

		public CustomContainer()
		{
			this._ListItems = new ListCollection();
		}

		protected override void RenderContents(HtmlTextWriter writer)
		{
			writer.WriteLine("<!-- start: {0} -->", "write list");
			RenderList(writer);
			writer.WriteLine("<!-- end: {0} -->", "write list");

			// Child controls, including any DataHandler, come after the wrapped list output.
			RenderChildren(writer);
		}

		protected void RenderList(HtmlTextWriter writer)
		{
			foreach(ListView list in this._ListItems)
			{
				list.RenderControl(writer);
				// The separator is written after every list, the last one included.
				if(this.Separator != string.Empty)
				{
					writer.Write(this.Separator);
				}
			}
		}

		#endregion

		#region 属性

		[
			Category("Data"),
			DefaultValue(null),
			MergableProperty(false),
			PersistenceMode(PersistenceMode.InnerProperty)
		]
		public ListCollection ListItems 
		{
			get { return _ListItems; }
		}

		[
			Category("Appearance"),
			DefaultValue(""),
			Editor(typeof(System.Web.UI.Design.UrlEditor), typeof(System.Drawing.Design.UITypeEditor)),
			PersistenceMode(PersistenceMode.Attribute)
		]
		public string SkinFileUrl
		{
			get 
			{
				object o = ViewState["SkinFileUrl"];
				return (o == null) ? string.Empty : (string)o ;
			}
			set 
			{
				// If the handler is assigned after this property, it does not receive this value
				// here.
				if(this.DataHandler != null)
					this.DataHandler.FileUrl = value;
				ViewState["SkinFileUrl"] = value;
			}
		}

		[
			Browsable(false)
		]
		public BaseTemplateControl DataHandler
		{
			get { return _DataHandler; }
			// Each assignment adds the new handler to Controls as well as storing it.
			set { this.Controls.Add(_DataHandler = value); }
		}

		[
			Category("Appearance"),
			DefaultValue(""),
			PersistenceMode(PersistenceMode.Attribute)
		]
		public string Separator
		{
			get 
			{
				object o = ViewState["Separator"];
				return (o == null) ? string.Empty : (string)o ;
			}
			set 
			{
				ViewState["Separator"] = value;
			}
		}
		#endregion

		#region 状态处理

		protected override void LoadViewState(object savedState)
		{
			// The array is read in the same order SaveViewState writes it: index 0 is the base
			// state and index 1 is the collection state.
			if (savedState != null){
				// Load State from the array of objects that was saved
				//  at ObjectSaveState.
				object[] myState = (object[])savedState;

				// Load ViewState.
				base.LoadViewState(myState[0]);

				// Call LoadViewState for MyCollection.
				((IStateManager)ListItems).LoadViewState(myState[1]);
			}
		}

		protected override object SaveViewState()
		{
			// Save ViewState.
			object[] allStates = new object[2];
			allStates[0] = base.SaveViewState();

			// Call SaveViewState for MyCollection.
			allStates[1] = ((IStateManager)ListItems).SaveViewState();

			// If both parts are null, null is returned so that no state is stored for this
			// control.
			foreach (object state in allStates)
				if (state != null)
					return allStates;

			return null;
		}

		protected override void TrackViewState()
		{
			// Tracking the collection as well lets its later changes mark it dirty and be saved.
			base.TrackViewState();
			((IStateManager)ListItems).TrackViewState();
		}

		#endregion
	}
}
