/*
 * Web control that opens a modal browser dialog and carries its return value back into a form
 * field; inside the dialog page, it closes the dialog with a return value. In client mode,
 * CreateControl builds or finds the target input and a button whose onclick fills in showScript.
 * The shared script block registered in OnPreRender then writes the dialog's result into that
 * input. In server mode, a server Button raises Closing and registers a startup script that sets
 * window.returnValue from the handler's string and closes the window. OnInit builds the children
 * early, so the field exists when postback data is read.
 */
namespace PelraNex.Controls
{
    [System.ComponentModel.Designer(typeof(PelraNex.Controls.Design.DefaultDesginer))]
    [System.Web.UI.ToolboxData("<{0}:ModalDialogA runat=server></{0}:ModalDialogA>")]
    [System.Drawing.ToolboxBitmap(typeof(ModalDialogA), "Resource.Control.bmp")]
    public class ModalDialogA : System.Web.UI.WebControls.WebControl
    {
        /// <summary>
        /// Raised only from button_Click in server mode; the handler's string becomes
        /// window.returnValue.
        /// </summary>
        public event DialogClosing Closing;
        /// <summary>
        /// The input that receives the dialog result: either the created hidden field or the one
        /// found through InputId. It stays null in server mode.
        /// </summary>
        private System.Web.UI.Control _control;

        /// <summary>
        /// Placeholders: {0} and {2} are the target input's client ID. {1} is the resolved form URL
        /// ending in ? or &amp;, to which the browser adds fn= and the input's current value. {3}
        /// and {4} are the size in pixels, {5} to {7} are the DialogStyle values written by name,
        /// and {8} is the clear flag passed to __modalsetvalue.
        /// </summary>
        public readonly string showScript = @"javascript:__modalsetvalue('{0}',window.showModalDialog('{1}fn='+__getFileName('{0}'),
                 document.getElementById('{2}').value,'dialogWidth={3}px;dialogHeight={4}px;status={5};resizable={6};scroll={7}'),{8})";
             
        /// <summary>
        /// __modalsetvalue ignores an undefined result. With clear false and a non-empty field it
        /// appends a comma and the value; otherwise it replaces the field. So with appending, field
        /// "a" plus result "b" gives "a,b".
        /// </summary>
        private string __script = @" 
<script type='text/javascript'>
function __modalsetvalue(id,val,clear){
if (val==undefined)
    return;
var e = document.getElementById(id);
if ( clear==false && e.value.length>0)
    e.value += ','+val;
else     
    e.value=val;
}

function __getFileName(e)
{
     var e = document.getElementById(e);
     return e.value;
}

