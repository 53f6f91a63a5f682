using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
namespace PelraNex.Controls.MasterPages
{
    /// <summary>
    /// Writes a stylesheet link tag as literal output, resolving Href relative to this control.
    /// </summary>
    [
    ToolboxItem(false),
    ]
    public class HtmlStyle : LiteralControl
    {
        /// <summary>
        /// {0} is the resolved href and {1} is the media value; neither is HTML-encoded.
        /// </summary>
        private const string linkFormat = "<link rel=\"stylesheet\" href=\"{0}\" type=\"text/css\" media=\"{1}\" />";
        [
        Category("Behavior"),
        DefaultValue("screen"),
        PersistenceMode(PersistenceMode.Attribute),
        ]
        public virtual string Media
        {
            get
            {
                object o = ViewState["Media"];
                return o == null ? "screen" : (string)o;
            }
            set
            {
                ViewState["Media"] = value;
            }
        }
        [
        Category("Behavior"),
        DefaultValue(""),
        PersistenceMode(PersistenceMode.Attribute),
        ]
        public virtual string Href
        {
            get
            {
                object o = ViewState["Href"];
                return o == null ? string.Empty : (string)o;
            }
            set
            {
                ViewState["Href"] = value;
            }
        }
        protected override void Render(HtmlTextWriter writer)
        {
            writer.WriteLine(linkFormat, Util.ResolveUrl(Href, this), Media);
        }
    }
}
