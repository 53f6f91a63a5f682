/*
 * Image control that wraps its rendered tag in an anchor opening a new window whenever NavigateUrl
 * is non-empty.
 */
using System.Web.UI.WebControls;

namespace DorreTor.Components.Controls.Views
{
	/// <summary>
	/// Summary description for LinkImage.
	/// </summary>
	public class LinkImage:Image
	{
		public string NavigateUrl
		{
			get
			{
				// The value lives in ViewState so it survives postbacks. When it is unset, the
				// getter returns an empty string and no link is rendered.
				object obj = ViewState["NavigateUrl"];
				return ( obj==null ? string.Empty : (string)obj );
			}

			set
			{		
				ViewState["NavigateUrl"]=value;
			}
		}

		protected override void Render(System.Web.UI.HtmlTextWriter writer)
		{
			if(NavigateUrl != string.Empty)
			{
                // NavigateUrl is a key looked up in Urls.Instance(), not a literal address. The
                // looked-up value is then resolved relative to the control.
                writer.Write("<a href = " + this.ResolveUrl(PelraNex.Configuration.Urls.Instance()[NavigateUrl]) + " Target = '_blank'>");
			}
			base.Render (writer);

			if(NavigateUrl != string.Empty)
			{
				writer.Write("</a>");
			}
		}
	}
}
