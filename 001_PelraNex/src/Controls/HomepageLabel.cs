/*
 * Renders a link that, when clicked, runs an inline script asking the browser to make SiteUrl its
 * home page. Render writes the control's own attributes first, then the click script and a "#"
 * href, and then opens the anchor. Inside the anchor it writes the optional image followed by the
 * caption. SiteUrl falls back to MContext.Current.UrlBase when no value is stored in view state.
 */
namespace PelraNex.Controls {
using System;
 
using System.ComponentModel;
using System.Drawing;
using System.Web.UI;
using System.Web.UI.WebControls; 

	/// <summary>
	/// 链接控件
	/// </summary>
	[
	ToolboxBitmap(typeof(PelraNex.Controls.HomepageLabel), "Resource.Control.bmp"),
	ToolboxData("<{0}:HomepageLabel runat=server></{0}:HomepageLabel>")
	]
    public partial class HomepageLabel : BaseLabel
    {
        /// <summary>
        /// string.Format puts SiteUrl in place of {0}; the trailing return(false) stops the browser
        /// from following the "#" href.
        /// </summary>
        private const string function = "this.style.behavior='url(#default#homepage)';this.setHomePage('{0}');return(false);";
        /// <summary>
        /// This caption is written only when Text returns null.
        /// </summary>
        private string _Text = "设为主页";


        protected override void Render(HtmlTextWriter output)
        {
            // Attributes must be added before RenderBeginTag so they land on the anchor tag
            // itself.
            AddAttributesToRender(output);
            output.AddAttribute(HtmlTextWriterAttribute.Onclick, string.Format(function, SiteUrl));
            output.AddAttribute(HtmlTextWriterAttribute.Href, "#");
            output.RenderBeginTag(HtmlTextWriterTag.A);
            // The image is rendered inside the anchor ahead of the caption, so both are clickable.
            if (this.ImageUrl != String.Empty)
            {
                this.RenderImage(output);
            }
            if (this.Text != null)
            {
                output.Write(this.Text);
            }
            else
            {
                output.Write(this._Text);
            }
            output.RenderEndTag();
        }
        /// <summary>
        /// 控制在源视图中显示的文本。
        /// </summary>
        [
        PersistenceMode(PersistenceMode.Attribute),
        Category("Appearance"),
        DefaultValue("设为主页")
        ]
        public override string Text
        {
            get
            {
                return base.Text;
            }
            set
            {
                base.Text = value;
            }
        }

        /// <summary>
        /// SiteUrl 作为首页的链接
        /// </summary>
        [
        PersistenceMode(PersistenceMode.Attribute),
        Category("Appearance"),
        DefaultValue("")
        ]
        public string SiteUrl
        {
            get
            {
                object u = ViewState["SiteUrl"];
                // With no stored value, every request reads the current context's UrlBase again,
                // so the default follows the site root.
                if (u == null) return MContext.Current.UrlBase;
                return (string)u;
            }
            set
            {
                ViewState["SiteUrl"] = value;
            }
        }
    }
}
