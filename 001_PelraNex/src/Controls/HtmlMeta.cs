/*
 * Writes a single meta tag from three view-state properties: ProType chooses between the name and
 * http-equiv attributes, Value fills that attribute and Content fills content. Nothing is written
 * when Value is empty. Render is overridden without calling the base, so the literal's own Text is
 * never output.
 */
using System;
using System.ComponentModel;
using System.Web;
using System.Xml.Serialization;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using PelraNex.Controls.MasterPages;

namespace PelraNex.Controls
{
    [ToolboxItem(false)]
    public class HtmlMeta : LiteralControl
    {
        /// <summary>
        /// The second format writes the attribute value without quotes and is used only for the two
        /// names tested in Render.
        /// </summary>
        const string htmlFormat = "<meta {0}=\"{1}\" content = \"{2}\">";
        const string htmldefaultFormat = "<meta {0}={1} content = \"{2}\">";

        protected override void Render(HtmlTextWriter writer)
        {
            if (this.Value == null || this.Value == String.Empty) return;
            string t = (this.ProType == MetaType.Name) ? "name" : "http-equiv";
            // The test uses a lower-cased, trimmed copy, so " VS_TargetSchema" also takes the
            // unquoted format, while the original Value is what gets written.
            string val = this.Value.ToLower().Trim();
            if (val == "vs_defaultclientscript" || val == "vs_targetschema")
            {
                // Example: ProType Name, Value vs_targetSchema and Content x write <meta
                // name=vs_targetSchema content = "x">.
                writer.WriteLine(htmldefaultFormat, t, this.Value, this.Content);
            }
            else
            {
                // Any ProType other than Name gives http-equiv; Value and Content are written as
                // stored.
                writer.WriteLine(htmlFormat, t, this.Value, this.Content);
            }
        }

        [Category("Behavior"), DefaultValue(MetaType.Name), PersistenceMode(PersistenceMode.Attribute)]
        public MetaType ProType
        {
            get
            {
                object obj = this.ViewState["ProType"];
                if (obj != null)
                {
                    return (MetaType)obj;
                }
                // Defaults to Name, matching the DefaultValue attribute.
                return MetaType.Name;
            }
            set
            {
                this.ViewState["ProType"] = value;
            }
        }

        [Category("Behavior"), PersistenceMode(PersistenceMode.Attribute), DefaultValue("")]
        public string Value
        {
            get
            {
                object obj = this.ViewState["Value"];
                if (obj != null)
                {
                    return (string)obj;
                }
                return string.Empty;
            }
            set
            {
                this.ViewState["Value"] = value;
            }
        }

        [Category("Behavior"), PersistenceMode(PersistenceMode.Attribute), DefaultValue("")]
        public string Content
        {
            get
            {
                object obj = this.ViewState["Content"];
                if (obj != null)
                {
                    return (string)obj;
                }
                return string.Empty;
            }
            set
            {
                this.ViewState["Content"] = value;
            }
        }
    }
}
