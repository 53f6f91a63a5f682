/*
 * Template control that binds no child controls: AttachChildControls is empty, so whatever its
 * template contains renders with no event handlers or data attached.
 */
using System.Data.SqlTypes;
using System.Web;
using System.Web.Caching;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Web.Security;

using PelraNex;
using PelraNex.Controls;
using PelraNex.Controls.Template;
using BaseTemplateControl = PelraNex.Controls.Template.BaseTemplateControl;
using PelraNex.Security;
   
using System.Security.Principal;
using System.Security.Cryptography;

using System.ComponentModel.Design;

namespace DorreTor.Components.Controls.Views
{
	public class SearchHeader : BaseTemplateControl
	{
		protected override void AttachChildControls()
		{
		}
	}
}
