/*
 * Loads a user control from the path held in FileUrl during OnLoad and adds it as a child. It then
 * renders that child as its own content. The path is passed through Util.ResolveSinkUrl, together
 * with this control, before loading.
 */
namespace PelraNex.Controls {
	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.Drawing.Design;
	using System.Web;
	using System.Web.SessionState;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	
	[ToolboxData("<{0}:FileContainer runat=server></{0}:FileContainer>"),ToolboxBitmap(typeof(FileContainer),"Resource.ListContainer.bmp")
	,Designer(typeof(PelraNex.Controls.Design.CustomContainerDesigner))]
	public class FileContainer : Container {
		public FileContainer() {

		}

		protected override void OnLoad(EventArgs e) {
			base.OnLoad (e);

			// FileUrl never returns null, so the empty-string test is what skips loading when no
			// path is set.
			if(FileUrl != null && FileUrl != string.Empty) {
				// This runs on every load, postbacks included, because dynamically added controls
				// are not kept between requests and must be added again.
				Control c = Page.LoadControl(Util.ResolveSinkUrl(FileUrl,this));
				Controls.Add(c);
			}
		}

		[Category("Behavior"), DefaultValue(""),PersistenceMode(PersistenceMode.Attribute)
		,Editor(typeof(System.Web.UI.Design.UrlEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public virtual string FileUrl {
			get {
				object fileUrl = ViewState["FileUrl"];
				// An unset entry reads as an empty string, which is also the declared default.
				return fileUrl == null ? string.Empty:(string)fileUrl;
			}
			set {
				ViewState["FileUrl"] = value;
			}
		}

		protected override void RenderContents(HtmlTextWriter writer) {
			RenderChildren(writer);
		}
	}
}
