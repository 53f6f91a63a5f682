/*
 * Renders a web control whose content is a string looked up by ResourceName. The name is kept in
 * view state, and when the lookup throws, the control writes a not-found message that names the
 * resource.
 */
using System;
using System.Drawing;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.ComponentModel;
using System.Diagnostics;
using PelraNex.Controls;

namespace PelraNex.Controls
{
	/// <summary>
	/// ResourceLabel 的摘要说明。
	/// </summary>
	[
		ToolboxData("<{0}:ResourceLabel runat=server></{0}:ResourceLabel>"),
		ToolboxBitmap (typeof(ResourceLabel),"Resource.Control.bmp")
	] 
	public class ResourceLabel: WebControl
	{
		public ResourceLabel()
		{
		}

		[
		Category("Appearance"),
			Description("Gets or sets the name of the resource to dispaly."),
			DefaultValue(""),
			Bindable(true)
		]
		public virtual string ResourceName 
		{
			get 
			{
				// An unset name reads as an empty string, not null.
				Object o = ViewState["ResourceName"];
				if (o != null) 
				{
					return (string) o;
				}
				else 
				{
					return "";
				}
			}
			set 
			{
				ViewState["ResourceName"] = value;
			}
		}

		#region 渲染

		protected override void RenderContents(HtmlTextWriter writer)
		{
			// Any exception from the lookup is caught, so a missing resource does not break
			// rendering of the page.
			try
			{
				writer.Write( PelraNex.ResourceManager.GetString( ResourceName ) );
			}
			catch(Exception e)
			{
				writer.Write("ResourceName: " + this.ResourceName + " Not Found");
				// Debug.WriteLine produces output only in builds where DEBUG is defined.
				Debug.WriteLine(e.ToString());
			}				
		}

		#endregion
	}
}
