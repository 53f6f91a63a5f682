/*
 * Renders a span that sends the browser one step back in its history when clicked. The span shows
 * an optional image, then its text, or "返回" when Text is null.
 */
namespace PelraNex.Controls
{
	using System;
	using System.Web;
	using System.Web.Security;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using System.ComponentModel;
	using System.Drawing;
	using System.Drawing.Design;
	using PelraNex.Controls.Design;

	[ToolboxBitmap(typeof(BackLabel),"Resource.Control.bmp")]
	[ToolboxData("<{0}:BackLabel runat=server></{0}:BackLabel>")]
	public class BackLabel : BaseLabel
	{
		
		protected override void Render(HtmlTextWriter output)
		{
			// A cursor style set by the page is kept; the hand cursor is only a default.
			if(Style["cursor"] == null)
			{
				Style["cursor"] = "hand";
			}
			AddAttributesToRender(output);
			
			// Added after the control's own attributes, so the span always carries this
			// history-back handler.
			output.AddAttribute(HtmlTextWriterAttribute.Onclick,BackLabel.function);

			output.RenderBeginTag(HtmlTextWriterTag.Span);
			// RenderImage comes from BaseLabel and runs only for a non-empty ImageUrl.
			if(ImageUrl != string.Empty)
			{
				RenderImage(output);
			}
			if(Text != null)
			{
				output.Write(Text);
				
			}
			else
			{
				output.Write(_DefaultText);
			}
			output.RenderEndTag();
		}

        private const string function = "javascript:window.history.go(-1)";
		private string GetUrl(object url)
		{
			if(url == null)
			{
				return this.Page.Request.Url.Host;
			}
			else
			{
				return url.ToString();
			}
		}

		/// <summary>
		/// Overridden only to attach designer attributes; BaseLabel still stores the value.
		/// </summary>
		[PersistenceMode(PersistenceMode.Attribute)]
		[Category("Appearance")]
		[DefaultValue("返回")]
		public override string Text
		{
			get
			{
				return base.Text;
			}
			set
			{
				base.Text = value;
			}

		}
		private string _DefaultText = "返回";
	}
}
