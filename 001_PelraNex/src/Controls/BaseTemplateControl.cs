/*
 * Base class for controls whose markup comes from a user control file. Child creation clears the
 * children and loads the control at FileUrl as Controls[0]. It then places any inner
 * ContentTemplate into a placeholder after that control, calls the subclass hook
 * AttachChildControls, and passes the control to ResourceManager.SetCultureStringResource. Reading
 * Controls or calling DataBind forces that creation first.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web;
using System.ComponentModel;
using System.Diagnostics;

using WC = System.Web.UI.WebControls;
namespace PelraNex.Controls
{
    /// <summary>
    /// ParseChildren(true, "ContentTemplate") makes the inner markup fill the ContentTemplate
    /// property instead of becoming child controls.
    /// </summary>
    [ParseChildren(true, "ContentTemplate"),
     Designer(typeof(Design.DefaultDesginer)), 
     PersistChildren(false)
    ]
    public abstract class BaseTemplateControl : System.Web.UI.WebControls.WebControl, System.Web.UI.INamingContainer
    {
        #region fields
        private string _FileUrl;
        private ITemplate _template;
        #endregion

        /// <summary>
        /// Runs at the end of CreateChildControls, and only when FileUrl is set, so the loaded file
        /// and the template are already in Controls for id lookups.
        /// </summary>
        protected abstract void AttachChildControls();

        public override ControlCollection Controls
        {
            get
            {
                EnsureChildControls();
                return base.Controls;
            }
        }

        public override void DataBind()
        {
            EnsureChildControls();
            base.DataBind();
        }

        [PersistenceMode(PersistenceMode.Attribute),
         DefaultValue(""),
         Category("Behavior"),
         Editor(typeof(System.Web.UI.Design.UrlEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public string FileUrl
        {
            set
            {
                _FileUrl = value;
            }
            get { return _FileUrl; }
        }

        [DefaultValue((string)null),
         PersistenceMode(PersistenceMode.InnerProperty),
         Browsable(false)]
        public ITemplate ContentTemplate
        {
            set
            {
                _template = value;
                // Clearing the flag makes the next EnsureChildControls rebuild the children, so a
                // template assigned after creation is still instantiated.
                ChildControlsCreated = false;
            }
            get { return _template; }
        }

        /// <summary>
        /// Set only while the fallback lookup runs, so a re-entrant call returns the base result
        /// without recursing.
        /// </summary>
        private bool _finding;
        public override Control FindControl(string id)
        {
            Control ctrl = base.FindControl(id);
            // IDs inside the loaded user control sit in its own naming container, so the base
            // lookup misses them. This falls back to Controls[0], the control loaded from FileUrl,
            // one level deep only. Mono's FindControl asks the naming container (this control)
            // again for an id it does not hold, so the fallback runs once per lookup.
            if (ctrl == null && !_finding && this.Controls.Count > 0)
            {
                _finding = true;
                ctrl = this.Controls[0].FindControl(id);
                _finding = false;
            }
            return ctrl;
        }
        private Control FindControl(ControlCollection ctrls, string id)
        {
            Control ctrl = null;
            foreach (Control item in ctrls)
            {
                ctrl = item.FindControl(id);
                if (ctrl != null)
                    return ctrl;
                ctrl = FindControl(item.Controls, id);
                if (ctrl != null)
                    return ctrl;
            }
            return ctrl;
        }
        public bool ThemePath
        {
            // An unset value reads as true, so FileUrl goes through Utils.ResolveSinkUrl unless
            // ThemePath is set to false, in which case ResolveUrl is used.
            get { object o = ViewState["ThemePath"]; return (o == null || ((bool)o)); }
            set { ViewState["ThemePath"] = value; }
        }
        protected override void CreateChildControls()
        {
            Controls.Clear();
            // With no FileUrl the method returns here, so no template is instantiated,
            // AttachChildControls is not called, there is no resource pass, and the control stays
            // empty.
            if (!string.IsNullOrEmpty(FileUrl))
            {
                try
                {
                    string url = ThemePath ? Utils.ResolveSinkUrl(FileUrl) : ResolveUrl(FileUrl);
                    Control ctrl = Page.LoadControl(url);
                    Controls.Add(ctrl);
                }
                catch (Exception ex)
                {
                    // A load failure surfaces as a plain Exception that carries only the original
                    // message.
                    throw new Exception(ex.Message);
                }
            }
            else
                return;
            if (_template != null)
            {
                TemplateInstantiate(_template);
            }
            AttachChildControls();

            ResourceManager.SetCultureStringResource(this);
        }

        protected virtual void TemplateInstantiate(ITemplate template)
        {
            // The placeholder lands after the loaded file, at Controls[1], because FindControl
            // falls back to Controls[0].
            PlaceHolder holder = new PlaceHolder();
            Controls.Add(holder);
            template.InstantiateIn(holder);
        }

        protected override void Render(HtmlTextWriter writer)
        {
            base.Render(writer);
        }

        /// <summary>
        /// Calls are dropped unless the calling build defines DEBUG; when kept, it writes an HTML
        /// comment naming the runtime type.
        /// </summary>
        [Conditional("DEBUG")]
        protected void SourceMarker(bool isStart, HtmlTextWriter writer)
        {
            if (isStart)
            {
                writer.WriteLine("<!-- Start: {0} -->", GetType());
            }
            else
            {
                writer.WriteLine("<!-- End: {0} -->", GetType());
            }
        }
    }
}
