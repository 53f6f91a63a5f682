/*
 * Defines an item type that is hidden from the toolbox and adds a link target and an image address
 * to BaseItem. Both are kept in view state so they survive postbacks, and both read back as an
 * empty string when unset. The designer edits them with its URL picker.
 */
using System;
using PelraNex;
using PelraNex.Controls;
using System.ComponentModel;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Web.UI.Design;
namespace PelraNex.Controls
{
    [System.ComponentModel.ToolboxItem(false)]
    public class ImageItem : BaseItem
    {
        [Category("Appearance")]
        [DefaultValue("")]
        [Editor(typeof(System.Web.UI.Design.UrlEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [PersistenceMode(PersistenceMode.Attribute)]
        public string NavigateUrl
        {
            get
            {
                object url = this.ViewState["NavigateUrl"];
                // Assigning null leaves nothing to read back, so the getter returns an empty
                // string rather than null.
                if (url != null)
                {
                    return (string)url;
                }
                return string.Empty;
            }
            set
            {
                this.ViewState["NavigateUrl"] = value;
            }
        }

        [Category("Appearance")]
        [DefaultValue("")]
        [PersistenceMode(PersistenceMode.Attribute)]
        [Editor(typeof(System.Web.UI.Design.UrlEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public string ImageUrl
        {
            get
            {
                object url = this.ViewState["ImageUrl"];
                if (url != null)
                {
                    return (string)url;
                }
                return string.Empty;
            }
            set
            {
                this.ViewState["ImageUrl"] = value;
            }
        }
    }
}
