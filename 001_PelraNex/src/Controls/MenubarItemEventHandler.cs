/*
 * Click handler delegate whose bool result OnClick passes back to its caller.
 */
using System;
namespace PelraNex.Controls{
	public delegate bool MenubarItemEventHandler(object sender, EventArgs e);
}
