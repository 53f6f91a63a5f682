/*
 * Abstract base for label-style web controls. It keeps Text and ImageUrl in view state, refuses
 * child controls, and gives subclasses RenderImage to write an img tag whose source is resolved
 * against this control.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.Design;
using System.Drawing;
using System.Drawing.Design;
using System.ComponentModel;


namespace PelraNex.Controls
{
	/// <summary>
	/// BaseLabel 的摘要说明。
	/// </summary>
	[ToolboxData("<{0}:Label runat=server></{0}:Label>")]
	public abstract class BaseLabel : WebControl
	{
		/// <summary>
		/// An EmptyControlCollection makes the control reject child controls, so visible content
		/// has to come from properties such as Text or from subclass rendering.
		/// </summary>
		protected override ControlCollection CreateControlCollection()
		{
			return new EmptyControlCollection(this);
		}

		protected override void AddAttributesToRender(HtmlTextWriter writer)
		{
			base.AddAttributesToRender(writer);
		}


		protected override void RenderContents(HtmlTextWriter writer)
		{
			this.Render(writer);
		}

		public virtual string Text
		{
			get
			{
				object s = ViewState["Text"];
				// When unset, Text returns null, while ImageUrl returns an empty string.
				return ((s == null) ? null :  (string)s);
			}

			set 
			{
				ViewState["Text"]=value;
			}
		}

		[Category("Appearance")]
		[DefaultValue("")]
		[Editor(typeof(UrlEditor), typeof(UITypeEditor))]
		[PersistenceMode(PersistenceMode.Attribute)]
		public string ImageUrl
		{
			get
			{
				object image=ViewState["Image"];
				return (image==null?string.Empty:(string)image);
			}
			set
			{
				ViewState["Image"]=value;
			}
		}

		protected virtual void RenderImage(HtmlTextWriter writer)
		{
			string imgUrl=ImageUrl;
			
			try
			{
				// If Util.ResolveUrl throws for any reason, the catch keeps the unresolved
				// ImageUrl, so the img tag is still written.
				imgUrl=Util.ResolveUrl(ImageUrl,this);
			}
			catch
			{
				imgUrl=ImageUrl;
			}

			writer.AddAttribute(HtmlTextWriterAttribute.Src,imgUrl);
			writer.AddAttribute(HtmlTextWriterAttribute.Border,"0");
			writer.RenderBeginTag(HtmlTextWriterTag.Img);
			writer.RenderEndTag();
		}
	}
}
