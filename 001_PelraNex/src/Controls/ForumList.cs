/*
 * Renders a list control in which each data row, an object array from the ListView base, becomes a
 * block of nested divs. The block holds an optional user panel floated left, then a floated column
 * with an H2 title, an optional H3 header of links, the body text and an optional H3 footer of
 * links. String values are HTML-encoded before they fill the title and text formats. Three
 * NavigateCollections keep their own view state, which is saved beside the base state and restored
 * from the same slot order.
 */
using System.Web;
using HB = System.Web;
using System.Web.Caching;
using System.Web.Security;
using System.Web.SessionState;
using System.ComponentModel;
using System.ComponentModel.Design;
using System;
using System.Data.SqlClient;
using System.Drawing;
using System.Web.UI;
using System.Web.UI.WebControls;
using PelraNex;

namespace PelraNex.Controls {
	/// <summary>
	///		Control
	/// </summary>
	[
		Designer( typeof( PelraNex.Controls.Design.DefaultDesginer ) ),			
		ToolboxBitmap( typeof( ForumList ), "Resource.List.bmp" ),
		ToolboxData("<{0}:ForumList runat=server></{0}:ForumList>" )
	]

	public class ForumList : ListView  
	{
		/// <summary>
		/// Created once in the constructor and exposed only through get-only properties, so markup
		/// and code change these objects in place rather than replacing them.
		/// </summary>
		private Style				_TitleStyle,
									_HeaderStyle,
									_TextStyle,
									_FooterStyle,
									_UserStyle;
		#region sub controls

		private NavigateCollection	_headerNavigates,
									_footerNavigates,
									_userNavigates;

		#endregion

		public ForumList()
		{
			_TitleStyle	= new Style();
			_TextStyle	= new Style();
			_FooterStyle= new Style();
			_HeaderStyle= new Style();
			_UserStyle	= new Style();

			_headerNavigates= new NavigateCollection();
			_footerNavigates= new NavigateCollection();
			_userNavigates	= new NavigateCollection();
		}

		/// <summary>
		/// Any attributes queued by AddAttributesToRender attach to the div opened next, which
		/// wraps the whole list.
		/// </summary>
		public override void RenderBeginTag( HtmlTextWriter writer ) {
			AddAttributesToRender( writer );
			writer.RenderBeginTag( HtmlTextWriterTag.Div );
		}


		public override void RenderEndTag( HtmlTextWriter writer ) {
			writer.RenderEndTag();

		}

		/// <summary>
		/// ItemStyle attributes and anything ListBinding handlers add to the writer are queued
		/// before RenderBeginTag, so all of them land on the item's outer div.
		/// </summary>
		private void RenderBeginTable( HtmlTextWriter writer , object[] src ) {
			ItemStyle.AddAttributesToRender( writer );
			OnListBinding( this , new ListBindingEventArgs( writer , src ) );
			writer.RenderBeginTag( HtmlTextWriterTag.Div );
		}

		private void RenderEndTable( HtmlTextWriter writer ) {
			writer.RenderEndTag();
		}

