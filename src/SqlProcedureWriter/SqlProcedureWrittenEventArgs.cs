/*
 * Delegate and event-argument type that carry a procedure's name, fixed at construction and
 * exposed read-only as Procedure.
 */
using System;

namespace SqlProcedureWriter
{
	public delegate void SqlProcedureWrittenEventHander(object sender, SqlProcedureWrittenEventArgs e);

	public class SqlProcedureWrittenEventArgs : EventArgs
	{
		string _procedure = string.Empty;
		public SqlProcedureWrittenEventArgs(string procedure)
		{
			_procedure = procedure;
		}

		public string Procedure
		{
			get
			{
				return _procedure;
			}
		}
	}
}
