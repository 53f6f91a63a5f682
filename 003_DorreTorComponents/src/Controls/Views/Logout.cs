/*
 * Template container that signs the user out of forms authentication when constructed and sets the
 * header and page title.
 */
using System.Web.Security;
using PelraNex.Controls;
using PelraNex.Controls.Template;

namespace DorreTor.Components.Controls.Views
{
	/// <summary>
	/// Summary description for Logout.
	/// </summary>
	public class Logout : TemplateContainer
	{
		public Logout()
		{
			FormsAuthentication.SignOut();
			Header.Text = "注销";
			Context.Items.Add("pagetitle","会员注销");
		}
	}
}
