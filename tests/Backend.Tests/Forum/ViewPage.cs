using System.Text;
using System.Web;
using System.Web.UI;
using Backend.Tests.Controls;
using PelraNex.Controls;

namespace Backend.Tests
{
    // A forum view with ID "v" and its skin from the site's theme, run in a page of its own.
    public static class ViewPage
    {
        public static T View<T>() where T : BaseTemplateControl, new()
        {
            T view = new T();
            view.ID = "v";
            view.FileUrl = "skins/" + typeof(T).Name + ".ascx";
            return view;
        }

        // The fields name, value, ... of view v's skin, as its form posts them.
        public static string Form(params string[] fields)
        {
            return FormOf("v$ctl00$", fields);
        }

        // The fields name, value, ... of the controls whose names start with prefix.
        public static string FormOf(string prefix, params string[] fields)
        {
            StringBuilder form = new StringBuilder("__VIEWSTATE=");
            for (int i = 0; i < fields.Length; i += 2)
                form.Append("&").Append(HttpUtility.UrlEncode(prefix + fields[i])).Append("=").Append(HttpUtility.UrlEncode(fields[i + 1]));
            return form.ToString();
        }

        public static string Get(string url, string userName, params Control[] controls)
        {
            return ControlPage.Request(url, null, userName, controls);
        }

        public static string Post(string url, string form, string userName, params Control[] controls)
        {
            return ControlPage.Request(url, form, userName, controls);
        }

        public static string Redirect
        {
            get { return HttpContext.Current.Response.RedirectLocation; }
        }
    }
}
