/*
 * Copies the public properties of a DataSource object into same-named controls that implement
 * IValue, and copies edited values back on accept. When its children are created it loads the
 * values and wires the buttons named in AcceptButton, CancelButton, ResetButton and DeleteButton
 * to matching handlers. Accept saves and then redirects, reset reloads, and cancel and delete only
 * redirect when RedirectUrl is set. The handlers, CreateObject and the post-save hook Update are
 * all virtual.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using w = System.Web.UI.WebControls;
using System.ComponentModel;
using System.Reflection;

namespace PelraNex.Controls
{
    [ToolboxItem(false)]
    public class ObjectEditorControl : BaseTemplateControl
    {
        /// <summary>
        /// Holds the edited object: either assigned through DataSource or filled on the first read
        /// of DataSource by CreateObject.
        /// </summary>
        private object _object;
        
        /// <summary>
        /// 接受按钮
        /// </summary>
        [DefaultValue(""), Category("Appearance")]
        public string AcceptButton
        {
            set
            {
                ViewState["AcceptButton"] = value;
            }
            get
            {
                Object o = ViewState["AcceptButton"];
                if (o != null) return (string)o;
                return string.Empty;
            }
        }
        /// <summary>
        /// 取消按钮
        /// </summary>
        [DefaultValue(""), Category("Appearance")]
        public string CancelButton
        {
            set
            {
                ViewState["CancelButton"] = value;
            }
            get
            {
                Object o = ViewState["CancelButton"];
                if (o != null) return (string)o;
                return string.Empty;
            }
        }
        [DefaultValue(""), Category("Appearance")]
        public string ResetButton
        {
            set
            {
                ViewState["ResetButton"] = value;
            }
            get
            {
                Object o = ViewState["ResetButton"];
                if (o != null) return (string)o;
                return string.Empty;
            }
        }
        /// <summary>
        /// 清除按钮
        /// </summary>
        [DefaultValue(""), Category("Appearance")]
        public string DeleteButton
        {
            set
            {
                ViewState["DeleteButton"] = value;
            }
            get
            {
                Object o = ViewState["DeleteButton"];
                if (o != null) return (string)o;
                return string.Empty;
            }
        }
        [DefaultValue(""), Category("Appearance")]
        public string RedirectUrl
        {
            set
            {
                ViewState["RedirectUrl"] = value;
            }
            get
            {
                Object o = ViewState["RedirectUrl"];
                if (o != null) return (string)o;
                return string.Empty;
            }
        }

        /// <summary>
        /// The default returns the field, which is null whenever DataSource calls it, so without an
        /// assigned DataSource or an override nothing is loaded or wired.
        /// </summary>
        protected virtual object CreateObject()
        {
            return _object;
        }

        public virtual object DataSource
        {
            get
            {
                if (_object == null)
                {
                    _object=CreateObject();
                }
                return _object;
            }
            set
            {
                _object = value;
            }
        }

        protected override void AttachChildControls()
        {
            // Without a data object the buttons are not wired either, so their clicks do nothing
            // here.
            if (DataSource == null)
                return;
            LoadData();
            if (AcceptButton.Length > 0)
            {
                // Each list is split on commas with no trimming: "Save,Apply" names two buttons,
                // while "Save, Apply" looks for " Apply". Only Button instances are wired, and
                // other controls found under a listed name are ignored.
                string[] ctrls = AcceptButton.Split(new char[] { ',' });
                foreach (string name in ctrls)
                {
                    Button button = FindControl(name) as Button;
                    if (button != null)
                    {
                        button.Click += new EventHandler(AcceptCommand);
                    }
                }
            }
            if (CancelButton.Length > 0)
            {
                string[] ctrls = CancelButton.Split(new char[] { ',' });
                foreach (string name in ctrls)
                {
                    Button button = FindControl(name) as Button;
                    if (button != null)
                    {
                        button.Click += new EventHandler(CancelCommand);
                    }
                }
            }
            if (ResetButton.Length > 0)
            {
                string[] ctrls = ResetButton.Split(new char[] { ',' });
                foreach (string name in ctrls)
                {
                    Button button = FindControl(name) as Button;
                    if (button != null)
                    {
                        button.Click += new EventHandler(ResetCommand);
                    }
                }
            }
            if (DeleteButton.Length > 0)
            {
                string[] ctrls = DeleteButton.Split(new char[] { ',' });
                foreach (string name in ctrls)
                {
                    Button button = FindControl(name) as Button;
                    if (button != null)
                    {
                        button.Click += new EventHandler(DeleteCommand);
                    }
                }
            }
        }

        private string GetRedirectUrl()
        {
            if (string.IsNullOrEmpty(RedirectUrl))
                return "";
            if (RedirectUrl.ToLower().IndexOf("http://") == -1)
                return ResolveUrl(RedirectUrl);
            return RedirectUrl;
        }

        protected virtual void AcceptCommand(object sender, EventArgs e)
        {
            SaveData();
            if (!string.IsNullOrEmpty(RedirectUrl))
            {
                // The redirect runs only after SaveData returns, so an exception while saving
                // leaves the user on the page.
                Context.Response.Redirect(GetRedirectUrl());
            }
        }

        protected virtual void CancelCommand(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(RedirectUrl))
            {
                Context.Response.Redirect(GetRedirectUrl());
            }
        }

        protected virtual void ResetCommand(object sender, EventArgs e)
        {
            // Reloading overwrites whatever the user typed with the values currently held by
            // DataSource.
            LoadData();
        }

        protected virtual void DeleteCommand(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(RedirectUrl))
            {
                // The base delete removes nothing and only redirects, so any deletion has to come
                // from an override.
                Context.Response.Redirect(GetRedirectUrl());
            }
        }

        protected virtual void LoadData()
        {
            object data = DataSource;
            foreach (PropertyInfo item in data.GetType().GetProperties())
            {
                // Matching goes by property name through the base FindControl, so a property Title
                // fills the IValue control with id Title, even when that control sits inside the
                // loaded file.
                IValue value = FindControl(item.Name) as IValue;
                if (value != null)
                {
                    value.Value = item.GetValue(data, null);
                }
            }
        }

        /// <summary>
        /// SaveData calls this with the same object after setting its properties. It is empty here,
        /// so nothing is persisted unless a subclass overrides it.
        /// </summary>
        protected virtual void Update(object data)
        {
             
        }
        protected virtual void SaveData()
        {
            
            object data = DataSource;
            
            foreach (PropertyInfo item in data.GetType().GetProperties())
            {
                // Read-only properties are skipped, and a property with no matching IValue control
                // keeps its current value.
                if (item.CanWrite)
                {
                    IValue value = FindControl(item.Name) as IValue;
                    if (value != null)
                    {

                        try
                        {
                            item.SetValue(data, value.Value, null);
                        }
                        catch
                        {
                            Type type = item.PropertyType;
                            // When the direct set throws, an enum property gets its value through
                            // Enum.ToObject, so the int 2 becomes the member whose value is 2. A
                            // failure in this second attempt is not caught and escapes SaveData.
                            if (type.BaseType.Equals(typeof(Enum)))
                            {
                                item.SetValue(data, Enum.ToObject(type, value.Value), null);
                            }
                            else
                            {
                                // Other types are converted, for example the string "42" to the
                                // int 42, and to int for an int? property.
                                item.SetValue(data, Convert.ChangeType(value.Value, Nullable.GetUnderlyingType(type) ?? type), null);
                            }

                        }
                       
                    }
                }
            }
            Update(data);
        }

        
    }
}
