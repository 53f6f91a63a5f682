/*
 * Data holder for one resources row. CommonDataProvider maps its id, code, title, data, sortorder
 * and style columns onto these properties.
 */
namespace DorreTor.Components
{
	/// <summary>
	/// 资料（内容块）。Code 以 "S-" 开头的为系统资料；Style 1 为显示
	/// </summary>
	public class Resource
	{
		public Resource()
		{
		}

		private int _Id;
		public int Id
		{
			get { return _Id; }
			set { _Id = value; }
		}

		private string _Code;
		public string Code
		{
			get { return _Code; }
			set { _Code = value; }
		}

		private string _Title;
		public string Title
		{
			get { return _Title; }
			set { _Title = value; }
		}

		private string _Text;
		/// <summary>
		/// Stored in the data column, not in a column named text.
		/// </summary>
		public string Text
		{
			get { return _Text; }
			set { _Text = value; }
		}

		private int _SortOrder;
		public int SortOrder
		{
			get { return _SortOrder; }
			set { _SortOrder = value; }
		}

		private int _Style;
		public int Style
		{
			get { return _Style; }
			set { _Style = value; }
		}
	}
}
