/*
 * Web control that renders a title bar as one outer div. Inside it are an optional left icon, the
 * title text, and optional close, collapse and "more" buttons, each drawn by its own Media control
 * inside a floated span. Every setting lives in view state, and unset values read as an empty
 * string or false, so a new bar renders only the text span. Render writes its sections in a fixed
 * order, queuing each section's attributes just before the span they belong to.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Drawing;
using System.Web.SessionState;
using System.Web.UI.WebControls;
using System.ComponentModel;
using System.Drawing.Design;
using PelraNex.Controls;


namespace PelraNex.Controls
{

	/// <summary>
	/// TitleBar 的摘要说明。
	/// </summary>
	[
	 ToolboxData("<{0}:TitleBar runat=server></{0}:TitleBar>"),
	 ToolboxBitmap(typeof(TitleBar),"Resource.Control.bmp")
	]
	public class TitleBar : WebControl
	{
		/// <summary>
		/// Set only by the constructors. When the bar is reached through a TitleBar reference, the
		/// hiding Parent property returns this field, which is null after the parameterless
		/// constructor even if the bar sits in a control tree.
		/// </summary>
		Control _Parent;

		public TitleBar()
		{
			_Parent=null;
		}

		/// <summary>
		/// The given control is only recorded for Parent; this constructor does not add the bar to
		/// that control's Controls.
		/// </summary>
		public TitleBar(WebControl parent)
		{
			_Parent=parent;
		}


		/// <summary>
		/// In Render this becomes the collapse button's MediaUrl, and ExpandImageUrl becomes its
		/// HideMediaUrl.
		/// </summary>
		[Category("Appearance")]
		[Editor(typeof(System.Web.UI.Design.UrlEditor), typeof(System.Drawing.Design.UITypeEditor))]
		[PersistenceMode(PersistenceMode.Attribute)]
		public string CollapseImageUrl {
			get {
				object s = ViewState["CollapseImageUrl"];
				return ((s == null) ? String.Empty : (string)s);
			}
			set {
				ViewState["CollapseImageUrl"] = value;
			}
		}


		[Category("Appearance")]
		[Editor(typeof(System.Web.UI.Design.UrlEditor), typeof(System.Drawing.Design.UITypeEditor))]
		[PersistenceMode(PersistenceMode.Attribute)]
		public string ExpandImageUrl {
			get {
				object s = ViewState["ExpandImageUrl"];
				return ((s == null) ? String.Empty : (string)s);
			}
			set {
				ViewState["ExpandImageUrl"] = value;
			}
		}


		[Category("Appearance")]
		[Editor(typeof(System.Web.UI.Design.UrlEditor), typeof(System.Drawing.Design.UITypeEditor))]
		[PersistenceMode(PersistenceMode.Attribute)]
		public string CloseImageUrl {
			get {
				object s = ViewState["CloseImageUrl"];
				return ((s == null) ? String.Empty : (string)s);
			}
			set {
				ViewState["CloseImageUrl"] = value;
			}
		}


		[Category("Appearance")]
		[Editor(typeof(System.Web.UI.Design.UrlEditor), typeof(System.Drawing.Design.UITypeEditor))]
		[PersistenceMode(PersistenceMode.Attribute)]
		public string MoreImageUrl {
			get {
				object s = ViewState["MoreImageUrl"];
				return ((s == null) ? String.Empty : (string)s);
			}
			set {
				ViewState["MoreImageUrl"] = value;
			}
		}


		[Category("Appearance")]
		[Editor(typeof(System.Web.UI.Design.UrlEditor), typeof(System.Drawing.Design.UITypeEditor))]
		[PersistenceMode(PersistenceMode.Attribute)]
		public string ImageUrl {
			get {
				object s = ViewState["ImageUrl"];
				return ((s == null) ? String.Empty : (string)s);
			}
			set {
				ViewState["ImageUrl"] = value;
			}
		}


		[Category("Appearance")]
		[Editor(typeof(System.Web.UI.Design.UrlEditor), typeof(System.Drawing.Design.UITypeEditor))]
		[PersistenceMode(PersistenceMode.Attribute)]
		public string BackImageUrl {
			get {
				object s = ViewState["BackImageUrl"];
				return ((s == null) ? String.Empty : (string)s);
			}
			set {
				ViewState["BackImageUrl"] = value;
			}
		}


		/// <summary>
		/// Passed as the more button's NavigateUrl; it is used only when ShowMoreButton is true.
		/// </summary>
		[Category("Appearance")]
		[Editor(typeof(System.Web.UI.Design.UrlEditor), typeof(System.Drawing.Design.UITypeEditor))]
		[PersistenceMode(PersistenceMode.Attribute)]
		public string MoreUrl {
			get {
				object s = ViewState["MoreUrl"];
				return ((s == null) ? String.Empty : (string)s);
			}
			set {
				ViewState["MoreUrl"] = value;
			}
		}

		[Category("Appearance")]
		[PersistenceMode(PersistenceMode.Attribute)]
		public bool ShowMoreButton
		{
			get
			{
				object s = ViewState["ShowMoreButton"];
				// A missing entry becomes a boxed false so the cast succeeds; a stored value that
				// is not a bool would make the cast throw.
				return (bool)((s == null) ? false : s);
			}

			set
			{
				ViewState["ShowMoreButton"] = value;
			}
		}

		[Category("Appearance")]
		[PersistenceMode(PersistenceMode.Attribute)]
		public bool ShowCloseButton
		{
			get
			{
				object s = ViewState["ShowCloseButton"];
				return (bool)((s == null) ? false : s);
			}

			set
			{
				ViewState["ShowCloseButton"] = value;
			}
		}


		
		[Category("Appearance")]
		[PersistenceMode(PersistenceMode.Attribute)]
		public bool ShowCollapseButton
		{
			get
			{
				object s = ViewState["ShowCollapseButton"];
				return (bool)((s == null) ? false : s);
			}

			set
			{
				ViewState["ShowCollapseButton"] = value;
			}
		}


		/// <summary>
		/// Given to the close button's Media as ContentId, with CanHideContent set;
		/// CollapseContentId plays the same part for the collapse button.
		/// </summary>
		[Category("Appearance")]
		[PersistenceMode(PersistenceMode.Attribute)]
		public string CloseContentId {
			get {
				object s = ViewState["CloseContentId"];
				return ((s == null) ? String.Empty : (string)s);
			}
			set {
				ViewState["CloseContentId"] = value;
			}
		}

		[Category("Appearance")]
		[PersistenceMode(PersistenceMode.Attribute)]
		public string CollapseContentId {
			get {
				object s = ViewState["CollapseContentId"];
				return ((s == null) ? String.Empty : (string)s);
			}
			set {
				ViewState["CollapseContentId"] = value;
			}
		}



		[Category("Appearance")]
		[PersistenceMode(PersistenceMode.Attribute)]
		[DefaultValue("")]
		public string Text
		{
			get {
				object s = ViewState["Text"];
				return ((s == null) ? String.Empty : (string)s);
			}
			set 
			{
				ViewState["Text"]=value;
			}
		}



		/// <summary>
		/// Kept out of the property grid and out of designer serialization, because its value comes
		/// only from the constructor.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public new Control Parent
		{get{return _Parent;}}
		

		protected override void Render(HtmlTextWriter writer)
		{
			// WebControl's id, class and style attributes are queued first, so they land on the
			// outer div opened by the next RenderBeginTag.
			AddAttributesToRender(writer);

			if(BackImageUrl!=null&&BackImageUrl!=String.Empty)
			{
				// The background image is resolved against this control and added as a style on
				// that same outer div.
				writer.AddStyleAttribute(HtmlTextWriterStyle.BackgroundImage,Util.ResolveUrl(BackImageUrl,this));
			}

			writer.RenderBeginTag(HtmlTextWriterTag.Div);

			// The left icon gets ImageUrl unresolved, whereas BackImageUrl goes through
			// Util.ResolveUrl.
			if(ImageUrl!=String.Empty)
			{
				Media m=new Media();
				m.MediaUrl=ImageUrl;
				// Queued attributes and styles apply only to the next RenderBeginTag, so each
				// section adds them just before opening its own span.
				writer.AddAttribute(HtmlTextWriterAttribute.Id,"__left");
				writer.AddStyleAttribute("float","left");
				writer.AddStyleAttribute(HtmlTextWriterStyle.Width,"1");
				writer.AddStyleAttribute(HtmlTextWriterStyle.Padding,"2");
				writer.RenderBeginTag(HtmlTextWriterTag.Span);

				m.Style["align"]="left";
				m.RenderControl(writer);
				writer.RenderEndTag();
			}

			writer.AddAttribute(HtmlTextWriterAttribute.Id,"__title");
			writer.AddStyleAttribute("float","left");
			writer.AddStyleAttribute(HtmlTextWriterStyle.Padding,"2");
			writer.RenderBeginTag(HtmlTextWriterTag.Span);
			// HtmlTextWriter.Write emits Text as-is, so any markup it contains is rendered as
			// markup.
			writer.Write(Text);
			writer.RenderEndTag();

			// Close, collapse and more all float right, so in standard CSS the first one written,
			// close, sits farthest right.
			if(ShowCloseButton)
			{
				Media m=new Media();
				m.MediaUrl=CloseImageUrl;
				m.ContentId=CloseContentId;
				m.CanHideContent=true;
				m.ToolTip="关闭";
				writer.AddAttribute(HtmlTextWriterAttribute.Id,"__close");				
				writer.AddStyleAttribute(HtmlTextWriterStyle.Padding,"2");
				writer.AddStyleAttribute("float","right");
				writer.RenderBeginTag(HtmlTextWriterTag.Span);
				m.RenderControl(writer);
				writer.RenderEndTag();
			}


			if(ShowCollapseButton)
			{
				Media m=new Media();
				m.ContentId=CollapseContentId;
				m.CanHideContent=true;
				m.MediaUrl=CollapseImageUrl;
				m.HideMediaUrl=ExpandImageUrl;
				m.ToolTip="折叠展开";
				writer.AddAttribute(HtmlTextWriterAttribute.Id,"__collapse");
				writer.AddStyleAttribute("float","right");
				writer.AddStyleAttribute(HtmlTextWriterStyle.Width,"1");
				writer.AddStyleAttribute(HtmlTextWriterStyle.Padding,"2");
				writer.RenderBeginTag(HtmlTextWriterTag.Span);

				m.Style["align"]="right";
				m.RenderControl(writer);
				writer.RenderEndTag();
			}
			
			// Unlike the close and collapse buttons, this Media gets a NavigateUrl and sets
			// neither ContentId nor CanHideContent.
			if(ShowMoreButton)
			{
				Media m=new Media();
				m.MediaUrl=MoreImageUrl;
				m.NavigateUrl=MoreUrl;
				m.ToolTip="更多";
				writer.AddAttribute(HtmlTextWriterAttribute.Id,"__more");
				writer.AddStyleAttribute(HtmlTextWriterStyle.Padding,"2");
				writer.AddStyleAttribute("float","right");
				writer.RenderBeginTag(HtmlTextWriterTag.Span);
				m.RenderControl(writer);
				writer.RenderEndTag();
			}

			
			
			// Each span above is closed right after its content, so this closes the outer div.
			writer.RenderEndTag();
		}
	}
}
