/*
 * Models one entry of a Menubar menu tree: each item holds its children in a
 * MenubarItemCollection, knows its parent (the Menubar for a top-level item, another MenubarItem
 * otherwise) and keeps its settings in view state. When SetParent gives an item its parent and the
 * item has no ID yet, it builds one from the parent's ID and the parent's current item count. It
 * then pushes that ID in front of the generated IDs of children attached earlier. The owning
 * Menubar is found by walking parents upward and is cached. View state is saved, loaded and
 * tracked as a pair: this item's own state and its child collection's state.
 */
namespace PelraNex.Controls
{
	using System;
	using System.ComponentModel;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using System.Drawing.Design;

    /// <summary>
    /// Menubar 中的子菜单项
    /// </summary>
	[ToolboxItem(false), ParseChildren(true, "ChildItems")]
	public partial class MenubarItem : BaseItem
	{
        /// <summary>
        /// Either the owning Menubar for a top-level item or the parent MenubarItem; it is set only
        /// through SetParent.
        /// </summary>
        private object _Parent;
        /// <summary>
        /// Decoration label chosen by SetLabel from FunctionLabel; it is null when FunctionLabel is
        /// None or has no case there.
        /// </summary>
        private BaseLabel _Label;
        private MenubarItemCollection _childItems;
        /// <summary>
        /// Cache filled on the first read of the Menubar property that finds a bar.
        /// </summary>
        private Menubar _bar;

        /// <summary>
        /// 初始化 MenubarItem 类的新实例
        /// </summary>
        public MenubarItem()
        {
            // The collection is given this item as its owner.
            _childItems = new MenubarItemCollection(this);
        }

        /// <summary>
        /// 获取类型名称
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            string name = this.GetType().Name;
            // For an item with ID Menu1_MenuItem0 this gives "MenubarItem - Menu1_MenuItem0"; with
            // an empty ID it gives only the type name.
            if(this.ID != String.Empty)
                name += " - " + this.ID;
            return name;
        }

        /// <summary>
        /// 创建一个父对象的副本
        /// </summary>
        /// <returns></returns>
        public override object Clone()
        {
            return base.Clone();
        }

        /// <summary>
        /// 获取或设置所在的Menubar控件
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Menubar Menubar
        {
            get
            {
                // A null result is not cached, so the walk is tried again on each read until the
                // item is attached.
                if(this._bar == null)
                    this._bar = this.GetMenubar();
                return _bar;
            }
        }

        /// <summary>
        /// 获取栏目的父Menubar对象
        /// </summary>
        /// <returns></returns>
        private Menubar GetMenubar()
        {
            if(this.Parent == null)
                return null;

            object c = this.Parent;
            // The comparison is by exact type, so the walk climbs through MenubarItem parents and
            // stops at the first parent of any other type, which is then cast to Menubar.
            while(c.GetType() == typeof(MenubarItem))
                c = ((MenubarItem)c).Parent;

            return (Menubar)c;
        }

        /// <summary>
        /// 菜单项是否是属于根菜单项
        /// </summary>
        internal bool IsRootMenu
        {
            get
            {
                // Reads Parent without a null check, so SetParent must have been called first.
                return (this.Parent.GetType() != typeof(MenubarItem));
            }
        }

        /// <summary>
        /// 设置菜单项的父对象
        /// </summary>
        /// <param name="parent"></param>
		internal void SetParent(object parent)
		{
            // The parent is stored first because IsRootMenu below reads it.
            this._Parent = parent;

            // An ID that is already set is kept, and no ID is generated.
            if(this.ID != String.Empty)
                return;

            int count = 0;
            string pid = "";

            if (this.IsRootMenu)
            {
                Menubar bar = (Menubar)parent;
                count = bar.Items.Count;
                pid = bar.ID;
            }
            else
            {
                MenubarItem item = (MenubarItem)parent;
                count = item.ChildItems.Count;
                pid = item.ID;
            }
            // For a Menubar with ID Menu1 that holds two items when this runs, the ID becomes
            // Menu1_MenuItem2; under an item whose ID is still empty it is just _MenuItem followed
            // by the count.
            this.ID = pid + "_MenuItem" + count.ToString();
            // Items declared in markup get their children before they are added themselves: those
            // children's IDs were made while this ID was still empty, so it is put in front now.
            this.PrefixChildIDs(this.ID);
        }

        /// <summary>
        /// 为子菜单项生成的ID加上父菜单项ID的前缀
        /// </summary>
        /// <param name="pid"></param>
        private void PrefixChildIDs(string pid)
        {
            foreach (MenubarItem child in this.ChildItems)
            {
                // Only IDs starting with _MenuItem were generated under an empty parent ID, so
                // only they get the prefix. The same prefix is passed down: a grandchild generated
                // as _MenuItem0 becomes _MenuItem0_MenuItem0 when its parent receives _MenuItem0,
                // and M_MenuItem0_MenuItem0_MenuItem0 once the top item receives M_MenuItem0.
                if (child.ID.StartsWith("_MenuItem"))
                    child.ID = pid + child.ID;
                child.PrefixChildIDs(pid);
            }
        }

