namespace PelraNex.Regular
{
    using System.Text.RegularExpressions;

    public class Filter
    {
        private static readonly Regex tagRegex =
             new Regex(@"<[^>]*>", RegexOptions.Multiline | RegexOptions.Singleline);

        /// <summary>
        /// The text of an html fragment: every tag is removed, the text between tags stays.
        /// </summary>
        public static string ClearHtml(string htmlText)
        {
            if (htmlText == null) return null;
            return tagRegex.Replace(htmlText, string.Empty);
        }
    }
}
