/*
 * Turns a drop-down into a colour picker. Every item's value is a colour string, and the item's
 * background style is set to that colour. A first item with an empty value shows NoneText. On the
 * first request OnLoad calls DataBind, which builds the items from ColorList. On postback the
 * items come back from view state without their style attributes, so OnLoad paints each non-empty
 * value again. ColorList and NoneText are kept in view state and fall back to built-in defaults
 * when unset.
 */
namespace PelraNex.Controls
{
	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.Web;
	using System.Web.UI;
	using System.Web.UI.WebControls;

	/// <summary>
	/// ColorDropDownList 继承DropDownList 的颜色选择下拉框控件
	/// </summary> 
    [ToolboxData("<{0}:ColorDropDownList runat=server></{0}:ColorDropDownList>"),
	ToolboxBitmap(typeof(PelraNex.Controls.ColorDropDownList), "Resource.Control.bmp")]
	public class ColorDropDownList : System.Web.UI.WebControls.DropDownList
    {
        /// <summary>
        /// This palette is used whenever ColorList has no view-state value; each entry becomes both
        /// an item value and its background colour.
        /// </summary>
        private string[] defaultColorList = new string[] { "#808000", 
             "#00ff00",
             "#008080",
             "#00ffff",
             "#000080",
             "#0000ff",
             "#800080",
             "#ff00ff",
             "#800000",
             "#ff0000",
             "#808000",
             "#ffff00",
             "#ffffff",
             "#c0c0c0",
             "#808080",
             "#000000"};
        /// <summary>
        /// 设置显示的颜色列表。如果没有设置，则设为默认值
        /// </summary>
        [Category("Appearance"), DefaultValue(false),
        Bindable(true)]
        public string[] ColorList
        {
            get
            {
                Object o = this.ViewState["ColorList"];
                // A null means ColorList was never assigned, so the default palette array itself
                // is returned.
                if (o != null)
                    return (string[])o;
                else
                    return defaultColorList;
            }
            set
            {
                this.ViewState["ColorList"] = value;

            }
        }

        /// <summary>
        /// NoneText 所指定的文本作为下拉框的空值列表项 默认为"颜色"
        /// </summary> 
        [Category("Appearance"), DefaultValue(false),
        Bindable(true)]
        public string NoneText
        {
            get
            {
                Object o = this.ViewState["NoneText"];
                if (o != null)
                    return (string)o;
                else
                    return "颜色";
            }
            set
            {
                this.ViewState["NoneText"] = value;

            }
        }
        
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Without a Page there is no postback state to test, so nothing is bound or painted.
            if (this.Page != null )
            {
                if (!Page.IsPostBack)
                    this.DataBind();
                else // 回发时列表项由视图状态恢复，其颜色样式需重新设置
                    foreach (ListItem li in this.Items)
                        if (li.Value.Length > 0)
                            li.Attributes.CssStyle.Add("background-color", li.Value);
            }
        }
         
        public override void DataBind()
        {
            // 页面先绑定过一次时，OnLoad 的绑定不再重复列出
            this.Items.Clear();
            // Clearing first means calling DataBind again rebuilds the list instead of appending a
            // second copy.
            this.Items.Add(new ListItem(this.NoneText, ""));

            foreach (string cl in ColorList)
            { 
                // The text is empty, so the colour shows only through the background style added
                // next.
                ListItem li = new ListItem("", cl);
                li.Attributes.CssStyle.Add("background-color", cl);
                this.Items.Add(li);
            }
        }

    }

}
