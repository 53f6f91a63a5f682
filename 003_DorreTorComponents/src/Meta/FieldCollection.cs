/*
 * Typed list of Field built on CollectionBase; Add stores each item and the indexer casts it back
 * to Field.
 */
using System.Collections;

namespace Meta.Data
{
	/// <summary>
	/// 表的列
	/// </summary>
	public class FieldCollection : CollectionBase
	{
		public Field this[int index]
		{
			get { return (Field)List[index]; }
		}

		public void Add(Field field)
		{
			List.Add(field);
		}
	}
}
