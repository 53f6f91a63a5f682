using System;
using System.ComponentModel;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace PelraNex.Controls.MasterPages
{
    /// <summary>
    /// Placeholder whose Parent and TemplateSourceDirectory come from values set by its container
    /// instead of from the control tree.
    /// </summary>
    [
    ToolboxItem(false),
    ]
    public class Content : PlaceHolder, IStateManager
    {
        private ContentContainer _Parent;        
        #region 构造
        public Content()
        {
        }
        #endregion

        #region 事件

        protected override void OnInit(EventArgs e)
        {
            // The default child control is loaded during Init, before base.OnInit, so the loaded
            // control catches up through the rest of the page lifecycle along with this one.
            if (DefaultChildControlFile != null && DefaultChildControlFile != string.Empty)
            {
                Control ctl= Page.LoadControl(DefaultChildControlFile);
                Controls.Add(ctl);  
            }
            base.OnInit(e);
        }
        #endregion
        #region 属性

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ContentContainer ParentContainer
        {
            get
            {
                return _Parent;
            }
        }
        internal void SetParentContainer(ContentContainer parent)
        {
            _Parent = parent;
        }
        /// <summary>
        /// Returns the container set by SetParentContainer, which is null until that call, rather
        /// than the actual control-tree parent.
        /// </summary>
        public override System.Web.UI.Control Parent
        {
            get
            {
                return _Parent;
            }
        }
        internal string _templateSourceDirectory;
        /// <summary>
        /// Relative paths, including DefaultChildControlFile, resolve against this field, which is
        /// null until the container assigns it.
        /// </summary>
        public override string TemplateSourceDirectory
        {
            get
            {
                return _templateSourceDirectory;
            }
        }
        [
        Category("Behavior"),
        DefaultValue(""),
        PersistenceMode(PersistenceMode.Attribute),
        ]
        public string DefaultChildControlFile
        {
            get
            {
                object o = ViewState["DefaultChildControlFile"];
                return o==null? string.Empty:(string)o;
            }
            set
            {
                ViewState["DefaultChildControlFile"] = value ;
            }
        }
        #endregion
        #region IStateManager Members
        /// <summary>
        /// These members expose the protected Control view-state methods through the interface so a
        /// container can drive this control's state.
        /// </summary>
        void IStateManager.TrackViewState()
        {
            TrackViewState();
        }

        bool IStateManager.IsTrackingViewState
        {
            get { return IsTrackingViewState; }
        }

        object IStateManager.SaveViewState()
        {
            return SaveViewState();
        }

        void IStateManager.LoadViewState(object state)
        {
            LoadViewState(state);
        }
        #endregion
    }
}
