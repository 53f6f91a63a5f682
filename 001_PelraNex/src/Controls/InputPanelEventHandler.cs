/*
 * Event handler delegate taking a sender and EventArgs, returning nothing.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Drawing.Design;
using PelraNex.Configuration;
namespace PelraNex.Controls{
	public delegate void InputPanelEventHandler(object sender, EventArgs e);
}
