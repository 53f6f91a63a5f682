namespace PelraNex.Controls.MasterPages
{
    using System;
    using System.ComponentModel;
    using System.Web;
    using System.Web.Caching;
    using System.Web.UI;
    using System.Web.UI.WebControls;

    /// <summary>
    /// Writes a single meta tag built from properties held in view state. It is hidden from the
    /// toolbox.
    /// </summary>
    [ToolboxItem(false)]
    public class HtmlMeta : LiteralControl
    {
        #region Field

        private const string htmlFormat = "<meta {0}=\"{1}\" content = \"{2}\">";
        /// <summary>
        /// Same as htmlFormat except the value is written without quotes.
        /// </summary>
        private const string htmldefaultFormat = "<meta {0}={1} content = \"{2}\">";
        #endregion

        protected override void Render(HtmlTextWriter writer)
        {
            // No tag is written without a Value.
            if (Value == null || Value == string.Empty) return;
            // Any ProType other than Name renders an http-equiv attribute.
            string VType = this.ProType == MetaType.Name ? "name" : "http-equiv";
            // The match ignores case and surrounding spaces, but the untrimmed Value is what gets
            // written.
            string tmp = this.Value.ToLower().Trim();
            // Only these two names take the unquoted format; every other value is quoted.
            if (tmp == "vs_defaultclientscript" || tmp == "vs_targetschema")
                writer.WriteLine(htmldefaultFormat, VType, this.Value, this.Content);
            else
                writer.WriteLine(htmlFormat, VType, this.Value, this.Content);
        }

        #region Property

        /// <summary>
        /// GET OR SET METATYPE
        /// </summary>
        [DefaultValue(MetaType.Name), Category("Behavior"), PersistenceMode(PersistenceMode.Attribute)]
        public MetaType ProType
        {
            get
            {
                object a = this.ViewState["ProType"];
                return a == null ? MetaType.Name : (MetaType)a;
            }
            set
            {
                this.ViewState["ProType"] = value;
            }
        }
        /// <summary>
        /// GET OR SET THE VALUE ATTRIBUTE
        /// </summary>
        [Category("Behavior"), DefaultValue(""), PersistenceMode(PersistenceMode.Attribute)]
        public string Value
        {
            get
            {
                object a = this.ViewState["Value"];
                return a == null ? string.Empty : (string)a;
            }
            set
            {
                this.ViewState["Value"] = value;
            }
        }

        /// <summary>
        ///	GET OR SET THE CONTENT ATTRIBUTE
        /// </summary>
        [DefaultValue(""), Category("Behavior"), PersistenceMode(PersistenceMode.Attribute)]
        public string Content
        {
            get
            {
                object a = this.ViewState["Content"];
                return a == null ? string.Empty : (string)a;
            }
            set
            {
                this.ViewState["Content"] = value;
            }
        }

        #endregion
    }

}
