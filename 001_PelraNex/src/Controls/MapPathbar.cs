/*
 * Renders a navigation bar as a div, with optional margin and padding styles, holding an optional
 * image and a span. The span contains the leading Text followed by the Nodes collection, which
 * renders itself with Separator between entries. The control's own properties live in view state,
 * while Nodes keeps its state through IStateManager. SaveViewState, LoadViewState and
 * TrackViewState combine the two into one array: the control's state is in slot 0 and, when
 * present, the nodes' state is in slot 1.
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
	ToolboxBitmap(typeof(MapPathbar), "Resource.Control.bmp"),
	Designer("PelraNex.Controls.Design.NavigationBarDesigner, PelraNex.Controls.Design"),
	ToolboxData("<{0}:MapPathbar runat=server></{0}:MapPathbar>")
	]
	public class MapPathbar : WebControl
	{
		/// <summary>
		/// Created in the constructor, so Nodes is not null unless a caller assigns null.
		/// </summary>
		private NavigateCollection _nodes;
		public MapPathbar():base()
		{
			_nodes = new NavigateCollection();
		}

		[
		PersistenceMode(PersistenceMode.Attribute),
		DefaultValue(0), 
		Category("Appearance")
		]
		public int Padding
		{
			get
			{
				object o = ViewState["Padding"];
				return o == null ? 0 : (int)o; ;
			}
			set
			{
				ViewState["Padding"]=value;
			}
		}
		[
		PersistenceMode(PersistenceMode.Attribute),
		DefaultValue(3), 
		Category("Appearance")
		]
		public int Margin
		{
			get
			{
				object o = ViewState["Margin"];
				return o == null ? 3 : (int)o; ;
			}
			set
			{
				ViewState["Margin"]=value;
			}
		}


		protected override void Render(HtmlTextWriter writer)
		{
			this.AddAttributesToRender(writer);
			// Margin defaults to 3 and Padding to 0; a value of 0 or below writes no style at all.
			if (Margin > 0) writer.AddStyleAttribute(HtmlTextWriterStyle.Margin, Margin.ToString() + "px");
			if (Padding > 0) writer.AddStyleAttribute(HtmlTextWriterStyle.Padding,Padding.ToString() + "px");
			writer.RenderBeginTag(HtmlTextWriterTag.Div);
			if (ImageUrl != string.Empty) RenderImage(writer);
			writer.RenderBeginTag(HtmlTextWriterTag.Span);
			if (Text != string.Empty ) writer.Write(Text);
			_nodes.Render(writer,Separator);
			writer.RenderEndTag();
			writer.RenderEndTag();
		}

		/// <summary>
		/// Wraps the image in a 1px-wide span; the source goes through Util.ResolveUrl, so [theme]
		/// is replaced and the path is resolved against the control.
		/// </summary>
		protected virtual void RenderImage(HtmlTextWriter writer)
		{
			writer.AddAttribute(HtmlTextWriterAttribute.Width, "1px");
			writer.RenderBeginTag(HtmlTextWriterTag.Span);
			writer.AddAttribute(HtmlTextWriterAttribute.Src, Util.ResolveUrl(ImageUrl, this));
			writer.AddAttribute(HtmlTextWriterAttribute.Border, "0");
			writer.RenderBeginTag(HtmlTextWriterTag.Img);
			writer.RenderEndTag();
			writer.RenderEndTag();
		}
		[
		Category("Appearance"),
		DefaultValue(""),
		PersistenceMode(PersistenceMode.Attribute)
		]
		public string Text
		{
			get
			{
				object o = ViewState["Text"];
				return o==null ? string.Empty : (string)o;
			}
			set
			{
				ViewState["Text"]=value;
			}
		}
		[
		Category("Appearance"),
		DefaultValue(""),
		PersistenceMode(PersistenceMode.Attribute),
		Editor(typeof(System.Web.UI.Design.UrlEditor), typeof(System.Drawing.Design.UITypeEditor))
		]
		public string ImageUrl
		{
			get
			{
				object o = ViewState["ImageUrl"];
				return o==null ? string.Empty : (string)o;
			}
			set
			{
				ViewState["ImageUrl"]=value;
			}
		}
		[
		Category("Appearance"),
		DefaultValue(">>"),
		PersistenceMode(PersistenceMode.Attribute)
		]
		public string Separator
		{
			get
			{
				object o = ViewState["Separator"];
				// An unset separator reads as " >> ", with a space on each side.
				return o==null ? " >> ": (string)o;
			}
			set
			{
				ViewState["Separator"]=value;
			}
		}
		[
		Category("Data"),
		DefaultValue(typeof(NavigateCollection), ""), 
		PersistenceMode(PersistenceMode.Attribute)
		]
		public NavigateCollection Nodes
		{
			get
			{ 
				return _nodes; 
			} 
			// A collection assigned after tracking has begun starts tracking at once and has Dirty
			// set to true; before tracking starts, it is only stored.
			set
			{
				_nodes = value;
				if ( this.IsTrackingViewState )
				{
					((IStateManager)_nodes).TrackViewState();
					_nodes.Dirty=true;
				}
			}
		}
		protected override void LoadViewState(object savedState)
		{
			// One slot means only the control's state was saved, two mean the nodes' state was
			// saved as well, matching the layout SaveViewState writes.
			if (savedState != null)
			{
				object[] states = (object[])savedState;
				base.LoadViewState(states[0]);
				if (states.Length>1)
				{
					((IStateManager)Nodes).LoadViewState(states[1]);
				}
			}
		}
		protected override object SaveViewState()
		{
			object baseState = base.SaveViewState();
			object nodesState = ((IStateManager)Nodes).SaveViewState();
			// If both states are null, the result is null. Only the control's state gives a
			// one-slot array. A nodes' state gives two slots even when the control's state is
			// null, so LoadViewState always finds the nodes' state at index 1.
			if (nodesState != null) 
			{
				object[] state = new object[2];
				state[0]=baseState;
				state[1]=nodesState;
				return state;
			}
			else
			{
				if (baseState != null) 
				{
					object[] state = new object[1];
					state[0]=baseState;
					return state;
				}
				return null;
			}
		}
		protected override void TrackViewState()
		{
			base.TrackViewState();
			((IStateManager)Nodes).TrackViewState();
		}
	}
}
