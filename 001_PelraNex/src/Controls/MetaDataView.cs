/*
 * Shows a data item as HTML that is formatted once, at data-binding time. DataBind passes
 * DataSource, FormatString and DateTimeFormat to StringFormatting.Format and keeps the result in
 * ViewState, so later postbacks render it without binding again. RenderContents writes
 * BeginHtmlText, the stored text and EndHtmlText, in that order, inside a div. All of this text is
 * written as is, without HTML encoding.
 */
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
        /// <summary>
        /// The source is held only in this field, not in ViewState, so it is lost after the
        /// request. Only the formatted text persists.
        /// </summary>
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
            object obj = this.DataSource;
            // A null source leaves any text stored by an earlier bind in place, so the old output
            // keeps rendering.
            if (obj != null)
            {
                // FormatString and DateTimeFormat are read only at this point, so they must be set
                // before DataBind runs.
                this.ViewState["____htmlText"] = StringFormatting.Format(obj, this.FormatString, this.DateTimeFormat);
            }
            // The base call then binds child controls and raises DataBinding as usual.
            base.DataBind();
        }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            if (!string.IsNullOrEmpty(this.BeginHtmlText))
            {
                writer.Write(this.BeginHtmlText);
            }
            // Before the first DataBind nothing is written for the data, although the begin and
            // end text still appear.
            object obj = this.ViewState["____htmlText"];
            if (obj != null)
            {
                writer.Write(obj.ToString());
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
                object obj = this.ViewState["DateTimeFormat"];
                if (obj != null)
                {
                    return (string)obj;
                }
                // When no value is set, dates use the pattern yy-MM-dd, with a two-digit year
                // first.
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
                object obj = this.ViewState["FormatString"];
                if (obj != null)
                {
                    return (string)obj;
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
                object obj = this.ViewState["BeginHtmlText"];
                if (obj != null)
                {
                    return (string)obj;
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
                object obj = this.ViewState["EndHtmlText"];
                if (obj != null)
                {
                    return (string)obj;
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
