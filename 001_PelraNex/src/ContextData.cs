using System;
using System.Collections;
using System.Collections.Specialized;
using System.IO;
using System.Threading;
using System.Web;
using System.Web.UI;

namespace PelraNex
{
	/// <summary>
	/// ContextData keeps various back-end specific stuff together.
	/// </summary>
	public class ContextData
	{
		private IDictionary _items = new HybridDictionary();
		private NameValueCollection _queryString = null;
		private string _siteUrl = null;
		private Uri _currentUri;
		private string _rawUrl;
		private HttpContext _httpContext = null;
	
		public CacheData Cache;
		private string rolesCacheKey = null;

		private void Initialize(NameValueCollection qs, Uri uri, string rawUrl, string siteUrl)
		{
			_queryString = qs;
			_siteUrl = siteUrl;
			_currentUri = uri;
			_rawUrl = rawUrl;
		}

		/// <summary>
		/// The constructor makes no assumptions about the underlying application.
		/// </summary>
		/// <param name="uri"></param>
		/// <param name="siteUrl"></param>
		private ContextData(Uri uri, string siteUrl)
		{
			Initialize(new NameValueCollection(), uri, uri.ToString(), siteUrl);
		}

		/// <summary>
		/// Initialized from HttpContext.
		/// </summary>
		/// <param name="context"></param>
		private ContextData(HttpContext context)
		{
			_httpContext = context;
			// The query string is copied into a new collection, which can be changed freely; the
			// read-only Request.QueryString stays as it was.
			Initialize(new NameValueCollection(context.Request.QueryString), context.Request.Url, context.Request.RawUrl, GetSiteUrl());
		}

		/// <summary>
		/// Creates a ContextData object in the current thread storage.
		/// </summary>
		/// <param name="context"></param>
		/// <returns></returns>
		public static ContextData Create(HttpContext context)
		{
			// Each Create replaces whatever ContextData the current thread already held.
			ContextData newContext = new ContextData(context);
			SaveContextToStore(GetSlot(), newContext);
			return newContext;
		}

		/// <summary>
		/// Create a ContextData object without a HttpContext.
		/// </summary>
		/// <param name="uri"></param>
		/// <param name="appName"></param>
		/// <returns></returns>
		public static ContextData Create(Uri uri, string appName)
		{
			ContextData newContext = new ContextData(uri, appName);
			SaveContextToStore(GetSlot(), newContext);
			return newContext;
		}

		/// <summary>
		/// 用于保持对象数据的散列表
		/// </summary>
		public IDictionary Items
		{
			get
			{
				return _items;
			}
		}

		/// <summary>
		/// 设置或获取指定名称的对象数据
		/// </summary>
		public object this[string key]
		{
			get
			{
				return Items[key];
			}
			set
			{
				Items[key] = value;
			}
		}

		/// <summary>
		/// 命名值对集合包含点击链接传递的数据
		/// </summary>
		public NameValueCollection QueryString
		{
			get
			{
				return _queryString;
			}
		}

		/// <summary>
		/// 指示是否WEB请求
		/// </summary>
		public bool IsWebRequest
		{
			get
			{
				return Context != null;
			}
		}

		/// <summary>
		/// HttpContext请求信息
		/// </summary>
		public HttpContext Context
		{
			get
			{
				return _httpContext;
			}
		}

		/// <summary>
		/// 获取站点的地址
		/// </summary>
		public string SiteUrl
		{
			get
			{
				return _siteUrl;
			}
		}

		/// <summary>
		/// 从URL中获取GUID
		/// </summary>
		/// <param name="key"></param>
		/// <returns></returns>
		public Guid GetGuidFromQueryString(string key)
		{
			Guid id=Guid.Empty;

			string s = QueryString[key];
	
			if (s == null)
				return id;

			try
			{
				// Text from the first '#' on is dropped; a '#' in position 0 is left in place and
				// makes the parse fail.
				if(s.IndexOf("#")>0)
					s=s.Substring(0,s.IndexOf("#"));
				
				id=new Guid(s);
			}
			catch
			{
			}
			
			return id;
		}

		/// <summary>
		/// 从URL中获取整数值
		/// </summary>
		/// <param name="key"></param>
		/// <param name="defaultValue"></param>
		/// <returns></returns>
		public int GetIntFromQueryString(string key, int defaultValue)
		{
			string s = QueryString[key];

			if (s == null)
				return defaultValue;

			try
			{
				if(s.IndexOf("#")>0)
					s=s.Substring(0,s.IndexOf("#"));
				
				// A malformed or overflowing value is ignored and the caller's default is
				// returned.
				defaultValue = Convert.ToInt32(s);
			}
			catch
			{ 
			}
			
			return defaultValue;
		}