        /// <summary>
        /// 获取栏目的父对象
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual Object Parent
		{
			get {return this._Parent;}
		}

        /// <summary>
        /// 获取栏目的父对象的方向
        /// </summary>
        protected Orientation ParentOrientation
        {
            get
            {
                // With no parent yet the item reports horizontal, and this check also keeps
                // IsRootMenu from reading a null parent.
                if (this.Parent == null)
                {
                    return Orientation.Horizontal;
                }

                // A top-level item follows the bar's orientation, while any nested item lays out
                // vertically.
                if (this.IsRootMenu)
                {
                    return this.Menubar.Orientation;
                }
                else
                {
                    return Orientation.Vertical;
                }
            }
        }

        /// <summary>
        /// 通过下标获取栏目中子栏目的引用
        /// </summary>
        public MenubarItem this[int index]
        {
            get { return ChildItems[index]; }
        }

        /// <summary>
        /// 获取当前栏目的子栏目集合
        /// </summary>
		[ DefaultValue( null ),
			PersistenceMode( PersistenceMode.InnerDefaultProperty ),
			Category("Data"), MergableProperty( false )]
        public virtual MenubarItemCollection ChildItems
		{
			get {return _childItems;}
        }

        /// <summary>
        /// 获取和设置栏目的AccessKey
        /// </summary>
		[DefaultValue(""), Category("Behavior")]
        public virtual string AccessKey
		{
			get 
			{
				// Each view-state property here returns its default when its key was never set: an
				// empty string here, true for Enabled, 0 for TabIndex and false for Selected.
				object akey = this.ViewState["AccessKey"];
				if ( akey != null )
                    return (string)akey;

                return string.Empty;
			}
			set 
			{
				this.ViewState["AccessKey"] = value;
			}
		}

        /// <summary>
        /// 获取和设置栏目的显示文本
        /// </summary>
        /// <value>对象的ID</value>
		[ Category("Appearance"), DefaultValue(""), PersistenceMode(PersistenceMode.Attribute) ] 
		public string Text
		{
			get
			{
				// The text is stored under the Body key and falls back to the item's ID when it
				// was never set.
				object b = ViewState["Body"];
				return (b==null)?this.ID:(string)b;
			}
			set
			{
                ViewState["Body"]= value;
            }
        }

        /// <summary>
        /// 获取和设置栏目的URL
        /// </summary>
        [PersistenceMode( PersistenceMode.Attribute), Category("Appearance"), DefaultValue("")]
        public string NavigateUrl
        {
            get
            {
                object url = this.ViewState["NavigateUrl"];
                return (url == null) ? string.Empty : (string)url;
            }
            set
            {
                ViewState["NavigateUrl"] = value;
            }
        }

        /// <summary>
        /// 获取和设栏目是否可用
        /// </summary>
		[Category("Behavior"), DefaultValue(true)]
		public virtual bool Enabled
		{
            get
            {
                object enabled = this.ViewState["Enabled"];
                return (enabled == null ? true : (bool)enabled);
            }
			set{this.ViewState["Enabled"]=value;}
		}

        /// <summary>
        /// 获取和设置栏目的切换顺序
        /// </summary>
		[DefaultValue((short)0), Category("Behavior")]
		public virtual short TabIndex
		{
			get
			{
				object b = ViewState["TabIndex"];
				return (b==null)?(short)0:(short)b;
			}
			set
			{
				ViewState["TabIndex"]=value;
			}
		}

        /// <summary>
        /// 获取和设置栏目中的装饰标签类型
        /// </summary>
        [PersistenceMode(PersistenceMode.Attribute), Category("Appearance"), DefaultValue(PelraNex.Controls.FunctionLabel.None)]
        public FunctionLabel FunctionLabel
        {
            get
            {
                object label = this.ViewState["FunctionLabel"];
                return (label == null ? FunctionLabel.None : (FunctionLabel)label);
            }
            set
            {
                ViewState["FunctionLabel"] = value;
                // The label object is rebuilt only when this setter runs.
                this.SetLabel();
            }
        }

        /// <summary>
        /// 获取和设置栏目的信息提示
        /// </summary>
		[ DefaultValue( "" ), Category( "Appearance")]
		public virtual string ToolTip
		{
			get
			{
				object b = ViewState["ToolTip"];
				return (b==null)?String.Empty:(string)b;
			}
			set
			{
				ViewState["ToolTip"]=value;
			}
		}

