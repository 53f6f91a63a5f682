/*
 * Makes the base HtmlScript control available under MasterPages without adding anything.
 */
namespace PelraNex.Controls.MasterPages{

	public class HtmlScript : PelraNex.Controls.HtmlScript{
	}
}
