using System;
using System.Text;
using System.Text.RegularExpressions;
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

        // form posted back from the page html, with that page's view state.
        public static string Back(string html, string form)
        {
            string state = Regex.Match(html, "id=\"__VIEWSTATE\" value=\"([^\"]*)\"").Groups[1].Value;
            return "__VIEWSTATE=" + HttpUtility.UrlEncode(state) + form.Substring("__VIEWSTATE=".Length);
        }

        // The postback of the first link in html after text, as the page's script sends it.
        public static string Target(string html, string text)
        {
            string target = Regex.Match(html.Substring(html.IndexOf(text)), "__doPostBack\\(&#39;([^&]*)&#39;").Groups[1].Value;
            return "__VIEWSTATE=&__EVENTTARGET=" + HttpUtility.UrlEncode(target) + "&__EVENTARGUMENT=";
        }

        // Each view is made once the request has begun, as the page makes it on the site.
        public static string Get(string url, string userName, params Func<Control>[] views)
        {
            return Post(url, null, userName, views);
        }

        public static string Post(string url, string form, string userName, params Func<Control>[] views)
        {
            return ControlPage.Request(url, form, userName, () => Array.ConvertAll(views, view => view()));
        }

        public static string Redirect
        {
            get { return HttpContext.Current.Response.RedirectLocation; }
        }
    }
}
