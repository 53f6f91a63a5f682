/*
 * Writes icon link tags into the page for one icon address kept in view state.
 */
using System;
using System.Web;
using System.Web.UI;
namespace PelraNex.Controls
{
    internal class HtmlIcon : LiteralControl
    {
        /// <summary>
        /// Both formats take the resolved Href as {0}; the first uses the "ICON NAME" rel value and
        /// the second uses "shortcut icon".
        /// </summary>
        static string linkFormat = "<Link Rel=\"ICON NAME\" href=\"{0}\">";
        static string shortcutIconFormat = "<link rel=\"shortcut icon\" href=\"{0}\" type=\"image/x-icon\" />";

        [PersistenceMode(PersistenceMode.Attribute), System.ComponentModel.DefaultValue(""), System.ComponentModel.Category("Behavior")]
        public virtual string Href
        {
            get
            {
                object obj = this.ViewState["Href"];
                if (obj != null)
                {
                    return (string)obj;
                }
                return string.Empty;
            }
            set
            {
                this.ViewState["Href"] = value;
            }
        }

        protected override void Render(HtmlTextWriter writer)
        {
            // Render replaces the literal's text: it ignores the Text property and writes two link
            // lines, both pointing at the same resolved Href.
            writer.WriteLine(string.Format(HtmlIcon.linkFormat, PelraNex.Utils.ResolveUrl(this.Href)));
            writer.WriteLine(string.Format(HtmlIcon.shortcutIconFormat, PelraNex.Utils.ResolveUrl(this.Href)));
        }
    }

}
