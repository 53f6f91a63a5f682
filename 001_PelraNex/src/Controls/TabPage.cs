/*
 * Defines one page of a tab set: a template-driven body plus optional link buttons added through
 * Insert. The page relies on its Parent being a TabControl. Renaming a page through Title keeps
 * the owner's CurrentPage pointing at it, and clicking an inserted link records the page title
 * through the owner's SaveStateCookie before redirecting. Only the child controls are rendered,
 * with no wrapping tag.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.ComponentModel;

namespace PelraNex.Controls
{
    [ParseChildren(true, "ContentTemplate"), PersistChildren(false), ToolboxItem(false), DefaultProperty("Title")]
    public class TabPage : System.Web.UI.WebControls.WebControl
    {
        private ITemplate _contentTemplate;

        /// <summary>
        ///  显示标题
        /// </summary>
        [Category("Appearance"), DefaultValue("")]
        public virtual string Title
        {
            get
            {
                object obj = this.ViewState["Title"];
                if (obj != null)
                {
                    return (string)obj;
                }
                // Falls back to the ID and then to UniqueID, so the title is never empty for a
                // control that has an ID.
                if (this.ID != null)
                {
                    return this.ID;
                }
                return this.UniqueID;
            }
            set
            {
                TabControl owner = this.Parent as TabControl;
                if (owner != null)
                {
                    // Title is read here before the new value is stored. If the owner's
                    // CurrentPage matched the old title, it is moved to the new one, so the
                    // selection follows the rename.
                    if (owner.CurrentPage == Title)
                    {
                        owner.CurrentPage = value;
                    }
                }
                this.ViewState["Title"] = value;
            }
        }

        /// <summary>
        /// 导航链接
        /// </summary>
        [PersistenceMode(PersistenceMode.Attribute), Editor(typeof(System.Web.UI.Design.UrlEditor), typeof(System.Drawing.Design.UITypeEditor)), DefaultValue(""), Category("Appearance")]
        public string NavigateUrl
        {
            get
            {
                object obj = this.ViewState["NavigateUrl"];
                if (obj != null)
                {
                    return (string)obj;
                }
                return string.Empty;
            }
            set
            {
                this.ViewState["NavigateUrl"] = value;
            }
        }


        /// <summary>
        /// 内容
        /// </summary>
        [Browsable(false), PersistenceMode(PersistenceMode.InnerProperty)]
        public ITemplate ContentTemplate
        {
            get
            {
                return _contentTemplate;
            }

            set
            {
                this._contentTemplate = value;
                // Resetting the flag and calling EnsureChildControls rebuilds the children at
                // once, so the new template is instantiated immediately rather than at the next
                // render.
                this.ChildControlsCreated = false;
                EnsureChildControls();
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public override ControlCollection Controls
        {
            get
            {
                // Every access builds the children first, so links added by Insert always come
                // after the template's placeholder.
                EnsureChildControls();
                return base.Controls;
            }
        }

        protected override void CreateChildControls()
        {
            // Clearing removes everything, including links added earlier by Insert, whenever the
            // children are rebuilt, for example after ContentTemplate is set again.
            Controls.Clear();
            PlaceHolder container = new PlaceHolder();
            Controls.Add(container);
            if (_contentTemplate != null)
            {
                _contentTemplate.InstantiateIn(container);
            }
        }

        protected override void Render(HtmlTextWriter writer)
        {
            EnsureChildControls();
            
            RenderChildren(writer); //开始写内容
        }

        #region 公共方法

        /// <summary>
        /// Same as the three-argument Insert with no separator.
        /// </summary>
        public void Insert(string title, string url)
        {
            Insert(title, url, "");
        }

        public void Insert(string title, string url,string separator)
        {
            // The target URL is carried in CommandName, and validation is off so the link works
            // even while the page is invalid.
            LinkButton bt = new LinkButton();

            bt.CausesValidation = false;
            bt.Text = title;
            bt.Click += new EventHandler(OnButtonClick);
            bt.CommandName = url;

            this.Controls.Add(bt);

            // The separator is added after its link, so it also follows the last link when a
            // separator is given.
            if (!string.IsNullOrEmpty(separator))
            {
                Literal sp = new Literal();
                sp.Text = separator;
                this.Controls.Add(sp);
            }

        }

        #endregion

        #region 辅助方法

        /// <summary>
        /// The page title is saved through the parent TabControl before the redirect, because
        /// Redirect ends the response and nothing after it runs.
        /// </summary>
        private void OnButtonClick(object sender, EventArgs e)
        {
            LinkButton s = sender as LinkButton;

            ((TabControl)this.Parent).SaveStateCookie(this.Title);

            this.Context.Response.Redirect(s.CommandName);
        }

        #endregion 

    }
}
