/*
 * Represents one tab of a TabPanel: its label text and optional image, a link target, a
 * free-standing Style, and its content. The content is either an assigned Control or a user-page
 * URL kept in ViewState. SetParentPanel links the tab to its panel and derives the tab's ID.
 * RenderText writes the header content and RenderPage writes the body. The panel designer creates
 * these items when a tab is added.
 */
using System;
using System.ComponentModel;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace PelraNex.Controls
{
	/// <summary>
	/// 标签页
	/// </summary>
	public class TabItem:BaseItem
	{
		#region data field
		/// <summary>
		/// Created in the constructor and never replaced, so Style and CssClass always share one
		/// object.
		/// </summary>
		private Style style;
		/// <summary>
		/// Content control rendered by RenderPage; it is held only in this field, not in ViewState.
		/// </summary>
		private Control page;
		private TabPanel panel;
		#endregion

		#region call back

		public TabItem()
		{
			this.style=new Style();
		}
		#endregion

		#region properties
		[Browsable(false),DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual TabPanel Parent
		{
			get{return panel;}
		}

		#region  internal
		/// <summary>
		/// The ID suffix comes from the panel's item count at the time of the call. For a panel
		/// "tp" holding two items the ID becomes "tp_Tab2", and an empty Text becomes "Tab2"; a
		/// Text that is already set is kept.
		/// </summary>
		internal void SetParentPanel(TabPanel parent)
		{
			panel=parent;
			string id="Tab"+panel.Items.Count.ToString();
			this.ID=panel.ID+"_"+id;
			if(this.Text==string.Empty)
				this.Text=id;
		}

		#endregion


		#region 样式
		public string CssClass 
		{
			get{return style.CssClass;}
			set{style.CssClass=value;}
		}
		
		[Category("Styles"),PersistenceMode(PersistenceMode.InnerProperty)]
		public Style Style
		{
			get{return style;}
		}

		#endregion

		#region 行为
		/// <summary>
		/// 跳转URL
		/// </summary>
		[Category("Behavior")]
		[DefaultValue(""), PersistenceMode(PersistenceMode.Attribute)]
		public string NavigateUrl 
		{
			get
			{
				object baseUrl = ViewState["NavigateUrl"];
				return (baseUrl == null) ? "" : (string)baseUrl;
			}
			set
			{
				ViewState["NavigateUrl"] = value;
			}
		}
		[Category("Behavior")]
		[DefaultValue(""), PersistenceMode(PersistenceMode.Attribute)]
		public string Target 
		{
			get
			{
				object o = ViewState["Target"];
				return (o == null) ? string.Empty : (string)o;
			}
			set
			{
				ViewState["Target"] = value;
			}
		}

		#endregion

		#region 文本和图片
		/// <summary>
		/// 图片URL
		/// </summary>
		[Category("Appearance")]
		[Editor(typeof(System.Web.UI.Design.UrlEditor), typeof(System.Drawing.Design.UITypeEditor))]
		[PersistenceMode(PersistenceMode.Attribute),DefaultValue("")]
		public string ImageUrl 
		{
			// Stored under the ViewState key "Image", not "ImageUrl".
			get
			{
				object baseUrl = ViewState["Image"];
				return (baseUrl == null) ? string.Empty : (string)baseUrl;
			}
			set
			{
				ViewState["Image"] = value;
			}
		}

		[Category("Appearance"), DefaultValue(""), PersistenceMode(PersistenceMode.Attribute)]
		public string Text 
		{
			get
			{
				object o = ViewState["Text"];
				return (o == null) ? string.Empty : (string)o;
			}
			set
			{
				ViewState["Text"] = value;
			}
		}

		#endregion
		#region 页面

		/// <summary>
		/// 用户页面控件
		/// </summary>
		[Browsable(false)]
		public Control PageControl
		{
			get{return page;}
			set{page=value;}
		}

		/// <summary>
		/// 用户页面URL
		/// </summary>
		[Category("Appearance"), DefaultValue(""),
		 PersistenceMode(PersistenceMode.Attribute),
		 Editor(typeof(System.Web.UI.Design.UrlEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public string PageControlUrl
		{
			get{
				object o = ViewState["PageControlUrl"];
				return (o == null) ? string.Empty : (string)o;
			}
			set{ViewState["PageControlUrl"] = value;}
		}

		#endregion

		#endregion

		#region method
		#region internal
		/// <summary>
		/// When ImageUrl is set, writes an img tag with that URL first, then writes Text directly
		/// after it.
		/// </summary>
		internal void RenderText(System.Web.UI.HtmlTextWriter writer)
		{
			if(ImageUrl != string.Empty)
			{
				writer.AddAttribute(HtmlTextWriterAttribute.Src, ImageUrl);
				writer.AddAttribute("bord","0");
				writer.RenderBeginTag(HtmlTextWriterTag.Img);
				writer.RenderEndTag();
			}

			writer.Write(Text);
		}

		/// <summary>
		/// 绘制页面
		/// </summary>
		/// <param name="writer"></param>
		internal void RenderPage(System.Web.UI.HtmlTextWriter writer)
		{
			// Renders nothing when no content control has been assigned; PageControlUrl is not
			// used here.
			if(page!=null)
				page.RenderControl(writer);
		}

		#endregion

		#endregion


		#region 重载的属性
		public override string ID
		{
			get
			{
				return base.ID;
			}
			set
			{
				base.ID = value;
			}
		}
		#endregion
	}
}
