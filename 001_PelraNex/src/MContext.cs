/*
 * Wraps the current HttpContext with helpers for reading request data, building site URLs and
 * finding the current user. Every read of Current builds a new instance that reads
 * HttpContext.Current afresh. So the lazily cached user, host path and IP address last only as
 * long as that instance, while Items is the request-wide store they all share. Most members use
 * the HTTP context directly and need a live request; MapPath and ApplicationPath also work without
 * one.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Web;
using PelraNex.Security;

namespace PelraNex
{
    public class MContext
    {
        public MCache Cache;
        private HttpContext _httpContext { get { return HttpContext.Current; } }

        private DateTime requestStartTime = DateTime.Now;
        private string userName = "";

        /// <summary>
        /// HttpContext.Items lives for one request, so values stored through the indexer are seen
        /// by every MContext built during that request.
        /// </summary>
        public IDictionary Items
        {
            get { return Context.Items; }
        }

        public object this[string key]
        {
            get { return Items[key]; }
            set { Items[key] = value; }
        }

        public NameValueCollection QueryString
        {
            get
            {
                return HttpContext.Current.Request.QueryString;
            }
        }

        public bool IsWebRequest
        {
            get { return Context != null; }
        }

        public HttpContext Context
        {
            get { return _httpContext; }
        }

        /// <summary>
        /// Missing and unparsable values both return Guid.Empty. Text from the first # onward is
        /// dropped, unless # is the first character.
        /// </summary>
        public Guid GetGuidFromQueryString(string key)
        {
            Guid value = Guid.Empty;

            string param = QueryString[key];
            if (param == null)
                return value;

            try
            {
                if (param.IndexOf("#") > 0)
                    param = param.Substring(0, param.IndexOf("#"));
                value = new Guid(param);
            }
            catch
            {
            }
            return value;
        }

        public int GetIntFromQueryString(string key)
        {
            return GetIntFromQueryString(key, -1);
        }

        /// <summary>
        /// Examples: "12#top" gives 12, while "abc" or "#12" leaves defaultValue. An out-of-range
        /// number also leaves it, because Convert.ToInt32 throws and the catch ignores the error.
        /// </summary>
        public int GetIntFromQueryString(string key, int defaultValue)
        {
            string param = QueryString[key];
            if (param == null)
                return defaultValue;

            try
            {
                if (param.IndexOf("#") > 0)
                    param = param.Substring(0, param.IndexOf("#"));

                defaultValue = Convert.ToInt32(param);
            }
            catch
            {
            }
            return defaultValue;
        }

        /// <summary>
        /// Outside a request the path is built by hand: "~/data/x.xml" loses the ~ and has its
        /// slashes flipped to "\data\x.xml", which is appended to the application's base directory.
        /// </summary>
        public string MapPath(string path)
        {
            if (_httpContext != null)
                return _httpContext.Server.MapPath(path);
            else
            {
                string rootPath = AppDomain.CurrentDomain.BaseDirectory;
                rootPath += path.Replace("/", "\\").Replace("~", "");
                return rootPath;
            }
        }

        public void Redirect(string url)
        {
            if (_httpContext != null && !string.IsNullOrEmpty(url))
                _httpContext.Response.Redirect(url);
        }

        /// <summary>
        /// Tries X-Forwarded-For, then REMOTE_ADDR, then UserHostAddress, each only when the one
        /// before is null or empty; the header text is returned as sent. A null context returns
        /// empty without reading anything. Otherwise the values come from HttpContext.Current
        /// rather than from the argument.
        /// </summary>
        public static string GetUserIpAddress(HttpContext context)
        {
            string user_IP = string.Empty;
            if (context == null)
                return user_IP;

            user_IP = System.Web.HttpContext.Current.Request.ServerVariables["HTTP_X_FORWARDED_FOR"];
            if (null == user_IP || user_IP == string.Empty)
                user_IP = System.Web.HttpContext.Current.Request.ServerVariables["REMOTE_ADDR"];
            if (null == user_IP || user_IP == string.Empty)
                user_IP = System.Web.HttpContext.Current.Request.UserHostAddress;
            return user_IP;
        }

        private string GetSiteUrl()
        {
            string server = _httpContext.Request.Url.Host.Replace("www.", string.Empty);
            string virthpath = _httpContext.Request.ApplicationPath;

            if (virthpath.EndsWith("/"))
                virthpath = virthpath.Remove(virthpath.Length - 1, 1);

            return server + virthpath;
        }

        public bool IsPost()
        {
            return _httpContext.Request.HttpMethod.Equals("POST");
        }

        public bool IsGet()
        {
            return _httpContext.Request.HttpMethod.Equals("GET");
        }

        public string GetServerString(string name)
        {
            if (_httpContext.Request.ServerVariables[name] == null)
            {
                return "";
            }
            return _httpContext.Request.ServerVariables[name].ToString();
        }

        public bool IsBrowserGet()
        {
            string[] BrowserName = { "ie", "opera", "netscape", "mozilla", "konqueror", "firefox" };
            string curBrowser = _httpContext.Request.Browser.Type.ToLower();
            for (int i = 0; i < BrowserName.Length; i++)
            {
                if (curBrowser.IndexOf(BrowserName[i]) >= 0)
                {
                    return true;
                }
            }
            return false;
        }

        public bool IsSearchEnginesGet()
        {
            if (_httpContext.Request.UrlReferrer == null)
                return false;

            string[] SearchEngine = { "google", "yahoo", "msn", "baidu", "sogou", "sohu", "sina", "163", "lycos", "tom", "yisou", "iask", "soso", "gougou", "zhongsou" };
            string tmpReferrer = HttpContext.Current.Request.UrlReferrer.ToString().ToLower();
            for (int i = 0; i < SearchEngine.Length; i++)
            {
                if (tmpReferrer.IndexOf(SearchEngine[i]) >= 0)
                {
                    return true;
                }
            }
            return false;
        }

        public string GetFormString(string key)
        {
            if (_httpContext.Request.Form[key] == null)
            {
                return "";
            }
            return _httpContext.Request.Form[key];
        }

        /// <summary>
        /// The query string wins unless its value is missing or empty. In that case the form value
        /// is returned, which is itself empty when absent.
        /// </summary>
        public string GetStringFromQueryOrForm(string strName)
        {
            if ("".Equals(GetQueryString(strName)))
            {
                return GetFormString(strName);
            }
            return GetQueryString(strName);
        }

        public string GetQueryString(string key)
        {
            if (QueryString[key] == null)
            {
                return "";
            }
            return QueryString[key];
        }

        /// <summary>
        /// Only the first uploaded file is saved; with no files, nothing happens.
        /// </summary>
        public void SaveRequestFile(string path)
        {
            if (_httpContext.Request.Files.Count > 0)
            {
                _httpContext.Request.Files[0].SaveAs(path);
            }
        }

        public bool IsAuthenticated
        {
            get { return Context.Request.IsAuthenticated; }
        }

        private User _currentUser;
        public User User
        {
            get
            {
                // Loaded once per instance through Users.GetUser; a value assigned through the
                // setter is kept instead.
                if (_currentUser == null)
                    _currentUser = Users.GetUser();
                return _currentUser;

            }
            set
            {
                _currentUser = value;
            }
        }

        public string UserName
        {
            get
            {
                // && binds tighter than ||. So the identity name is read when the request is
                // authenticated and the field is empty, or whenever the field is null. The field
                // starts as empty, not null.
                if (IsAuthenticated && string.IsNullOrEmpty(userName) || userName == null)
                    userName = Context.User.Identity.Name;
                return userName;
            }
            set
            {
                userName = value;
            }
        }

        public Uri CurrentUri
        {
            get { return _httpContext.Request.Url; }
        }

        public string UrlReferrer
        {
            get
            {
                string reference = null;
                try
                {
                    // A missing referrer makes UrlReferrer null and ToString throw; the catch
                    // turns that into an empty string.
                    reference = _httpContext.Request.UrlReferrer.ToString();
                }
                catch { }

                return reference ?? String.Empty;
            }
        }

        public string PageName
        {
            get
            {
                // The last path segment in lower case, e.g. /app/Default.aspx gives default.aspx.
                // A path ending in / gives empty.
                string url = _httpContext.Request.Url.AbsolutePath;
                string[] splitURL = url.Split('/');
                return splitURL[splitURL.Length - 1].ToLower();
            }
        }

        private string _hostPath;

        public string HostPath
        {
            get
            {
                if (_hostPath == null)
                {
                    string port = CurrentUri.Port == 80 ? string.Empty : ":" + CurrentUri.Port.ToString();
                    _hostPath = string.Format("{0}://{1}{2}", CurrentUri.Scheme, CurrentUri.Host, port);
                }
                return _hostPath;
            }
        }

        private string ipAddress;

        public string IPAddress
        {
            get
            {
                if (ipAddress == null)
                {
                    // This value is returned when GetUserIpAddress throws.
                    ipAddress = "000.000.000.000";
                    try
                    {
                        ipAddress = GetUserIpAddress(_httpContext);
                    }
                    catch
                    {
                    }
                }
                return ipAddress;
            }
        }

        public string ApplicationPath
        {
            get
            {
                string path = "/";
                if (_httpContext != null)
                    path = _httpContext.Request.ApplicationPath;
                else
                    path = HttpRuntime.AppDomainAppVirtualPath;

                // A root application yields empty. So UrlBase for a root application is just
                // HostUrl, and for /shop it is HostUrl followed by /shop.
                return path == "/" ? string.Empty : path;
            }
        }

        public string UrlBase
        {
            get { return HostUrl + ApplicationPath; }
        }

        public string HostUrl
        {
            get
            {
                string host = _httpContext.Request.Url.Scheme + "://" + _httpContext.Request.Url.Host;
                // Unlike HostPath, this leaves out whichever port is the scheme's default.
                if (!_httpContext.Request.Url.IsDefaultPort)
                    host += ":" + _httpContext.Request.Url.Port;
                return host;
            }
        }

        public static string ResolveUrl(string url)
        {
            return Utils.ResolveUrl(url);
        }

        public static string GetString(string name)
        {
            // Builds a new MContext and may load the user in order to read their Language.
            return ResourceManager.GetString(name, Current.User.Language);
        }

        public static MContext Current
        {
            get { return new MContext(); }
        }
    }
}
