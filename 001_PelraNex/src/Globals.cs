/*
 * Static helpers that derive the application path and absolute base URLs from the current HTTP
 * request.
 */
namespace PelraNex {
    using System.Web;
    public class Globals {
        #region ApplicationPath
        public static string ApplicationPath {
            get {
                // With no current request the path stays "/", so ApplicationPath returns an empty
                // string.
                string applicationPath = "/";
                if (HttpContext.Current != null) applicationPath = HttpContext.Current.Request.ApplicationPath;
                // The root application maps to an empty string so callers can prefix paths without
                // doubling the slash.
                if (applicationPath == "/") {
                    return string.Empty;
                }
                return applicationPath;
            }
        }
        #endregion

        #region UrlSuffix
        private static string UrlSuffix {
            get {
                // This uses the raw ApplicationPath. For example, host h with path /shop gives
                // h/shop, and a root application gives h/.
                return HttpContext.Current.Request.Url.Host + HttpContext.Current.Request.ApplicationPath;
            }
        }
        #endregion

        #region UrlBase
        public static string UrlBase {
            get {
                // Unlike ApplicationPath, this and HostUrl read HttpContext.Current without a
                // check, so they need an active request.
                return "http://" + UrlSuffix;
            }
        }
        #endregion

        #region HostUrl
        public static string HostUrl {
            get {
                return "http://" + HttpContext.Current.Request.Url.Host;
            }
        }
        #endregion

    }
}
