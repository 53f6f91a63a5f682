/*
 * 对数据实施常见的增、删、改等操作的控件
 * 使用一个带Panel方法下推出数据控件
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Drawing;
using System.ComponentModel;
using System.Data;
using System.Xml.Serialization;
using System.Runtime.CompilerServices;
using PelraNex.Controls;
using System.Collections.Specialized;

namespace PelraNex.Controls {
    #region 输入面板

    [ToolboxBitmap(typeof(InputPanel), "Resource.InputPanel.bmp")]
    [ParseChildren(true, "Items")]
    [Designer(typeof(PelraNex.Controls.Design.InputPanelDesigner))]
    public class InputPanel : BasePostBackControl, INamingContainer {

        //事件委托
        private InputPanelEventHandler _InputPanelClick;

        /// <summary>
        /// Synchronized accessors lock on the instance, so concurrent subscribe or unsubscribe
        /// calls cannot lose a handler.
        /// </summary>
        public event InputPanelEventHandler InputPanelClick {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { _InputPanelClick += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { _InputPanelClick -= value; }
        }
        /// <summary>
        /// Handlers receive a plain EventArgs, so the sender is the only detail they get.
        /// </summary>
        protected internal virtual void OnInputPanelClick() {
            if (_InputPanelClick != null) {
                _InputPanelClick(this, new EventArgs() );
            }
        }

        #region 类成员变量

        private InputItemCollection _Items;

        #endregion

        #region 构造器
        public InputPanel()
            : base() {
            _Items = new InputItemCollection(this);
        }
        #endregion

        #region 消息处理
        private void OnButtonClick(object obj, EventArgs e) {
            OnInputPanelClick();
        }
        #endregion

        #region 渲染输出
        /// <summary>
        /// Builds an outer table with two rows. The first row holds an inner table with one caption
        /// cell and one input cell for each InputItem. The second row holds the submit button.
        /// </summary>
        protected override void Render(HtmlTextWriter writer) {
            //设置Table属性
            writer.AddAttribute(HtmlTextWriterAttribute.Border, "0");
            writer.AddAttribute(HtmlTextWriterAttribute.Cellspacing, "1");
            writer.AddAttribute(HtmlTextWriterAttribute.Cellpadding, "0");
            // Runs after the fixed border and spacing attributes, so the control's own attributes
            // join them on the outer table.
            AddAttributesToRender(writer);

            writer.RenderBeginTag(HtmlTextWriterTag.Table);

            writer.RenderBeginTag(HtmlTextWriterTag.Tr);
            //设置Panel所在的单元格属性
            writer.AddAttribute(HtmlTextWriterAttribute.Align, "center");
            writer.AddAttribute(HtmlTextWriterAttribute.Valign, "top");
            writer.RenderBeginTag(HtmlTextWriterTag.Td);

            //创建Panel所在的表格
            writer.AddAttribute(HtmlTextWriterAttribute.Width, "100%");
            writer.AddAttribute(HtmlTextWriterAttribute.Border, "0");
            writer.AddAttribute(HtmlTextWriterAttribute.Cellspacing, "10");
            writer.AddAttribute(HtmlTextWriterAttribute.Cellpadding, "0");
            writer.RenderBeginTag(HtmlTextWriterTag.Table);

            //逐行添加标题和输入字段
            foreach (InputItem ci in Items) {
                writer.RenderBeginTag(HtmlTextWriterTag.Tr);
                writer.RenderBeginTag(HtmlTextWriterTag.Td);
                writer.Write(ci.Caption);
                writer.RenderEndTag();
                writer.RenderBeginTag(HtmlTextWriterTag.Td);
                ci.Render(writer);
                writer.RenderEndTag();
                writer.RenderEndTag();
            }

            writer.RenderEndTag();
            //Panel所在表格结束
            writer.RenderEndTag();
            //Panel所在单元格结束
            writer.RenderEndTag();
            //Panel所在行结束

            writer.RenderBeginTag(HtmlTextWriterTag.Tr);
            //添加Button所在的单元格属性
            writer.AddAttribute(HtmlTextWriterAttribute.Align, "center");
            writer.AddAttribute(HtmlTextWriterAttribute.Valign, "top");
            writer.RenderBeginTag(HtmlTextWriterTag.Td);

            //添加Button
            writer.AddAttribute(HtmlTextWriterAttribute.Type, "submit");
            // The button posts under this control's UniqueID, the key the page matches to find
            // this control when it handles post data.
            writer.AddAttribute(HtmlTextWriterAttribute.Name, UniqueID);
            writer.AddAttribute(HtmlTextWriterAttribute.Value, "确定");
            writer.AddAttribute(HtmlTextWriterAttribute.Width, "72px");
            writer.RenderBeginTag(HtmlTextWriterTag.Input);
            writer.RenderEndTag();

            writer.RenderEndTag();
            //Button所在的单元格结束
            writer.RenderEndTag();
            //Button所在的行结束
            writer.RenderEndTag();
            //Table结束
        }
        #endregion

        #region 数据处理
        //从输入域取得值
        private void GetValue(ref DataRow SrcRow) {
            // Copies each input into the row column named by the item's ID. The checks compare
            // exact types, so a control derived from TextBox or DropDownList falls through to the
            // InputFile cast, and anything that is not an InputFile then throws
            // InvalidCastException.
            foreach (InputItem ci in Items) {
                if (ci.InputBox.GetType() == typeof(System.Web.UI.WebControls.TextBox))
                    SrcRow[ci.ID] = ((TextBox)ci.InputBox).Text;

                else if (ci.InputBox.GetType() == typeof(System.Web.UI.WebControls.DropDownList))
                    SrcRow[ci.ID] = ((DropDownList)ci.InputBox).SelectedValue.ToString();
                else
                    SrcRow[ci.ID] = ((InputFile)ci.InputBox).FileName;
            }
        }

        //将值赋给输入域
        private void SetValue(DataRow SrcRow) {
            // Mirrors GetValue in the other direction, converting each cell to a string first. A
            // DBNull cell becomes an empty string.
            foreach (InputItem ci in Items) {
                if (ci.InputBox.GetType() == typeof(System.Web.UI.WebControls.TextBox))
                    ((TextBox)ci.InputBox).Text = SrcRow[ci.ID].ToString();

                else if (ci.InputBox.GetType() == typeof(System.Web.UI.WebControls.DropDownList))
                    ((DropDownList)ci.InputBox).SelectedValue = SrcRow[ci.ID].ToString();
                else
                    ((InputFile)ci.InputBox).FileName = SrcRow[ci.ID].ToString();
            }
        }
        #endregion

        #region 属性

        #region Item属性
        /// <summary>
        /// Together with ParseChildren(true, "Items"), markup nested inside the control tag is
        /// parsed into this collection.
        /// </summary>
        [Category("Data")]
        [MergableProperty(false)]
        [DefaultValue(null)]
        [PersistenceMode(PersistenceMode.InnerDefaultProperty)]
        public virtual InputItemCollection Items {
            get { return _Items; }
        }
        #endregion

        #endregion

        #region 重载父类的方法
        /// <summary>
        /// Always reports a change, so the page goes on to call RaisePostDataChangedEvent and the
        /// click event fires whenever post data for this control is processed.
        /// </summary>
        protected override bool LoadPostData(string postDataKey, NameValueCollection postCollection) {
            return true;
        }

        protected override void RaisePostDataChangedEvent() {
            OnInputPanelClick();
        }

        /// <summary>
        /// The postback-event path and the data-changed path both end in OnInputPanelClick.
        /// </summary>
        protected override void RaisePostBackEvent(string eventArgument) {
            OnInputPanelClick();
        }

        [Category("Behavior")]
        [DefaultValue(false)]
        [PersistenceMode(PersistenceMode.Attribute)]
        public bool AutoPostBack {
            // No stored entry means false.
            get {
                object obj = ViewState["AutoPostBack"];
                return ((obj == null) ? false : (bool)obj);
            }
            set {
                ViewState["AutoPostBack"] = value;
            }
        }

        protected override void OnPreRender(EventArgs e) {
            // When no ID is set, UniqueID is used as the ID before rendering.
            if (ID == null) {
                ID = UniqueID;
            }
            base.OnPreRender(e);
        }
        #endregion

        #region ViewState管理
        /// <summary>
        /// Uses the same two-slot layout that SaveViewState writes: base state first, then the
        /// items.
        /// </summary>
        protected override void LoadViewState(object savedState) {
            if (savedState != null) {
                object[] myState = (object[])savedState;

                base.LoadViewState(myState[0]);
                ((IStateManager)Items).LoadViewState(myState[1]);

            }
        }

        /// <summary>
        /// Returns null only when both the base state and the item state are null.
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
        /// Item changes are kept in view state only once the collection tracks changes too.
        /// </summary>
        protected override void TrackViewState() {
            base.TrackViewState();

            //追踪对象的View State的变化
            ((IStateManager)Items).TrackViewState();
        }
        #endregion
    }
    #endregion

}