		/// <summary>
		/// Tag nesting must balance: outer item div, optional user div (closed inside its block), a
		/// floated column div opened here and closed after the footer, then the outer div closed by
		/// RenderEndTable.
		/// </summary>
		protected override void RenderItem( HtmlTextWriter writer , object[] src ) {
			#region comments start
			writer.WriteLine("<!-- Start: {0} -->" , "writeforum" );
			#endregion

			#region write start of table
			RenderBeginTable( writer , src );
			#endregion


			#region User
			if(ShowUserInfo) {
				UserStyle.AddAttributesToRender( writer );
				writer.AddStyleAttribute( "float" , "left" );
				writer.RenderBeginTag( HtmlTextWriterTag.Div);
				
				RenderUser(	writer , src );
				
				writer.RenderEndTag();
			}
			#endregion



			// Floated beside the user panel when that panel is shown; the column holds title,
			// header, text and footer.
			writer.AddStyleAttribute( "float" , "left" );
			writer.RenderBeginTag( HtmlTextWriterTag.Div );

			#region Title 
			writer.WriteLine("<!-- title -->");

			TitleStyle.AddAttributesToRender( writer );
			writer.RenderBeginTag( HtmlTextWriterTag.Div );		

			writer.RenderBeginTag( HtmlTextWriterTag.H2 );
			writer.Write( Util.GetFormatValue( TitleFormat , HtmlEncodeValues( src ) ) );
			writer.RenderEndTag();
			
			#region html div end
			writer.RenderEndTag();
			#endregion
			#endregion

			#region Header
			// The H3 is written even when HeaderNavigates is empty, giving an empty heading; only
			// the link rendering is skipped.
			if(ShowHeader) {
				writer.WriteLine("<!-- header -->");

				HeaderStyle.AddAttributesToRender( writer );
				writer.RenderBeginTag( HtmlTextWriterTag.Div );

				writer.RenderBeginTag( HtmlTextWriterTag.H3 );
				if(HeaderNavigates.Navigates != String.Empty) HeaderNavigates.RenderFormat( writer , src );
				writer.RenderEndTag();

				writer.RenderEndTag();
			}
			#endregion


			#region text
			writer.WriteLine("<!-- text -->");

			TextStyle.AddAttributesToRender( writer );
			writer.RenderBeginTag( HtmlTextWriterTag.Div );
			
			writer.Write( Util.GetFormatValue( TextFormat , HtmlEncodeValues( src ) ) );
			
			writer.RenderEndTag();
			#endregion
			
			#region Footer
			if(ShowFooter) {
				writer.WriteLine("<!-- footer -->");

				FooterStyle.AddAttributesToRender( writer );
				writer.RenderBeginTag( HtmlTextWriterTag.Div );

				writer.RenderBeginTag( HtmlTextWriterTag.H3 );
				if(FooterNavigates.Navigates != String.Empty) FooterNavigates.RenderFormat( writer , src );
				
				writer.RenderEndTag();
				writer.RenderEndTag();
			}
			#endregion

			#region end of structures
			writer.RenderEndTag();
			#endregion
			#region write end table 

			RenderEndTable( writer );
			#endregion

			#region comments end
						writer.WriteLine("<!-- end: {0} -->" , "writeforum");
			#endregion

			// Written after the item's closing comment, so the separator sits between items
			// outside any item markup.
			if (Separator != String.Empty) {
				writer.Write(Separator);
			}
		}


		/// <summary>
		/// Returns a new array so src itself stays unchanged for the navigate collections. Only
		/// strings are encoded; other values pass through, e.g. ["a&lt;b", 5] becomes
		/// ["a&amp;lt;b", 5]. Null input gives null.
		/// </summary>
		private static object[] HtmlEncodeValues( object[] src ) {
			if (src == null) return null;
			object[] encoded = new object[src.Length];
			for (int i = 0; i < src.Length; i++) {
				string s = src[i] as string;
				encoded[i] = (s != null) ? HttpUtility.HtmlEncode( s ) : src[i];
			}
			return encoded;
		}

		/// <summary>
		/// With null src nothing is written, but RenderItem has already opened the user div, so an
		/// empty div is still emitted.
		/// </summary>
		protected void RenderUser(HtmlTextWriter writer , object[] src ) {
			if(src != null) {
				UserNavigates.RenderFormat( writer,src );
			}
		}
		#region Properties

		[
			DefaultValue(true),
			PersistenceMode(  PersistenceMode.Attribute ) ,
			Category("Appearance")
		]
		public bool ShowHeader {
			get {
				// Stored under the "ShowCaption" key rather than the property name; the setter and
				// getter share that key.
				object obj = ViewState["ShowCaption"];
                // A missing entry means the default, true; only an explicit false hides the
                // header.
                return (obj == null) || (bool)obj;			
			}
			set {
				ViewState["ShowCaption"]	= value;
			}
		}
		[
			DefaultValue(true),
			PersistenceMode(  PersistenceMode.Attribute ) ,
			Category("Appearance")
		]
		public bool ShowFooter {
			get {
				object obj = ViewState["ShowFooter"];
                return (obj == null) || (bool)obj;			
			}
			set {
				ViewState["ShowFooter"]	= value;
			}
		}
		[
			DefaultValue(true),
			PersistenceMode(  PersistenceMode.Attribute ) ,
			Category("Appearance")
		]
		public bool ShowUserInfo {
			get {
				object obj = ViewState["ShowUserInfo"];
                return (obj == null) || (bool)obj;			
			}
			set {
				ViewState["ShowUserInfo"]	= value;
			}
		}		
		[
		
		PersistenceMode(  PersistenceMode.Attribute ) ,
		Category("Data"), DefaultValue("") 
		]
		public string TitleFormat {		
			get{
				object o = ViewState["TitleFormat"];
				// Missing state gives an empty format string, which is what Util.GetFormatValue
				// receives for the title.
				return o == null ? String.Empty : (string)o;
			}
			set{
				ViewState["TitleFormat"] = value;
			}    	
		}		
		
