/*
 * Renders a data list whose rows are laid out as columns. RenderBeginTag opens an outer div,
 * writes a header of column captions when ShowHeader is on and columns exist, then opens a ul.
 * RenderItem writes one li for each row array it receives and lets each ColumnItem draw its own
 * cell from that array. RenderEndTag closes the ul and div in reverse order. Column definitions
 * live in a ColumnItemCollection owned by this control, and their view state travels with the base
 * control's state as a two-slot array.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using PelraNex.Controls.Design;

namespace PelraNex.Controls
{
    [ToolboxData("<{0}:DataColumnList runat=server></{0}:DataColumnList>")]
    [Designer(typeof(PelraNex.Controls.Design.DefaultDesginer))]
    [ToolboxBitmap(typeof(DataColumnList), "Resource.List.bmp")]
    public class DataColumnList : ListView
    {

        //类成员变量
        private ColumnItemCollection _Items;
        private TableItemStyle _HeaderStyle;

        public DataColumnList()
            : base() {
            // The collection receives this control as its owner and is created here, so Items is
            // never null.
            _Items = new ColumnItemCollection(this);
            _HeaderStyle = new TableItemStyle();
        }

        #region 渲染输出
        /// <summary>
        /// The div and ul opened here stay open until RenderEndTag pops them, so any item markup
        /// written in between lands inside the ul.
        /// </summary>
        public override void RenderBeginTag(HtmlTextWriter writer) {
            base.RenderBeginTag(writer);

            //输出组件的扩展属性
            AddAttributesToRender(writer);
            // HtmlTextWriter applies pending attributes to the next begin tag, so the attributes
            // added just above end up on this div.
            writer.RenderBeginTag(HtmlTextWriterTag.Div);

            //绘制顶部导航条
            if (ShowHeader && Items.Count > 0)
                RenderHeader(writer);

            //绘制领导行
            writer.RenderBeginTag(HtmlTextWriterTag.Ul);
        }

        /// <summary>
        /// Each pop mirrors a push in RenderBeginTag: the first closes the ul and the second closes
        /// the div, before the base tag closes.
        /// </summary>
        public override void RenderEndTag(HtmlTextWriter writer) {
            writer.RenderEndTag();
            writer.RenderEndTag();

            base.RenderEndTag(writer);
        }

        /// <summary>
        /// Writes one centered span per column, with its width copied from that column's style, so
        /// captions line up with the cells drawn in each row.
        /// </summary>
        protected virtual void RenderHeader(HtmlTextWriter writer) {

            //输出风格
            HeaderStyle.AddAttributesToRender(writer);
            writer.RenderBeginTag(HtmlTextWriterTag.Div);

            foreach (ColumnItem column in Items) {
                // The writer clears pending attributes after every begin tag, so both styles must
                // be queued again for each span.
                writer.AddStyleAttribute("text-align", "center");
                writer.AddStyleAttribute("width", column.Style.Width.ToString());
                writer.RenderBeginTag(HtmlTextWriterTag.Span);
                writer.Write(column.Text);
                writer.RenderEndTag();
            }
            writer.RenderEndTag();
        }

        /// <summary>
        /// The binding event fires before the li opens, so handlers get the writer and the row's
        /// values, and anything they write comes ahead of the item.
        /// </summary>
        protected override void RenderItem(HtmlTextWriter writer, object[] src) {
            //执行数据绑定事件
            OnListBinding(this, new ListBindingEventArgs(writer, src));

            //输出项风格
            ItemStyle.AddAttributesToRender(writer);
            writer.RenderBeginTag(HtmlTextWriterTag.Li);

            //对所在行执行绘制
            if (Items.Count > 0) {
                foreach (ColumnItem column in Items) {
                    column.Render(writer, src);
                }
            }
            writer.RenderEndTag();
        }

        #endregion

        #region 组件属性
        [Category("Data")]
        [MergableProperty(false)]
        [PersistenceMode(PersistenceMode.InnerProperty)]
        [DefaultValue(null)]
        public virtual ColumnItemCollection Items {
            get { return _Items; }
        }

        [Category("Appearance")]
        [PersistenceMode(PersistenceMode.Attribute)]
        [DefaultValue(true)]
        public bool ShowHeader {
            get {
                // No stored entry means true, so the header shows by default.
                object obj = ViewState["ShowHeader"];
                return (obj == null) ? true : (bool)obj;
            }
            set { ViewState["ShowHeader"] = value; }
        }

        [Category("Styles")]
        [PersistenceMode(PersistenceMode.InnerProperty)]
        [DefaultValue(typeof(TableItemStyle), null)]
        public TableItemStyle HeaderStyle {
            get { return _HeaderStyle; }
        }
        #endregion

        #region ViewState管理
        /// <summary>
        /// Expects the array from SaveViewState, with base state in slot 0 and column state in slot
        /// 1; null means nothing was saved.
        /// </summary>
        protected override void LoadViewState(object savedState) {
            if (savedState != null) {
                object[] myState = (object[])savedState;

                base.LoadViewState(myState[0]);
                ((IStateManager)Items).LoadViewState(myState[1]);
            }
        }

        /// <summary>
        /// Returns null only when both parts are null. For example, a null base state with non-null
        /// column state still returns the whole array.
        /// </summary>
        protected override object SaveViewState() {
            object[] allStates = new object[2];
            allStates[0] = base.SaveViewState();
            allStates[1] = ((IStateManager)Items).SaveViewState();

            for (int i = 0; i < allStates.Length; i++) {
                object state = allStates[i];

                if (state != null)
                    return allStates;
            }
            return null;
        }

        /// <summary>
        /// Column changes are saved only once the collection tracks view state as well.
        /// </summary>
        protected override void TrackViewState() {
            base.TrackViewState();

            //追踪对象的View State的变化
            ((IStateManager)Items).TrackViewState();
        }
        #endregion

    }
}
