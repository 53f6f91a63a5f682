/*
 * Turns the text box's plain text into HTML for display. Everything is HTML-encoded first. Then
 * only a fixed set of bold, underline and line-break tags is turned back into real tags, and each
 * image tag is rebuilt with a short list of attributes.
 */
using System;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace PelraNex.Controls
{
	[
	ToolboxBitmap(typeof(InnerTextBox), "Resource.Control.bmp"),
	ToolboxData("<{0}:InnerTextBox runat=server></{0}:InnerTextBox>")
	]
	public class InnerTextBox : TextBox
	{
		public virtual string InnerText
		{
			get
			{
				string innertext = this.Text;
				// Encoding comes first, so every character is escaped. The later Replace calls
				// reopen only the exact encoded forms listed: "&lt;b&gt;" becomes "<b>", but
				// "&lt;bR&gt;" or "&lt;i&gt;" stays escaped.
				innertext = this.Page.Server.HtmlEncode( innertext );
				// This runs before the tags are restored, so the spaces inside an encoded image
				// tag also become "&nbsp;". That is why they are turned back into spaces below.
				innertext = innertext.Replace( " ", "&nbsp;" );
				innertext = innertext.Replace( "\r\n","<br>");
				innertext = innertext.Replace("&lt;b&gt;","<b>");
				innertext = innertext.Replace("&lt;/b&gt;","</b>");
				innertext = innertext.Replace("&lt;B&gt;","<B>");
				innertext = innertext.Replace("&lt;/B&gt;","</B>");
				innertext = innertext.Replace("&lt;u&gt;","<u>");
				innertext = innertext.Replace("&lt;/u&gt;","</u>");
				innertext = innertext.Replace("&lt;U&gt;","<U>");
				innertext = innertext.Replace("&lt;/U&gt;","</U>");
				innertext = innertext.Replace("&lt;br&gt;","<br>");
				innertext = innertext.Replace("&lt;BR&gt;","<BR>");
				// Group 2 lazily captures everything after "&lt;img" up to the first "/&gt;" or
				// "&lt;/img&gt;".
				Regex R = new Regex("(&lt;img)(.+?)(/&gt;|&lt;/img&gt;)", RegexOptions.IgnoreCase );
				for ( Match m = R.Match( innertext ); m.Success; m = m.NextMatch() )
				{					
					string tagBody = m.Groups[ 2 ].ToString();
					// Example: "&lt;img&nbsp;src=&quot;a.gif&quot;&nbsp;onclick=x/&gt;" gives the
					// body ' src="a.gif" onclick=x'. The filter below keeps ' src="a.gif"', so the
					// tag becomes '<img src="a.gif"/>'.
					tagBody = tagBody.Replace("&nbsp;", " ");
					tagBody = tagBody.Replace("&quot;", "\"");
					// Only these attributes of the image are kept; any other, such as an event
					// handler, is dropped.
					string attributes = "";
					foreach ( Match a in Regex.Matches( tagBody, "\\s(src|alt|width|height|border)\\s*=\\s*(\"[^\"]*\"|[^\\s\"]+)", RegexOptions.IgnoreCase ) )
						attributes += a.Value;

					// The matches come from the string as it stood before this loop. Each Replace
					// rewrites every identical occurrence at once.
					innertext = innertext.Replace(m.Groups[0].ToString(),"<img" + attributes + "/>" );
				}
				return innertext;
			}
		}
	}
}
