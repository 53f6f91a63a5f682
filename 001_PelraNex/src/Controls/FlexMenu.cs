/*
 * Renders a collapsible menu as a `dl`, where each top-level FlexItem is a clickable `dt` title.
 * An item that has child items also gets a `span` panel of `dd` links. Child controls placed
 * inside the menu are rendered as an extra first panel titled ControlText. OnPreRender must run
 * before rendering: it gives unnamed items their IDs and registers a client array of every panel
 * id, which each title's `menuClick` handler receives. Only the first panel starts open with its
 * title highlighted, and view state is saved as a pair of base state and the items collection's
 * state.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.ComponentModel;
using System.Drawing.Design;

namespace PelraNex.Controls
{
    /// <summary>
    /// 左侧菜单. 
    /// </summary>
    [Editor(typeof(System.ComponentModel.Design.CollectionEditor), typeof(UITypeEditor))]
    [ToolboxData("<{0}:FlexMenu runat=server ></{0}:FlexMenu>")]
    [System.Drawing.ToolboxBitmap(typeof(FlexMenu), "Resource.Control.bmp")]
    public class FlexMenu : WebControl
    {
        #region "属性"
        /// <summary>
        /// Created lazily by Items. It stays null until something reads Items, which SaveViewState
        /// and TrackViewState check for.
        /// </summary>
        private FlexItemCollection _items;

        /// <summary>
        /// The root tag is `dl`, so the `dt` titles and `dd` panels written by RenderContents are
        /// its direct children.
        /// </summary>
        protected override HtmlTextWriterTag TagKey
        {
            get
            {
                return HtmlTextWriterTag.Dl;
            }
        }

        /// <summary>
        /// 菜单项集合。
        /// </summary>
        [PersistenceMode(PersistenceMode.InnerProperty),
        NotifyParentProperty(true),
        MergableProperty(false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public virtual FlexItemCollection Items
        {
            get
            {
                if (_items == null)
                {
                    _items = new FlexItemCollection();
                }
                return _items;
            }
        }

        /// <summary>
        /// 当前对象的样式类。
        /// </summary>
        [
        System.ComponentModel.Category("Appearance"),
        PersistenceMode(PersistenceMode.Attribute),
        System.ComponentModel.DefaultValue("")]
        public string CurrentCssClass
        {
            get
            {
                // Class given to the title of an open panel, both at render time and by
                // `menuClick`. Falls back to CssClass when unset.
                object o = ViewState["CurrentCssClass"];
                if (o != null)
                    return (string)o;
                return this.CssClass;
            }
            set
            {
                ViewState["CurrentCssClass"] = value;
            }
        }

        [
        System.ComponentModel.Category("Appearance"),
        PersistenceMode(PersistenceMode.Attribute),
        System.ComponentModel.DefaultValue("")]
        public string ChildCurrentCssClass
        {
            get
            {
                // Class for the highlighted child link, written on the first link and passed to
                // `itemClick`. It also falls back to CssClass.
                object o = ViewState["ChildCurrentCssClass"];
                if (o != null)
                    return (string)o;
                return this.CssClass;
            }
            set
            {
                ViewState["ChildCurrentCssClass"] = value;
            }
        }


        /// <summary>
        /// 菜单显示的标题。
        /// </summary>
        
        [System.ComponentModel.Category("Appearance"),           
         PersistenceMode(PersistenceMode.Attribute),
         System.ComponentModel.DefaultValue("")]
        public string ControlText
        {
            get
            {
                // Title text of the panel that holds the child controls. Empty when unset.
                object obj = ViewState["ControlText"];
                if (obj != null)
                    return (string)obj;
                else
                    return "";
            }
            set
            {
                this.ViewState["ControlText"] = value;
            }
        }

        #endregion
        #region "状态"

        /// <summary>
        /// 加载菜单状态数据。
        /// </summary>
        /// <param name="savedState"></param>
        protected override void LoadViewState(object savedState)
        {
            // A null state means SaveViewState found nothing to save, so only the base class is
            // given the null.
            if (savedState == null)
            {
                base.LoadViewState(null);
                return;
            }


            object[] states = savedState as object[];
            // The layout must match SaveViewState: slot 0 holds the base state and slot 1 holds
            // the items state.
            if (states == null || states.Length != 2)
                throw new ArgumentException("Invalid ViewState");

            // Base state is restored first. Reading Items then creates the collection if needed,
            // so it can take its saved state.
            base.LoadViewState(states[0]);
            ((IStateManager)this.Items).LoadViewState(states[1]);

        }

        /// <summary>
        /// 保存菜单状态数据。
        /// </summary>
        /// <returns></returns>
        protected override object SaveViewState()
        {
            object[] states = new object[2];
            states[0] = base.SaveViewState();
            // A menu that never rendered (hidden) may have no items collection yet.
            states[1] = _items == null ? null : ((IStateManager)_items).SaveViewState();

            // If both slots are null, it returns null so nothing is stored for this control;
            // LoadViewState accepts that null.
            for (int i = 0; i < states.Length; i++)
            {
                if (states[i] != null)
                    return states;
            }
            return null;

        }
        protected override void TrackViewState()
        {
            base.TrackViewState();
            // Only a collection that already exists is told to track. One created later by Items
            // is not.
            if (_items != null)
            {
                ((IStateManager)_items).TrackViewState();
            }
        }
        #endregion

        /// <summary>
        /// menuClick toggles the clicked panel and closes every other one, clearing their child
        /// highlight through itemClick with index -1. itemClick counts childNodes. RenderContents
        /// writes no whitespace between dd elements, so each node index equals the server-side
        /// childIndex.
        /// </summary>
        string _script = @"
<script language='javascript'>
<!--
   function menuClick(array,id,css)
   { 
       for ( i=0;i<array.length;i++)
        {
            var p=document.getElementById(array[i]);
            var tit =document.getElementById(array[i]+'_title');           
            if ( p)
            { 
                if ( array[i]==id){
                  
                   if (  p.style.display=='block'){
                         p.style.display='none';
                          tit.className='';
                   }else{
                        p.style.display='block';
                         tit.className=css;
                   }
                }else{
                    p.style.display='none'; 
                    tit.className='';   
                    // Only item panels (span) hold menu links; the child-controls panel (dd)
                    // keeps its controls' classes.
                    if (p.tagName=='SPAN') itemClick (array[i],-1,'');             
                }
            }
        }
    }

   function itemClick(e,index,css)
   { 
      var list=document.getElementById(e);
      for (var i=0; i<list.childNodes.length; i++)
      {
           var ch = list.childNodes[i];

          if (i==index){
                  ch.className=css;
          }else{               
                   ch.className='';
          }          
        }
    }
    
//-->                
</script>";
        protected override void OnPreRender(EventArgs e)
        {
            // The shared script is keyed by the full type name, so it is emitted once per page no
            // matter how many menus there are.
            string name = this.GetType().FullName;
            if (!Page.ClientScript.IsClientScriptBlockRegistered(name))
            {
                Page.ClientScript.RegisterClientScriptBlock(this.GetType(),
                    name, _script);
            }
            // For a ClientID of "Menu1" the key is "Menu1_items". RegisterArrayDeclaration
            // declares a client array variable with that name, and the onclick handlers pass it by
            // that name.
            string key = this.ClientID + "_items";
            string arrayScript = "";
            int i = 0;
            foreach (FlexItem item in Items)
            {
                if (string.IsNullOrEmpty(item.ID))
                {
                    // With a ClientID of "Menu1", the third item without an ID becomes
                    // "Menu1_Item2". The counter `i` counts every item, including those that
                    // already have an ID. RenderContents writes `item.ID`, so this step must run
                    // before rendering.
                    item.ID = this.ClientID + "_Item" + i.ToString();
                }
                if (arrayScript.Length > 0)
                {
                    arrayScript += ",";
                }
                // An item without children still gets its id into the array but has no panel
                // element. `getElementById` then returns null, and `menuClick` skips it.
                arrayScript += "'" + item.ID + "'";
                i++;
            }
            if (this.Controls.Count > 0)
            {
                if (arrayScript.Length > 0)
                {
                    arrayScript += ",";
                }
                // The controls panel id comes last in the array even though it is rendered first.
                // `menuClick` walks the whole array, so the order does not matter.
                arrayScript += "'" + ControlPanelID + "'";
            }
            Page.ClientScript.RegisterArrayDeclaration(key, arrayScript);
            base.OnPreRender(e);
        }


        string ControlPanelID
        {
            get { return this.ClientID + "_Controls_ID"; }
        }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            // `index` counts the panels written so far. Only the panel at 0 opens with
            // `display:block` and a highlighted title; the rest start hidden.
            int index = 0;
            if (this.Controls.Count > 0)
            {
                // When child controls exist, their panel is always the first one, titled
                // ControlText, with every child control rendered inside one `dd`.
                writer.Write("<dt id='" + ControlPanelID + "_title' onclick='menuClick(" +
                    this.ClientID + "_items,\"" + ControlPanelID + "\",\"" + CurrentCssClass + "\")' style='cursor: hand;'");
                if (index == 0)
                    writer.Write("  class='" + CurrentCssClass + "' ");
                writer.Write(">" + ControlText + "</dt>");
                writer.Write("<dd id='" + ControlPanelID + (index == 0 ? "' style='display:block'>" : "' style='display:none'>"));
                foreach (Control c in this.Controls)
                {
                    c.RenderControl(writer);
                }
                writer.Write("</dd>");
                index++;
            }
            foreach (FlexItem item in Items)
            {
                // Each title's onclick passes the id array, this item's panel id and
                // CurrentCssClass, so `menuClick` can open this panel and close the others.
                writer.Write("<dt id='" + item.ID + "_title' onclick='menuClick(" +
                    this.ClientID + "_items,\"" + item.ID + "\",\"" + CurrentCssClass + "\")' style='cursor: hand;'");
                if (index == 0)
                    writer.Write("  class='" + CurrentCssClass + "' ");
                writer.Write(">" + item.Text + "</dt>");
                // An item with no child items renders only its title, with nothing to open.
                if (item.ChildItems.Count > 0)
                {
                    writer.Write("<span id='" + item.ID + (index == 0 ? "' style='display:block'>" : "' style='display:none'>"));
                    int childIndex = 0;
                    foreach (FlexItem child in item.ChildItems)
                    {
                        // Only the first link of the first panel starts highlighted. If a controls
                        // panel exists it takes index 0, so no item link starts highlighted.
                        if (index == 0 && childIndex == 0)
                        {
                            // The onclick passes the span's id and this link's position, so
                            // `itemClick` can highlight it by child-node index.
                            writer.Write("<dd class='" + ChildCurrentCssClass + "'><a onclick='itemClick(\"" +
                                item.ID + "\"," + childIndex + ",\"" + ChildCurrentCssClass + "\")' href='" + child.NavigateUrl + "' target='" + child.Target + "'>" + child.Text + "</a></dd>");
                        }
                        else
                        {
                            writer.Write("<dd><a onclick='itemClick(\"" + item.ID +
                                "\"," + childIndex + ",\"" + ChildCurrentCssClass + "\")' href='" + child.NavigateUrl +
                                "' target='" + child.Target + "'>" + child.Text + "</a></dd>");
                        }
                        childIndex++;
                    }
                    writer.Write("</span>");
                }
                // `index` increases for every item, with or without children, so only the very
                // first panel starts open.
                index++;
            }
        }
    }
}
