/*
 * Provides localization and embedded-resource helpers. GetWebResourceUrl calls, by reflection, the
 * non-public static `GetWebResourceUrl` of AssemblyResourceLoader. GetString looks up a name in
 * `~/languages/culture.<culture>.resx`, which is read once into a lowercased, cached Hashtable.
 * SetCultureStringResource walks the control tree and replaces every string property that starts
 * with '$' by the text for the current user's language.
 */
using System;
using System.Collections;
using System.Resources;
using System.Web;
using System.Web.UI;
using System.Web.Caching;
using System.Web.UI.WebControls;

namespace PelraNex
{
    public class ResourceManager
    {
        public static string GetWebResourceUrl(Type type,string name)
        {
            Type loaderType = typeof(System.Web.Handlers.AssemblyResourceLoader);
            object[] args = new object[] { type, name, true };
            // The arguments passed are the type, the resource name and true.
            return (string)loaderType.InvokeMember("GetWebResourceUrl", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.InvokeMethod | System.Reflection.BindingFlags.DeclaredOnly, null, null, args);
        }

        public static void SetCultureStringResource(Control control)
        {
            try
            {
                // An exception anywhere in the walk is swallowed here, which leaves the remaining
                // controls unchanged.
                SetCultureStringResource(control.Controls);
            }
            catch
            {
            }
        }
        private static void SetCultureStringResource(ControlCollection controls)
        {
            foreach (Control control in controls)
            {
                Type type = control.GetType();
                System.Reflection.PropertyInfo[] properties = type.GetProperties();
                foreach (System.Reflection.PropertyInfo info in properties)
                {
                    if (info.PropertyType == typeof(string))
                    {
                        object o = info.GetValue(control, null);
                        string str = (o == null ? "" : o.ToString());
                        // A property holding "$Save" is looked up as "Save" with assert false, so
                        // a missing key leaves the text "Save".
                        if ((str.Length > 0) && (str[0] == '$'))
                        {
                            string culture = MContext.Current.User.Language;
                            info.SetValue(control, GetString(str.Substring(1), culture, false), null);
                        }
                     }
                }
                // Only children already made: asking for Controls would make a data-bound control
                // build its items before its view state is loaded, so a postback finds none.
                if (control.HasControls())
                    SetCultureStringResource(control.Controls);
            }
        }
         
        public static string GetString(string name)
        {
            string culture = MContext.Current.User.Language;
            return GetString(name, culture);
        }

        public static string GetString(string name, string culture)
        {
            return GetString(name, culture, true);
        }

        internal static string GetString(string name, string culture, bool assert)
        {
            // A null or empty name gives an empty string without touching the cache.
            if (string.IsNullOrEmpty(name))
                return "";

            // Each culture has its own cached table, for example "culture.en-US".
            string key = "culture." + culture;

            Hashtable list = MCache.Get(key) as Hashtable;
            if (list == null)
            { 
                MContext context = MContext.Current;
                string filePath = context.MapPath("~/languages/culture." + culture + ".resx");
                ResXResourceReader reader =
                    new ResXResourceReader(filePath);
                list = new Hashtable();
                IDictionaryEnumerator enumerator = reader.GetEnumerator();
                
                while (enumerator.MoveNext())
                {
                    // Keys are stored lowercased so lookups ignore case. Two keys that differ only
                    // in case make `Add` throw.
                    list.Add(enumerator.Key.ToString().ToLower(),
                        enumerator.Value);
                }
                 CacheDependency dependency = new CacheDependency(filePath);
                // The table for the site's configured language goes through `MCache.Max`, and
                // other cultures are cached with `MCache.Hour`. Both depend on the resx file, so
                // editing it drops the table.
                if (culture == Configuration.GeneralConfig.Language)
                    MCache.Max(key, list,
                        dependency);
                else
                    MCache.Insert(key, list,
                        dependency, MCache.Hour);
                reader.Close();
            }
            string value = list[name.ToLower()] as string;
            // When the "ResourceAssert" setting is "true" (in any case) and `assert` is true, a
            // missing key returns null. Otherwise a missing key returns the name itself.
            if (Configuration.AppSettings.GetValue("ResourceAssert")
                .ToLower() != "true"
                 || !assert)
            {
                if (value == null)
                    value = name;
            }
            return value;
        }
    }
}
