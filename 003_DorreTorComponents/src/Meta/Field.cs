/*
 * Immutable description of one table column: its name, CLR type and whether it is an identity, all
 * set by the constructor and read-only afterwards.
 */
using System;

namespace Meta.Data
{
	/// <summary>
	/// 表的一列：名称、类型、是否由数据库编号
	/// </summary>
	public class Field
	{
		private string _Name;
		private Type _Type;
		private bool _IsIdentity;

		public Field(string name, Type type, bool isIdentity)
		{
			_Name = name;
			_Type = type;
			_IsIdentity = isIdentity;
		}

		public string Name
		{
			get { return _Name; }
		}

		public Type Type
		{
			get { return _Type; }
		}

		public bool IsIdentity
		{
			get { return _IsIdentity; }
		}
	}
}
