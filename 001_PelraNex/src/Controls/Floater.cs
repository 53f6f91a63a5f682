/*
 * Renders an absolutely positioned div that drifts back toward its place as the page scrolls. Its
 * content comes from a template placed into a PlaceHolder child, and position, opacity and
 * stacking are written as inline styles. OnPreRender fills a per-instance script template with
 * Formatting, using the ClientID in the function and variable names. It then starts a browser
 * timer that calls that function repeatedly.
 */
using System;
using System.Web.UI;
using System.ComponentModel;
using System.Web.UI.WebControls;
using System.Drawing;

namespace PelraNex.Controls
{
	[ParseChildren(true, "ContentTemplate")]
	[ToolboxData("<{0}:Floater runat=server width='100px' Height='100px' Top='10px' Left='10px' ></{0}:Floater>")]
	[ToolboxBitmap(typeof(ExtendImage),"Resource.Control.bmp")]
	public class Floater:WebControl 
	{
		#region scripts
		private static readonly string scriptKey="PelraNex.Controls.Floater_Script";
		/// <summary>
		/// Each tick moves the element by a tenth of the gap between the scroll offset and the last
		/// recorded one, rounded away from zero. Scrolling from 0 to 100 gives steps of 10, 9, 9, 8
		/// and so on, with at least one pixel per tick until the gap closes.
		/// </summary>
		private readonly  string script=@"
<script language='javascript'>
<!--
[lastScrollY] = 0;
function [function]()
{
	var top = document.body.scrollTop;	
   if(document.documentElement)   
      top = document.documentElement.scrollTop;   

	percent =.1*(top-[lastScrollY]);

	if(percent>0) percent = Math.ceil(percent);
	else percent = Math.floor(percent);
	obj=document.getElementById('[id]');
	if(obj!=null) {
		obj.style.pixelTop+= percent;
	}
	[lastScrollY] = [lastScrollY]+percent;
}
// -->
</script>";
		#endregion
		protected override HtmlTextWriterTag TagKey
		{
			get{return HtmlTextWriterTag.Div;}
		}
		#region Properties
		[Category("Appearance"), PersistenceMode(PersistenceMode.Attribute), DefaultValue("")]
		public int Alpha
		{
			// -1 marks an unset opacity and suppresses the filter style.
			get
			{
				object obj = this.ViewState["Alpha"];
				if (obj != null)
					return (int)obj;
				else
					return -1;
			}
			set
			{
				this.ViewState["Alpha"] = value;
			}
		}
		[PersistenceMode(PersistenceMode.Attribute), Category("Appearance"), DefaultValue("")]
		public Unit Top
		{
			get
			{
				object obj = this.ViewState["Top"];
				if (obj != null)
					return (Unit)obj;
				else
					return Unit.Empty;
			}
			set
			{
				this.ViewState["Top"] = value;
			}
		}
		[Category("Appearance"), PersistenceMode(PersistenceMode.Attribute), DefaultValue("")]
		public Unit Left
		{
			get
			{
				object obj = this.ViewState["Left"];
				if (obj != null)
					return (Unit)obj;
				else
					return Unit.Empty;
			}
			set
			{
				this.ViewState["Left"] = value;
			}
		}
		[PersistenceMode(PersistenceMode.Attribute), Category("Appearance"), DefaultValue("")]
		public Unit Right
		{
			get
			{
				object obj = this.ViewState["Right"];
				if (obj != null)
					return (Unit)obj;
				else
					return Unit.Empty;
			}
			set
			{
				this.ViewState["Right"] = value;
			}
		}
		
		#endregion
		private ITemplate _contentTemplate;

		[PersistenceMode(PersistenceMode.InnerDefaultProperty), Browsable(false)]
		public ITemplate ContentTemplate 
		{
			get
			{
				return _contentTemplate;
			}
			set
			{
				_contentTemplate = value;
				ChildControlsCreated = false; // force creation of child controls from new content template
				EnsureChildControls();
			}
		}
		#region
		protected override void AddAttributesToRender(HtmlTextWriter writer)
		{
			// The z-index of 99 keeps the div above most page content, and absolute positioning
			// lets the top, left and right offsets take effect.
			writer.AddStyleAttribute(HtmlTextWriterStyle.ZIndex,"99");
			writer.AddStyleAttribute(HtmlTextWriterStyle.Position,"absolute");
			if(!Top.IsEmpty)
				writer.AddStyleAttribute(HtmlTextWriterStyle.Top,Top.ToString());
			// When both Left and Right are set, Left wins; Right is written only when Left is
			// empty.
			if(!Left.IsEmpty)
				writer.AddStyleAttribute(HtmlTextWriterStyle.Left,Left.ToString());
			else if(!Right.IsEmpty)
				writer.AddStyleAttribute("right",Right.ToString());
			// Opacity is written as the alpha filter; for example, Alpha 50 gives
			// alpha(opacity=50).
			if(Alpha>-1)
				writer.AddStyleAttribute(HtmlTextWriterStyle.Filter,
					"alpha(opacity="+Alpha.ToString()+")");
			base.AddAttributesToRender (writer);
		}
		/// <summary>
		/// The PlaceHolder is the only direct child and receives the template's controls; with no
		/// template it stays empty.
		/// </summary>
		protected override void CreateChildControls()
		{
			// Clear out any existing controls
			Controls.Clear();
			// Create the PlaceHolder control
			PlaceHolder placeholder = new PlaceHolder();
			Controls.Add(placeholder);
			// Instantiate the template
			if (_contentTemplate != null)
				_contentTemplate.InstantiateIn(placeholder);
		}
		protected override void OnPreRender(EventArgs e)
		{
			if(this.Page!=null)
			{
				// The key includes the ClientID, so each floater gets its own function and scroll
				// variable, registered once per page.
				if(!this.Page.ClientScript.IsClientScriptBlockRegistered(scriptKey+ClientID))
				{
					Formatting format = new Formatting();
					format.Add("lastScrollY",ClientID+"_Y");
					format.Add("id",ClientID);
					format.Add("function",ClientID+"_float");
					this.Page.ClientScript.RegisterClientScriptBlock(typeof(string),scriptKey+ClientID,format.Format(script));
				}
				// An interval of 1 ms asks the browser to call the float function as often as it
				// can; keying by ClientID gives one timer per control.
				this.Page.ClientScript.RegisterStartupScript(typeof(string),ClientID,
					string.Format("<script type='text/javascript'>window.setInterval('{0}()',1);</script>",ClientID+"_float"));
			}
			base.OnPreRender (e);
		}
		#endregion
	}
}
