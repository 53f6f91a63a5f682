/*
 * Builds a page head as a list of child controls kept in priority order: the title first, then
 * metas, styles, scripts and the icon. Every Add call consults the Prioritys table and inserts the
 * new child before the first existing one with a lower number. The Styles, Scripts, JavaScript and
 * DefaultMeta settings become children only inside Render, just before the children are written
 * out.
 */
namespace PelraNex.Controls
{
	using System;
	using System.Collections.Specialized;
	using System.ComponentModel;
	using System.Web;
	using System.Web.Security;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using System.Web.UI.Design;
	using System.Drawing;
	using System.Drawing.Design;
	using PelraNex.Controls.Design;
	using PelraNex.Controls.MasterPages;
	
	
	
	[Designer(typeof(DefaultDesginer))]
	[ToolboxBitmap(typeof(HtmlHeader),"Resource.Common.bmp")]
	public class HtmlHeader : Control
	{

		/// <summary>
		/// Maps a control type's full name to its priority, stored as a string; higher numbers
		/// render earlier.
		/// </summary>
		private NameValueCollection Prioritys;
		

		
		public HtmlHeader()
        {
			// The title goes in before the priority table exists, so it is added directly rather
			// than through Add.
			HtmlTitle title = new HtmlTitle();
			this.Controls.Add(title);
			Prioritys = new NameValueCollection();
			// Virtual so a subclass can set other priorities; it runs from the constructor.
			InitProritys();
        }
		
		[DefaultValue("")]
		[PersistenceMode(PersistenceMode.Attribute)]
		[Category("Behavior")]
		public virtual string Styles
		{
			get
			{
				Object styles = ViewState["Styles"];
				if(styles != null)
				{
					return (string)styles;
				}
				return "";
			}
			set
			{
				ViewState["Styles"] = value;
			}
		}
		
		
		[PersistenceMode(PersistenceMode.Attribute)]
		[Category("Behavior")]
		[DefaultValue("")]
		public virtual string Scripts
		{
			get
			{
				Object scripts = ViewState["Scripts"];
				if(scripts != null)
				{
					return (string)scripts;
				}
				return "";
			}
			set
			{
				ViewState["Scripts"] = value;
			}
		}
		
		
		[PersistenceMode(PersistenceMode.Attribute)]
		[Category("Behavior")]
		[DefaultValue(true)]
		public virtual bool DefaultMeta
		{
			get
			{
				Object defaultmeta = ViewState["DefaultMeta"];
				// True unless explicitly set to false; JavaScript works the same way.
				return (defaultmeta == null || (bool)defaultmeta);
			}
			set
			{
				ViewState["DefaultMeta"] = value;
			}
		}
		
		[PersistenceMode(PersistenceMode.Attribute)]
		[Category("Behavior")]
		[DefaultValue(true)]
		public virtual string ContentType
		{
			get
			{
				Object contenttype = ViewState["ContentType"];
				// Returns "gb2312" until a value is set.
				return   contenttype != null ? (string)contenttype : "gb2312" ;
			}
			set
			{
				ViewState["ContentType"] = value;
			}
		}
		
		[PersistenceMode(PersistenceMode.Attribute)]
		[Category("Behavior")]
		[DefaultValue(true)]
		public virtual bool JavaScript
		{
			get
			{
				Object javascript = ViewState["JavaScript"];
				return (javascript == null || (bool)javascript);
			}
			set
			{
				ViewState["JavaScript"] = value;
			}
		}
		
		
		protected virtual void InitProritys()
		{
			Prioritys.Add(typeof(HtmlTitle).ToString(), "99");
			Prioritys.Add(typeof(HtmlMeta).ToString(), "98");
			Prioritys.Add(typeof(HtmlStyle).ToString(), "97");
			Prioritys.Add(typeof(HtmlScript).ToString(), "96");
			Prioritys.Add(typeof(HtmlIcon).ToString(), "95");
		}

		public void AddTypePrority(Type type,int p)
		{
			// NameValueCollection.Add on a type already present appends to its entry, e.g.
			// "97,50", which Priority cannot parse and so reads as 0.
			Prioritys.Add(type.ToString(),p.ToString());
		}

