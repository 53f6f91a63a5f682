/*
 * Template control that contributes nothing of its own; the page shows only what the template and
 * BaseTemplateControl provide.
 */
using System.Web.UI;
using System.Web.UI.WebControls;
using DorreTor.Components;
using PelraNex;
using PelraNex.Configuration;
using PelraNex.Controls;
using PelraNex.Controls.Template;
using BaseTemplateControl = PelraNex.Controls.Template.BaseTemplateControl;

namespace DorreTor.Components.Controls.Views
{
	/// <summary>
	/// Summary description for Mainbody.
	/// </summary>
	public class Mainbody : BaseTemplateControl
	{
		
		/// <summary>
		/// Empty override: finds no child controls and wires no events.
		/// </summary>
		protected override void AttachChildControls()
		{
		}
	}
}
