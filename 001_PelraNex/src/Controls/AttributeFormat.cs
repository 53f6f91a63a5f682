/*
 * Holds a key, an expression and a format string that together describe how one attribute is
 * output, and copies itself through Clone.
 */
using System;

namespace PelraNex.Controls
{
	/// <summary>
	/// 输出属性的格式
	/// </summary>
	[Serializable]
	public class AttributeFormat: ICloneable
	{
        private string _Key;
        private string _Expression;
        private string _Format;

        /// <summary>
        /// Key
        /// </summary>
        public  string Key
        {
            get { return _Key; }
            set { _Key = value; }
        }

        /// <summary>
        /// Expression
        /// </summary>
        public  string Expression
        {
            get { return _Expression; }
            set { _Expression = value; }
        }

        /// <summary>
        /// FormatString
        /// </summary>
        public  string FormatString
        {
            get { return _Format; }
            set { _Format = value; }
        }
		/// <summary>
		/// Clone depends on this parameterless constructor, because it creates instances with no
		/// arguments.
		/// </summary>
		public AttributeFormat()
		{}
		/// <summary>
		/// 初始化
		/// </summary>
		/// <param name="key">关键字</param>
		/// <param name="exp">对应关系</param>
		public AttributeFormat(string key,string exp)
		{
		    // This constructor leaves FormatString null.
		    _Key=key;_Expression=exp;
		}
		/// <summary>
		/// 初始化
		/// </summary>
		/// <param name="key">关键字</param>
		/// <param name="exp">对应关系</param>
		/// <param name="format">格式化字符串</param>
		public AttributeFormat(string key,string exp,string format)
		{
			this.Key=key;
			this.Expression=exp;
			this.FormatString=format;
		}

		#region ICloneable 成员

		public virtual object Clone()
		{
			// The copy is created through reflection from the runtime type, so a subclass clones
			// into its own type through its parameterless constructor, public or not. Only the
			// three base fields are copied afterwards, so subclass fields keep their constructor
			// defaults.
			AttributeFormat newObj=(AttributeFormat)System.Activator.CreateInstance(this.GetType(),
				System.Reflection.BindingFlags.Instance|System.Reflection.BindingFlags.Public|System.Reflection.BindingFlags.NonPublic|System.Reflection.BindingFlags.CreateInstance,
				null,null,null
				);
			// The fields are strings, which are immutable, so sharing them with the original is
			// enough.
			newObj.Expression=this.Expression;
			newObj.FormatString=this.FormatString;
			newObj.Key=this.Key;
			return newObj;
		}

		#endregion
	}///:class
}///:namespace
