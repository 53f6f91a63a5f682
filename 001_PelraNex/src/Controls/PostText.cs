/*
 * Renders a post as a full-width table. The rows are a title, an optional header navigation row,
 * the body and an optional footer navigation row, each with its own TableItemStyle. Title and Text
 * are plain fields. IsScroll, Cellpadding and Cellspacing live in ViewState. The two
 * NavigateCollections are saved, loaded and tracked in their own slots through the overridden
 * view-state methods.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace PelraNex.Controls
{
	[
	ToolboxData("<{0}:PostText runat=server></{0}:PostText>"), 
	ToolboxBitmap(typeof(PostText), "Resource.Control.bmp"),
	Designer("PelraNex.Controls.Design.DefaultDesginer, PelraNex.Controls.Design")
	]
	public class PostText : WebControl
	{

		/// <summary>
		/// The four row styles are created with the control and only exposed through getters. This
		/// class does not write them to view state.
		/// </summary>
		private TableItemStyle _TitleStyle =  new TableItemStyle();
		private TableItemStyle _TextStyle =  new TableItemStyle();
		private TableItemStyle _FooterStyle = new TableItemStyle();
		private TableItemStyle _HeaderStyle = new TableItemStyle();
		private NavigateCollection _headerNavigates;
		private NavigateCollection _footerNavigates;

		private string _Title;
		private string _Text;

		/// <summary>
		/// The collections are created here so that rendering and the view-state overrides always
		/// find an instance unless a setter assigns null.
		/// </summary>
		public PostText(): base()
		{
			_headerNavigates = new NavigateCollection();
			_footerNavigates = new NavigateCollection();
		}

		/// <summary>
		/// Emits a table tag instead of the default span. AddAttributesToRender writes the
		/// control's own attributes first, and then the width is forced to 100%.
		/// </summary>
		public override void RenderBeginTag(HtmlTextWriter writer)
		{
			this.AddAttributesToRender(writer);
			writer.AddAttribute(HtmlTextWriterAttribute.Width, "100%");
			// A value of -1 means the attribute was never set, so it is left out.
			if (Cellspacing != -1) writer.AddAttribute(HtmlTextWriterAttribute.Cellspacing, Cellspacing.ToString());
			if (Cellpadding != -1) writer.AddAttribute(HtmlTextWriterAttribute.Cellpadding, Cellpadding.ToString());
			writer.RenderBeginTag(HtmlTextWriterTag.Table);
		}

		public override void RenderEndTag(HtmlTextWriter writer)
		{
			writer.RenderEndTag();
		}

		protected override void RenderContents(HtmlTextWriter writer)
		{
			writer.RenderBeginTag(HtmlTextWriterTag.Tr);
			// Attributes added after the tr is opened apply to the next tag opened, so the
			// alignment and TitleStyle land on the td.
			writer.AddAttribute(HtmlTextWriterAttribute.Align, "center");
			TitleStyle.AddAttributesToRender(writer);
			writer.RenderBeginTag(HtmlTextWriterTag.Td);
			writer.WriteLine("<!-- {0} -->", "标题");
			// Title is written as given, without encoding, so it can carry markup. Text at the
			// body row is written the same way.
			writer.Write(Title);
			writer.RenderEndTag();
			writer.RenderEndTag();

			// The header row is emitted only when the collection has items. The footer row follows
			// the same rule.
			if (HeaderNavigates.Count > 0)
			{
				writer.RenderBeginTag(HtmlTextWriterTag.Tr);
				HeaderStyle.AddAttributesToRender(writer);
				writer.RenderBeginTag(HtmlTextWriterTag.Td);
				writer.WriteLine("<!-- {0} -->", "页眉");
				HeaderNavigates.Render(writer);
				writer.RenderEndTag();
				writer.RenderEndTag();
			}

			writer.RenderBeginTag(HtmlTextWriterTag.Tr);
			writer.AddAttribute(HtmlTextWriterAttribute.Align, "left");
			writer.AddAttribute(HtmlTextWriterAttribute.Valign, "top");
			TextStyle.AddAttributesToRender(writer);
			writer.RenderBeginTag(HtmlTextWriterTag.Td);
			writer.WriteLine("<!-- {0} -->", "正文");
			//滚动时正文放在一个可滚动的 div 中
			if (IsScroll)
			{
				// The div takes TextStyle's height and width, which the td also receives, so the
				// body scrolls inside the cell's size.
				writer.AddAttribute("Style", "OVERFLOW:auto;HEIGHT:" + TextStyle.Height + ";WIDTH:" + TextStyle.Width + ";");
				writer.RenderBeginTag(HtmlTextWriterTag.Div);
			}
			writer.Write(Text);
			// The div is closed only when it was opened, which keeps the td and tr end tags
			// matched.
			if (IsScroll)
				writer.RenderEndTag();
			writer.RenderEndTag();
			writer.RenderEndTag();

			if (FooterNavigates.Count > 0)
			{
				writer.RenderBeginTag(HtmlTextWriterTag.Tr);
				writer.AddAttribute(HtmlTextWriterAttribute.Align, "right");
				writer.AddAttribute(HtmlTextWriterAttribute.Valign, "top");
				FooterStyle.AddAttributesToRender( writer );
				writer.RenderBeginTag(HtmlTextWriterTag.Td);
				writer.WriteLine("<!-- {0} -->", "页脚");
				FooterNavigates.Render(writer);
				writer.RenderEndTag();
				writer.RenderEndTag();
			}
		}

		[
		Category("Data"),
		DefaultValue(""), 
		PersistenceMode(PersistenceMode.InnerProperty)
		] 
		public string Title 
		{ 
			get 
			{ 
				return _Title; 
			} 
			set 
			{ 
				_Title = value; 
			}
		}
		[
		Category("Data"),
		DefaultValue(""), 
		PersistenceMode(PersistenceMode.InnerProperty)
		] 
		public string Text 
		{ 
			get 
			{ 
				return _Text; 
			} 
			set 
			{ 
				_Text = value; 
			}
		}
		[
		Category("Appearance"),
		DefaultValue(false),
		PersistenceMode(PersistenceMode.Attribute)
		]
		public bool IsScroll{ 
			get{
				// A missing entry reads as false.
				object o = ViewState["IsScroll"];
				return ( o != null && (bool)o );
			}
			set{
				ViewState["IsScroll"]=value;
			}
		}
		[
		Category("Appearance"),
		DefaultValue(-1),
		PersistenceMode(PersistenceMode.Attribute)
		]
		public int Cellpadding{ 
			get{
				// Cellpadding is stored under the key "Padding" and Cellspacing under "Margin".
				// Both keys must stay the same between saving and loading.
				object o = ViewState["Padding"];
				return o == null ? -1 : (int)o; 
			}
			set{
				ViewState["Padding"] = value;
			}
		}
		[
		Category("Appearance"),
		DefaultValue(-1),
		PersistenceMode(PersistenceMode.Attribute)
		]
		public int Cellspacing	{ 
			get{
				object o = ViewState["Margin"];
				return o == null ? -1 : (int)o; 
			}
			set{
				ViewState["Margin"] = value;
			}
		}
		[
		Category("Styles"),
		DefaultValue(typeof(TableItemStyle), ""), 
		PersistenceMode(PersistenceMode.InnerProperty)
		] 
		public TableItemStyle TitleStyle 
		{ 
			get 
			{ 
				return _TitleStyle; 
			} 
		}
		[
		Category("Styles"),
		DefaultValue(typeof(TableItemStyle), ""), 
		PersistenceMode(PersistenceMode.InnerProperty)
		] 
		public TableItemStyle HeaderStyle 
		{ 
			get 
			{ 
				return _HeaderStyle; 
			} 
		}
		[
		Category("Styles"),
		DefaultValue(typeof(TableItemStyle), ""), 
		PersistenceMode(PersistenceMode.InnerProperty)
		] 
		public TableItemStyle TextStyle 
		{ 
			get 
			{ 
				return _TextStyle; 
			} 
		}
		[
		Category("Styles"),
		DefaultValue(typeof(TableItemStyle), ""), 
		PersistenceMode(PersistenceMode.InnerProperty)
		] 
		public TableItemStyle FooterStyle 
		{ 
			get 
			{ 
				return _FooterStyle; 
			} 
		}
		[
		Category("Data"),
		DefaultValue(typeof(NavigateCollection), ""), 
		PersistenceMode(PersistenceMode.Attribute)
		] 
		public NavigateCollection HeaderNavigates 
		{ 
			get 
			{ 
				return _headerNavigates; 
			} 
			set 
			{ 
				// If the setter runs after tracking has started, the new collection begins
				// tracking at once and is marked Dirty. Before that point, the TrackViewState
				// override starts its tracking later.
				_headerNavigates = value;
				if (this.IsTrackingViewState)
				{
					((IStateManager)_headerNavigates).TrackViewState();
					_headerNavigates.Dirty=true;
				}
			}
		}
		[
		Category("Data"),
		DefaultValue(typeof(NavigateCollection), ""), 
		PersistenceMode(PersistenceMode.Attribute)
		] 
		public NavigateCollection FooterNavigates 
		{ 
			get 
			{ 
				return _footerNavigates; 
			} 
			set 
			{ 
				_footerNavigates = value;
				if (this.IsTrackingViewState)
				{
					((IStateManager)_footerNavigates).TrackViewState();
					_footerNavigates.Dirty=true;
				}
			}
		}
		/// <summary>
		/// savedState is the three-slot array built by SaveViewState: slot 0 holds the base state,
		/// slot 1 the header collection and slot 2 the footer collection. The slot order must match
		/// in both methods. A null savedState leaves every value at its default.
		/// </summary>
		protected override void LoadViewState(object savedState)
		{
			if ( savedState != null)
			{
				object[] myState = (object[]) savedState;

				base.LoadViewState(myState[0]);

				((IStateManager)HeaderNavigates).LoadViewState(myState[1]);
				((IStateManager)FooterNavigates).LoadViewState(myState[2]);
			}
		}
		protected override object SaveViewState()
		{
			object[] myState = new object[3];

			myState[0] = base.SaveViewState();
			myState[1] = ((IStateManager)HeaderNavigates).SaveViewState();
			myState[2] = ((IStateManager)FooterNavigates).SaveViewState();

			// If all three slots are null, the method returns null so nothing is stored for the
			// control. LoadViewState then receives null.
			foreach (object item in myState)
			{
				if ( item != null ) 
				{
					return myState;
				}
			}
			return null;
		}
		/// <summary>
		/// Base tracking starts first, then tracking for both collections, so changes made from
		/// this point on are recorded for SaveViewState.
		/// </summary>
		protected override void TrackViewState()
		{
			base.TrackViewState();
			((IStateManager)HeaderNavigates).TrackViewState();
			((IStateManager)FooterNavigates).TrackViewState();
		}

	}
}
