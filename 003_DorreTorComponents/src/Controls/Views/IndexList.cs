/*
 * Renders a recommended-items list built from the cached image index table. The two CSS class
 * names persist in view state. At render time they are copied onto a new SpecialList, which also
 * receives link and image formats whose numbered placeholders it fills for each row.
 */
using System;
using System.Data;
using System.Data.SqlTypes;
using System.Xml.Serialization;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Security.Principal;
using System.Security.Cryptography;

	
using PelraNex;											// ContextData...
using PelraNex.Controls;								// TemplateContainer, SpecialList...
using PelraNex.Controls.Template;						// TemplateControl...

using DorreTor.Components.Controls;
using DorreTor.Components.Controls.Views;
using DorreTor.Components.Providers;

namespace DorreTor.Components.Controls.Views
{
	public class IndexList : TemplateContainer
	{

		public string TitleCss 
		{           
			get
			{
				object obj = ViewState["TitleCss"];
				// Unset values read as an empty string, so the list gets no CSS class.
				return (obj == null) ? string.Empty : (string) obj;
			}
			set
			{
				ViewState["TitleCss"] = value;
			}
		}
		public string TextCss 
		{           
			get
			{
				object obj = ViewState["TextCss"];
				return (obj == null) ? string.Empty : (string) obj;
			}
			set
			{
				ViewState["TextCss"] = value;
			}
		}

		protected override void Render(System.Web.UI.HtmlTextWriter writer)
		{
			this.Header.Text = "精品推荐";
			SpecialList list = new SpecialList();
			list.ImageUrlFormat = PelraNex.Globals.UrlBase + "/Resources/images/Index/{1}";
			list.TitleNavigates.Add ( "{2}", PelraNex.Globals.UrlBase + "/ShowOfficialPost.aspx?postid={0}" );
			list.TextNavigates.Add ( "{3}(", "" );									// 防止重复编码
			list.TextNavigates.Add ( "查看全文", PelraNex.Globals.UrlBase + "/ShowOfficialPost.aspx?postid={0}"  );		// 指向原文
			list.TextNavigates.Add ( ")", "" );										// 防止重复编码
			
			DataTable indexs = ImageIndexs.GetIndexs();
			// With no rows the method returns before base.Render, so nothing is written at all,
			// not even the header set above.
			if (indexs.Rows.Count == 0)
				return;
			
			list.DataSource = indexs;
			list.TitleStyle.CssClass = TitleCss;
			list.TextStyle.CssClass = TextCss;
			list.MaxLenght = 30;
			list.PageSize = 10;
			this.ListItems.Add ( list );
			base.Render(writer);
		}
	}
}
