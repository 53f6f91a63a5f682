/*
 * Reads and writes one PostgreSQL table through Npgsql. GetData fills a DataTable with rows and
 * key schema, Update writes a changed table back through generated commands, and Delete and Insert
 * run direct statements. The static Execute and Query run any SQL with numbered parameters. The
 * column layout is cached per instance in Fields, which Insert uses to order values and find the
 * identity column. Every call opens its own connection.
 */
using System;
using System.Configuration;
using System.Data;
using System.Text;
using Npgsql;

namespace Meta.Data
{
	/// <summary>
	/// 单表的数据访问（PostgreSQL）。连接串为配置文件 connectionStrings 中名为 Default 的项。
	/// </summary>
	public class DataProvider
	{
		public const string ConnectionName = "Default";

		private string _TableName;

		private FieldCollection _Fields;

		public DataProvider(string tableName)
		{
			_TableName = tableName;
		}

		/// <summary>
		/// Shared by all instances; the first read fills it from configuration unless a value was
		/// set earlier.
		/// </summary>
		private static string _ConnectionString;

		/// <summary>
		/// 连接串，未设置时取配置 connectionStrings 中的 Default
		/// </summary>
		public static string ConnectionString
		{
			get
			{
				if (_ConnectionString == null)
					_ConnectionString = ConfigurationManager.ConnectionStrings[ConnectionName].ConnectionString;
				return _ConnectionString;
			}
			set { _ConnectionString = value; }
		}

		public static NpgsqlConnection CreateConnection()
		{
			return new NpgsqlConnection(ConnectionString);
		}

		/// <summary>
		/// 表的列，按表中的顺序
		/// </summary>
		public FieldCollection Fields
		{
			get
			{
				if (_Fields == null)
				{
					FieldCollection fields = new FieldCollection();
					// The "1 = 0" query returns no rows but still brings every column with its
					// type and auto-increment flag.
					foreach (DataColumn column in CreateEmptyData().DefaultTable.Columns)
						fields.Add(new Field(column.ColumnName, column.DataType, column.AutoIncrement));
					_Fields = fields;
				}
				return _Fields;
			}
		}

		private string Where(string[] where)
		{
			if (where == null || where.Length == 0)
				return string.Empty;
			// Conditions are wrapped in parentheses and joined with and: {"a = 1", "b = 2 or c =
			// 3"} gives " where (a = 1) and (b = 2 or c = 3)".
			return " where (" + string.Join(") and (", where) + ")";
		}

		/// <summary>
		/// select * from 表 [where 条件1 and 条件2 ...]，带主键等结构
		/// </summary>
		public CommonData GetData(params string[] where)
		{
			DataTable dt = new DataTable(_TableName);
			using (NpgsqlConnection conn = CreateConnection())
			using (NpgsqlDataAdapter da = new NpgsqlDataAdapter("select * from " + _TableName + Where(where), conn))
			{
				// AddWithKey brings primary key and auto-increment information, which Fields
				// relies on to spot the identity column.
				da.MissingSchemaAction = MissingSchemaAction.AddWithKey;
				da.Fill(dt);
			}
			return new CommonData(dt);
		}

		public CommonData CreateEmptyData()
		{
			return GetData("1 = 0");
		}

		/// <summary>
		/// 写回新增、修改、删除的行；由数据库编号的列不写入
		/// </summary>
		public void Update(CommonData data)
		{
			using (NpgsqlConnection conn = CreateConnection())
			using (NpgsqlDataAdapter da = new NpgsqlDataAdapter("select * from " + _TableName, conn))
			using (NpgsqlCommandBuilder cb = new NpgsqlCommandBuilder(da))
			{
				// The select only tells the command builder which table to build commands for; its
				// update and delete commands need a primary key. OverwriteChanges matches rows by
				// key alone, so a row changed elsewhere since it was read is overwritten rather
				// than reported as a conflict.
				cb.ConflictOption = ConflictOption.OverwriteChanges;
				da.Update(data.DefaultTable);
			}
		}

