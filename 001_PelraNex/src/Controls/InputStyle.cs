/*
 * Names three input item kinds: text box, drop-down list and file.
 */
using System.Web;
using System.Web.UI;
namespace PelraNex.Controls{
	public enum InputStyle{
		TextBox,DropDownList,File
	}
}
