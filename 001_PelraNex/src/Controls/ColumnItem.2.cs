using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
namespace PelraNex.Controls{
	/// <summary>
	/// Handler result is a bool returned to the raiser.
	/// </summary>
	public delegate bool ColumnItemEventHandler(object sender, EventArgs e);
}
