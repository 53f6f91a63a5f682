/*
 * Exposes the inherited ContentTemplate under the name Template; both names read and write one
 * value.
 */
using System.Web.UI;

namespace PelraNex.Controls.Template
{
	/// <summary>
	/// BaseTemplateControl 的摘要说明。
	/// </summary>
	public abstract class BaseTemplateControl: PelraNex.Controls.BaseTemplateControl
	{
		public ITemplate Template
		{
			get {return ContentTemplate;}
			set {ContentTemplate = value;}
		}
	}
}
