/*
 * Writes a title element whose text comes from, in order, the control's own Text, a title stored
 * for the current request by SetTitle, the configured site title, or "Default Page".
 */
using System.ComponentModel;
using System.Web;
using System.Web.UI;
using PelraNex.Configuration;

namespace PelraNex.Controls
{
	[ToolboxItem(false)]
	public class HtmlTitle : LiteralControl
	{
		public static readonly string key="pagetitle";
		public static void SetTitle(string title){
			HttpContext context=HttpContext.Current;
			if(context!=null)
			{
				// Any failure while storing is swallowed, leaving the request's title as it was.
				try
				{
					if(context.Items[key]==null)
					{
						context.Items.Add(key,title);
					}
					else
					{
						context.Items[key]=title;
					}
				}
				catch{}
			}
		}

		public string GetTitle()
		{
            string title=Text;
            if(string.IsNullOrEmpty(title))
			{
				HttpContext context=HttpContext.Current;
				if(context!=null)
				{
					title=context.Items[key] as string;
				}
			}
			// Only null falls through here, so an empty title stored for the request is kept.
			if(title==null)
			{
				title=GeneralConfig.SiteTitle;
				if(string.IsNullOrEmpty(title))
					title="Default Page";
			}
			return title;
		}

        protected override void Render(HtmlTextWriter writer)
        {
            writer.WriteLine("<title>{0}</title>", GetTitle());
        }
	}
}
