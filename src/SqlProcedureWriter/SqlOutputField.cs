/*
 * Describes the columns a stored procedure's result set would have, without reading any data.
 * GetOutputFields copies the given parameters with NULL values and runs the procedure on a new
 * connection with CommandBehavior.SchemaOnly. It turns each reader column into a field holding its
 * name, position, server type name, CLR type name, and the C# name SqlTypeMapper gives for the
 * schema table's ProviderType.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace SqlProcedureWriter
{
	/// <summary>
	/// One column of the result set a stored procedure returns.
	/// </summary>
	public class SqlOutputField
	{
		private string _fieldname;
		private int _ordinal;
		private string _sqlTypeName;
		private string _clrTypeName;
		private string _cSharpTypeName;

		public SqlOutputField(string fieldname, int ordinal, string sqlTypeName, string clrTypeName, string cSharpTypeName)
		{
			_fieldname = fieldname;
			_ordinal = ordinal;
			_sqlTypeName = sqlTypeName;
			_clrTypeName = clrTypeName;
			_cSharpTypeName = cSharpTypeName;
		}

		public string Fieldname
		{
			get
			{
				return _fieldname;
			}
		}

		public string SqlTypeName
		{
			get
			{
				return _sqlTypeName;
			}
		}

		public string CLRTypeName
		{
			get
			{
				return _clrTypeName;
			}
		}

		public string CSharpTypeName
		{
			get
			{
				return _cSharpTypeName;
			}
		}

		/// <summary>
		/// Runs the procedure on its own connection for its schema only, every parameter NULL.
		/// A procedure without a result set gives no fields.
		/// </summary>
		public static SqlOutputField[] GetOutputFields(string connectionString, string procedure, SqlParameter[] parameters)
		{
			using (SqlConnection connection = new SqlConnection(connectionString))
			using (SqlCommand command = new SqlCommand(procedure, connection))
			{
				command.CommandType = CommandType.StoredProcedure;
				foreach (SqlParameter p in parameters)
				{
					// The parameters are cloned so the caller's objects keep their values and are
					// not added to this command.
					SqlParameter copy = (SqlParameter)((ICloneable)p).Clone();
					copy.Value = DBNull.Value;
					command.Parameters.Add(copy);
				}
				connection.Open();
				using (SqlDataReader reader = command.ExecuteReader(CommandBehavior.SchemaOnly))
				{
					SqlOutputField[] fields = new SqlOutputField[reader.FieldCount];
					DataTable schema = reader.GetSchemaTable();
					for (int i = 0; i < fields.Length; i++)
					{
						// For example, an nvarchar column gives ProviderType NVarChar, so the
						// field holds "nvarchar", "String" and "string".
						SqlDbType type = (SqlDbType)(int)schema.Rows[i]["ProviderType"];
						fields[i] = new SqlOutputField(reader.GetName(i), i, reader.GetDataTypeName(i), reader.GetFieldType(i).Name, SqlTypeMapper.GetCSharpTypeName(type));
					}
					return fields;
				}
			}
		}
	}
}
