/*
 * Renders as a div around the file loaded by its base and puts the inner template inside the
 * element named by ContentControl. When a template exists, that element also receives, in this
 * order, a control created from ContentType, one loaded from ContentFileUrl, and one returned by
 * ProviderManager for ProviderName. In PreRender it writes Text into the element named by
 * TextControl, or a resource string when Text starts with '$'.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web;
using System.Drawing;
using System.ComponentModel;
using WC = System.Web.UI.WebControls;

namespace PelraNex.Controls
{
    [ToolboxData("<{0}:Container runat=server></{0}:Container>"),
     ToolboxBitmap(typeof(Container), "Resource.Common.bmp")]    
    public class Container : BaseTemplateControl
    {
        /// <summary>
        /// Set only by TemplateInstantiate, so it stays null when the markup has no inner template,
        /// and in that case AttachChildControls adds nothing.
        /// </summary>
        private Control container;

        protected override HtmlTextWriterTag TagKey
        {
            get { return HtmlTextWriterTag.Div; }
        }

        protected override void AttachChildControls()
        {
            if (container != null)
            {
                Control ctrl = null;
                if (!string.IsNullOrEmpty(ContentType))
                {
                    // A ContentType with exactly one comma reads as TypeName,AssemblyName:
                    // "Acme.Widget,Acme" loads ~/bin/Acme.dll and asks it for Acme.Widget,
                    // throwing if that type is absent. Any other form, including an
                    // assembly-qualified name with more commas, goes to Type.GetType.
                    string[] ctrlInfo = ContentType.Split(new char[] { ',' });
                    if (ctrlInfo.Length == 2)
                    {
                        System.Reflection.Assembly asm = System.Reflection.Assembly.LoadFrom(MContext.Current.MapPath("~/bin/" + ctrlInfo[1] + ".dll"));
                        Type type = asm.GetType(ctrlInfo[0], true);
                        ctrl = (Control)Activator.CreateInstance(type);
                    }
                    else
                    {
                        Type type = Type.GetType(ContentType);
                        ctrl = (Control)type.Assembly.CreateInstance(type.FullName);
                    }
                    container.Controls.Add(ctrl);
                }
                if (!string.IsNullOrEmpty(ContentFileUrl))
                {
                    // This path always goes through Utils.ResolveSinkUrl, whatever ThemePath
                    // holds.
                    ctrl = Page.LoadControl(Utils.ResolveSinkUrl(ContentFileUrl));
                    container.Controls.Add(ctrl);
                }
                if (!string.IsNullOrEmpty(ProviderName))
                {
                    ctrl = (Control)Configuration.ProviderManager.Instance(ProviderName);
                    container.Controls.Add(ctrl);
                }

            }
        }
        protected override void TemplateInstantiate(ITemplate template)
        {
            // The lookup uses the base FindControl, so the id may sit inside the loaded file. That
            // file must contain a control whose id matches ContentControl (the getter falls back
            // to "content") for the template to have a place.
            container = FindControl(ContentControl);
            
            PlaceHolder holder = new PlaceHolder();
            container.Controls.Add(holder);
            template.InstantiateIn(holder);
        }

        protected override void OnPreRender(EventArgs e)
        {
            Control text = FindControl(TextControl);
            if (text != null)
            {
                Literal literal = new Literal();
                literal.Text = this.Text;
                // A leading '$' marks a resource key: the Text "$Welcome" becomes
                // ResourceManager.GetString("Welcome"), and any other text is shown as it is.
                if (literal.Text.Length > 0 && literal.Text[0] == '$')
                {
                    
                    literal.Text = ResourceManager.GetString(literal.Text.Substring(1));
                }
                // The literal is added in PreRender, after postback events, so a Text changed
                // while handling events is what renders. Nothing is added when no control has the
                // TextControl id, which the getter defaults to "Title".
                text.Controls.Add(literal);
            }
            base.OnPreRender(e);
        }
        [DefaultValue("container")
            , PersistenceMode(PersistenceMode.Attribute)
            , Category("Appearance")]
        public string ContentControl
        {
            set
            {
                ViewState["ContainerName"] = value;
            }
            get
            {
                Object o = ViewState["ContainerName"];
                if (o != null) return (string)o;
                return "content";
            }
        }
        [PersistenceMode(PersistenceMode.Attribute)
            , DefaultValue("")
            , Category("Appearance")]
        public string TextControl
        {
            set
            {
                ViewState["TextControl"] = value;
            }
            get
            {
                Object o = ViewState["TextControl"];
                if (o != null) return (string)o;
                return "Title";
            }
        }
        [PersistenceMode(PersistenceMode.Attribute)
            , DefaultValue("")
            , Category("Appearance")]
        public string Text
        {
            set
            {
                ViewState["Value"] = value;
            }
            get
            {
                Object o = ViewState["Value"];
                if (o != null) return (string)o;
                return string.Empty;
            }
        }
        [PersistenceMode(PersistenceMode.Attribute)
            , DefaultValue("")
            , Category("Appearance")]
        public string ProviderName
        {
            set
            {
                ViewState["ProviderName"] = value;
            }
            get
            {
                Object o = ViewState["ProviderName"];
                if (o != null) return (string)o;
                return string.Empty;
            }
        }
        [PersistenceMode(PersistenceMode.Attribute)
            , DefaultValue("")
            , Category("Appearance")]
        public string ContentType
        {
            set
            {
                ViewState["ControlType"] = value;
            }
            get
            {
                Object o = ViewState["ControlType"];
                if (o != null) return (string)o;
                return string.Empty;
            }
        }
        [PersistenceMode(PersistenceMode.Attribute), DefaultValue(""),
         Category("Appearance"),
         Editor(typeof(System.Web.UI.Design.UrlEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public string ContentFileUrl
        {
            set
            {
                ViewState["ContentFileUrl"] = value;
            }
            get
            {
                Object o = ViewState["ContentFileUrl"];
                if (o != null) return (string)o;
                return string.Empty;
            }
        }
    }
}
