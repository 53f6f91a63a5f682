/*
 * Renders a BaseLabel as an anchor whose href is NavigateUrl resolved against the control, with
 * [theme] replaced by the current theme. When ImageUrl is set, the image goes before the text
 * inside the link.
 */
using System.ComponentModel;
using System.Web.UI;

namespace PelraNex.Controls
{
	/// <summary>
	/// A link label: the text (and image) inside an anchor to NavigateUrl.
	/// </summary>
	[ToolboxData("<{0}:LinkLabel runat=server></{0}:LinkLabel>")]
	public class LinkLabel : BaseLabel
	{
		public LinkLabel()
		{
		}

		public LinkLabel(string text, string url)
		{
			Text = text;
			NavigateUrl = url;
		}

		[Category("Behavior"), DefaultValue(""), PersistenceMode(PersistenceMode.Attribute)]
		public string NavigateUrl
		{
			get
			{
				object o = ViewState["NavigateUrl"];
				// An unset URL reads as an empty string.
				return o == null ? string.Empty : (string)o;
			}
			set
			{
				ViewState["NavigateUrl"] = value;
			}
		}

		protected override void Render(HtmlTextWriter output)
		{
			// Base attributes are queued before Href so all of them land on the opening A tag
			// rendered next.
			AddAttributesToRender(output);
			output.AddAttribute(HtmlTextWriterAttribute.Href, Util.ResolveUrl(NavigateUrl, this));
			output.RenderBeginTag(HtmlTextWriterTag.A);
			if (ImageUrl != string.Empty)
				RenderImage(output);
			output.Write(Text);
			output.RenderEndTag();
		}
	}
}
