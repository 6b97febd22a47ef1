/*
 * Maps a SqlDbType to the C# type name used in generated code, and maps that name to the source
 * text of its default literal. The two methods are used in sequence: GetEmptyValue takes the names
 * that GetCSharpTypeName returns. For example, Money gives "decimal" and then "0"; DateTime2 gives
 * "DateTime" and then "DateTime.MinValue".
 */
using System.Data;

namespace SqlProcedureWriter
{
	/// <summary>
	/// C# type names for SQL types, and the literal a NULL column gives. Each C# type is the one
	/// the data reader's Get method for the column's CLR type returns.
	/// </summary>
	public class SqlTypeMapper
	{
		public static string GetCSharpTypeName(SqlDbType type)
		{
			switch (type)
			{
				case SqlDbType.BigInt:
					return "long";
				case SqlDbType.Int:
					return "int";
				case SqlDbType.SmallInt:
					return "short";
				case SqlDbType.TinyInt:
					return "byte";
				case SqlDbType.Bit:
					return "bool";
				case SqlDbType.Decimal:
				case SqlDbType.Money:
				case SqlDbType.SmallMoney:
					return "decimal";
				case SqlDbType.Float:
					return "double";
				case SqlDbType.Real:
					return "float";
				case SqlDbType.Date:
				case SqlDbType.DateTime:
				case SqlDbType.DateTime2:
				case SqlDbType.SmallDateTime:
					return "DateTime";
				case SqlDbType.DateTimeOffset:
					return "DateTimeOffset";
				case SqlDbType.Time:
					return "TimeSpan";
				case SqlDbType.UniqueIdentifier:
					return "Guid";
				case SqlDbType.Char:
				case SqlDbType.NChar:
				case SqlDbType.VarChar:
				case SqlDbType.NVarChar:
				case SqlDbType.Text:
				case SqlDbType.NText:
				case SqlDbType.Xml:
					return "string";
				case SqlDbType.Binary:
				case SqlDbType.VarBinary:
				case SqlDbType.Image:
				case SqlDbType.Timestamp:
					return "byte[]";
				// Types not listed above, such as Variant or Udt, become object.
				default:
					return "object";
			}
		}

		/// <summary>
		/// Returns C# source text, not a value. The names byte[] and object, and any unknown name,
		/// give "null".
		/// </summary>
		public static string GetEmptyValue(string cSharpTypeName)
		{
			switch (cSharpTypeName)
			{
				case "long":
				case "int":
				case "short":
				case "byte":
				case "decimal":
				case "double":
				case "float":
					// A bare 0 compiles for each of these types, float and decimal included,
					// through implicit constant conversion.
					return "0";
				case "bool":
					return "false";
				case "string":
					return "string.Empty";
				case "DateTime":
				case "DateTimeOffset":
					return cSharpTypeName + ".MinValue";
				case "TimeSpan":
					return "TimeSpan.Zero";
				case "Guid":
					return "Guid.Empty";
				default:
					return "null";
			}
		}
	}
}
