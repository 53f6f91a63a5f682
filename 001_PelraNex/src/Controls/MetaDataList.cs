/*
 * Renders a bound list as one HTML string inside a div. DataBind turns DataSource into an IList,
 * formats each item with ItemFormatString or AlternatingItemFormatString, and concatenates the
 * results. The result goes into view state, so RenderContents can output it on later postbacks
 * without binding again. BeginHtmlText and EndHtmlText are written around it unchanged.
 */
using System;
using System.Collections.Generic;
using System.Web.UI;
using System.ComponentModel;
using System.Web.UI.WebControls;

namespace PelraNex.Controls
{
    using System.Collections;
    using System.Drawing;
    using System.Web.UI.Design;

    [ToolboxData("<{0}:MetaDataList runat=server></{0}:MetaDataList>"), ToolboxBitmap(typeof(PelraNex.Controls.MetaDataList), "Resource.List.bmp")]
    [Designer(typeof(PelraNex.Controls.Design.DefaultDesginer)), ]
    public class MetaDataList : WebControl, INamingContainer
    {
         /// <summary>
         /// Held in a plain field, not in view state, so it must be set again before each DataBind
         /// that should rebuild the list.
         /// </summary>
         private object dataSrc;

        public object DataSource
        {
            get { return this.dataSrc; }
            set { this.dataSrc = value; }
        }

        protected override HtmlTextWriterTag TagKey
        {
            get
            {
                return HtmlTextWriterTag.Div;
            }
        }

        /// <summary>
        /// Requires a non-null dataSrc, which DataBind checks first. The interfaces are matched by
        /// simple name, IList first; any other type throws.
        /// </summary>
        private IList GetSource()
        {
            Type dataType = this.dataSrc.GetType();

            if (dataType.GetInterface("IList") != null)
                return (System.Collections.IList)this.dataSrc;

            if (dataType.GetInterface("IListSource") != null)
            {
                System.ComponentModel.IListSource dataSource = (System.ComponentModel.IListSource)this.dataSrc;

 
                if (dataSource.ContainsListCollection)
                {
                    IList list = dataSource.GetList();
                    // An empty outer list throws here rather than returning an empty list.
                    if (list.Count == 0)
                        throw new Exception("datasource is null");

                    // Its one item lists the inner lists (a data set's tables) as properties; the
                    // first is taken.
                    return (IList)((ITypedList)list).GetItemProperties(new PropertyDescriptor[0])[0].GetValue(list[0]);
                }
                else
                {
                    // A plain IListSource returns its list directly, and that list may be empty.
                    return dataSource.GetList();
                }
            }

            throw new Exception("not IList or IListSource");

        }

        public override void DataBind()
        {
            // Without a data source only the base binds, as in MetaDataView.
            if (this.dataSrc == null)
            {
                base.DataBind();
                return;
            }
            IList list = this.GetSource();
            string content = "";
            // Toggled after every item, so even indexes use ItemFormatString and odd ones the
            // alternating format. For example, three items get item, alternate, item.
            bool alternate = false;

            for (int i = 0; i < list .Count ; i++)
            {
                object obj = list[i];

                string format = this.ItemFormatString;
                if (alternate)
                {
                    // When the alternating format is empty, odd items fall back to
                    // ItemFormatString, although the toggle still flips.
                    if (!string.IsNullOrEmpty(this.AlternatingItemFormatString))
                        format = this.AlternatingItemFormatString;

                    alternate = false;
                }
                else
                {
                    alternate = true;
                }
                
                // The row number is 1-based: the third item (i = 2) replaces [@rowindex] with "3"
                // before the item's fields are formatted.
                format = format.Replace("[@rowindex]", (i+1).ToString());

                content = content+ PelraNex.Controls.StringFormatting.Format(obj, format);

            }

            // Stored in view state so RenderContents can output the same markup after postbacks.
            // When no source is set, the early return leaves any earlier value in place.
            this.ViewState["____htmlText"] =content;

            base.DataBind();
        }

        /// <summary>
        /// The base class writes the outer div from TagKey, and this fills it with the begin text,
        /// the bound markup and the end text in that order.
        /// </summary>
        protected override void RenderContents(HtmlTextWriter writer)
        {
            if (!string.IsNullOrEmpty(this.BeginHtmlText))
            {
                writer.Write(this.BeginHtmlText);
            }

            object obj = this.ViewState["____htmlText"] ;

            if (obj != null)
            {
                writer.Write(obj.ToString());
            }

            if (!string.IsNullOrEmpty(this.EndHtmlText))
            {
                writer.Write(this.EndHtmlText);
            }
        }


        #region 公共属性

        /// <summary>
        /// Each template is kept in view state and returns an empty string when it was never set,
        /// so DataBind can call Replace on it without a null check.
        /// </summary>
        [MergableProperty(false), DefaultValue((string)null), PersistenceMode(PersistenceMode.InnerProperty),Category("Appearance")]
        public string ItemFormatString
        {
            get
            {
                object obj = this.ViewState["ItemFormatString"];
                if (obj != null)
                {
                    return (string)obj;
                }
                return string.Empty;
            }
            set
            {
                this.ViewState["ItemFormatString"] = value;
            }
        }

        [MergableProperty(false), DefaultValue((string)null), PersistenceMode(PersistenceMode.InnerProperty),Category("Appearance")]
        public string AlternatingItemFormatString
        {
            get
            {
                object obj = this.ViewState["AlternatingItemFormatString"];
                if (obj != null)
                {
                    return (string)obj;
                }
                return string.Empty;
            }
            set
            {
                this.ViewState["AlternatingItemFormatString"] = value;
            }
        }

        [MergableProperty(false), DefaultValue((string)null), PersistenceMode(PersistenceMode.InnerProperty), Category("Appearance")]
        public string BeginHtmlText
        {
            get
            {
                object obj = this.ViewState["BeginHtmlText"];
                if (obj != null)
                {
                    return (string)obj;
                }
                return string.Empty;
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
                return string.Empty;
            }
            set
            {
                this.ViewState["EndHtmlText"] = value;
            }
        }


        #endregion

    }

    
}