		/// <summary>
		/// 把虚拟路径转换为物理路径
		/// </summary>
		/// <param name="path">服务器上的虚拟路径</param>
		/// <returns>与 Path 指定的虚拟路径相对应的物理路径</returns>
		public string MapPath(string path)
		{
			if(_httpContext!=null)
				return _httpContext.Server.MapPath(path);

			// Without a HttpContext the path is appended to the working directory with '~' removed
			// and '/' turned into '\'; "~/a/b.txt" becomes the directory followed by "\a\b.txt".
			return Directory.GetCurrentDirectory()+path.Replace("/","\\").Replace("~","");
		}

		/// <summary>
		/// 获取站点的地址
		/// </summary>
		/// <returns></returns>
		private string GetSiteUrl()
		{
			string url=_httpContext.Request.Url.Host.Replace("www.",string.Empty);
			string p=_httpContext.Request.ApplicationPath;
			
			if(p.EndsWith("/"))
				p=p.Remove(p.Length-1,1);

			return url+p;
		}

		private PelraNex.Security.User _currentUser=null;

		/// <summary>
		/// 当前用户
		/// </summary>
		public PelraNex.Security.User User
		{
			get
			{
				if(_currentUser==null)
					_currentUser=PelraNex.Security.Users.GetUser();

				return _currentUser;
			}
			set
			{
				_currentUser=value;
			}
		}

		/// <summary>
		/// 用户名
		/// </summary>
		public string UserName
		{
			get
			{
				// userName starts as "" rather than null, so this query-string fallback runs only
				// after UserName is set to null.
				if(userName==null)
				{
					userName=QueryString["username"];
				}
				return userName;
			}
			set
			{
				userName=value;
			}
		}

		private DateTime requestStartTime = DateTime.Now;
		private string userName="";

		/// <summary>
		/// 查看请求的开始时间
		/// </summary>
		public DateTime RequestStartTime
		{
			get
			{
				return requestStartTime;
			}
		}

		/// <summary>
		/// 角色缓存的键
		/// </summary>
		public string RolesCacheKey
		{
			get
			{
				return rolesCacheKey;
			}
			set
			{
				rolesCacheKey = value;
			}
		}

		/// <summary>
		/// 设置或获取请求的未处理 URL
		/// </summary>
		public string RawUrl
		{
			get
			{
				return _rawUrl;
			}
			set
			{
				_rawUrl=value;
			}
		}

		/// <summary>
		/// 设定或获取当前地址
		/// </summary>
		public Uri CurrentUri
		{
			get
			{
				return _currentUri;
			}
			set
			{
				_currentUri=value;
			}
		}

		private string _hostPath=null;

		public string HostPath
		{
			get
			{
				if(_hostPath==null)
				{
					// Only port 80 is left out, so an https address on 443 still gets ":443"; the
					// value is cached, and a later change to CurrentUri does not update it.
					string portSuffix = (this.CurrentUri.Port == 80) ? string.Empty : (":" + this.CurrentUri.Port.ToString());
					_hostPath = string.Format("{0}://{1}{2}", this.CurrentUri.Scheme, this.CurrentUri.Host, portSuffix);
				}

				return _hostPath;
			}
		}


		/// <summary>
		/// 请求的当前状态
		/// </summary>
		public static ContextData Current
		{
			get
			{
				LocalDataStoreSlot storeSlot = GetSlot();
				ContextData context = Thread.GetData(storeSlot) as ContextData;

				// A thread without stored data gets one built from HttpContext.Current; pooled
				// threads may still hold data saved for an earlier request.
				if (context == null)
				{
					HttpContext httpContext = HttpContext.Current;

					if (httpContext == null)
						throw new Exception("No ContextData exists in the Current Application. AutoCreate fails since HttpContext.Current is not accessible");

					context = new ContextData(httpContext);
					SaveContextToStore(storeSlot, context);
				}

				return context;
			}
		}
	
		/// <summary>
		/// 获取保存简单对象数据的插槽
		/// </summary>
		/// <returns></returns>
		private static LocalDataStoreSlot GetSlot()
		{
			// Every call returns the same named slot, so all ContextData instances on one thread
			// share one entry.
			return Thread.GetNamedDataSlot("ContextStore");
		}

		/// <summary>
		/// 保存当前对象到线程存储区
		/// </summary>
		/// <param name="storeSlot"></param>
		/// <param name="context"></param>
		private static void SaveContextToStore(LocalDataStoreSlot storeSlot, ContextData context)
		{
			Thread.SetData(storeSlot, context);
		}
	}
}
