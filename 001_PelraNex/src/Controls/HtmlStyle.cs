/*
 * Writes a stylesheet link tag in place of literal text: Render fills linkFormat with Href, passed
 * through Utils.ResolveSinkUrl, and with Media. Both values live in ViewState. When unset, Href
 * reads as an empty string and Media reads as screen.
 */
namespace PelraNex.Controls {
	using System;
	using System.Security.Permissions;
	using System.Web.UI;
    using System.ComponentModel;
    using System.ComponentModel.Design;
	using System.Web.UI.HtmlControls;

    [ToolboxItemAttribute(false)]
	public class HtmlStyle:LiteralControl
	{
		/// <summary>
		/// Slot 0 takes the resolved Href and slot 1 takes the media value.
		/// </summary>
		private static string linkFormat  = "<link rel=\"stylesheet\" href=\"{0}\" type=\"text/css\" media=\"{1}\" />";

		[
		Category("Behavior"),
		DefaultValue("screen"),
		PersistenceMode(PersistenceMode.Attribute)
		]
		public virtual string Media{
			get{
                object o = ViewState["Media"];
                return ( o == null ) ? "screen" : (string)o;
			}
			set{
                ViewState["Media"] = value;
			}
		}

		[
		Category("Behavior"),
		DefaultValue(""),
		PersistenceMode(PersistenceMode.Attribute)
		]
		public virtual string Href{
			get{
                object o = ViewState["Href"];
                return ( o == null ) ? string.Empty : (string)o;
			}
			set{
                ViewState["Href"] = value;
			}		
		}

		protected override void Render(HtmlTextWriter writer) {		
            // WriteLine appends a line break after the tag, so several of these controls put one
            // link per line.
            writer.WriteLine(linkFormat , Utils.ResolveSinkUrl(Href) , Media);
		}
	}
}