        /// <summary>
        /// 获取或设定显示的图片
        /// </summary>
        [Editor(typeof(PelraNex.Controls.Design.ObjectUrlEditor), typeof(UITypeEditor)),
            PersistenceMode(PersistenceMode.Attribute), DefaultValue(""), Category("Appearance")]
        public string ImageUrl
        {
            get
            {
                object image = this.ViewState["ImageUrl"];
                return (image == null) ? string.Empty : (string)image;
            }
            set
            {
                this.ViewState["ImageUrl"] = value;
            }
        }

        /// <summary>
        /// 获取和设置栏目DHterml的target
        /// </summary>
        [Category("Behavior"), DefaultValue(""), PersistenceMode(PersistenceMode.Attribute)]
        public string Target
        {
            get
            {
                object b = ViewState["Target"];
                return (b == null) ? string.Empty : (string)b;
            }
            set { this.ViewState["Target"] = value; }
        }

        /// <summary>
        /// 获取或设定是否启用
        /// </summary>
        [PersistenceMode(PersistenceMode.Attribute), Category("Behavior"), DefaultValue(false)]
        public bool Selected
        {
            get
            {
                object b = ViewState["Selected"];
                return (b != null && (bool)b);
            }
            set
            {
                ViewState["Selected"] = value;
            }
        }

        /// <summary>
        /// Html标签
        /// </summary>
        /// <param name="writer"></param>
        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            // The title attribute is written only for a non-empty tooltip, and the cursor style is
            // added before the base attributes.
            if (this.ToolTip != String.Empty)
                writer.AddAttribute("title", this.ToolTip);

            writer.AddStyleAttribute(HtmlTextWriterStyle.Cursor, "hand");
            base.AddAttributesToRender(writer);
        }

        /// <summary>
        /// 显示图片
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="imageUrl"></param>
        protected virtual void RenderImage(HtmlTextWriter writer, string imageUrl)
        {
            // The image URL goes through Utils.ResolveUrl, and the img tag gets a right margin of
            // 6 and no border.
            writer.AddAttribute(HtmlTextWriterAttribute.Src, Utils.ResolveUrl(imageUrl));
            writer.AddStyleAttribute(HtmlTextWriterStyle.MarginRight, "6");
            writer.AddAttribute(HtmlTextWriterAttribute.Border, "0");
            writer.RenderBeginTag(HtmlTextWriterTag.Img);
            writer.RenderEndTag();
        }

        /// <summary>
        /// 根据LabelType 设置BaseLabel
        /// </summary>
        private void SetLabel()
        {

            // Each FunctionLabel value maps to one label type; the two list values become links to
            // fixed application paths, and any other value clears the label.
            switch (this.FunctionLabel)
            {
                case FunctionLabel.Date:
                    this._Label = new DateLabel();
                    break;
                case FunctionLabel.Favorite:
                    this._Label = new FavoriteLabel();
                    break;
                case FunctionLabel.Homepage:
                    this._Label = new HomepageLabel();
                    break;
                case FunctionLabel.Back:
                    this._Label = new BackLabel();
                    break;
                case FunctionLabel.Clock:
                    this._Label = new TimeLabel();
                    break;
                case FunctionLabel.ShowGroupList:
                    // The news groups are listed by the home page's Header; showgrouplist.aspx shows one group (parent=).
                    this._Label = new LinkLabel("资讯", "~/default.aspx");
                    break;
                case FunctionLabel.ShowForumList:
                    this._Label = new LinkLabel("论坛", "~/forum/default.aspx");
                    break;
                default:
                    this._Label = null;
                    break;
            }
        }

        /// <summary>
        /// 载入菜单项状态
        /// </summary>
        /// <param name="savedState"></param>
        protected override void LoadViewState(object savedState)
        {
            // A null saved state means nothing was stored, so nothing is loaded.
            if (savedState != null)
            {
                // This layout must match SaveViewState: slot 0 holds the base state and slot 1 the
                // child collection's state.
                object[] state = (object[])savedState;

                base.LoadViewState(state[0]);
                ((IStateManager)this.ChildItems).LoadViewState(state[1]);
            }
        }

        /// <summary>
        /// 保存菜单项状态
        /// </summary>
        /// <returns></returns>
        protected override object SaveViewState()
        {
            object[] states = new object[2];

            states[0] = base.SaveViewState();

            states[1] = ((IStateManager)this.ChildItems).SaveViewState();

            // When both slots are null the method returns null, so an item with no changes and no
            // changed children stores nothing.
            foreach (object o in states)
                if (o != null)
                    return states;

            return null;
        }

        /// <summary>
        /// 开始保存菜单项状态
        /// </summary>
        protected override void TrackViewState()
        {
            // Child items are tracked together with this item so that later changes to them are
            // saved as well.
            base.TrackViewState();
            ((IStateManager)this.ChildItems).TrackViewState();
        }
	}
}
