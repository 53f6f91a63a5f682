using System.ComponentModel;
using System.Web.UI;

namespace PelraNex.Controls
{
	/// <summary>
	/// A CustomContainer whose subclasses set the header look through _HeaderStyle, and whose
	/// Cellpadding and Cellspacing give the padding inside the box and the margin around it, in
	/// pixels.
	/// </summary>
	public class CommonContainer : CustomContainer
	{
		protected TitleBar _HeaderStyle;

		public CommonContainer()
		{
			_HeaderStyle = _Header;
		}

		[Category("Appearance"), DefaultValue(0), PersistenceMode(PersistenceMode.Attribute)]
		public int Cellpadding
		{
			get
			{
				object o = ViewState["Cellpadding"];
				return o == null ? 0 : (int)o;
			}
			set
			{
				ViewState["Cellpadding"] = value;
			}
		}

		[Category("Appearance"), DefaultValue(0), PersistenceMode(PersistenceMode.Attribute)]
		public int Cellspacing
		{
			get
			{
				object o = ViewState["Cellspacing"];
				return o == null ? 0 : (int)o;
			}
			set
			{
				ViewState["Cellspacing"] = value;
			}
		}

		protected override void AddAttributesToRender(HtmlTextWriter writer)
		{
			if (Cellpadding > 0)
				writer.AddStyleAttribute(HtmlTextWriterStyle.Padding, Cellpadding + "px");
			if (Cellspacing > 0)
				writer.AddStyleAttribute(HtmlTextWriterStyle.Margin, Cellspacing + "px");
			base.AddAttributesToRender(writer);
		}
	}
}