		/// <summary>
		/// 添加元标记,此方法对Http-Equiv添加适为方便
		/// 对自添义标注则不合适不推荐
		/// 自定义标注使用Add方法
		/// </summary>
		public void AddMeta(AddMetaStyle style,string text)
		{
			HtmlMeta meta = new HtmlMeta();
			// Style values above 99 are written as http-equiv. The name is the enum member's name
			// with underscores turned into hyphens, so a member Content_Type gives "Content-Type".
			if((int)style > 99)
			{
				meta.ProType = MetaType.HttpEquiv;
			}
			meta.Value = style.ToString().Replace("_","-");
			meta.Content = text;
			
			Add(meta);
		}

		public void AddVSDefault()
		{

			NameValueCollection defaultMeta = GetVSDefaultMeta();

			HtmlMeta meta;
			foreach(string name in defaultMeta.Keys)
			{
				meta = new HtmlMeta();
				meta.Value = name;
				meta.Content = defaultMeta[name];
				Add(meta);
			}
		}
		
		public void AddStyle(HtmlStyle style)
		{
			Add(style);
		}

		public void AddStyle(string href)
		{
			HtmlStyle style = new HtmlStyle();
			style.Href = href;
			Add(style);
		}

		public void AddScript(HtmlScript script)
		{
			Add(script);
		}

		public void AddScript(string src)
		{
			HtmlScript script = new HtmlScript();
			script.Src = src;
			Add(script);
		}
		
		public void SetIcon(string href)
		{
			HtmlIcon icon = new HtmlIcon();
			icon.Href = href;
			Add(icon);
		}

		protected virtual NameValueCollection GetVSDefaultMeta()
		{
			NameValueCollection defaultMeta = new NameValueCollection();
			defaultMeta.Add("vs_defaultClientScript", "JavaScript");
			return defaultMeta;
		}
		
		public virtual void Add(Control ctrl)
		{
			int i = 0;
			// Example: the children are Title 99, Meta 98 and Script 96, and a new Style 97
			// arrives. The tests 97 > 99 and 97 > 98 fail, but 97 > 96 holds at index 2, giving
			// Title, Meta, Style, Script. A child with an equal priority goes after the ones
			// already there.
			int p = Priority(ctrl);
			int p_in;
			foreach(Control c in this.Controls)
			{
				p_in = Priority(c);
				if(p > p_in)
				{
					this.Controls.AddAt(i,ctrl);
					return ;
				}
				i++;
			}
			this.Controls.Add(ctrl);
		}

		private int Priority(Control ctrl)
		{
			string c_name = ctrl.GetType().ToString();
			// A type not in the table has no entry; int.Parse then throws and the catch gives 0,
			// so such controls sink below all listed ones.
			string pro = Prioritys[c_name];
			try
			{
				return pro == null && pro == string.Empty ? 0 : int.Parse(pro);
			}
			catch
			{
				return 0;
			}
		}

		public string Title
		{
			get 
			{
				return GetTitle().Text;
			}
			set
			{
				GetTitle().Text = value;
			}
		}

		private HtmlTitle GetTitle()
		{
			foreach(Control ctrl in Controls)
			{
				// Only an exact HtmlTitle counts; a subclass of it is not found, and a new title
				// is added instead.
				if(ctrl.GetType() == typeof(HtmlTitle))
				{
					return (HtmlTitle)ctrl;
				}
			}
			HtmlTitle title = new HtmlTitle();
			Add(title);
			return title;
		}
		
		
		protected override void Render(HtmlTextWriter writer)
		{
			if(Styles != "")
			{
				// Items are split on commas only, so "a.css, b.css" yields the href " b.css" with
				// its leading space.
				string[] ss = Styles.Split(',');
				
				foreach(string href in ss)
				{
					AddStyle(href);
				}  

			}
			if(Scripts != "")
			{
				string[] ss = Scripts.Split(',');
				foreach(string s in ss)
				{
					AddScript(s);

				}  
			}
			if(JavaScript)
			{
					// Points a script child at the common.js resource embedded in the assembly
					// that holds HtmlHeader.
					AddScript(Page.ClientScript.GetWebResourceUrl(typeof(HtmlHeader),"PelraNex.Resources.common.js"));
			}
			if(DefaultMeta)
			{
				AddVSDefault();
			}

			// These children are added on each Render call, so rendering the same instance twice
			// writes them twice.
			base.Render (writer);
		}
	}
}
