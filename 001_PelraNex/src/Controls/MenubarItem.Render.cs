/*
 * Renders one menu bar item as a table cell, wrapped in its own row when the parent is vertical.
 * The owning Menubar supplies root or submenu classes according to IsRootMenu. Hover and UnHover
 * receive the child container id, ID plus "_items". Leaf items get an onclick that hides the
 * enclosing submenus, or that posts back for a root leaf. A NavigateUrl becomes a link.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Web.UI;
using System.Web.UI.Design;

using PelraNex.Controls.Design;

namespace PelraNex.Controls{
	public partial class MenubarItem : BaseItem {
		public event MenubarItemEventHandler Click;
		protected internal virtual bool OnClick(System.EventArgs e){
			// With several handlers attached, the last handler's return value is used; with no
			// handlers the result is true.
			if(Click != null) return Click(this,e);
			return true;
		}

		protected internal override void Render(HtmlTextWriter writer){
			// This row is closed at the end of Render, so each vertical item occupies its own row.
			if(ParentOrientation == Orientation.Vertical){
				writer.RenderBeginTag(HtmlTextWriterTag.Tr);
			}

			bool IsRootMenu = this.IsRootMenu;
			bool hasChildren = (this.ChildItems.Count > 0);
			string className = Selected ? this.Menubar.MenuItemSelectedClass : this.Menubar.MenuItemStyle.CssClass;
			string subClassName = Selected ? this.Menubar.SubMenuItemSelectedClass : this.Menubar.SubMenuItemStyle.CssClass;

			AddAttributesToRender(writer);
			if(this.Menubar != null){
				if(IsRootMenu){
					if(Selected && this.Menubar.MenuItemSelectedClass != string.Empty)
						writer.AddAttribute(HtmlTextWriterAttribute.Class, this.Menubar.MenuItemSelectedClass);
					this.Menubar.MenuItemStyle.AddAttributesToRender(writer);	
				}else{
					if(Selected && this.Menubar.SubMenuItemSelectedClass != string.Empty)
						writer.AddAttribute(HtmlTextWriterAttribute.Class, this.Menubar.SubMenuItemSelectedClass);
					this.Menubar.SubMenuItemStyle.AddAttributesToRender(writer);
				}			
			}

			string clickScript = "";
			// Walks up the tree, hiding each ancestor's container. Example: for C under B under
			// root A, B_items gets both display and visibility hidden, and A_items gets display
			// only. Each ancestor must be a MenubarItem, because every Parent is cast.
			if(!IsRootMenu){
				MenubarItem parentItem = (MenubarItem)Parent;
				while(!parentItem.IsRootMenu){
					clickScript += parentItem.ID + "_items.style.display='none';" + parentItem.ID + "_items.style.visibility='hidden';";
					parentItem = (MenubarItem)parentItem.Parent;
				}
				clickScript += parentItem.ID + "_items.style.display='none';";
			}else if(this.Menubar.AutoPostBack && Enabled){
				// With AutoPostBack a root leaf posts back its index, which the Menubar raises as Click.
				clickScript = this.Menubar.Page.ClientScript.GetPostBackEventReference(this.Menubar, this.Menubar.Items.IndexOf(this).ToString());
			}

			// Direction flag for Hover: 0 under a horizontal parent, 1 under a vertical one.
			string direct = (this.ParentOrientation==Orientation.Horizontal) ? "0" : "1";
			writer.AddAttribute("onmouseover","Hover(this," + ((hasChildren) ? ID + "_items" : "null") + "," + direct + ",'" + ((IsRootMenu) ? this.Menubar.MenuItemHoverClass : this.Menubar.SubMenuItemHoverClass) + "')");
			writer.AddAttribute("onmouseout","UnHover(this," + ((hasChildren) ? ID + "_items" : "null") + ",'" + ((IsRootMenu) ? className : subClassName) + "')");
			// Only leaves get the click script; items with children get no onclick.
			if(ChildItems.Count==0) writer.AddAttribute(HtmlTextWriterAttribute.Onclick,clickScript);
			
			 
			writer.RenderBeginTag(HtmlTextWriterTag.Td); 

			if(Enabled && NavigateUrl != string.Empty){
				string url = NavigateUrl;
				// A bracketed single character such as [x] sends the URL through the Urls
				// formatter before it is resolved against the Menubar. Any failure falls back to
				// the raw NavigateUrl.
				System.Text.RegularExpressions.Regex regEx = 
					new System.Text.RegularExpressions.Regex(@"\[.\]");
				try{
					if( regEx.Match(url).Success){
						url = PelraNex.Configuration.Urls.Instance().FormatUrl(url);
					}
					url = Util.ResolveUrl(url,this.Menubar);
				}catch{
					url = NavigateUrl;
				}
				writer.AddAttribute(HtmlTextWriterAttribute.Href,url);
			
				if(Target != string.Empty)
					writer.AddAttribute(HtmlTextWriterAttribute.Target, Target);
				writer.RenderBeginTag(HtmlTextWriterTag.A);

				if(ImageUrl != string.Empty)
					RenderImage(writer,ImageUrl);

				writer.Write(Text);

				writer.RenderEndTag();  
			}else{
				writer.Write(Text);
			}
			if(_Label != null){
				_Label.RenderControl(writer);
			}
			writer.RenderEndTag();  

			if(ParentOrientation == Orientation.Vertical){
				writer.RenderEndTag();
			}
		}
	}
}
