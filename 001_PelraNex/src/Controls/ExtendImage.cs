/*
 * Renders a div that holds an image, a Flash embed or plain text, optionally wrapped in a link.
 * Every setting is kept in ViewState, so it survives postbacks. RenderContents reads them in one
 * pass: it opens the anchor if NavigateUrl is set, then writes the img or embed with its size
 * attributes or else the Text, then closes the anchor.
 */
namespace PelraNex.Controls
{
    using PelraNex.Configuration;
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Design;
    using System.IO;
    using System.Web.UI;
    using System.Web.UI.Design;
    using System.Web.UI.WebControls;

    [ToolboxBitmap(typeof(ExtendImage), "Resource.Control.bmp"), ToolboxData("<{0}:ExtendImage runat=server></{0}:ExtendImage>"), Designer(typeof(PelraNex.Controls.Design.DefaultDesginer))]
    public class ExtendImage : WebControl
    {
        [DefaultValue(""), Category("Appearance"), Editor(typeof(UrlEditor), typeof(UITypeEditor)), PersistenceMode(PersistenceMode.Attribute)]
        public string NavigateUrl
        {
            get
            {
                // A null entry means the value was never set and reads as an empty string, which
                // RenderContents treats as no link.
                object obj = this.ViewState["NavigateUrl"];
                if (obj != null)
                {
                    return (string)obj;
                }
                return string.Empty;
            }
            set
            {
                this.ViewState["NavigateUrl"] = value;
            }
        }

        [DefaultValue(""), Category("Appearance"), PersistenceMode(PersistenceMode.Attribute)]
        public string Target
        {
            get
            {
                object obj = this.ViewState["Target"];
                if (obj != null)
                {
                    return (string)obj;
                }
                // When Target is unset, links open in a new window. Setting it to an empty string
                // drops the target attribute altogether.
                return "_blank";
            }
            set
            {
                this.ViewState["Target"] = value;
            }
        }

        [PersistenceMode(PersistenceMode.Attribute), Category("Appearance"), DefaultValue("")]
        public string Text
        {
            get
            {
                // Text is stored under the key Value, so any code that reads ViewState directly
                // must use that key.
                object obj = this.ViewState["Value"];
                if (obj != null)
                {
                    return (string)obj;
                }
                return "";
            }
            set
            {
                this.ViewState["Value"] = value;
            }
        }

        [DefaultValue(""), Category("Appearance"), Editor(typeof(UrlEditor), typeof(UITypeEditor)), PersistenceMode(PersistenceMode.Attribute)]
        public string ImageUrl
        {
            get
            {
                object obj = this.ViewState["ImageUrl"];
                if (obj != null)
                {
                    return (string)obj;
                }
                return string.Empty;
            }
            set
            {
                this.ViewState["ImageUrl"] = value;
            }
        }

        [DefaultValue(""), Category("Appearance"), PersistenceMode(PersistenceMode.Attribute)]
        public Unit ImageWidth
        {
            get
            {
                // An unset size reads as Unit.Empty, which RenderContents treats as no attribute.
                object obj = this.ViewState["ImageWidth"];
                if (obj != null)
                {
                    return (Unit)obj;
                }
                return Unit.Empty;
            }
            set
            {
                this.ViewState["ImageWidth"] = value;
            }
        }

        [PersistenceMode(PersistenceMode.Attribute), Category("Appearance"), DefaultValue("")]
        public Unit ImageHeight
        {
            get
            {
                object obj = this.ViewState["ImageHeight"];
                if (obj != null)
                {
                    return (Unit)obj;
                }
                return Unit.Empty;
            }
            set
            {
                this.ViewState["ImageHeight"] = value;
            }
        }

        protected override HtmlTextWriterTag TagKey
        {
            get
            {
                // Makes the control's outer tag a div, and RenderContents writes inside it.
                return HtmlTextWriterTag.Div;
            }
        }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            if (this.NavigateUrl != string.Empty)
            {
                string url = this.NavigateUrl;
                // A value with no dot and no slash, such as home, is treated as a key and looked
                // up through Urls.GetUrl before it is resolved. A value such as news/list.aspx or
                // ~/a.aspx is used as given.
                if ((url.IndexOf(".") < 0) && (url.IndexOf("/") < 0))
                {
                    url = Urls.GetUrl(url);
                }
                url = base.ResolveUrl(url);
                writer.AddAttribute(HtmlTextWriterAttribute.Href, url);
                if (this.Target != string.Empty)
                {
                    writer.AddAttribute(HtmlTextWriterAttribute.Target, this.Target);
                }
                writer.RenderBeginTag(HtmlTextWriterTag.A);
            }
            // Attributes added here are taken by the next RenderBeginTag, so they land on the img
            // or embed tag below.
            if (this.ImageWidth != Unit.Empty)
            {
                writer.AddAttribute(HtmlTextWriterAttribute.Width, this.ImageWidth.ToString());
            }
            if (this.ImageHeight != Unit.Empty)
            {
                writer.AddAttribute(HtmlTextWriterAttribute.Height, this.ImageHeight.ToString());
            }
            writer.AddStyleAttribute("white-space", "nowrap");
            if (this.ImageUrl != string.Empty)
            {
                writer.AddAttribute(HtmlTextWriterAttribute.Src, base.ResolveUrl(this.ImageUrl));
                // Border 0 stops browsers from drawing a frame around a linked image.
                writer.AddAttribute(HtmlTextWriterAttribute.Border, "0");
                // Only a .swf extension, in any letter case, selects embed. Every other extension,
                // or none at all, renders as img.
                if (Path.GetExtension(this.ImageUrl).ToLower() != ".swf")
                {
                    writer.RenderBeginTag(HtmlTextWriterTag.Img);
                }
                else
                {
                    writer.RenderBeginTag(HtmlTextWriterTag.Embed);
                }
                // Closes the img or embed at once, since neither tag has content.
                writer.RenderEndTag();
            }
            else
            {
                writer.Write(this.Text);
            }
            // Closes the anchor opened above. Both checks read the same NavigateUrl, so the tags
            // stay balanced.
            if (this.NavigateUrl != string.Empty)
            {
                writer.RenderEndTag();
            }
        }
    }
}
