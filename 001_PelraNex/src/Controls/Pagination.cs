/*
 * Page-navigation control whose settings are all kept in view state with fixed fallbacks: page
 * size, record total, link texts and images, text formats and the selected-number color. The page
 * count is derived from the record total and the page size. The current page comes from the "page"
 * query parameter, with view state as the fallback. Links share one format string that keeps the
 * request's other query parameters and leaves {0} for the page number.
 */
using System;
using System.ComponentModel;
using System.Text;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Drawing;
using System.Drawing.Design;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Web.UI.Design;

namespace PelraNex.Controls
{
		[System.Drawing.ToolboxBitmap(typeof(Pagination), "Resource.Control.bmp")]
	[System.Web.UI.ToolboxData("<{0}:Pagination runat=server></{0}:Pagination>")]
	public partial class Pagination : System.Web.UI.WebControls.WebControl
	{
		/// <summary>
		/// Link format built once per control instance by GetPageUrl and reused for every link
		/// after that.
		/// </summary>
		private string _pageUrl ;


		/// <summary>
		/// Derived rather than stored, and hidden from the property grid because it follows from
		/// TotalData and PageSize.
		/// </summary>
		[Browsable(false)]
		public virtual int PageCount
		{
			get
			{
				// Ceiling division done with integers. 25 records at 10 per page gives 24/10+1 =
				// 3. 0 records gives -1/10+1 = 1, because the division truncates toward zero, so
				// an empty list still reports one page.
				return (TotalData - 1) / PageSize + 1;
			}
		}

		/// <summary>
		/// 当前页
		/// </summary>
		[DefaultValue("1")]
		[Category("Appearance")]
		[PersistenceMode(PersistenceMode.Attribute)]
		public virtual int PageIndex
		{
			get 
			{
				// Reads go through GetPageIndex, so a page number in the query string wins over a
				// value set here.
				return GetPageIndex();
			}
			set
			{
				// The stored value is only the fallback used when the request has no page
				// parameter.
				ViewState["PageIndex"]=value ;
			}
		}

		/// <summary>
		/// 获取或设置记录总数
		/// </summary>
		[DefaultValue("")]
		[Category("Appearance")]
		[PersistenceMode(PersistenceMode.Attribute)]
		public virtual int TotalData
		{
			get
			{
				object oValue = ViewState["TotalData"];
				if (oValue != null)
				{
					return (int)oValue;
				}
				else
				{
					return 0;
				}
			}
			set
			{
				ViewState["TotalData"] = value;
			}
		}

		/// <summary>
		/// 获取或设置每页显示数量
		/// </summary>
		/// <value></value>
		[DefaultValue("20")]
		[Category("Appearance")]
		[PersistenceMode(PersistenceMode.Attribute)]
		public virtual int PageSize
		{
			get
			{
				object ret = ViewState["PageSize"];
				// A zero or negative stored size falls back to 10, which keeps PageCount from
				// dividing by zero.
				int size = ret == null ? 10 : (int)ret;
				if (size >= 1)
				{
					return size;
				}
				else
				{
					return 10;
				}
			}
			set
			{
				ViewState["PageSize"] = value;
			}
		}

		/// <summary>
		/// Pager一页显示多少数字分栏
		/// </summary>
		/// <value></value>
		[DefaultValue("10")]
		[Category("Appearance")]
		[PersistenceMode(PersistenceMode.Attribute)]
		public virtual int PageButtonCount
		{
			get
			{
				// The key, trailing space included, is shared with the setter, and several
				// properties below do the same. Editing a key means changing both accessors, or
				// set values stop being read back.
				object obj = ViewState["PageButtonCount "];
				if (obj != null)
				{
					return (int)obj;
				}
				else
				{
					return 10;
				}
			}
			set
			{
				ViewState["PageButtonCount "] = value;
			}
		}

		/// <summary>
		/// 翻页链接文字
		/// </summary>
		/// <value></value>	
		[Category("PageSettings")]
		[DefaultValue("首页")]
		[PersistenceMode(PersistenceMode.Attribute)]
		public string FirstPageText
		{
			get
			{
				object oValue = ViewState["FirstPageText"];
				if (oValue != null)
				{
					return (string)oValue;
				}
				else
				{
					return "首页";
				}
			}
			set
			{
				ViewState["FirstPageText"] = value;
			}
		}

