// Replacement for Microsoft's Data Access Application Block, which no package registry serves:
// only the members this program calls, doing the real work through SqlClient.
using System;
using System.Collections;
using System.Data;
using System.Data.SqlClient;

namespace Microsoft.DAAB
{
	public sealed class SQLHelper
	{
		public static SqlDataReader ExecuteReader(SqlConnection connection, CommandType commandType, string commandText)
		{
			SqlCommand command = new SqlCommand(commandText, connection);
			command.CommandType = commandType;
			return command.ExecuteReader();
		}
	}

	public sealed class SQLHelperParameterCache
	{
		private static Hashtable _cache = Hashtable.Synchronized(new Hashtable());

		/// <summary>
		/// The procedure's parameters without its return value, derived from the server once per
		/// connection string and procedure; each call gets copies. A closed connection is opened.
		/// </summary>
		public static SqlParameter[] GetSpParameterSet(SqlConnection connection, string spName)
		{
			string key = connection.ConnectionString + ":" + spName;
			ArrayList parameters = (ArrayList)_cache[key];
			if (parameters == null)
			{
				if (connection.State != ConnectionState.Open)
					connection.Open();
				SqlCommand command = new SqlCommand(spName, connection);
				command.CommandType = CommandType.StoredProcedure;
				SqlCommandBuilder.DeriveParameters(command);
				parameters = new ArrayList();
				foreach (SqlParameter p in command.Parameters)
				{
					if (p.Direction != ParameterDirection.ReturnValue)
						parameters.Add(p);
				}
				command.Parameters.Clear();
				_cache[key] = parameters;
			}

			SqlParameter[] copies = new SqlParameter[parameters.Count];
			for (int i = 0; i < copies.Length; i++)
				copies[i] = (SqlParameter)((ICloneable)parameters[i]).Clone();
			return copies;
		}
	}
}
