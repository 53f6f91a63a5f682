/*
 * Builds a two-column editing table for the public properties of the object in DataSource. Each
 * property becomes a row with a label and a TextBox whose ID is the property name. OnLoad builds
 * the rows and wires the buttons named in AcceptButton, CancelButton, ResetButton and
 * DeleteButton, looking each one up from the parent. Accept writes the box texts back into the
 * object, calls the Update hook and redirects. Cancel and Delete only redirect, and Reset rebuilds
 * the rows from the object. Subclasses supply the object through CreateObject or DataSource and
 * save it in Update.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.ComponentModel;

namespace PelraNex.Controls
{
    [ToolboxItem(false)]
    public class TextEditorControl : WebControl
    {
        /// <summary>
        /// The object being edited. It is set through the DataSource setter or filled once by
        /// CreateObject.
        /// </summary>
        private object _object;

        [DefaultValue(""),
        System.ComponentModel.Category("Appearance")]
        public string AcceptButton
        {
            get
            {
                // Each button property holds comma-separated control IDs, which
                // AttachChildControls looks up from the parent.
                object obj = ViewState["AcceptButton"];
                if (obj != null)
                    return (string)obj;
                else
                    return string.Empty;
            }
            set
            {
                ViewState["AcceptButton"] = value;
            }
        }

        [System.ComponentModel.Category("Appearance"),
         System.ComponentModel.DefaultValue("")]
        public string CancelButton
        {
            get
            {
                object obj = ViewState["CancelButton"];
                return obj == null ? string.Empty : (string)obj;
            }
            set
            {
                ViewState["CancelButton"] = value;
            }
        }

        [System.ComponentModel.Category("Appearance"),
         System.ComponentModel.DefaultValue("")]
        public string ResetButton
        {
            get
            {
                object obj = ViewState["ResetButton"];
                return obj == null ? string.Empty : (string)obj;
            }
            set
            {
                ViewState["ResetButton"] = value;
            }
        }

         [System.ComponentModel.Category("Appearance"),
         System.ComponentModel.DefaultValue("")]
        public string DeleteButton
         {
             get
             {
                 object obj = ViewState["DeleteButton"];
                 return obj == null ? string.Empty : (string)obj;
             }
             set
             {
                 ViewState["DeleteButton"] = value;
             }
         }
        [System.ComponentModel.Category("Appearance"),
         System.ComponentModel.DefaultValue("")]
        public string RedirectUrl
        {
            get
            {
                // Target after Accept, Cancel or Delete; when empty, those actions do not
                // redirect.
                object obj = ViewState["RedirectUrl"];
                if (obj != null)
                    return (string)obj;
                else
                    return string.Empty;
            }
            set
            {
                ViewState["RedirectUrl"] = value;
            }
        }

        /// <summary>
        /// 创建默认的编辑对象。
        /// </summary>
        /// <returns></returns>
        protected virtual object CreateObject()
        {
            // The DataSource getter calls this only while `_object` is null, so the base version
            // returns null. Without an override or an explicit DataSource, no editor is built.
            return _object;
        }

        /// <summary>
        /// 根据当前类型创建可编辑对象的数据源。
        /// </summary>
        public virtual object DataSource
        {
            get
            {
                if (_object == null)
                {
                    _object = CreateObject();
                }
                return _object;
            }
            set
            {
                _object = value;
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Building at Load means the rows and button handlers exist before postback click
            // events are raised and before SaveData reads the boxes.
            AttachChildControls();
        }
        /// <summary>
        /// 实例化控件。
        /// </summary>
        protected void AttachChildControls()
        {
            // With no object, there are no rows and no buttons are wired.
            if (DataSource == null)
                return;
            LoadData();
            if (AcceptButton.Length > 0)
            {
                // "btnSave,btnApply" gives two IDs. Each ID is used exactly as split, with no
                // trimming, and an ID that is not found or is not a Button is ignored.
                string[] ids = AcceptButton.Split(',');
                foreach (string id in ids)
                {
                    
                    // The lookup starts from Parent, so the buttons must be reachable by ID from
                    // the parent control.
                    Button button = Parent.FindControl(id) as Button;
                    if (button != null)
                        button.Click += AcceptCommand;
                }
            }
            if (CancelButton.Length > 0)
            {
                string[] ids = CancelButton.Split(',');
                foreach (string id in ids)
                {
                    Button button = Parent.FindControl(id)as Button ;
                    if (button != null)
                        button.Click += CancelCommand;
                }
            }
            if (ResetButton.Length > 0)
            {
                string[] ids = ResetButton.Split(',');
                foreach (string id in ids)
                {
                    Button button = Parent.FindControl(id) as Button;
                    if (button != null)
                        button.Click += ResetCommand;
                }
            }
            if (DeleteButton.Length > 0)
            {
                string[] ids = DeleteButton.Split(',');
                foreach (string id in ids)
                {
                    Button button = Parent.FindControl(id) as Button;
                    if (button != null)
                    button.Click += DeleteCommand;
                }
            }
        }

        private string GetRedirectUrl()
        {
            if (string.IsNullOrEmpty(RedirectUrl))
                return "";
            if(RedirectUrl.ToLower().IndexOf("http://")==-1)
                return ResolveUrl(RedirectUrl);
            return RedirectUrl;
        }

        /// <summary>
        /// 保存数据并跳转。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected virtual void AcceptCommand(object sender, EventArgs e)
        {
            // Data is saved before the redirect, because `Response.Redirect` ends the response.
            SaveData();
            if (!string.IsNullOrEmpty(RedirectUrl))
                Context.Response.Redirect(GetRedirectUrl());
        }

        protected virtual void CancelCommand(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(RedirectUrl))
                Context.Response.Redirect(GetRedirectUrl());
        }

        protected virtual void ResetCommand(object sender, EventArgs e)
        {
            // The old rows are removed first, so the rebuild does not add a second set of rows
            // with the same box IDs.
            Controls.Clear();
            LoadData();
        }

        protected virtual void DeleteCommand(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(RedirectUrl))
                Context.Response.Redirect(GetRedirectUrl());
        }

        protected override HtmlTextWriterTag TagKey
        {
            get
            {
                // The root tag is `table`, so the TableRow children added by LoadData render as
                // its rows.
                return HtmlTextWriterTag.Table;
            }
        }

        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            Style.Add("width", "100%");
            base.AddAttributesToRender(writer);
        }

        /// <summary>
        /// 加载数据。
        /// </summary>
        protected virtual void LoadData()
        {
            object o = DataSource;
            Type type = o.GetType();
            // Every public property gets a row, including read-only ones, which SaveData later
            // skips.
            System.Reflection.PropertyInfo[] list = type.GetProperties();
            foreach (System.Reflection.PropertyInfo info in list)
            {
                TableRow row = new TableRow();
                TableCell cell = new TableCell();
                cell.Text = info.Name;
                // The label cell holds the property name, at 120 pixels wide.
                cell.Width=120;
                row.Cells.Add(cell);
                cell = new TableCell();
                TextBox box = new TextBox();
                box.Style.Add("width", "100%");
                // The box ID is the property name, which is how SaveData finds it again.
                box.ID = info.Name;
                // On postback the posted value, read after Load, replaces this one.
                object value = info.GetValue(o, null);
                box.Text = value != null ? value.ToString() : "";
                cell.Controls.Add(box);
                row.Cells.Add(cell);
                Controls.Add(row);
            }
        }

        /// <summary>
        /// Empty hook. SaveData calls it with the edited object after every writable property has
        /// been set, so an override can store it.
        /// </summary>
        protected virtual void Update(object data)
        {
        }

        /// <summary>
        /// 保存数据。
        /// </summary>
        protected virtual void SaveData()
        {
            object o = DataSource;
            Type type = o.GetType();
            System.Reflection.PropertyInfo[] list = type.GetProperties();
            foreach (System.Reflection.PropertyInfo info in list)
            {
                // Read-only properties are left unchanged.
                if (info.CanWrite)
                {
                    TextBox box = FindControl(info.Name) as TextBox;
                    // A property whose box cannot be found is skipped.
                    if (box != null)
                    {
                        try
                        {
                        // The text is converted to the property's type (to int for an int?); text
                        // that does not convert makes that property skipped.
                        info.SetValue(o,Convert.ChangeType(box.Text,Nullable.GetUnderlyingType(info.PropertyType) ?? info.PropertyType),null);
                        }
                        catch
                        { 
                        } 
                    }
                }
            }
            Update(o);
        }
    }
}
