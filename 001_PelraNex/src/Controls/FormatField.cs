/*
 * Parses a field expression of the form name,parameters, where the parameters are
 * whitespace-separated name=value pairs, and gives typed lookups on them. For example
 * "list,size=10 title='a b'" yields Name "list" with size 10 and title "a b".
 */
namespace PelraNex.Controls
{
    using System;
    using System.Text.RegularExpressions;
    using System.Collections.Specialized;

    /// <summary>
    /// 列表模板解释字段公共类 此类完成分割 用,分割 并对后面的值进行重载空格解释 例[list(id,)]
    /// </summary>
    public class FormatField
    {
        /// <summary>
        /// Captures name, an optional quote in child, and val up to that same quote followed by
        /// whitespace; the backreference \2 lets a quoted value hold spaces.
        /// </summary>
        private static readonly Regex parameterRegex = new Regex(@"\s*(?<name>[^=]+?)\s*=\s*(?<child>['""""]?)(?<val>.+?)\2\s+",
          RegexOptions.Multiline | RegexOptions.Singleline | RegexOptions.IgnoreCase);
        public FormatField(string expression)
        {
            parameters = new NameValueCollection();
            // Only the text between the first and second commas is parsed; anything after a
            // further comma is dropped.
            string[] strs = expression.Split(',');
            if (strs.Length > 0 && strs[0] != null)
            {
                name = strs[0];
            }
            if (strs.Length > 1 && strs[1] != null)
            {
                InitParameters(strs[1]);
            }
        }

        private string name = "";
        public string Name
        {
            get { return this.name; }
            set { this.name = value; }
        }

        private NameValueCollection parameters;
        public NameValueCollection Parameters
        {
            get { return this.parameters; }
        }

        public bool HasParameters
        {
            get { return this.Parameters.Count > 0; }
        }

        private void InitParameters(string expression)
        {
            if (!string.IsNullOrEmpty(expression))
            {
                // The appended space gives the last pair the trailing whitespace the pattern
                // requires.
                expression += " ";
                Match m = parameterRegex.Match(expression);
                while (m.Success)
                {
                    string parameterName = m.Groups["name"].Value;
                    string parameterVal = m.Groups["val"].Value;
                    // Add appends on a repeated name, so size=1 size=2 reads back as "1,2".
                    parameters.Add(parameterName, parameterVal);
                    m = m.NextMatch();
                }
            }
        }

        /// <summary>
        /// 获取Int属性
        /// </summary>
        /// <param name="name">属性名称</param>
        /// <returns>int属性</returns>
        public int GetInt(string name)
        {
            // -1 comes back only when there are no parameters at all; a missing name in a
            // non-empty set is passed to Utils.ToInt as null.
            if(!HasParameters)
            {
                return -1;
            }
            return Utils.ToInt(Parameters[name]);
        }

        /// <summary>
        /// 获取字符串属性
        /// </summary>
        /// <param name="name">属性名称</param>
        /// <returns>字符串属性</returns>
        public string GetString(string name)
        {
            if (!HasParameters)
            {
                return "";
            }
            return Utils.ToString(Parameters[name]);
        }
    }
}
