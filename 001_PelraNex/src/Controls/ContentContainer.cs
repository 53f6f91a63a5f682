using System;
using System.ComponentModel;
using System.Web.UI;

namespace PelraNex.Controls
{
	/// <summary>
	/// Master control of a page: loads the master template (an .ascx) and puts each Content of Items
	/// into the template's control of the same ID. Relative paths inside a Content keep resolving
	/// against the page that declares it. Without a template the contents render in order.
	/// </summary>
	[ParseChildren(true, "Items"), PersistChildren(false)]
	[ToolboxData("<{0}:ContentContainer runat=server></{0}:ContentContainer>")]
	public class ContentContainer : Control, INamingContainer
	{
		private ContentCollection _Items;

		public ContentContainer()
		{
			_Items = new ContentCollection(this);
		}

		[PersistenceMode(PersistenceMode.InnerDefaultProperty), Browsable(false)]
		public ContentCollection Items
		{
			get { return _Items; }
		}

		[Category("Behavior"), DefaultValue(""), PersistenceMode(PersistenceMode.Attribute)]
		public string TemplateFile
		{
			get
			{
				object o = ViewState["TemplateFile"];
				return (o == null) ? string.Empty : (string)o;
			}
			set
			{
				ViewState["TemplateFile"] = value;
			}
		}

		protected override void OnInit(EventArgs e)
		{
			Control template = null;
			if (TemplateFile != string.Empty)
			{
				template = Page.LoadControl(Util.ResolveSinkUrl(TemplateFile, this));
				template.ID = "Template";
				Controls.Add(template);
			}
			foreach (Content content in Items)
			{
				content._templateSourceDirectory = TemplateSourceDirectory;
				Control region = template == null ? null : template.FindControl(content.ID);
				if (region != null)
				{
					// The region gives its ID up to the content: the template holds one control of that ID.
					region.ID = null;
					region.Controls.Add(content);
				}
				else
					Controls.Add(content);
			}
			base.OnInit(e);
		}
	}
}
