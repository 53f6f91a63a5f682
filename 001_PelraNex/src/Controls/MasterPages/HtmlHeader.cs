using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Drawing;
using System.ComponentModel;
using System.Collections.Specialized;

namespace PelraNex.Controls.MasterPages
{
	/// <summary>
	/// HtmlHeader 的摘要说明。
	/// </summary>
	[ToolboxBitmap(typeof(HtmlHeader),"Resource.Common.bmp"),
	 System.ComponentModel.Designer(typeof(PelraNex.Controls.Design.DefaultDesginer))]
	public class HtmlHeader : Control
	{
		/// <summary>
		/// Maps a type's full name to its priority as a string; Add places higher numbers earlier
		/// in Controls.
		/// </summary>
		private  NameValueCollection Prioritys;
		/// <summary>
		/// 构造器
		/// </summary>
		public HtmlHeader()
		{
			HtmlTitle title=new HtmlTitle();
			// The title is added directly, before any priority exists, and is the first child.
			Controls.Add(title);

			Prioritys=new NameValueCollection();

			InitProritys();
		}

		/// <summary>
		/// 母板引用的样式表（可用在内容页中修改）
		/// </summary>
		[Category("Behavior"),
		PersistenceMode(PersistenceMode.Attribute),
		DefaultValue("")]
		public virtual string Styles
		{
			get 
			{
				object style=ViewState["Styles"];
				return (style==null?"":(string)style);
			}
			set
			{
				ViewState["Styles"]=value;
			}
		}

		/// <summary>
		/// 母板脚本（可用在内容页中修改）
		/// </summary>
		[Category("Behavior"),
		PersistenceMode(PersistenceMode.Attribute),
		DefaultValue("")]
		public virtual string Scripts
		{
			get 
			{
				object script=ViewState["Scripts"];
				return (script==null?"":(string)script);
			}
			set
			{
				ViewState["Scripts"]=value;
			}
		}

		/// <summary>
		/// 是否显式Visual Studio默认的META标签
		/// </summary>
		[Category("Behavior"),
		PersistenceMode(PersistenceMode.Attribute),
		DefaultValue(true)]
		public virtual bool DefaultMeta
		{
			get
			{
				object st=ViewState["DefaultMeta"];
				return (st==null?true:(bool)st);
			}
			set
			{
				ViewState["DefaultMeta"]=value;
			}
		}

		/// <summary>
		/// 初始化类型定位索引
		/// </summary>
		protected virtual void InitProritys()
		{
			//标题优先级最高
			Prioritys.Add(typeof(HtmlTitle).ToString(),"99");
			//META次之
			Prioritys.Add(typeof(HtmlMeta).ToString(),"98");
			//样式
			Prioritys.Add(typeof(HtmlStyle).ToString(),"97");
			//脚本
			Prioritys.Add(typeof(HtmlScript).ToString(),"96");
		}

		/// <summary>
		/// 设置类型优先级
		/// </summary>
		/// <param name="type"></param>
		/// <param name="p">优先级 : 数值越大优先级越高</param>
		public void AddTypePrority(Type type,int p)
		{
			// NameValueCollection.Add appends rather than replaces, so a second priority for a
			// type already listed, including the four defaults, gives a comma-joined value that
			// int.Parse rejects and Priority treats as 0.
			Prioritys.Add(type.ToString(),p.ToString());
		}

		public void AddMeta(AddMetaStyle style,string text)
		{
			HtmlMeta m=new HtmlMeta();
			// Enum values above 99 render as http-equiv meta tags; lower values use the name form.
			if((int)style>99)
				m.ProType=MetaType.HttpEquiv;
			// Underscores in the enum name become hyphens, so a member named Content_Type yields
			// "Content-Type".
			m.Value=style.ToString().Replace("_","-");
			m.Content=text;
			Add(m);
		}

		public void AddVSDefault()
		{
			NameValueCollection nvc=GetVSDefaultMeta();

			foreach(string key in nvc.Keys)
			{
				HtmlMeta hm=new HtmlMeta();
				hm.Value=key;
				hm.Content=nvc[key];
				Add(hm);
			}
		}

		/// <summary>
		/// 增加样式表引用
		/// </summary>
		/// <param name="style">样式表</param>
		public void AddStyle(HtmlStyle style)
		{
			Add(style);
		}

		/// <summary>
		/// 自动创建样式表控件到母板上
		/// </summary>
		/// <param name="href"></param>
		public void AddStyle(string href)
		{
			HtmlStyle hs=new HtmlStyle();
			hs.Href=href;
			Add(hs);
		}

		/// <summary>
		/// 增加对脚本的引用
		/// </summary>
		/// <param name="script">脚本</param>
		public void AddScript(HtmlScript script)
		{
			Add(script);
		}

		/// <summary>
		/// 自动创建脚本控件到母板上
		/// </summary>
		/// <param name="src"></param>
		public void AddScript(string src)
		{
			HtmlScript hm=new HtmlScript();
			hm.Src=src;
			Add(hm);
		}

		protected virtual NameValueCollection GetVSDefaultMeta()
		{
			NameValueCollection nvc=new NameValueCollection();

			nvc.Add("CODE_LANGUAGE","C#");
			nvc.Add("vs_defaultClientScript","JavaScript");
			nvc.Add("vs_targetSchema","http://schemas.microsoft.com/intellisense/ie5");
			// This key is stored as written and is not passed through AddMeta, so neither the
			// underscore rewrite nor the http-equiv choice applies to it.
			nvc.Add("AddMetaStyle.Content_Type","text/html; charset=gb2312");
			
			return nvc;
		}

		public virtual void Add(Control ctrl)
		{
			// Insertion goes before the first child with a strictly lower priority, so controls of
			// equal priority keep the order they were added in.
			int index=0;
			int cp=Priority(ctrl);

			foreach(Control ct in Controls)
			{
				int p=Priority(ct);

				if( cp>p)
				{
					Controls.AddAt(index,ctrl);
					return ;
				}
				index++;
			}

			Controls.Add(ctrl);
		}

		private int Priority(Control ctrl)
		{
			string typeName=ctrl.GetType().ToString();
			string p=Prioritys[typeName];

			try
			{
				// Unlisted types and unparsable values count as priority 0 and end up after all
				// listed types.
				return (p==null||p==String.Empty?0:int.Parse(p));
			}
			catch
			{
				return 0;
			}
		}

		/// <summary>
		/// 设置页面标题
		/// </summary>
		public string Title
		{
			get
			{
				return GetTitle().Text;
			}
			set
			{
				GetTitle().Text=value;
			}
		}

		private HtmlTitle GetTitle()
		{
			foreach(Control ctrl in Controls)
			{
				// An exact type match is required; a subclass of HtmlTitle is not found here and a
				// second title is created.
				if(ctrl.GetType()==typeof(HtmlTitle))
					return (HtmlTitle)ctrl;
			}

			HtmlTitle title=new HtmlTitle();
			Add(title);

			return title;
		}

		protected override void Render(HtmlTextWriter writer)
		{
			// These children are added during Render, so each one is built on every request and
			// not kept in ViewState; a trailing comma yields an empty href entry.
			if(Styles!=String.Empty)
			{
				foreach(string href in Styles.Split(','))
					AddStyle(href);
			}

			if(Scripts!=String.Empty)
			{
				foreach(string src in Scripts.Split(','))
					AddScript(src);
			}

			if(DefaultMeta)
				AddVSDefault();

			base.Render(writer);
		}

	}
}