		[Category("PageSettings")]
		[DefaultValue("末页")]
		[PersistenceMode(PersistenceMode.Attribute)]
		public string LastPageText
		{
			get
			{
				object ret = ViewState["LastPageText "];
				if (ret != null)
				{
					return (string)ret;
				}
				else
				{
					return "末页";
				}
			}
			set
			{
				ViewState["LastPageText "] = value;
			}
		}


		[Category("PageSettings")]
		[PersistenceMode(PersistenceMode.Attribute)]
		[DefaultValue("下一页")]
		public string NextPageText
		{
			get
			{
				object ret = ViewState["NextPageText "];
				if (ret != null)
				{
					return (string)ret;
				}
				else
				{
					return "下一页";
				}
			}
			set
			{
				ViewState["NextPageText "] = value;
			}
		}


		[Category("PageSettings")]
		[PersistenceMode(PersistenceMode.Attribute)]
		[DefaultValue("上一页")]
		public string PreviousPageText
		{
			get
			{
				object ret = ViewState["PreviousPageText "];
				if (ret != null)
				{
					return (string)ret;
				}
				else
				{
					return "上一页";
				}
			}
			set
			{
				ViewState["PreviousPageText "] = value;
			}
		}

		[Category("PageSettings")]
		[PersistenceMode(PersistenceMode.Attribute)]
		[DefaultValue("")]
		[Editor(typeof(System.Web.UI.Design.UrlEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public string FirstPageImageUrl
		{
			get
			{
				object ret = ViewState["FirstPageImageUrl "];
				if (ret != null)
				{
					return (string)ret;
				}
				return string.Empty;
			}
			set
			{
				ViewState["FirstPageImageUrl "] = value;
			}
		}


		[Category("PageSettings")]
		[PersistenceMode(PersistenceMode.Attribute)]
		[DefaultValue("")]
		[Editor(typeof(System.Web.UI.Design.UrlEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public string LastPageImageUrl
		{
			get
			{
				object ret = ViewState["LastPageImageUrl  "];
				if (ret != null)
				{
					return (string)ret;
				}
				return string.Empty;
			}
			set
			{
				ViewState["LastPageImageUrl  "] = value;
			}
		}


		[Category("PageSettings")]
		[PersistenceMode(PersistenceMode.Attribute)]
		[DefaultValue("")]
		[Editor(typeof(System.Web.UI.Design.UrlEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public string NextPageImageUrl
		{
			get
			{
				object ret = ViewState["NextPageImageUrl  "];
				if (ret != null)
				{
					return (string)ret;
				}
				return string.Empty;
			}
			set
			{
				ViewState["NextPageImageUrl  "] = value;
			}
		}


		[Category("PageSettings")]
		[PersistenceMode(PersistenceMode.Attribute)]
		[DefaultValue("")]
		[Editor(typeof(System.Web.UI.Design.UrlEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public string PreviousPageImageUrl
		{
			get
			{
				object ret = ViewState["PreviousPageImageUrl  "];
				if (ret != null)
				{
					return (string)ret;
				}
				return string.Empty;
			}
			set
			{
				ViewState["PreviousPageImageUrl  "] = value;
			}
		}


		/// <summary>
		/// 数字选中的项目字体颜色
		/// </summary>
		/// <value></value>	
		[Category("Appearance")]
		[DefaultValue("")]
		[PersistenceMode(PersistenceMode.Attribute)]
		public Color SelectedNumberColor
		{
			get
			{
				object ret = ViewState["SelectedNumberColor"];
				if (ret != null)
				{
					return (Color)ret;
				}
				return Color.Red;
			}
			set
			{
				ViewState["SelectedNumberColor"] = value;
			}
		}



		/// <summary>
		/// 显示总结的文字的格式
		/// </summary>
		/// <value></value>
		[Category("Appearance")]
		[DefaultValue(0)]
		[PersistenceMode(PersistenceMode.Attribute)]
		public string TotalTextFormat
		{
			get
			{
				object oValue = ViewState["TotalTextFormat"];
				if (oValue != null)
				{
					return (string)oValue;
				}
				else
				{
					// {0} is the placeholder for the number; the other text formats follow the
					// same rule.
					return "记录总数:{0}";
				}
			}
			set
			{
				ViewState["TotalTextFormat"] = value;
			}
		}


		/// <summary>
		/// 显示分页总数文字格式
		/// </summary>
		/// <value></value>
		[Category("Appearance")]
		[DefaultValue(0)]
		[PersistenceMode(PersistenceMode.Attribute)]
		public string PageCountTextFormat
		{
			get
			{
				object oValue = ViewState["PageCountTextFormat"];
				if (oValue != null)
				{
					return (string)oValue;
				}
				else
				{
					return "总页数:{0}";
				}
			}
			set
			{
				ViewState["PageCountTextFormat"] = value;
			}
		}

		/// <summary>
		/// 显示当前页码文字格式
		/// </summary>
		/// <value></value>
		[Category("Appearance")]
		[DefaultValue(0)]
		[PersistenceMode(PersistenceMode.Attribute)]
		public string PageIndexTextFormat
		{
			get
			{
				object oValue = ViewState["PageIndexTextFormat"];
				if (oValue != null)
				{
					return (string)oValue;
				}
				else
				{
					return "当前页:{0}";
				}
			}
			set
			{
				ViewState["PageIndexTextFormat"] = value;
			}
		}

		/// <summary>
		/// 显示每页显示数的文字框的格式
		/// </summary>
		/// <value></value>
		[Category("Appearance")]
		[DefaultValue(0)]
		[PersistenceMode(PersistenceMode.Attribute)]
		public string PageSizeTextFormat
		{
			get
			{
				object oValue = ViewState["PageSizeTextFormat"];
				if (oValue != null)
				{
					return (string)oValue;
				}
				else
				{
					return "每页:{0}";
				}
			}
			set
			{
				ViewState["PageSizeTextFormat"] = value;
			}
		}

		/// <summary>
		/// 获取或设置是否显示记录信息
		/// </summary>
		[Category("Appearance")]
		[DefaultValue(true)]
		[PersistenceMode(PersistenceMode.Attribute)]
		public bool ShowPrecis
		{
			get
			{
				object precis = ViewState["ShowPrecis"];
				return precis == null ? true : (bool)precis;
			}
			set
			{
				ViewState["ShowPrecis"] = value;
			}
		}



		/// <summary>
		/// 获取当前页
		/// </summary>
		/// <returns></returns>
		private int GetPageIndex()
		{
			// In the designer, page 2 is reported without touching the request.
			if (this.DesignMode)
			{
				return 2;
			}

			object oPageIndex = ViewState["PageIndex"];

			int pageIndex = oPageIndex == null ? 1 : (int)oPageIndex;

			try
			{
				// The query parameter overrides view state whenever it is present and non-empty. A
				// stored 4 with page=7 in the query yields 7, and with no page parameter yields 4.
				string pageString = Context.Request["page"];
				pageIndex = (pageString == null || pageString == String.Empty) ? pageIndex : Int32.Parse(pageString);
			}
			catch
			{
				// Any unparsable value, such as page=abc or a number beyond int range, resets to
				// page 1 instead of keeping the view-state value. A parsable number is returned
				// unchecked, so 0, negatives or values above PageCount pass through.
				pageIndex = 1;
			}

			return pageIndex;
		}

		/// <summary>
		/// 获取分页链接地址
		/// </summary>
		/// <returns></returns>
		private string GetPageUrl()
		{
			// Cached after the first call, so each instance builds the format only once.
			if (_pageUrl == null )
			{
				if (Context != null)
				{
					// Keeps scheme, host and path only; the query is rebuilt below without page.
					string url = Context.Request.Url.GetLeftPart(UriPartial.Path);
					// 保留查询中除 page 以外的参数，不论 page 在什么位置
					System.Collections.Specialized.NameValueCollection query = HttpUtility.ParseQueryString(Context.Request.Url.Query);
					query.Remove("page");
					if (query.Count > 0)
					{
						// The parsed collection's ToString writes the remaining pairs URL-encoded
						// and joined with &.
						url += "?" + query.ToString();
					}
					// For a path list.aspx requested with cat=3&page=2, url is now
					// list.aspx?cat=3, giving list.aspx?cat=3&page={0}. With no other parameters
					// the result is list.aspx?page={0}.
					if (url.IndexOf("?") > 0)
					{
						_pageUrl = url + "&page={0}";
					}
					else
					{
						_pageUrl = url + "?page={0}";
					}
				}
				else
				{
					// Without a context the format is empty, and it stays cached as empty for this
					// instance.
					_pageUrl = string.Empty;
				}
			}


			return _pageUrl;
		}

	}
}
