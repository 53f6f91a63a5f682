/*
 * Wraps one ASP.NET input control, chosen by the InputStyle passed to the constructor, as an item
 * of an InputPanel. Most appearance and behavior properties read and write that inner control
 * directly, while AccessKey, Caption and Tag live in the item's own ViewState. The data-binding
 * members act only when the style is DropDownList. For other styles their getters return an empty
 * string and their setters do nothing. The panel link is set through SetParentPanel, and Index is
 * derived from the panel's Items. Three concrete subclasses each fix one style, and Render writes
 * only the inner control's markup.
 */
using System;
using System.Drawing;
using System.Drawing.Design;
using System.ComponentModel;
using System.Web.UI;
using System.Web.UI.WebControls;
namespace PelraNex.Controls
{
    [ToolboxItem(false)]
    public abstract class InputItem : BaseItem
    {
        /// <summary>
        /// Owning panel. It is null until SetParentPanel is called, and in that state Parent
        /// returns null and Index returns -1.
        /// </summary>
        private InputPanel _Parent;

        /// <summary>
        /// The single control this item renders and forwards properties to; its concrete type
        /// matches _InputStyle.
        /// </summary>
        protected WebControl _Control;
        protected InputStyle _InputStyle;

        public InputItem(InputStyle sty)
        {
            _InputStyle = sty;
            // Each style creates its matching control: TextBox for TextBox, DropDownList for
            // DropDownList and InputFile for File. The casts in the properties below rely on this
            // pairing.
            if (_InputStyle == InputStyle.TextBox)
                _Control = new TextBox();
            else if (_InputStyle == InputStyle.DropDownList)
                _Control = new DropDownList();
            else if (_InputStyle == InputStyle.File)
                _Control = new InputFile();

            // An int converts to a pixel Unit, so a new item is 160px wide until Width is set.
            _Control.Width = 160;
        }
        /// <summary>
        /// Yields the runtime type name plus the ID when one is set, e.g. an InputTextBox with ID
        /// "name" shows as "InputTextBox - name".
        /// </summary>
        public override string ToString()
        {
            string str = this.GetType().Name;
            if (this.ID != string.Empty)
            {
                str += " - " + this.ID;
            }
            return str;
        }
        /// <summary>
        /// Copies through BaseItem.Clone and only narrows the result's type.
        /// </summary>
        public override object Clone()
        {
            return (InputItem)base.Clone();
        }
        /// <summary>
        /// Only the inner control's markup is written; Caption, Tag and AccessKey are not emitted
        /// here.
        /// </summary>
        protected internal override void Render(HtmlTextWriter writer)
        {
            _Control.RenderControl(writer);
        }

