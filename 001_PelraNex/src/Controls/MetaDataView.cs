namespace PelraNex.Controls
{
    using System.ComponentModel;
    using System.Drawing;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.WebControls;

    [ToolboxData("<{0}:MetaDataView runat=server></{0}:MetaDataView>"), Designer(typeof(PelraNex.Controls.Design.DefaultDesginer)), ToolboxBitmap(typeof(MetaDataList), "Resource.Control.bmp")]
    public class MetaDataView : WebControl, INamingContainer
    {
        private object dataSrc;

        public object DataSource
        {
            get
            {
                return this.dataSrc;
            }
            set
            {
                this.dataSrc = value;
            }
        }

        protected override HtmlTextWriterTag TagKey
        {
            get
            {
                return HtmlTextWriterTag.Div;
            }
        }

        public override void DataBind()
        {
            object obj2 = this.DataSource;
            if (obj2 != null)
            {
                string formatString = this.FormatString;
                this.ViewState["____htmlText"] = StringFormatting.Format(obj2, formatString, this.DateTimeFormat);
            }
            base.DataBind();
        }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            if (!string.IsNullOrEmpty(this.BeginHtmlText))
            {
                writer.Write(this.BeginHtmlText);
            }
            object obj2 = this.ViewState["____htmlText"];
            if (obj2 != null)
            {
                writer.Write(obj2.ToString());
            }
            if (!string.IsNullOrEmpty(this.EndHtmlText))
            {
                writer.Write(this.EndHtmlText);
            }
        }

        [MergableProperty(false), DefaultValue("yy-MM-dd"), PersistenceMode(PersistenceMode.InnerProperty), Category("Appearance")]
        public string DateTimeFormat
        {
            get
            {
                object obj2 = this.ViewState["DateTimeFormat"];
                if (obj2 != null)
                {
                    return (string)obj2;
                }
                return "yy-MM-dd";
            }
            set
            {
                this.ViewState["DateTimeFormat"] = value;
            }
        }

        [MergableProperty(false), DefaultValue((string)null), Category("Appearance"), PersistenceMode(PersistenceMode.InnerProperty)]
        public string FormatString
        {
            get
            {
                object obj2 = this.ViewState["FormatString"];
                if (obj2 != null)
                {
                    return (string)obj2;
                }
                return "";
            }
            set
            {
                this.ViewState["FormatString"] = value;
            }
        }

        [Category("Appearance"), MergableProperty(false), DefaultValue((string)null), PersistenceMode(PersistenceMode.InnerProperty)]
        public string BeginHtmlText
        {
            get
            {
                object obj2 = this.ViewState["BeginHtmlText"];
                if (obj2 != null)
                {
                    return (string)obj2;
                }
                return "";
            }
            set
            {
                this.ViewState["BeginHtmlText"] = value;
            }
        }

        [DefaultValue((string)null), MergableProperty(false), PersistenceMode(PersistenceMode.InnerProperty), Category("Appearance")]
        public string EndHtmlText
        {
            get
            {
                object obj2 = this.ViewState["EndHtmlText"];
                if (obj2 != null)
                {
                    return (string)obj2;
                }
                return "";
            }
            set
            {
                this.ViewState["EndHtmlText"] = value;
            }
        }
    }
}
