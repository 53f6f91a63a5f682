/*
 * Wraps a placeholder so it can be hosted by a ContentContainer: the container is recorded through
 * SetParentContainer and reported back as Parent, and TemplateSourceDirectory comes from an
 * internal field instead of the control tree. During init it can load one user control from
 * DefaultChildControlFile. View-state handling is exposed through IStateManager so the owning code
 * can drive tracking, saving and loading.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.ComponentModel;

namespace PelraNex.Controls
{
    [ToolboxItem(false)]
    public class Content : PlaceHolder,IStateManager
    {
        /// <summary>
        /// Assigned only through SetParentContainer. It stays null until then, and Parent and
        /// ParentContainer return null in the meantime.
        /// </summary>
        private ContentContainer _Parent;
        internal string _templateSourceDirectory;
 
        public Content()
        {
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
        public ContentContainer ParentContainer
        {
            get { return _Parent; }
        }

        internal void SetParentContainer(ContentContainer parent)
        {
            _Parent = parent;
        }

        /// <summary>
        /// Returns the recorded container rather than the control the page tree put this in, so
        /// lookups that climb Parent go through the ContentContainer.
        /// </summary>
        public override Control Parent
        {
            get { return _Parent; }
        }

        public override string TemplateSourceDirectory
        {
            get { return _templateSourceDirectory; }
        }

        protected override void OnInit(EventArgs e)
        {
            // The getter never returns null and gives an empty string when nothing is set, so in
            // practice this is a non-empty test.
            if (DefaultChildControlFile != null && DefaultChildControlFile != string.Empty)
            {
                // This loads before base.OnInit, so the child is in Controls when this control's
                // own Init handlers run.
                Control child = this.Page.LoadControl(DefaultChildControlFile);

                this.Controls.Add(child);
            }

            base.OnInit(e);
        }

        [Category("Behavior"), PersistenceMode(PersistenceMode.Attribute), DefaultValue("")]
        public string DefaultChildControlFile
        {
            get
            {
                object obj = this.ViewState["DefaultChildControlFile"];
                if (obj != null)
                {
                    return (string)obj;
                }
                return string.Empty;
            }
            set
            {
                this.ViewState["DefaultChildControlFile"] = value;
            }
        }

        /// <summary>
        /// These explicit members forward to Control's protected view-state methods, so any code
        /// holding the control as IStateManager can run its state cycle.
        /// </summary>
        void IStateManager.TrackViewState()
        {
            this.TrackViewState ();
        }

        bool IStateManager.IsTrackingViewState
        {
            get { return this.IsTrackingViewState; }
        }

        object IStateManager.SaveViewState()
        {
            return this.SaveViewState();
        }

        void IStateManager.LoadViewState(object state)
        {
            this.LoadViewState(state);
        }
    }
}