        #region designer属性
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual InputPanel Parent
        {
            get { return _Parent; }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public InputStyle InputStyle { get { return this._InputStyle; } }

        /// <summary>
        /// Only sets the back-reference; it does not add the item to the panel's Items.
        /// </summary>
        internal void SetParentPanel(InputPanel parent)
        {
            _Parent = parent;
        }

        /// <summary>
        /// Reads and writes the input's current content as a string, interpreted according to the
        /// style.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string InputValue
        {
            get
            {
                // The getter returns the text for a text box, the selected item's value for a
                // drop-down list, and the file name for a file input.
                if (this.InputStyle == InputStyle.TextBox)
                    return ((TextBox)this._Control).Text;
                else if (this.InputStyle == InputStyle.DropDownList)
                    return ((DropDownList)this._Control).SelectedValue;
                else if (this.InputStyle == InputStyle.File)
                    return ((InputFile)this._Control).FileName;
                else
                    return null;

            }
            set
            {
                // For text boxes the setter mirrors the getter. Any style other than TextBox and
                // DropDownList is written as a file name.
                if (this.InputStyle == InputStyle.TextBox)
                    ((TextBox)this._Control).Text = value;
                else if (this.InputStyle == InputStyle.DropDownList)
                {
                    // For a drop-down list the string is taken as a zero-based index, not as an
                    // item value. For example "2" selects the third entry, while a non-numeric or
                    // null string falls back to -1, which clears the selection.
                    int index = -1;
                    try
                    {
                        index = int.Parse(value);
                    }
                    catch
                    {
                        index = -1;
                    }
                    ((DropDownList)this._Control).SelectedIndex = index;
                }
                else
                    ((InputFile)_Control).FileName = value;
            }
        }
        /// <summary>
        /// Exposes the inner control itself, so callers can change settings that these wrapper
        /// properties don't forward.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public WebControl InputBox
        {
            get
            {
                return this._Control;
            }
        }
        /// <summary>
        /// Kept in the item's ViewState rather than on the inner control; nothing in this class
        /// copies it into the rendered markup.
        /// </summary>
        [DefaultValue(""), Category("Behavior")]
        public virtual string AccessKey
        {
            get
            {
                object o = ViewState["AccessKey"];
                return o == null ? String.Empty : (string)o;
            }
            set
            {
                ViewState["AccessKey"] = value;
            }
        }
        /// <summary>
        /// Enabled, TabIndex and ToolTip forward to the inner control, so their values are stored
        /// by that control, not in the item's ViewState.
        /// </summary>
        [DefaultValue(true), Category("Behavior")]
        public virtual bool Enabled
        {
            get { return this._Control.Enabled; }
            set { this._Control.Enabled = value; }
        }
        [DefaultValue((short)0), Category("Behavior")]
        public virtual short TabIndex
        {
            get { return this._Control.TabIndex; }
            set { this._Control.TabIndex = value; }
        }
        [DefaultValue(""), Category("Appearance")]
        public virtual string ToolTip
        {
            get { return this._Control.ToolTip; }
            set { this._Control.ToolTip = value; }
        }
        /// <summary>
        /// Position within the parent panel's Items, or -1 when there is no parent or the item is
        /// not in that list.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual int Index
        {
            get
            {
                return this.Parent == null ? -1 : this.Parent.Items.IndexOf(this);
            }
        }
        /// <summary>
        /// This and the following data members apply only to a drop-down list. For text and file
        /// styles the getter returns an empty string and any value set is discarded.
        /// </summary>
        [Bindable(true), Category("Data"), DefaultValue(null), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual object DataSource
        {
            get
            {
                if (_InputStyle == InputStyle.DropDownList)
                    return ((DropDownList)this.InputBox).DataSource;
                else
                    return string.Empty;
            }
            set
            {
                if (_InputStyle == InputStyle.DropDownList)
                    ((DropDownList)this.InputBox).DataSource = value;
            }
        }
        [Category("Data"), DefaultValue("")]
        public virtual string DataMember
        {
            get
            {
                if (_InputStyle == InputStyle.DropDownList)
                    return ((DropDownList)this.InputBox).DataMember;
                else
                    return string.Empty;
            }
            set
            {
                if (_InputStyle == InputStyle.DropDownList)
                    ((DropDownList)this.InputBox).DataMember = value;

            }

        }
        [Category("Data"), DefaultValue("")]
        public virtual string DataTextFormatString
        {
            get
            {
                if (_InputStyle == InputStyle.DropDownList)
                    return ((DropDownList)this.InputBox).DataTextFormatString;
                else
                    return string.Empty;
            }
            set
            {
                if (_InputStyle == InputStyle.DropDownList)
                    ((DropDownList)this.InputBox).DataTextFormatString = value;

            }

        }
        [Category("Data"), DefaultValue("")]
        public virtual string DataTextField
        {
            get
            {
                if (_InputStyle == InputStyle.DropDownList)
                    return ((DropDownList)this.InputBox).DataTextField;
                else
                    return string.Empty;
            }
            set
            {
                if (_InputStyle == InputStyle.DropDownList)
                    ((DropDownList)this.InputBox).DataTextField = value;

            }
        }
        [Category("Data"), DefaultValue("")]
        public virtual string DataValueField
        {
            get
            {
                if (_InputStyle == InputStyle.DropDownList)
                    return ((DropDownList)this.InputBox).DataValueField;
                else
                    return string.Empty;
            }
            set
            {
                if (_InputStyle == InputStyle.DropDownList)
                    ((DropDownList)this.InputBox).DataValueField = value;
            }

        }
        /// <summary>
        /// Binds the drop-down list to the data source and fields configured above; for other
        /// styles it does nothing.
        /// </summary>
        public void DataBind()
        {
            if (_InputStyle == InputStyle.DropDownList)
                ((DropDownList)this.InputBox).DataBind();
        }

        /// <summary>
        /// Caption and Tag are plain strings kept in the item's ViewState and read back as empty
        /// when unset; this class does not render them.
        /// </summary>
        [Category("Appearance"), PersistenceMode(PersistenceMode.Attribute), DefaultValue("")]
        public string Caption
        {
            get
            {
                object cap = ViewState["Caption"];
                return cap == null ? string.Empty : (string)cap;
            }
            set
            {
                ViewState["Caption"] = value;
            }
        }
        [Category("Appearance"), DefaultValue(""), PersistenceMode(PersistenceMode.Attribute)]
        public string Tag
        {
            get
            {
                object tag = ViewState["Tag"];
                return tag == null ? string.Empty : (string)tag;
            }
            set
            {
                ViewState["Tag"] = value;
            }
        }

        /// <summary>
        /// Returns the inner control's style object, so changes made through it apply to the
        /// rendered control.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Style ControlStyle
        {
            get
            {
                return _Control.ControlStyle;
            }
        }
        [TypeConverter(typeof(WebColorConverter)), Bindable(true), Category("Appearance"), DefaultValue(typeof(Color), "")]
        public virtual Color BackColor
        {
            get { return _Control.BackColor; }
            set { _Control.BackColor = value; }
        }
        [TypeConverter(typeof(WebColorConverter)), Bindable(true), Category("Appearance"), DefaultValue(typeof(Color), "")]
        public virtual Color BorderColor
        {
            get { return _Control.BorderColor; }
            set { _Control.BorderColor = value; }
        }
        [Category("Appearance"), DefaultValue(typeof(Unit), ""), Bindable(true)]
        public virtual Unit BorderWidth
        {
            get { return _Control.BorderWidth; }
            set { _Control.BorderWidth = value; }
        }
        [Category("Appearance"), DefaultValue(BorderStyle.NotSet), Bindable(true)]
        public virtual BorderStyle BorderStyle
        {
            get { return _Control.BorderStyle; }
            set { _Control.BorderStyle = value; }
        }
        [Category("Appearance"), Bindable(true), DefaultValue("")]
        public string CssClass
        {
            get { return _Control.CssClass; }
            set { _Control.CssClass = value; }
        }

        /// <summary>
        /// Read-only reference to the inner control's font. Content serialization makes the
        /// designer persist its sub-properties instead of replacing the object.
        /// </summary>
        [Category("Appearance"), DefaultValue(null), NotifyParentProperty(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public virtual FontInfo Font
        {
            get { return _Control.Font; }
        }

        [Bindable(true), Category("Appearance"), TypeConverter(typeof(WebColorConverter)), DefaultValue(typeof(Color), "")]
        public virtual Color ForeColor
        {
            get { return _Control.ForeColor; }
            set { _Control.ForeColor = value; }
        }

        [Category("Layout"), Bindable(true), DefaultValue(typeof(Unit), "")]
        public virtual Unit Height
        {
            get { return _Control.Height; }
            set { _Control.Height = value; }
        }

        [DefaultValue(typeof(Unit), ""), Bindable(true), Category("Layout")]
        public virtual Unit Width
        {
            get { return _Control.Width; }
            set { _Control.Width = value; }
        }

        /// <summary>
        /// Same calculation as Index, made available to subclasses.
        /// </summary>
        protected virtual int ClientIndex
        {
            get
            {
                return this.Parent == null ? -1 : this.Parent.Items.IndexOf(this);
            }
        }
        #endregion

    }

    /// <summary>
    /// Concrete item whose inner control is a TextBox.
    /// </summary>
    public class InputTextBox : InputItem
    {
        public InputTextBox()
            : base(InputStyle.TextBox)
        {
        }
    }

    /// <summary>
    /// Concrete item whose inner control is a DropDownList, the only style that the data-binding
    /// members act on.
    /// </summary>
    public class InputDropDownList : InputItem
    {
        public InputDropDownList()
            : base(InputStyle.DropDownList)
        {

        }
    }

    /// <summary>
    /// Concrete item whose inner control is an InputFile; InputValue reads and writes its FileName.
    /// </summary>
    public class InputFileBox : InputItem
    {
        public InputFileBox()
            : base(InputStyle.File)
        {
        }
    }

}
