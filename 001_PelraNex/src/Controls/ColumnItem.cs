/*
 * Holds one column's display settings for a parent DataColumnList: tooltip, image URL and text
 * kept in view state, a Style, and a NavigateCollection link. SetParentList supplies the parent,
 * which Index and image URL resolution both depend on. Render writes a span carrying the style, an
 * optional image and the link, which is formatted with values the caller passes in. View state is
 * saved as a pair, the base state followed by the link state, and both tracking and loading are
 * forwarded to the link.
 */
using System;
using System.Web;
using System.ComponentModel;
using System.Web.UI;
using System.Web.UI.Design;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace PelraNex.Controls
{
	[ToolboxItem(false)]
	public class ColumnItem:BaseItem
	{
		private Style _Style;
		private NavigateCollection _ColumnLink;
		private DataColumnList _Parent;
		
		public ColumnItem()
			: base()
		{
			_Style = new Style();
			_ColumnLink = new NavigateCollection();
		}
		
		public override string ToString()
		{
			string str = this.GetType().Name;
			// Without an ID the result is only the type name. With ID "colA" it is "ColumnItem -
			// colA".
			if (this.ID != string.Empty)
			{
				str += " - " + this.ID;
			}
			return str;
		}

		public override object Clone()
		{
			ColumnItem obj = (ColumnItem)base.Clone();
			// The copy gets its own clone of the link collection, so later edits to one item's
			// link do not reach the other.
			obj._ColumnLink = (NavigateCollection)this._ColumnLink.Clone();
			return obj;
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual DataColumnList Parent
		{
			get
			{
				return _Parent;
			}
		}

		internal void SetParentList(DataColumnList parent)
		{
			_Parent = parent;
		}

		[Category("Appearance")]
		[DefaultValue("")]
		virtual public string ToolTip
		{
			get
			{
				object o = ViewState["ToolTip"];
				return o == null ? string.Empty : (string)o;
			}
			set
			{
				ViewState["ToolTip"] = value;
			}
		}
		
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		virtual public int Index
		{
			get
			{

				// This is recomputed on every read by searching the parent's Items. It is -1 until
				// SetParentList has been called.
				return Parent == null ? -1 : Parent.Items.IndexOf(this);
			}
		}

		[PersistenceMode(PersistenceMode.InnerProperty)]
		[Category("Appearance")]
		public Style Style
		{
			get
			{
				return this._Style;
			}
		}

		[Category("Data")]
		[DefaultValue(typeof(NavigateCollection), "")]
		[PersistenceMode(PersistenceMode.Attribute)]
		public NavigateCollection Link
		{
			get
			{
				return this._ColumnLink;
			}
			set
			{
				this._ColumnLink = value;
				// A collection assigned after tracking has started is made to track and is marked
				// dirty, so it is recorded in this item's saved state.
				if (this.IsTrackingViewState)
				{
					((IStateManager)this._ColumnLink).TrackViewState();
					this._ColumnLink.Dirty = true;
				}
			}
		}
		[Category("Appearance")]
		[DefaultValue("")]
		[PersistenceMode(PersistenceMode.Attribute)]
		[Editor(typeof(UrlEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public string ImageUrl
		{
			get
			{
				// The value is stored under the key "Image", not "ImageUrl".
				object o = ViewState["Image"];
				return o == null ? string.Empty : (string)o;
			}
			set
			{
				ViewState["Image"] = value;
			}
		}

		[Category("Appearance")]
		[DefaultValue("")]
		[PersistenceMode(PersistenceMode.Attribute)]
		public string Text
		{
			get
			{
				object o = ViewState["Text"];
				return o == null ? string.Empty : (string)o;
			}
			set
			{
				ViewState["Text"] = value;
			}
		}

		protected internal void Render(HtmlTextWriter writer, params object[] src)
		{
			// Style attributes are added before the begin tag so that they land on the span.
			Style.AddAttributesToRender(writer);
			writer.RenderBeginTag(HtmlTextWriterTag.Span);
			if (ImageUrl != string.Empty)
			{
				RenderImage(writer, ImageUrl);
			}
			// The link is written only when its Navigates value is non-empty, and src supplies the
			// values for its format.
			if (Link.Navigates != string.Empty)
			{
				Link.RenderFormat(writer, src);
			}

			writer.RenderEndTag();
		}

		protected virtual void RenderImage(HtmlTextWriter writer, string imageUrl)
		{
			string temp = imageUrl;
			// If resolving against the parent throws, for example because there is no parent, the
			// URL is written unchanged.
			try
			{
				temp = PelraNex.Util.ResolveUrl(imageUrl, this.Parent);
			}
			catch
			{
				temp = imageUrl;
			}
			
			writer.AddAttribute(HtmlTextWriterAttribute.Src, temp);
			writer.AddAttribute(HtmlTextWriterAttribute.Border, "0");
			writer.AddAttribute(HtmlTextWriterAttribute.Align, "absmiddle");
			writer.RenderBeginTag(HtmlTextWriterTag.Img);
			writer.RenderEndTag();
		}

		protected override void LoadViewState(object savedState)
		{
			if (savedState != null)
			{
				object[] myState = (object[])savedState;
				base.LoadViewState(myState[0]);
				// Slot 0 always holds base state. Slot 1 is read only if it exists.
				if (myState.Length > 1)
				{
					((IStateManager)Link).LoadViewState(myState[1]);
				}
				
			}
		}

		protected override object SaveViewState()
		{
			object[] allStates = new Object[2];
			allStates[0] = base.SaveViewState();
			allStates[1] = ((IStateManager)Link).SaveViewState();
			
			// When both slots are null, the method returns null so that no state is stored for
			// this item.
			foreach (object state in allStates)
			{
				if (state != null)
				{
					return allStates;
				}
			}
			return null;
		}

		protected override void TrackViewState()
		{

			base.TrackViewState();
			((IStateManager)Link).TrackViewState();
		}
	} 

	public delegate bool ColumnItemEventHandler(object sender, EventArgs e);
}
