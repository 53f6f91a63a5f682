using System;
using System.Web;
using System.ComponentModel;
using System.Drawing;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace PelraNex.Controls
{
	[ToolboxBitmap(typeof(BackLabel), "Resource.Control.bmp"),
	ToolboxData("<{0}:BackLabel runat=server></{0}:BackLabel>")]
	public class BackLabel : BaseLabel
	{
		/// <summary>
		/// 返回
		/// </summary>
		private const string function = "javascript:window.history.go(-1)";

		/// <summary>
		/// Clicking the span goes back one page in browser history. The "hand" cursor is applied
		/// only when no cursor style was set.
		/// </summary>
		protected override void  Render(HtmlTextWriter output)
		{
			if (Style["cursor"] == null) Style["cursor"] = "hand";
			
			AddAttributesToRender(output);
			output.AddAttribute(HtmlTextWriterAttribute.Onclick, function);
			output.RenderBeginTag(HtmlTextWriterTag.Span);
			
			if (ImageUrl != string.Empty)
			{
				RenderImage(output);
			}
			// Falls back to _Text only when the base Text returns null.
			if (Text != null) output.Write(Text);
			else output.Write(this._Text);
			output.RenderEndTag();
		}

		private string GetUrl(object url)
		{
			// With no value the current request's host is returned.
			if (url == null) return this.Page.Request.Url.Host;
			else return url.ToString();
		}

		private string _Text = "返回";
		[DefaultValue("返回")]
		[Category("Appearance")]
		[PersistenceMode(PersistenceMode.Attribute)]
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
	}
}
