/*
 * Shows a slideshow of linked images: a single image inside a link, a footer strip of numbered
 * links over its bottom edge, and client script that swaps the image and link every four seconds
 * or when a number is clicked. CreateChildControls builds the markup with element ids derived from
 * UniqueID. OnPreRender fills the per-control script template, declares the image and link arrays
 * in item order, and registers a startup call that shows the first image. The items and the two
 * number styles keep their own view state, which the Save, Load and Track overrides combine with
 * the control's in a four-slot array.
 */
using System;
using System.ComponentModel;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Drawing;

namespace PelraNex.Controls
{
    [ ToolboxData("<{0}:ImageRotator runat=server width='240px' Height='160px' ></{0}:ImageRotator>"),
    ToolboxBitmap(typeof(ExtendImage),"Resource.Control.bmp"),
    Editor(typeof(System.ComponentModel.Design.CollectionEditor), typeof(System.Drawing.Design.UITypeEditor))]
    public class ImageRotator : WebControl
    {
        /// <summary>
        /// Created on first access of Items; until then SaveViewState and TrackViewState skip it.
        /// </summary>
        private ImageItemCollection _items;
        /// <summary>
        /// Only its CssClass is used, and it goes into the script as the class given to the number
        /// of the image being shown; it is never applied to a control.
        /// </summary>
        private Style _currentNumberStyle;
        private Style _numberStyle;