		/// <summary>
		/// 返回删除的行数
		/// </summary>
		public int Delete(params string[] where)
		{
			using (NpgsqlConnection conn = CreateConnection())
			using (NpgsqlCommand cmd = new NpgsqlCommand("delete from " + _TableName + Where(where), conn))
			{
				conn.Open();
				return cmd.ExecuteNonQuery();
			}
		}

		/// <summary>
		/// 按列的顺序给出除数据库编号列以外各列的值，返回新编号（Int32；表无编号列时为 null）
		/// </summary>
		public object Insert(params object[] values)
		{
			StringBuilder names = new StringBuilder();
			StringBuilder args = new StringBuilder();
			string identity = null;
			int i = 0;
			using (NpgsqlConnection conn = CreateConnection())
			using (NpgsqlCommand cmd = new NpgsqlCommand())
			{
				foreach (Field field in Fields)
				{
					if (field.IsIdentity)
					{
						identity = field.Name;
						continue;
					}
					// Columns beyond the supplied values are left out and extra values are
					// ignored: with columns id (identity), name and age and the values ("a"), only
					// name is inserted.
					if (i >= values.Length)
						continue;
					if (i > 0)
					{
						names.Append(", ");
						args.Append(", ");
					}
					names.Append(field.Name);
					args.Append("@p" + i);
					cmd.Parameters.AddWithValue("p" + i, ToType(values[i], field.Type));
					i++;
				}
				// With an identity column the statement ends in returning, so ExecuteScalar yields
				// the new key.
				cmd.CommandText = "insert into " + _TableName + " (" + names + ") values (" + args + ")"
					+ (identity == null ? "" : " returning " + identity);
				cmd.Connection = conn;
				conn.Open();
				object id = cmd.ExecuteScalar();
				return identity == null ? null : ToInt32(id);
			}
		}

		private static object ToType(object value, Type type)
		{
			if (value == null || value == DBNull.Value)
				return DBNull.Value;
			// Convertible values are changed to the column type, so the string "12" for an integer
			// column is sent as 12; other values pass as they are.
			if (value is IConvertible && value.GetType() != type)
				return Convert.ChangeType(value, type);
			return value;
		}

		private static object ToInt32(object value)
		{
			// bigint and smallint results become Int32; a long outside the Int32 range makes
			// Convert throw OverflowException.
			if (value is long || value is short)
				return Convert.ToInt32(value);
			return value;
		}

		private static NpgsqlCommand Command(NpgsqlConnection conn, string sql, object[] values)
		{
			string[] names = new string[values.Length];
			for (int i = 0; i < values.Length; i++)
				names[i] = "@p" + i;
			// {0}, {1}... become @p0, @p1...: "select * from t where id = {0}" with 5 runs with
			// @p0 = 5. With no values the SQL is used as it is, so literal braces only survive
			// then.
			NpgsqlCommand cmd = new NpgsqlCommand(values.Length == 0 ? sql : string.Format(sql, names), conn);
			for (int i = 0; i < values.Length; i++)
				cmd.Parameters.AddWithValue("p" + i, values[i] == null ? DBNull.Value : values[i]);
			return cmd;
		}

		/// <summary>
		/// 执行 SQL，返回第一行第一列；整数以 Int32 返回
		/// </summary>
		public static object Execute(string sql)
		{
			return Execute(sql, new object[0]);
		}

		/// <summary>
		/// 同上；SQL 中的 {0}、{1}... 为参数，取 values 中对应的值
		/// </summary>
		public static object Execute(string sql, params object[] values)
		{
			using (NpgsqlConnection conn = CreateConnection())
			using (NpgsqlCommand cmd = Command(conn, sql, values))
			{
				conn.Open();
				return ToInt32(cmd.ExecuteScalar());
			}
		}

		/// <summary>
		/// 执行查询，返回结果表；SQL 中的 {0}、{1}... 为参数
		/// </summary>
		public static DataTable Query(string sql, params object[] values)
		{
			DataTable dt = new DataTable();
			using (NpgsqlConnection conn = CreateConnection())
			using (NpgsqlCommand cmd = Command(conn, sql, values))
			using (NpgsqlDataAdapter da = new NpgsqlDataAdapter(cmd))
			{
				da.Fill(dt);
			}
			return dt;
		}
	}
}
