/*
 * Renders an image, or an embed element when MediaUrl ends in ".swf", and wraps it in a link when
 * NavigateUrl is set. Every setting is kept in ViewState, so it survives postbacks. RenderBeginTag
 * opens the anchor and RenderEndTag closes it under the same NavigateUrl test, so the two must
 * change together. RenderContents writes the media element between them. With CanHideContent on, a
 * click toggles the element named by ContentId and swaps the image between HideMediaUrl and
 * MediaUrl.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI;

using PelraNex.Configuration;

namespace PelraNex.Controls
{
    [ToolboxData("<{0}:Media runat=server></{0}:Media>"), System.Drawing.ToolboxBitmap(typeof(Media), "Resource.Control.bmp")]
    public class Media : System.Web.UI.WebControls.WebControl
    {

        /// <summary>
        /// Shared by every instance in the process, so numbering continues across pages and
        /// requests.
        /// </summary>
        static int __index = 0;

        public Media()
        {
            // Gives each instance a distinct default ID from the runtime type name and the
            // counter. For example, the third Media created in the process gets "Media-2".
            ID =  GetType().Name + "-" + Media.__index;
            Media.__index++;

        }
       
       [Category("Appearance"), DefaultValue(""), PersistenceMode(PersistenceMode.Attribute), Editor(typeof(System.Web.UI.Design.UrlEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public string NavigateUrl
        {
            get
            {
                Object o = this.ViewState["NavigateUrl"];
                return o == null ? string.Empty : (string)o;
            }

            set
            {
                this.ViewState["NavigateUrl"] = value;
            }
        }
      

        [Category("Appearance"), DefaultValue(""), PersistenceMode(PersistenceMode.Attribute)]
        public string Target
        {
            get
            {
                Object o = this.ViewState["Target"];

                return o == null ? "" : (string)o;
            }

            set
            {
                this.ViewState["Target"] = value;
            }

        }        

        
      
        [PersistenceMode(PersistenceMode.Attribute), DefaultValue(""), Category("Appearance"), Editor(typeof(System.Web.UI.Design.UrlEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public string MediaUrl
        {
            get
            {
                Object o = this.ViewState["MediaUrl"];
                return o == null ? string.Empty : (string)o;
            }

            set
            {
                this.ViewState["MediaUrl"] = value;
            }
        }




        [PersistenceMode(PersistenceMode.Attribute), DefaultValue(""), Category("Appearance"), Editor(typeof(System.Web.UI.Design.UrlEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public string HideMediaUrl
        {
            get
            {
                Object o = this.ViewState["HideMediaUrl"];
                return o == null ? string.Empty : (string)o;
            }

            set
            {
                this.ViewState["HideMediaUrl"] = value;
            }
        }


        [Category("Appearance"), DefaultValue(false), PersistenceMode(PersistenceMode.Attribute)]
        public bool CanHideContent
        {
            get
            {
                Object o = this.ViewState["CanHideContent"];
                // An unset value reads as false, which matches the DefaultValue attribute.
                return o != null && (bool)o;
            }

            set
            {
                this.ViewState["CanHideContent"] = value;
            }
        }



        [Category("Appearance"), DefaultValue(""), PersistenceMode(PersistenceMode.Attribute)]
        public string ContentId
        {
            get
            {
                Object o = this.ViewState["ContentId"];

                return o == null ? string.Empty : (string)o;
            }

            set
            {
                this.ViewState["ContentId"] = value;
            }
        }        
        



       /// <summary>
       /// Replaces the base tag, so no outer span is written. The control's own attributes go on
       /// the media element instead.
       /// </summary>
       public override void RenderBeginTag(HtmlTextWriter writer)
		{
           if ( NavigateUrl != string.Empty){

               string resolvedUrl=NavigateUrl;
               // A value with no dot and no slash, such as "home", is treated as a key and looked
               // up in the configured Urls. A value like "~/page.aspx" is used as it is.
               if ( resolvedUrl.IndexOf(".")<0 && resolvedUrl.IndexOf("/") < 0)
               {
                   PelraNex.Configuration.Urls urls = PelraNex.Configuration.Urls.Instance();
                   if (urls != null) resolvedUrl = urls[resolvedUrl];
               }
               
               // Control.ResolveUrl turns app-relative "~" paths into paths the browser can use.
               resolvedUrl = this.ResolveUrl(resolvedUrl);
               writer.AddAttribute(HtmlTextWriterAttribute.Href, resolvedUrl);
               
               if ( Target != string.Empty) 
                   writer.AddAttribute(HtmlTextWriterAttribute.Target, Target);

               writer.RenderBeginTag(HtmlTextWriterTag.A);

           }
		}
        
		public override void RenderEndTag(HtmlTextWriter writer)
		{
           if (NavigateUrl != string.Empty)
           {
               writer.RenderEndTag();
           }

		}

        
        protected override void RenderContents(HtmlTextWriter writer)
        {
            // The client script checks the current display of the ContentId element. If it is
            // visible, it hides the element and shows the HideMediaUrl image; otherwise it shows
            // the element again and restores MediaUrl.
            String script  = "javascript: if( document.getElementById('" 
                    + this.ContentId + "').style.display !='none')  {document.getElementById('" 
                    + this.ContentId + "').style.display='none'; this.src = '"
                    + Util.ResolveUrl(HideMediaUrl, this) + "'; }else {document.getElementById('" 
                    + this.ContentId + "').style.display='block';  this.src = '"
                    + Util.ResolveUrl(MediaUrl, this) + "';}";

            // Called here because RenderBeginTag no longer calls it. This puts src, border, ID and
            // style on the img or embed.
            AddAttributesToRender(writer);            
            
            if (this.CanHideContent && this.ContentId != null)
            {
                writer.AddStyleAttribute(HtmlTextWriterStyle.Cursor, "hand");
                writer.AddAttribute(HtmlTextWriterAttribute.Onclick, script);
            }

            // The extension is lowercased, so "intro.SWF" also renders as embed. An empty MediaUrl
            // always falls back to img.
            if (MediaUrl != string.Empty && System.IO.Path.GetExtension(MediaUrl).ToLower()==".swf")
                writer.RenderBeginTag(HtmlTextWriterTag.Embed);             
            else
                writer.RenderBeginTag(HtmlTextWriterTag.Img);

            // Closes the element right away, so it has no child content.
            writer.RenderEndTag();
        
        
        }
    
        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            writer.AddAttribute(HtmlTextWriterAttribute.Src, Util.ResolveUrl(MediaUrl, this));
            // Added before the base attributes, which then add the ID, style and other WebControl
            // attributes.
            writer.AddAttribute(HtmlTextWriterAttribute.Border, "0");            

            base.AddAttributesToRender(writer);
        }

    }//Class
    
}
