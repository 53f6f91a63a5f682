/*
 * Abstract box control rendered as an outer div that holds a TitleBar header, an inner content div
 * with the children, and a footer TitleBar shown unless ShowFooter is false. RenderBeginTag opens
 * both divs and RenderEndTag closes them around the footer, so the two calls must stay paired.
 */
namespace PelraNex.Controls {
	using System;
	using System.ComponentModel;
	using System.Web;
	using System.Web.SessionState;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	
	public abstract class Container : WebControl {
		protected TitleBar _Header;
		protected TitleBar _Footer;
		public Container() {
			_Header = new TitleBar(this);
			_Footer = new TitleBar(this);
		}
		protected override void OnPreRender(EventArgs e) {
			if(ID == null) {
				// Ensures there is an ID before rendering, since the content div id is built from
				// it: ID "box" gives "box-content".
				ID = UniqueID;
			}
			base.OnPreRender (e);
		}
		protected override void AddAttributesToRender(HtmlTextWriter writer) {
			base.AddAttributesToRender (writer);
		}

		[Category("Styles"), DefaultValue(""),PersistenceMode(PersistenceMode.InnerProperty),MergableProperty(false)]
		public virtual TitleBar Header {
			get {
				return _Header;
			}
		}
		[Category("Styles"), DefaultValue(""),PersistenceMode(PersistenceMode.InnerProperty),MergableProperty(false)]
		public virtual TitleBar Footer {
			get {
				return _Footer;
			}
		}
		[Category("Appearance"), DefaultValue(""),PersistenceMode(PersistenceMode.Attribute)]
		public bool ShowFooter {
			get {
				object obj = ViewState["ShowFooter"];
				// A value unset in ViewState reads as true, so the footer renders by default.
				return obj == null || (bool)obj;
			}
			set {
				ViewState["ShowFooter"] = value;
			}
		}

		public override void RenderBeginTag( HtmlTextWriter writer) {
			AddAttributesToRender(writer);
			writer.RenderBeginTag(HtmlTextWriterTag.Div);
			// The collapse button targets only the content div, while the close button targets the
			// whole box by the id the base writes (its ClientID).
			if(Header.ShowCollapseButton) {
				_Header.CollapseContentId = ID+"-content";
			}
			if(Header.ShowCloseButton) {
				Header.CloseContentId = ClientID;
			}
			Header.RenderControl(writer);
			writer.AddAttribute(HtmlTextWriterAttribute.Id,ID+"-content");
			writer.RenderBeginTag(HtmlTextWriterTag.Div);
		}
		public override void RenderEndTag(HtmlTextWriter writer) {
			// Closes the inner content div first, so the footer sits outside it but still inside
			// the outer div.
			writer.RenderEndTag();
			if(ShowFooter) {
				_Footer.RenderControl(writer);
			}
			writer.RenderEndTag();
		}
	}
}