		[
		PersistenceMode(  PersistenceMode.Attribute ) ,
		Category("Data"), DefaultValue("") 
	    ]
		public string TextFormat {		
			get{
				object o = ViewState["TextFormat"];
				return o == null ? String.Empty : (string)o;
			}
			set{
				ViewState["TextFormat"] = value;
			}    	
		}
		
		
		[ 
			DefaultValue(typeof(TableItemStyle) ,""),
			PersistenceMode(  PersistenceMode.InnerProperty ) ,
			Category("Styles")
		]
		public Style	TitleStyle {
			get {return this._TitleStyle;}
		}
		
		[ 
			DefaultValue(typeof(TableItemStyle) ,""),
			PersistenceMode(  PersistenceMode.InnerProperty ) ,
			Category("Styles")
		]
		
		public Style	HeaderStyle {
			get {return this._HeaderStyle;}
		}

		[ 
			DefaultValue(typeof(TableItemStyle) ,""),
			PersistenceMode(  PersistenceMode.InnerProperty ) ,
			Category("Styles")
		]
		public Style	TextStyle {
			get {return this._TextStyle;}
		}

		[ 
			DefaultValue(typeof(TableItemStyle) ,""),
			PersistenceMode(  PersistenceMode.InnerProperty ) ,
			Category("Styles")
		]
		public Style	FooterStyle {
			get {return this._FooterStyle;}
		}

		[ 
			DefaultValue(typeof(TableItemStyle) ,""),
			PersistenceMode(  PersistenceMode.InnerProperty ) ,
			Category("Styles")
		]
		public Style	UserStyle {
			get {return this._UserStyle;}
		}
		#endregion

		#region DataFields
		[ 
		DefaultValue(typeof(NavigateCollection) ,""),
		PersistenceMode(  PersistenceMode.Attribute ) ,
		Category("Data")
		]
		public NavigateCollection HeaderNavigates{
			get { return _headerNavigates;}
			// Replacing the collection while tracking starts tracking on the new one and marks it
			// dirty, so its whole contents are written into the next SaveViewState rather than
			// only later changes.
			set {
				_headerNavigates = value;
				if (this.IsTrackingViewState) {
					((IStateManager)_headerNavigates).TrackViewState();
					_headerNavigates.Dirty = true;
				}
			}
		}

		[ 
		DefaultValue(typeof(NavigateCollection) ,""),
		PersistenceMode(  PersistenceMode.Attribute ) ,
		Category("Data")
		]
		public NavigateCollection FooterNavigates{
			get { return _footerNavigates;}
			set {
				_footerNavigates = value;
				if (this.IsTrackingViewState) {
					((IStateManager)_footerNavigates).TrackViewState();
					_footerNavigates.Dirty = true;
				}
			}
		}
		
		[ 
		DefaultValue(typeof(NavigateCollection) ,""),
		PersistenceMode(  PersistenceMode.Attribute ) ,
		Category("Data")
		]
		public NavigateCollection UserNavigates{
			get { return _userNavigates;}
			set {
				_userNavigates = value;
				if (this.IsTrackingViewState) {
					((IStateManager)_userNavigates).TrackViewState();
					_userNavigates.Dirty = true;
				}
			}
		}
		#endregion



		/// <summary>
		/// Slot order must match SaveViewState: 0 base, 1 header, 2 footer, 3 user links. A null
		/// savedState means nothing was saved and every part keeps its current values.
		/// </summary>
		protected override void LoadViewState(object savedState) {
			if (savedState != null) {
				object[] state = (object[])savedState;
				
				base.LoadViewState(state[0]);
				((IStateManager)HeaderNavigates).LoadViewState(state[1]);
				((IStateManager)FooterNavigates).LoadViewState(state[2]);
				((IStateManager)UserNavigates).LoadViewState(state[3]);
			}
		}



		/// <summary>
		/// If all four slots are null the method returns null instead of an array of nulls;
		/// LoadViewState treats that as nothing to restore.
		/// </summary>
		protected override object SaveViewState() {
			object[] state = { base.SaveViewState(),
								 ((IStateManager)HeaderNavigates).SaveViewState(),
								 ((IStateManager)FooterNavigates).SaveViewState(),
								 ((IStateManager)UserNavigates).SaveViewState()};
			foreach (object slot in state) {
				if (slot != null)
					return state;
			}

			return null;
		}


		/// <summary>
		/// Tracking is passed on to each collection, so changes made to them after this call are
		/// recorded in view state as well.
		/// </summary>
		protected override void TrackViewState() {
			base.TrackViewState();
			((IStateManager)HeaderNavigates).TrackViewState();
			((IStateManager)FooterNavigates).TrackViewState();
			((IStateManager)UserNavigates).TrackViewState();
		}
	}
}
