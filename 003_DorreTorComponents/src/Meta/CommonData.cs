/*
 * Wraps one DataTable with a row count, a row indexer and helpers to create and append rows; a row
 * from NewRow has the table's columns but is not in it until AddRow.
 */
using System.Data;

namespace Meta.Data
{
	/// <summary>
	/// DataProvider 取得的数据（一个 DataTable）
	/// </summary>
	public class CommonData
	{
		private DataTable _DefaultTable;

		public CommonData(DataTable table)
		{
			_DefaultTable = table;
		}

		public DataTable DefaultTable
		{
			get { return _DefaultTable; }
		}

		public int Count
		{
			get { return _DefaultTable.Rows.Count; }
		}

		public DataRow this[int index]
		{
			get { return _DefaultTable.Rows[index]; }
		}

		public DataRow NewRow()
		{
			return _DefaultTable.NewRow();
		}

		public void AddRow(DataRow row)
		{
			_DefaultTable.Rows.Add(row);
		}
	}
}
