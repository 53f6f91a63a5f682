/*
 * Renders a breadcrumb bar from the items of a BulletedList. The output is a div holding an
 * optional image, then a span with the leading Text and one anchor per item joined by Separator.
 * Add takes the link target as the item value, and an empty value gives an anchor with no href.
 * Format fills placeholders in every item's text. RenderContents replaces the list's own bullet
 * output, and Text, ImageUrl and Separator are kept in view state.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Web.UI;
using System.Web.UI.Design;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

namespace PelraNex.Controls
{
    [ToolboxData("<{0}:MapPathbar runat=server></{0}:MapPathbar>"), ToolboxBitmap(typeof(PelraNex.Controls.MapPathbar), "Resource.Control.bmp")]
    public class MapPathbar : BulletedList
    {
         /// <summary>
         /// Div as the tag key makes the outer element a div rather than the ul or ol the base list
         /// would emit.
         /// </summary>
         protected override HtmlTextWriterTag TagKey
        {
            get
            {
                return HtmlTextWriterTag.Div;
            }
        }

         public void Add(string text, string url)
         {
             this.Items.Add(new ListItem(text,url));
         }

         public void Add(string text)
         {
             this.Items.Add(new ListItem(text, ""));
         }

         /// <summary>
         /// Texts are replaced in place: with arg "Home", an item "Back to {0}" becomes "Back to
         /// Home". An unmatched brace, or an index beyond arg, makes string.Format throw
         /// FormatException.
         /// </summary>
         public void Format(params string[] arg)
         {
             foreach (ListItem item in this.Items)
             {
                 item.Text = string.Format(item.Text, arg);
             }
         }

         /// <summary>
         /// Each anchor's href is the item's value after Utils.ResolveUrl and attribute encoding;
         /// each item attribute is copied with its value encoded, and the text is written as it is.
         /// </summary>
         private string GetHtmlText()
         {
             List<string> list = new List<string>();

             foreach (ListItem item in this.Items)
             {
                 string text = "<a ";

                 if (!string.IsNullOrEmpty(item.Value))
                 {
                     string url =PelraNex.Utils.ResolveUrl(item.Value);

                     text = text+ " href=\"" + System.Web.HttpUtility.HtmlAttributeEncode(url) + "\"";
                 }

                 foreach(string name in item.Attributes.Keys)
                 {
                     string value = item.Attributes[name];

                     text = text + " " + name + "=\"" + System.Web.HttpUtility.HtmlAttributeEncode(value) + "\"";
                 }

                 text = text+ ">" +item.Text + "</a>";

                 list.Add(text);

             }
             // Join puts Separator only between anchors: items A and B give anchor A, " > ",
             // anchor B, and no items give an empty string.
             return String.Join(this.Separator, list.ToArray());
        }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            if (ImageUrl != string.Empty)
            {
                writer.Write("<img src='" + PelraNex.Utils.ResolveUrl(this.ImageUrl) + "' border='0px'/>");
            }

            writer.Write("<span>");

            if (Text != string.Empty)
            {
                writer.Write(this.Text);
            }

            writer.Write(GetHtmlText());  

            writer.Write("</span>");
        }

        #region 公共属性

        [PersistenceMode(PersistenceMode.Attribute), DefaultValue(""), Category("Appearance")]
        public string Text
        {
            get
            {
                // Stored under the view-state key "Body", not "Text".
                object obj = this.ViewState["Body"];
                if (obj != null)
                {
                    return (string)obj;
                }
                return string.Empty;
            }
            set
            {
                this.ViewState["Body"] = value;
            }
        }

        [DefaultValue(""), Category("Appearance"), PersistenceMode(PersistenceMode.Attribute), Editor(typeof(UrlEditor), typeof(System.Drawing.Design.UITypeEditor))]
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

        [DefaultValue(">"), PersistenceMode(PersistenceMode.Attribute),Category("Appearance")]
        public string Separator
        {
            get
            {
                object obj = this.ViewState["Separator"];
                // An unset separator reads as " > ", with a space on each side.
                return ((obj != null) ? ((string)obj) : " > ");
            }
            set
            {
                this.ViewState["Separator"] = value;
            }
        }


        #endregion

    }
}
