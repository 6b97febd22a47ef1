using System;
using System.IO;
using SqlServerStandIn;
using Xunit;

// The tests share one stand-in (it holds UDP 1434) and redirect the console, so none run in parallel.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SqlProcedureWriter.Tests
{
	/// <summary>
	/// The SQL Server stand-in, started once on a free loopback port with its own catalogue.
	/// </summary>
	public static class StandInServer
	{
		public static readonly string Name = "127.0.0.1," + new StandIn(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "catalogue.txt")).Start(0);

		public static string ConnectionString(string database, string password)
		{
			return Database.BuildConnectionString(Name, database, false, "sa", password, false);
		}

		/// <summary>
		/// Runs the program's start with the arguments; what it writes to the console and its
		/// error stream is returned in output and errors.
		/// </summary>
		public static int Run(string args, out string output, out string errors)
		{
			TextWriter outWriter = Console.Out, errorWriter = Console.Error;
			StringWriter capturedOut = new StringWriter(), capturedError = new StringWriter();
			Console.SetOut(capturedOut);
			Console.SetError(capturedError);
			try
			{
				return Program.Main(args.Replace("SERVER", Name).Split(' '));
			}
			finally
			{
				Console.SetOut(outWriter);
				Console.SetError(errorWriter);
				output = capturedOut.ToString();
				errors = capturedError.ToString();
			}
		}
	}
}