</script>";

        /// <summary>
        /// {0} becomes the dialog page's return value, which showModalDialog hands back to the
        /// opener's script.
        /// </summary>
        public readonly string returnValue = "javascript:window.returnValue='{0}';window.close();";

        /// <summary>
        /// Default for InputId. While InputId still equals it, CreateControl makes its own hidden
        /// field with this ID instead of looking one up.
        /// </summary>
        public readonly string hiddenId = "____META_CONTROL_RETURNVALUE";

        protected virtual string OnClosing()
        {
            if (Closing != null)
                return Closing();
            return "";
        }

        [System.ComponentModel.DefaultValue("")]
        [System.ComponentModel.Category("Appearance")]
        [System.Web.UI.PersistenceMode(System.Web.UI.PersistenceMode.Attribute)]
        public Function Function
        {
            get
            {
                object s = ViewState["Function"];
                // Client mode is used when nothing is stored.
                return s != null ? (Function)s : Function.Client;
            }

            set
            {
                ViewState["Function"] = value;
            }
        }

        /// <summary>
        /// Totalize true becomes clear=false in the script, so each dialog result is appended to
        /// the field instead of replacing it.
        /// </summary>
        [System.ComponentModel.DefaultValue("")]
        [System.ComponentModel.Category("Appearance")]
        [System.Web.UI.PersistenceMode(System.Web.UI.PersistenceMode.Attribute)]
        public bool Totalize
        {
            get
            {
                object s = ViewState["Totalize"];
                if (s == null)
                    return false;
                else
                    return (bool)s;
            }
            set
            {
                ViewState["Totalize"] = value;
            }
        }

        [System.ComponentModel.DefaultValue("")]
        [System.ComponentModel.Category("Appearance")]
        [System.Web.UI.PersistenceMode(System.Web.UI.PersistenceMode.Attribute)]
        [System.ComponentModel.Editor(typeof(System.Web.UI.Design.UrlEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public string FormURL
        {
            get
            {
                object s = ViewState["FormURL"];
                if (s == null)
                    return "defalut.aspx";
                else
                    return (string)s;
            }
            set
            {
                ViewState["FormURL"] = value;
            }
        }

        [System.ComponentModel.DefaultValue("")]
        [System.ComponentModel.Category("Appearance")]
        [System.Web.UI.PersistenceMode(System.Web.UI.PersistenceMode.Attribute)]
        public DialogStyle Scroll
        {
            get
            {
                object s = ViewState["Scroll"];
                if (s == null)
                    return DialogStyle.No;
                else
                    return (DialogStyle)s;
            }
            set
            {
                ViewState["Scroll"] = value;
            }
        }

        [System.ComponentModel.DefaultValue("")]
        [System.ComponentModel.Category("Appearance")]
        [System.Web.UI.PersistenceMode(System.Web.UI.PersistenceMode.Attribute)]
        public DialogStyle Status
        {
            get
            {
                object s = ViewState["Status"];
                if (s == null)
                    return DialogStyle.No;
                else
                    return (DialogStyle)s;
            }
            set
            {
                ViewState["Status"] = value;
            }
        }

        [System.ComponentModel.DefaultValue("")]
        [System.ComponentModel.Category("Appearance")]
        [System.Web.UI.PersistenceMode(System.Web.UI.PersistenceMode.Attribute)]
        public DialogStyle Resizable
        {
            get
            {
                object s = ViewState["Resizable"];
                if (s == null)
                    return DialogStyle.No;
                else
                    return (DialogStyle)s;
            }
            set
            {
                ViewState["Resizable"] = value;
            }
        }

        [System.ComponentModel.DefaultValue("")]
        [System.ComponentModel.Category("Appearance")]
        [System.Web.UI.PersistenceMode(System.Web.UI.PersistenceMode.Attribute)]
        public int DialogWidth
        {
            get
            {
                object s = ViewState["DialogWidth"];
                if (s == null)
                    return 400;
                else
                    return (int)s;
            }
            set
            {
                ViewState["DialogWidth"] = value;
            }
        }

        [System.ComponentModel.DefaultValue("")]
        [System.ComponentModel.Category("Appearance")]
        [System.Web.UI.PersistenceMode(System.Web.UI.PersistenceMode.Attribute)]
        public int DialogHeight
        {
            get
            {
                object s = ViewState["DialogHeight"];
                if (s == null)
                    return 300;
                else
                    return (int)s;
            }
            set
            {
                ViewState["DialogHeight"] = value;
            }
        }

        [System.ComponentModel.DefaultValue("")]
        [System.ComponentModel.Category("Appearance")]
        [System.Web.UI.PersistenceMode(System.Web.UI.PersistenceMode.Attribute)]
        public string InputId
        {
            get
            {
                object s = ViewState["InputId"];
                if (s == null)
                    return hiddenId;
                else
                    return (string)s;
            }
            set
            {
                ViewState["InputId"] = value;
            }
        }

        [System.ComponentModel.DefaultValue("")]
        [System.ComponentModel.Category("Appearance")]
        [System.Web.UI.PersistenceMode(System.Web.UI.PersistenceMode.Attribute)]
        public string FunctionOfValueChanged
        {
            get
            {
                object s = ViewState["FunctionOfValueChanged"];
                if (s == null)
                    return "";
                else
                    return (string)s;
            }
            set
            {
                ViewState["FunctionOfValueChanged"] = value;
            }
        }

        [System.ComponentModel.DefaultValue("")]
        [System.ComponentModel.Category("Appearance")]
        [System.Web.UI.PersistenceMode(System.Web.UI.PersistenceMode.Attribute)]
        public string Text
        {
            get
            {
                object obj = ViewState["Text"];
                // With no stored text the caption is the control ID in brackets, e.g. ID dlg1
                // shows [dlg1].
                if (obj == null)
                    return "[" + ID + "]";

                return (string)obj;
            }
            set
            {
                ViewState["Text"] = value;
            }
        }

        /// <summary>
        /// Registers the same opening script as the client button, but as a startup script, so a
        /// server event can open the dialog when the page next loads. It reads _control, so the
        /// client-mode children must have been built.
        /// </summary>
        public void ShowModalDialog()
        {
            string script = string.Format(showScript,
                _control.ClientID
                , ResolveUrl(FormURL) + (FormURL.IndexOf('?') < 0 ? "?" : "&")
                , _control.ClientID,
                DialogWidth,
                DialogHeight,
                Status,
                Resizable,
                Scroll,
                Totalize ? "false" : "true");

            // Run as a script once the page's fields are there.
            Page.ClientScript.RegisterStartupScript(GetType(), UniqueID + "_show", script, true);
        }

        public void CloseWindow(string returnValue)
        {
            // Shares the key UniqueID + "_close" with button_Click. A second registration under
            // the same type and key in one request is ignored.
            Page.ClientScript.RegisterStartupScript(GetType(), UniqueID + "_close", string.Format(this.returnValue, returnValue), true);
        }

        protected override void CreateChildControls()
        {
            base.CreateChildControls();
            CreateControl();
        }

        protected override void OnInit(System.EventArgs e)
        {
            base.OnInit(e);
            // The hidden field and the button must be there when the postback is read.
            EnsureChildControls();
        }

        protected override void OnPreRender(System.EventArgs e)
        {
            // A fixed key, so the helper functions are emitted once per page however many dialogs
            // the page holds.
            string reg = "3E035110-4A64-4704-A9D8-1B5593E46538";
            if (!Page.ClientScript.IsClientScriptBlockRegistered(reg))
            {
                Page.ClientScript.RegisterClientScriptBlock(
                    GetType(), reg, __script);
            }

            base.OnPreRender(e);
        }

        private void CreateControl()
        {
            if (Function == Function.Client)
            {
                if (InputId == hiddenId)
                {
                    System.Web.UI.HtmlControls.HtmlInputHidden h = new System.Web.UI.HtmlControls.HtmlInputHidden();
                    h.ID = hiddenId;
                    h.Attributes.Add("runat", "server");

                    if (!string.IsNullOrEmpty(FunctionOfValueChanged))
                        h.Attributes.Add("onchange", FunctionOfValueChanged);

                    _control = h;
                    Controls.Add(_control);
                }
                else
                {
                    // Looked up in the parent's naming container. If no control has that ID,
                    // _control is null and the ClientID read below throws.
                    _control = Parent.FindControl(InputId);
                }

                System.Web.UI.HtmlControls.HtmlInputButton c = new System.Web.UI.HtmlControls.HtmlInputButton();

                c.Value = Text;
                c.ID = UniqueID + "_OK";

                // Adds ? when the resolved URL has no query yet, and & otherwise. So pick.aspx
                // becomes pick.aspx? and pick.aspx?t=1 becomes pick.aspx?t=1&, before the browser
                // appends fn=.
                string formUrl = ResolveUrl(FormURL);
                string[] temp = formUrl.Split('?');
                if (temp.Length == 1)
                    formUrl += "?";
                else
                    formUrl += "&";

                string script = string.Format(showScript, 
                    _control.ClientID,
                    formUrl,
                    _control.ClientID,
                    DialogWidth,
                    DialogHeight,
                    Status,
                    Resizable,
                    Scroll,
                    Totalize ? "false" : "true");

                // The dialog opens entirely in the browser; no server handler is attached to this
                // button.
                c.Attributes.Add("onclick", script);

                Controls.Add(c);
            }
            else
            {
                // Server mode: the click posts back, button_Click gets the value from Closing, and
                // the emitted script closes the window with it.
                System.Web.UI.WebControls.Button c = new System.Web.UI.WebControls.Button();
                c.ID = UniqueID + "_OK";
                c.Click += new System.EventHandler(button_Click);
                c.Text = Text;
                Controls.Add(c);
            }
        }

        private void button_Click(object sender, System.EventArgs e)
        {
            string rv = OnClosing();

            Page.ClientScript.RegisterStartupScript(GetType(), UniqueID + "_close", string.Format(returnValue, rv), true);
        }

        public string GetValue()
        {
            // The cast fails when InputId names a field that isn't a hidden input. In server mode
            // _control is never set, so reading Value throws. Either way the catch returns empty.
            try
            {
                System.Web.UI.HtmlControls.HtmlInputHidden input = (System.Web.UI.HtmlControls.HtmlInputHidden)_control;
                return input.Value;
            }
            catch
            {
                return "";
            }
        }
    }
}
