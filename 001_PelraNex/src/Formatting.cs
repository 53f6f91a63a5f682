/*
 * Fills templates by replacing bracketed placeholders such as [ID] with stored values, matching
 * names without regard to case.
 */
using System;
using System.Text.RegularExpressions;
using System.Collections.Specialized;

namespace PelraNex
{
    public class Formatting
    {
        private NameValueCollection  nvc=new NameValueCollection();
        public Formatting()
        {
        }
        public void Add(string name, string value)
        {
            nvc.Add(FormatName(name), value);
        }
        private static string FormatName(string name)
        {
            return string.Format(@"\[{0}\]", name);
        }
        public string Format(string text)
        {
            if (nvc.Count == 0)
                return text;
            string value;
            // Keys apply in the order they were added, each over the whole text, so a placeholder
            // inside an earlier inserted value is replaced too. Adding a name twice joins its
            // values with commas.
            foreach (string key in nvc.AllKeys)
            {
                value = nvc[key];
                // A null value leaves its placeholder untouched.
                if (value != null)
                    text = Regex.Replace(text, key, value, RegexOptions.Compiled | RegexOptions.IgnoreCase);
            }
            return text;
        }

        public static string Format(string input, string name, string text)
        {
            return Regex.Replace(input, FormatName(name), text, RegexOptions.Compiled | RegexOptions.IgnoreCase);
        }
    }
}
