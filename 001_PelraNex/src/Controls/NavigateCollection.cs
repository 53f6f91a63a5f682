/*
 * Stores an ordered set of navigation entries, each keyed by its display text and holding a link,
 * and converts the set to and from a single string. In that string, "|;" separates entries, "::"
 * separates text from link, and "->" within a link adds a target. Every change goes through Add,
 * Remove or Clear, which raise events and mark the collection dirty. View state saves the whole
 * string, but only after a change made while tracking. The render methods write each entry as an
 * anchor, or as plain text when its link is empty, and can fill format placeholders from a row of
 * values.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Collections;
using System.Collections.Specialized;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Globalization;
using System.Reflection;
using System.Text.RegularExpressions;

namespace PelraNex.Controls
{
	/// <summary>
	/// 菜单元素集合
	/// </summary>
	[
		TypeConverter(typeof(PelraNex.Controls.NavigateCollectionConverter)),
	    Editor(typeof(PelraNex.Controls.Design.NavigateCollectionEditor), typeof(System.Drawing.Design.UITypeEditor))
	]
	public class NavigateCollection : NameObjectCollectionBase, ICloneable, IStateManager, IList, ICollection, IEnumerable
	{
		public event PelraNex.Controls.NavigateEventHandler ItemAdded;
		public event PelraNex.Controls.NavigateEventHandler ItemRemoved;
		public event EventHandler Cleared;
		
		#region Construct

		/// <summary>
		/// Set by TrackViewState, and Dirty is only changed while this is true.
		/// </summary>
		private bool _IsTrackingViewState = false;
		private bool _Dirty;

		public NavigateCollection()
		{
		}

		public NavigateCollection(NavigateCollection col)
		{
			// Copies entries in source order and overwrites nothing, because the new collection is
			// empty.
			Merge(col, true);
		}

		public NavigateCollection(string linkText)
		{
			Navigates = linkText;
		}

		public static NavigateCollection FromString(string navigates)
		{
			return new NavigateCollection(navigates);
		}

		public virtual object Clone()
		{
			// Creates the runtime type through its copy constructor, so a derived class must
			// provide a constructor that takes a NavigateCollection.
			NavigateCollection col = (NavigateCollection)Activator.CreateInstance(this.GetType(), BindingFlags.CreateInstance | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new object[] {this}, null);
			col._IsTrackingViewState = _IsTrackingViewState;
			col._Dirty = _Dirty;
			// Handlers are shared with the copy, so events on either collection reach the same
			// subscribers.
			col.ItemAdded = ItemAdded;
			col.ItemRemoved = ItemRemoved;
			col.Cleared = Cleared;
			return col;
		}

		#endregion
		
		#region Methods

		/// <summary>
		/// 增加新的元素
		/// </summary>
		/// <param name="text"></param>
		/// <param name="url"></param>
		public void Add(string text, string url)
		{
			// Empty text is ignored. Text is trimmed, so " Home " and "Home" are the same key.
			if (text == null || text == string.Empty) 
				return;
			text = text.Trim();
			// An existing key is removed first, so a replaced entry moves to the end of the order.
			if (this[text] != null) 
				BaseRemove(text);

			BaseAdd((string)text.Clone(), url.Clone());
			Dirty = true;

			if (ItemAdded != null)
			{
				NavigateEventArgs e = new NavigateEventArgs(text, url);
				ItemAdded(this, e);
			}
		}

		/// <summary>
		/// 清除
		/// </summary>
		public void Clear()
		{
			BaseClear();
      // Clear also marks the collection dirty, so a Navigates set while tracking is saved.
      Dirty = true;

			if (Cleared != null)
				Cleared(this, EventArgs.Empty);
		}

		/// <summary>
		/// 移除指定的新建元素
		/// </summary>
		/// <param name="text"></param>
		public void Remove(string text)
		{
			// The link is read before removal so that the ItemRemoved event can report it, and it
			// is null if the key was absent.
			string navigate = this[text];
			BaseRemove(text);
			Dirty = true;
			if(ItemRemoved != null)
			{
				NavigateEventArgs e = new NavigateEventArgs(text, navigate);
				ItemRemoved(this, e);
			}
		}

		/// <summary>
		/// 对集合进行合并
		/// </summary>
		/// <param name="src">源集合</param>
		/// <param name="overwrite"></param>
		public void Merge(NavigateCollection src, bool overwrite)
		{
			string key;
			foreach(System.Object tempKey in src)
			{
				key = (string)tempKey;
				// An existing key keeps its link unless overwrite is set; an overwritten key moves
				// to the end through Add.
				if (this[key] == null || overwrite) 
				{
					Add(key, src[key]);
				}
			}
		}

		#endregion

		#region Accessors

		/// <summary>
		/// 设置或获取指定键的元素
		/// </summary>
		/// <param name="text"></param>
		[Browsable(false)]
		public string this[string text]
		{
			get
			{ 
				// Returns null for a null key or a key that is not present.
				return (text != null) ? ((string)BaseGet(text)) : null;
			}
			set
			{
				Add(text, value);
			}
		}

		/// <summary>
		/// 设置或获取指定索引的元素
		/// </summary>
		/// <param name="index"></param>
		[Browsable(false)]
		public string this[int index]
		{
			// The position is turned into a key, so setting by index goes through Add and moves
			// the entry to the end.
			get{ return this[Keys[index]];}
			set{ this[Keys[index]] = value;}
		}

		/// <summary>
		/// 设置或获取集合是字符串
		/// </summary>
		[Browsable(false)]
		public string Navigates
		{
			get
			{
				string navigates = string.Empty;
				int index = 0;
				// For keys "Home" with "/a.aspx" and "About" with an empty link, this gives
				// "Home::/a.aspx|;About". The counter places "|;" only between entries.
				foreach(string key in this)
				{
					if(this[key] == string.Empty) 
						navigates += key;
					else
						navigates += key + "::" + this[key];
					index ++;
					if(index < Count) 
						navigates += "|;";
				}
				return navigates;
			}
			set
			{
				// Assigning replaces all entries, and both the clear and the adds raise their
				// events.
				Clear();
				AppendNavigates(value);
			}
		}

		/// <summary>
		/// 合并页面上的集合
		/// </summary>
		/// <param name="navigates"></param>
		public void AppendNavigates(string navigates)
		{
			if(navigates != null)
			{
				// Each "|;" becomes "^" before splitting, so "Home::/a.aspx|;About" splits into
				// "Home::/a.aspx" and "About". Each part then splits on "::" into text and an
				// optional link.
				navigates = navigates.Replace("|;","^");
				string[] navigate_list = navigates.Split('^');
				for(int i = 0; i < navigate_list.Length; ++i)
				{
					string temp = navigate_list[i];
					temp = temp.Replace("::","^");
					string[] paths = temp.Split('^');
					Add(paths[0],paths.Length > 1 ? paths[1] : string.Empty);
				}
			}
		}

		public override string ToString()
		{
			return this.Navigates;
		}

		#endregion

		#region 渲染

		protected internal void Render(HtmlTextWriter writer)
		{
			foreach(string key in this)
			{
				string link = this[key];
				if(link != string.Empty)
				{
					//处理链接
					int i = -1;
					string l = link;
					string t = string.Empty;
					// The link "page.aspx->_blank" gives href "page.aspx" and target "_blank".
					// Because the index must be greater than 0, a link that starts with "->" is
					// used whole.
					if((i = link.IndexOf("->")) > 0)
					{
						l = l.Substring(0, i);
						t = link.Substring(i + 2);
					}
					writer.AddAttribute(HtmlTextWriterAttribute.Href, l);
					if(t != string.Empty)
						writer.AddAttribute(HtmlTextWriterAttribute.Target, t);
					writer.RenderBeginTag(HtmlTextWriterTag.A);
				}
				writer.Write(key);
				if(link != string.Empty)
				{
					writer.RenderEndTag();
				}
			}
		}

		protected internal void Render(HtmlTextWriter writer, string separator)
		{
			int index = 0;
			foreach(string key in this)
			{
				// The separator goes only between entries, never before the first or after the
				// last.
				if(index > 0) 
					writer.Write(separator);

				string link = this[key];
				if(link != string.Empty)
				{
					//处理链接
					int i = -1;
					string l = link;
					string t = string.Empty;
					if((i = link.IndexOf("->")) > 0)
					{
						l = l.Substring(0, i);
						t = link.Substring(i + 2);
					}
					writer.AddAttribute(HtmlTextWriterAttribute.Href, l);
					if(t != string.Empty)
						writer.AddAttribute(HtmlTextWriterAttribute.Target, t);
					writer.RenderBeginTag(HtmlTextWriterTag.A);
				}
				writer.Write(key);
				if(link != string.Empty)
				{
					writer.RenderEndTag();
				}
				index++;
			}
		}

		protected internal void RenderFormat(HtmlTextWriter writer, object[] source)
		{
			foreach(string key in this)
			{
				string link = this[key];
				if(link != string.Empty)
				{
					//处理链接
					int i = -1;
					string l = link;
					string t = string.Empty;
					if((i = link.IndexOf("->")) > 0)
					{
						l = l.Substring(0, i);
						t = link.Substring(i + 2);
					}
					// The href and the text are filled from the same source values, with no length
					// limit when -1 is passed.
					writer.AddAttribute(HtmlTextWriterAttribute.Href, this.GetFormatValue(l, source, -1));
					if(t != string.Empty)
						writer.AddAttribute(HtmlTextWriterAttribute.Target, t);
					writer.RenderBeginTag(HtmlTextWriterTag.A);
				}
				writer.Write(this.GetFormatText(key, source, -1));
				if(link != string.Empty)
				{
					writer.RenderEndTag();
				}
			}
		}

		protected internal void RenderFormat(HtmlTextWriter writer, object[] source, int maxLenght)
		{
			foreach(string key in this)
			{
				string link = this[key];
				if(link != string.Empty)
				{
					//处理链接
					int i = -1;
					string l = link;
					string t = string.Empty;
					if((i = link.IndexOf("->")) > 0)
					{
						l = l.Substring(0, i);
						t = link.Substring(i + 2);
					}
					// Same as the overload above, but each value is cut to maxLenght characters
					// before it is inserted.
					writer.AddAttribute(HtmlTextWriterAttribute.Href, this.GetFormatValue(l, source, maxLenght));
					if(t != string.Empty)
						writer.AddAttribute(HtmlTextWriterAttribute.Target, t);
					writer.RenderBeginTag(HtmlTextWriterTag.A);
				}
				writer.Write(this.GetFormatText(key, source, maxLenght));
				if(link != string.Empty)
				{
					writer.RenderEndTag();
				}
			}
		}

		#region  格式化

		private string GetFormatValue(string old, object[] src, int maxLenght)
		{
			string[] argsString = new string[src.Length];
			for(int i = 0; i < argsString.Length; ++i)
			{
				object o = src[i];
				string temp = o.ToString();
				// DateTime values use the general "G" format; other values use ToString.
				if(o.GetType() == typeof(DateTime))
				{
					DateTime time = (DateTime)o;
					temp = time.ToString("G");
				}
				// With maxLenght 5, "abcdefgh" becomes "abcde..."; a limit of 0 or less keeps the
				// whole value.
				if(maxLenght > 0)
					argsString[i] = temp.Length > maxLenght ? temp.Substring(0, maxLenght) + "..." : temp;
				else
					argsString[i] = temp;
			}
			return this.FormatUrl(old, argsString);
		}

		private string GetFormatText(string old, object[] src, int maxLenght)
		{
			string[] argsString = new string[src.Length];
			for(int i = 0; i < argsString.Length; ++i)
			{
				object o = src[i];
				string temp = o.ToString();
				if(o.GetType() == typeof(DateTime))
				{
					DateTime time = (DateTime)o;
					temp = time.ToString("G");
				}
				if(maxLenght > 0 && temp.Length > maxLenght)
					temp = temp.Substring(0, maxLenght) + "...";
				// Values are HTML-encoded for the text, but not in GetFormatValue for the href.
				argsString[i] = HttpUtility.HtmlEncode(temp);
			}
			return this.FormatUrl(old, argsString);
		}

		private string FormatUrl(string url, string[] args)
		{
			// A bracket pair around any single character sends the template to the Urls formatter;
			// otherwise "{0}"-style placeholders are filled by string.Format.
			Regex reg = new Regex(@"\[.\]");
			if(reg.Match(url).Success)
				return PelraNex.Configuration.Urls.Instance().FormatUrl(url, args);
			return string.Format(url, args);
		}

		#endregion

		#endregion

		#region IStateManager 成员

		void IStateManager.LoadViewState(object state)
		{
			if(state != null)
			{
				// The saved string rebuilds the collection by clearing it and re-adding every
				// entry.
				Navigates = (string)state;
			}
		}

		object IStateManager.SaveViewState()
		{
			// The string is saved only if a change was made while tracking; otherwise null is
			// returned and the collection is rebuilt from markup on the next request.
			if(_Dirty)
			{
				return Navigates;
			}
			return null;
		}

		void IStateManager.TrackViewState()
		{
			_IsTrackingViewState = true;
		}

		bool IStateManager.IsTrackingViewState
		{
			get { return _IsTrackingViewState; }
		}

		protected internal virtual bool Dirty
		{
			get { return _Dirty; }
			set
			{
				// Outside tracking the assignment is dropped, so changes made before
				// TrackViewState never cause a save.
				if(((IStateManager)this).IsTrackingViewState)
				{
					_Dirty = value;
				}
			}
		}

		#endregion

		#region GetHashCode

		public override bool Equals(object obj)
		{
			if(obj is NavigateCollection)
			{
				// Two collections are equal when their serialized strings match, which includes
				// entry order.
				return (this.Navigates == ((NavigateCollection)obj).Navigates);
			}
			return false;
		}

		public override int GetHashCode()
		{
			// Uses the same string as Equals, so equal collections have equal hash codes.
			return this.Navigates.GetHashCode();
		}
		#endregion

		#region IList 成员

		bool IList.IsFixedSize
		{
			get { return false; }
		}

		bool IList.IsReadOnly
		{
			get { return IsReadOnly; }
		}

		object IList.this[int index]
		{
			get
			{
				return this[index];
			}
			set
			{
				this[index] = (string)value;
			}
		}

		int IList.Add(object value)
		{
			Add((string)value, string.Empty);
			// Returns the position of the new key, or -1 when the key is not found as passed.
			return ((IList)this).IndexOf(value);
		}

		void IList.Clear()
		{
			Clear();
		}

		bool IList.Contains(object value)
		{
			return this[(string)value] != null;
		}

		int IList.IndexOf(object value)
		{
			int i = 0;
			// Linear scan that compares keys by exact string equality.
			foreach (string key in this.Keys)
			{
				if(key == (string)value)
				{
					return i;
				}
				i ++;
			}
			return -1;
		}

		void IList.Insert(int index, object value)
		{
			((IList)this).Add(value);
		}

		void IList.Remove(object value)
		{
			Remove((string)value);
		}

		void IList.RemoveAt(int index)
		{
			// The entry is removed by its text, the key; the indexer gives its url.
			((IList)this).Remove(Keys[index]);
		}
		#endregion
	}

	/// <summary>
	/// 菜单事件代理
	/// </summary>
	public delegate void NavigateEventHandler(object sender, NavigateEventArgs e);

	/// <summary>
	/// 菜单事件参数
	/// </summary>
	public class NavigateEventArgs : EventArgs
	{
		/// <summary>
		/// The display text, which is the entry's key.
		/// </summary>
		public readonly string Text;
		[Editor(typeof(System.Web.UI.Design.UrlEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public readonly string Navigate;

		public NavigateEventArgs(string text, string url)
		{
			Text = text;
			Navigate = url;
		}
	}
}
