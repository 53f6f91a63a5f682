/*
 * Pulls image addresses out of HTML by matching img tags whose src ends in a gif, jpg, jpeg or bmp
 * extension.
 */
namespace PelraNex.Regular
{
    using System.Collections.Generic;
    using System.Text.RegularExpressions;

    public class HtmlImage
    {
        #region 正则表达式
        /// <summary>
        /// The src value may be quoted or bare; text after the extension up to a quote, space or
        /// &gt; is kept, so "a.jpg?w=1" is returned whole.
        /// </summary>
        private static readonly Regex imgRegex =
             new Regex(@"<img(?<Attributes1>[\s\S]*?)src=(?<hhh>['""""]?)(?<picture>[^\[^>]*?\.(?:gif|jpg|jpeg|bmp|bmp)[^'""\s>]*)\2(?<Attributes2>[\s\S]*?)>",
                RegexOptions.Multiline | RegexOptions.Singleline | RegexOptions.IgnoreCase);
        #endregion

        public static string[] MatchImg(string htmlText)
        {
            List<string> list = new List<string>();
            Match m = imgRegex.Match(htmlText);
            while (m.Success)
            {
                string pic = m.Groups["picture"].Value;
                list.Add(pic); //收集图片地址到List
                m = m.NextMatch();
            }
            // Addresses come back in document order; HTML without matches gives an empty array.
            return list.ToArray(); //返回图片地址
        }
    }
}