        /// <summary>
        /// Defines the default classes axx and bxx that the number styles fall back to. It is
        /// registered under a key shared by all rotators, so it is written at most once per page.
        /// </summary>
        string _style = @"
<style>
<!--
    .axx{padding:1px 7px;border-left:#cccccc 1px solid;}
    a.axx:link,a.axx:visited{text-decoration:none;color:#fff;line-height:12px;font:9px sans-serif;background-color:#666;}
    a.axx:active,a.axx:hover{text-decoration:none;color:#fff;line-height:12px;font:9px sans-serif;background-color:#999;}
    .bxx{padding:1px 7px;border-left:#cccccc 1px solid;}
    a.bxx:link,a.bxx:visited{text-decoration:none;color:#fff;line-height:12px;font:9px sans-serif;background-color:#D34600;}
    a.bxx:active,a.bxx:hover{text-decoration:none;color:#fff;line-height:12px;font:9px sans-serif;background-color:#D34600;}
//-->
</style>";
        /// <summary>
        /// Template placeholders: [UniqueID] prefixes every function, variable and element id,
        /// [count] is the item count, and [axx] and [bxx] are the normal and current class names.
        /// The first _change_img call only sets key from 0 to 1 and skips the transition; later
        /// calls in browsers exposing document.all play the image filter first. nn is 1-based and
        /// wraps, so with 3 items the script shows 1, 2, 3 and then 1 again, each after a 4000 ms
        /// timeout.
        /// </summary>
        string _script = @"
<script language='javascript'>
<!--
var [UniqueID]_nn=1;
var [UniqueID]_key=0;
var [UniqueID]_tt;
function [UniqueID]_change_img() { 
   var nn=[UniqueID]_nn;
   if([UniqueID]_key==0){
      [UniqueID]_key=1;
   }else if(document.all){
       document.getElementById('[UniqueID]_pic').filters[0].Apply();
       document.getElementById('[UniqueID]_pic').filters[0].Play(duration=2);
   }
    var img= [UniqueID]_imgs[nn-1];
    var url = [UniqueID]_urls[nn-1];
    
    document.getElementById('[UniqueID]_pic').src=img;
    document.getElementById('[UniqueID]_url').href=url;
    for (var i=1;i<=[count];i++) {
        document.getElementById('[UniqueID]_index'+i).className='[axx]';
     }
    document.getElementById('[UniqueID]_index'+nn).className='[bxx]';
    nn++;
    if(nn>[count]){
        nn=1;
    }
    [UniqueID]_nn=nn;
    [UniqueID]_tt=setTimeout('[UniqueID]_change_img()',4000);
 }
 function [UniqueID]_changeimg(n){ 
     [UniqueID]_nn=n;window.clearInterval([UniqueID]_tt);
     [UniqueID]_change_img();
 } 
//-->                
</script>";

        protected override HtmlTextWriterTag TagKey
        {
            get { return HtmlTextWriterTag.Div; }
        }

        [MergableProperty(false), NotifyParentProperty(true), PersistenceMode(PersistenceMode.InnerProperty), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public virtual ImageItemCollection Items
        {
            get
            {
                if (_items == null)
                {
                    _items = new ImageItemCollection();
                }
                return _items;
            }
        }

        /// <summary>
        /// Created on first read; if view state is already being tracked at that moment, it starts
        /// tracking at once so changes made to it are saved.
        /// </summary>
        [NotifyParentProperty(true), Category("Style"), PersistenceMode(PersistenceMode.InnerProperty), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public Style CurrentNumberStyle
        {
            get
            {
                if (_currentNumberStyle == null)
                {
                    _currentNumberStyle = new Style();
                    if (base.IsTrackingViewState) {
                        ((IStateManager)_currentNumberStyle).TrackViewState();
                    }
                }
                return _currentNumberStyle;
            }
        }
        [Category("Style"), PersistenceMode(PersistenceMode.InnerProperty), DesignerSerializationVisibility(DesignerSerializationVisibility.Content), NotifyParentProperty(true)]
        public Style NumberStyle
        {
            get
            {
                if (_numberStyle == null)
                {
                    _numberStyle = new Style();
                    if (base.IsTrackingViewState) {
                        ((IStateManager)_numberStyle).TrackViewState();
                    }
                }
                return _numberStyle;
            }
        }
        /// <summary>
        /// Footer strip height in pixels, 12 by default; CreateChildControls also lifts the strip
        /// by this amount so that it overlays the image.
        /// </summary>
        [DefaultValue(""), PersistenceMode(PersistenceMode.Attribute), Category("Appearance")]
        public int FooterHeight
        {
            get
            {
                object obj = ViewState["FooterHeight"];
                if (obj != null)
                {
                    return (int)obj;
                }
                return 12;
            }
            set
            {
                ViewState["FooterHeight"] = value;
            }
        }

        /// <summary>
        /// A null state is passed straight to the base, which matches SaveViewState returning null
        /// when nothing changed.
        /// </summary>
        protected override void LoadViewState(object savedState)
        {
            if (savedState == null)
            {
                base.LoadViewState(null);
            }
            else
            {
                object[] objArray = savedState as object[];
                // Accepts only the four-slot array from SaveViewState (base, NumberStyle,
                // CurrentNumberStyle, Items); any other shape throws.
                if ((objArray == null) || (objArray.Length != 4))
                {
                    throw new ArgumentException("Invalid ViewState");
                }
                base.LoadViewState(objArray[0]);
                // Null style slots are skipped, so reading these properties does not create styles
                // that were never saved; Items, by contrast, is always created and loaded.
                if (objArray[1] != null)
                {
                    ((IStateManager)NumberStyle).LoadViewState(objArray[1]);
                }
                if (objArray[2] != null)
                {
                    ((IStateManager)CurrentNumberStyle).LoadViewState(objArray[2]);
                }
                ((IStateManager)Items).LoadViewState(objArray[3]);
            }
        }

        protected override object SaveViewState()
        {
            object[] objArray = new object[4];
            objArray[0] = base.SaveViewState();
            // Styles and items that were never created contribute null instead of being created
            // just to be saved.
            objArray[1] = (_numberStyle == null) ? null : ((IStateManager)_numberStyle).SaveViewState();
            objArray[2] = (_currentNumberStyle == null) ? null : ((IStateManager)_currentNumberStyle).SaveViewState();
            objArray[3] = (_items == null) ? null : ((IStateManager)_items).SaveViewState();
            // The array is returned as soon as any slot holds state; if all four are null, null is
            // returned.
            for (int i = 0; i < objArray.Length; i++)
            {
                if (objArray[i] != null)
                {
                    return objArray;
                }
            }
            return null;
        }

        protected override void TrackViewState()
        {
            base.TrackViewState();
            if (_numberStyle != null)
            {
                ((IStateManager)_numberStyle).TrackViewState();
            }
            if (_currentNumberStyle != null)
            {
                ((IStateManager)_currentNumberStyle).TrackViewState();
            }
            if (_items != null)
            {
                ((IStateManager)_items).TrackViewState();
            }
        }
        
        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            // Clips content to the control's box; the base call then adds the size and style
            // attributes.
            writer.AddStyleAttribute("overflow", "hidden");
            writer.AddStyleAttribute("text-overflow", "clip");
            base.AddAttributesToRender(writer);
            
        }

        protected override void CreateChildControls()
        {
            // Clearing the children and their view state first lets this method run again without
            // duplicating the image link or the footer.
            this.Controls.Clear();
            this.ClearChildViewState();

            // Unit.Parse without a suffix means pixels, so an unset size becomes 240 by 160
            // pixels, and the image below gets the same size so it fills the control.
            if(Width == Unit.Empty) Width = Unit.Parse("240");
            if (Height == Unit.Empty) Height = Unit.Parse("160");

            // Falls back to the classes in the style block so the numbers are styled even when no
            // class is set.
            if (NumberStyle.CssClass == "") NumberStyle.CssClass = "axx";
            if (CurrentNumberStyle.CssClass == "") CurrentNumberStyle.CssClass = "bxx";
            HyperLink imageLink = new HyperLink();
            // The script looks elements up by these ids, so they must match the [UniqueID]
            // substitution made in OnPreRender.
            imageLink.Attributes.Add("id", UniqueID + "_url");
            
            HtmlImage image = new HtmlImage();
            image.Attributes.Add("id", UniqueID + "_pic");
            image.Attributes.Add("width", Width.ToString());
            image.Attributes.Add("height", Height.ToString());
            image.Border = 0;
            // A filter transition that the script plays through filters[0] before every change
            // except the first.
            image.Style.Add("filter", "progid:dximagetransform.microsoft.wipe(gradientsize=1.0,wipestyle=4, motion=forward)");

            imageLink.Controls.Add(image);

            this.Controls.Add(imageLink);


            Panel footer = new Panel();
            // The negative top combined with relative positioning moves the strip up by
            // FooterHeight pixels onto the image's bottom edge, giving top -12px and height 12px
            // by default.
            footer.Style.Add("filter", "alpha(style=1,opacity=10,finishOpacity=80)");
            footer.Style.Add("background", "#888888");
            footer.Style.Add("width", "100%-2px");
            footer.Style.Add("text-align", "right");
            footer.Style.Add("top", "-" + FooterHeight.ToString() + "px");
            footer.Style.Add("position", "relative");
            footer.Style.Add("margin", "1px");
            footer.Style.Add("height", FooterHeight.ToString() + "px");
            footer.Style.Add("padding", "0px");
            footer.Style.Add("margin", "0px");
            footer.Style.Add("border", "0px");
            
            Table table = new Table();
            table.CellPadding = 0;
            table.CellSpacing = 0;
            TableRow row = new TableRow();
            TableCell cell = new TableCell();

            // Counts from 1 to Items.Count to match the script's 1-based index: with 3 items the
            // ids end in _index1, _index2 and _index3, and each link calls _changeimg with its own
            // number.
            for (int i = 1; i < Items.Count + 1; i++)
            {
                HyperLink numberLink = new HyperLink();
                numberLink.NavigateUrl = "javascript:" + UniqueID + "_changeimg(" + i+");";
                numberLink.Target = "_self";
                numberLink.Attributes.Add("id", this.UniqueID + "_index" + i);
                numberLink.ApplyStyle(NumberStyle);
                numberLink.Text = i.ToString();
                cell.Controls.Add(numberLink);
            }
            row.Cells.Add(cell);
            table.Controls.Add(row);
            footer.Controls.Add(table);
            this.Controls.Add(footer);
            
            // Starts view-state tracking for styles and items that have been created but are not
            // yet tracking.
            TrackViewState();
            ChildControlsCreated = true;
        }




        protected override void OnPreRender(EventArgs e)
        {
            // Image and link URLs are resolved in item order; entry i here belongs to number i+1
            // in the footer.
            string[] imgs = new string[Items.Count];
            string[] urls = new string[Items.Count];
            for (int i = 0; i < Items.Count; i++)
            {
                ImageItem item = Items[i];
                imgs[i] = Utils.ResolveUrl(item.ImageUrl);
                urls[i] = Utils.ResolveUrl(item.NavigateUrl);
            }

            // The script's functions and variables are named after the rotator, so each rotator on a
            // page registers its own; the style is shared.
            string key = "Meta.Controls.AdRotator.ScriptKey";
            if (!Page.ClientScript.IsClientScriptBlockRegistered(typeof(string), key + this.UniqueID))
            {
                // Tokens are replaced in a single pass each. The class names come from the styles
                // after CreateChildControls has given them their defaults, which ASP.NET runs
                // before OnPreRender.
                string js = _script.Replace("[UniqueID]", this.UniqueID);
                js = js.Replace("[count]", Items.Count.ToString());
                js = js.Replace("[axx]", NumberStyle.CssClass);
                js = js.Replace("[bxx]", CurrentNumberStyle.CssClass);
                Page.ClientScript.RegisterClientScriptBlock(typeof(string), key + this.UniqueID, js);
                Page.ClientScript.RegisterClientScriptBlock(typeof(string), key + "2", _style );
            }

            string arrayName = this.UniqueID + "_imgs";
            // Each array is declared as a quoted, comma-joined list, so items a.jpg and b.jpg give
            // 'a.jpg','b.jpg'; with no items the list holds a single empty string.
            Page.ClientScript.RegisterArrayDeclaration(arrayName, "'" + String.Join("','", imgs) + "'");
            arrayName = this.UniqueID + "_urls";
            Page.ClientScript.RegisterArrayDeclaration(arrayName, "'" + String.Join("','", urls) + "'");

            // The startup call runs after the page's markup and the array declarations, shows the
            // first image without a transition and starts the timer.
            Page.ClientScript.RegisterStartupScript(this.GetType(), this.GetType().ToString() + this.UniqueID, "<script language = 'javascript'>" + this.UniqueID + "_change_img();</script>");
            base.OnPreRender(e);
        }

    }
}
