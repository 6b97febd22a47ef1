/*
 * Command-line generator that writes a wrapper class for each stored procedure. Main fills in any
 * missing server or database through the Connection dialog and builds the connection string. It
 * lists the procedures through Database with the filter, then hands the list to a
 * SqlProcedureWriter, or to the nested FolderWriter when a folder is given. Main then blocks on a
 * ManualResetEvent until the writer's ProcessEnd, Cancel or Exception handler sets it. Exit codes
 * are 1 for a cancelled dialog, 2 for missing input, 3 for a failure, 4 for a cancel, and 0 after
 * ProcessEnd.
 */
using System;
using System.Data.SqlClient;
using System.IO;
using System.Threading;
using System.Windows.Forms;

namespace SqlProcedureWriter
{
	public class Program
	{
		/// <summary>
		/// Writes a wrapper class for each stored procedure of the database that matches the
		/// filter: to the console, or with a folder one file per procedure. Without a server or a
		/// database the Connection dialog asks for them.
		/// </summary>
		[STAThread]
		public static int Main(string[] args)
		{
			CommandLineParams p = new CommandLineParams(args);
			// The dialog is seeded with what was parsed so far, and the login type is taken from
			// it. Any result other than OK ends with 1.
			if (p.Servername.Length == 0 || p.Database.Length == 0)
			{
				Connection dialog = new Connection();
				dialog.Servername = p.Servername;
				dialog.Database = p.Database;
				dialog.Username = p.Username;
				dialog.Password = p.Password;
				if (dialog.ShowDialog() != DialogResult.OK)
					return 1;
				p.Servername = dialog.Servername;
				p.Database = dialog.Database;
				p.IsWindowsAuth = dialog.IsWindowsAuth;
				p.Username = dialog.Username;
				p.Password = dialog.Password;
			}

			string connectionString = Database.BuildConnectionString(p.Servername, p.Database, p.IsWindowsAuth, p.Username, p.Password, false);
			// An empty string means input is still missing. The message names server, else
			// database, else the login: with a server but no database it prints "The database (/d)
			// is missing."
			if (connectionString.Length == 0)
			{
				string missing = p.Servername.Length == 0 ? "server (/s)" : p.Database.Length == 0 ? "database (/d)" : "login (/i or /user)";
				Console.Error.WriteLine("The {0} is missing.", missing);
				return 2;
			}
			Console.Error.WriteLine("Connection: {0}", Database.BuildConnectionString(p.Servername, p.Database, p.IsWindowsAuth, p.Username, p.Password, true));

			string[] procedures;
			try
			{
				Database database = new Database(connectionString);
				database.FilterRegex = p.Filter;
				procedures = database.FindStoredProcedures();
			}
			catch (Exception ex)
			{
				Console.Error.WriteLine(ex.Message);
				return 3;
			}

			SqlProcedureWriter writer;
			if (p.Folder.Length == 0)
			{
				writer = new SqlProcedureWriter(connectionString, p.Namespace);
				Console.Out.Write(writer.GetHeader());
			}
			else
			{
				writer = new FolderWriter(connectionString, p.Namespace, p.Folder);
			}
			if (p.Using.Length > 0)
				writer.Usings.Add(p.Using);

			int exitCode = 0;
			ManualResetEvent done = new ManualResetEvent(false);
			writer.SqlProcedureWritten += delegate(object sender, SqlProcedureWrittenEventArgs e) { Console.Error.WriteLine("Written: {0}", e.Procedure); };
			writer.ProcessEnd += delegate { done.Set(); };
			writer.Cancel += delegate { exitCode = 4; done.Set(); };
			writer.Exception += delegate(object sender, UnhandledExceptionEventArgs e)
			{
				Console.Error.WriteLine(((Exception)e.ExceptionObject).Message);
				exitCode = 3;
				done.Set();
			};
			writer.SetProcedureList(procedures);
			writer.Invoke();
			// The handlers set exitCode before setting done, so the code returned is the one set
			// by whichever event ended the run.
			done.WaitOne();
			return exitCode;
		}

		/// <summary>
		/// Writes each procedure to its own file in the folder, named after its class and starting
		/// with the header.
		/// </summary>
		private class FolderWriter : SqlProcedureWriter
		{
			private string _folder;

			public FolderWriter(string connectionString, string outputNamespace, string folder) : base(connectionString, outputNamespace)
			{
				_folder = folder;
			}

			/// <summary>
			/// Each call creates or overwrites ClassName(procedure).cs in the folder, with the
			/// header already written; the caller must close the writer.
			/// </summary>
			protected override TextWriter GetWriter(string procedure)
			{
				TextWriter writer = new StreamWriter(Path.Combine(_folder, this.ClassName(procedure) + ".cs"));
				writer.Write(this.GetHeader());
				return writer;
			}

			/// <summary>
			/// The using closes each procedure's file as soon as that procedure is written.
			/// </summary>
			protected override void WriteProcedure(SqlConnection connection, string procedure)
			{
				using (TextWriter writer = this.GetWriter(procedure))
				{
					this.WriteProcedure(connection, writer, procedure);
				}
			}
		}
	}
}
