/*
 * Lists the user stored procedures of one database, optionally filtered by a regular expression,
 * and builds SQL Server connection strings. FindStoredProcedures queries
 * INFORMATION_SCHEMA.ROUTINES for procedures not flagged IsMSShipped, sorted by name, and keeps
 * those that pass MatchesFilter. Setting FilterRegex compiles the pattern once; null or empty lets
 * every name through.
 */
using System.Data;
using System.Data.SqlClient;

using Microsoft.DAAB;

namespace SqlProcedureWriter
{
	public class Database
	{
		private System.Text.RegularExpressions.Regex _regex;

        /// <summary>
        /// Returns empty when the server or database is missing, or when SQL authentication has no
        /// user. With hidePassword the password is replaced by asterisks for display.
        /// </summary>
        public static string BuildConnectionString(string server, string database, bool isWin, string user, string pass, bool hidePassword)
		{
			if (server.Length == 0 || database.Length == 0)
				return string.Empty;

			if (isWin)
			{
				return string.Format("Server={0}; Database={1}; Trusted_Connection=True;", server, database);
			}
			else
			{
				if (user.Length == 0)
					return string.Empty;

				if (hidePassword)
					pass = "******************";

				return string.Format("Server={0}; Database={1}; User ID={2}; Password={3}", server, database, user, pass);
			}
		}
		string _connectionString = string.Empty;
		private string _filter = string.Empty;

		public Database(string connectionString)
		{
			_connectionString = connectionString;
		}

		public string FilterRegex
		{
			get
			{
				return _filter;
			}
			set
			{
				_filter = value;
				if (_filter == null || _filter.Length == 0)
				{
					_regex = null;
				}
				else
				{
					// An invalid pattern throws here, at assignment, not later when procedures are
					// listed.
					_regex = new System.Text.RegularExpressions.Regex(_filter);
				}
			}
		}

		private bool MatchesFilter(string name)
		{
			if (_regex == null)
				return true;

			// IsMatch searches anywhere in the name, so "Get" matches "usp_GetUser" unless the
			// pattern is anchored.
			return _regex.IsMatch(name);
		}

		public string[] FindStoredProcedures()
		{
			System.Collections.ArrayList procs = new System.Collections.ArrayList();
			string sql = "select ROUTINE_NAME FROM INFORMATION_SCHEMA.ROUTINES WHERE INFORMATION_SCHEMA.ROUTINES.ROUTINE_TYPE = 'PROCEDURE' AND OBJECTPROPERTY(OBJECT_ID(ROUTINE_NAME),'IsMSShipped') = 0 ORDER BY ROUTINE_NAME";			
			
			SqlConnection con = new SqlConnection(_connectionString);
			// Opened outside the try, so a failure to connect reaches the caller.
			con.Open();
			// An exception while reading is caught here; the names gathered up to that point are
			// still returned.
			try
			{
				using (SqlDataReader r = SQLHelper.ExecuteReader(con, CommandType.Text, sql))
				{
					if (r.HasRows)
					{
						int i = r.GetOrdinal("ROUTINE_NAME");
						while (r.Read())
						{
							string name = r.GetString(i);
							if (this.MatchesFilter(name))
							{
								procs.Add(name);
							}
						}
					}
				}
			}
			catch
			{
			}
			con.Close();

			return (string[])procs.ToArray(typeof(string));
		}
	}
}
