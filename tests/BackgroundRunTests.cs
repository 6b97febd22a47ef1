/*
 * Runs SqlProcedureWriter against the server that StandInServer's connection string points to and
 * checks which events the writer raises. The first test expects one written event per procedure,
 * from a thread named SqlProcedureWriter and in list order, then ProcessEnd. It also expects a
 * form's ProcessEnd handler to run on the form's own thread. The second test expects a failed
 * login to raise Exception only and a Kill during a hung login to raise Cancel only. It then
 * expects a later Invoke on the same writer to raise Exception again.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace SqlProcedureWriter.Tests
{
	public class BackgroundRunTests
	{
		/// <summary>
		/// A form whose handler notes the thread it runs on.
		/// </summary>
		private class EndForm : Form
		{
			public int EndThread;

			public void Ended(object sender, EventArgs e)
			{
				EndThread = Thread.CurrentThread.ManagedThreadId;
			}
		}

		[Fact]
		public void RaisesEachWrittenProcedureThenProcessEndOnTheFormsThread()
		{
			List<string> events = new List<string>();
			SqlProcedureWriter writer = new SqlProcedureWriter(StandInServer.ConnectionString("Shop", "secret"), "Gen");
			writer.SqlProcedureWritten += delegate(object sender, SqlProcedureWrittenEventArgs e) { events.Add(Thread.CurrentThread.Name + ":" + e.Procedure); };
			writer.ProcessEnd += delegate { events.Add("end"); };
			writer.Exception += delegate { events.Add("exception"); };
			TextWriter console = Console.Out;
			// Console output during the run goes to a discarded StringWriter, and the original
			// writer is restored before the asserts.
			Console.SetOut(new StringWriter());
			using (EndForm form = new EndForm())
			{
				// Reading Handle creates the window on the test thread. Calls from other threads
				// then see InvokeRequired as true and can be posted back to this thread.
				IntPtr handle = form.Handle;
				writer.ProcessEnd += form.Ended;
				writer.SetProcedureList(new[] { "upListProducts", "spSalesReport" });
				writer.Invoke();
				// Pumps messages for up to 3000 × 10 ms, about 30 s, until Ended has run. Posted
				// calls run only while this thread processes messages.
				for (int i = 0; i < 3000 && form.EndThread == 0; i++)
				{
					Application.DoEvents();
					Thread.Sleep(10);
				}
				Console.SetOut(console);
				Assert.Equal(Thread.CurrentThread.ManagedThreadId, form.EndThread);
			}
			Assert.Equal(new[] { "SqlProcedureWriter:upListProducts", "SqlProcedureWriter:spSalesReport", "end" }, events);
		}

		[Fact]
		public void FailureRaisesExceptionAndKillRaisesCancel()
		{
			List<string> events = new List<string>();
			ManualResetEvent done = new ManualResetEvent(false);
			SqlProcedureWriter writer = new SqlProcedureWriter(StandInServer.ConnectionString("Shop", "wrong"), "Gen");
			writer.ProcessEnd += delegate { events.Add("end"); done.Set(); };
			writer.Exception += delegate(object sender, UnhandledExceptionEventArgs e) { events.Add(((Exception)e.ExceptionObject).Message); done.Set(); };
			writer.Cancel += delegate { events.Add("cancel"); done.Set(); };
			writer.SetProcedureList(new[] { "upListProducts" });
			writer.Invoke();
			Assert.True(done.WaitOne(30000));
			// The run must raise exactly one event, the login error, and neither end nor cancel.
			Assert.StartsWith("Login failed for user 'sa'.", Assert.Single(events));

			// A listener that takes the connection and never answers holds the writer at login.
			TcpListener silent = new TcpListener(IPAddress.Loopback, 0);
			silent.Start();
			events.Clear();
			done.Reset();
			writer = new SqlProcedureWriter("Server=127.0.0.1," + ((IPEndPoint)silent.LocalEndpoint).Port + "; Database=Shop; User ID=sa; Password=secret; Connect Timeout=5", "Gen");
			writer.ProcessEnd += delegate { events.Add("end"); done.Set(); };
			writer.Exception += delegate(object sender, UnhandledExceptionEventArgs e) { events.Add("exception"); done.Set(); };
			writer.Cancel += delegate { events.Add("cancel"); done.Set(); };
			writer.SetProcedureList(new[] { "upListProducts" });
			writer.Invoke();
			using (TcpClient held = silent.AcceptTcpClient())
			{
				// Kill is called while the listener holds the accepted connection unanswered; only
				// cancel may follow.
				writer.Kill();
				Assert.True(done.WaitOne(30000));
			}
			silent.Stop();
			Assert.Equal(new[] { "cancel" }, events);

			// Run again after the Kill, a real failure (nobody listens now, so the login times out)
			// is an exception.
			events.Clear();
			done.Reset();
			// The same writer is reused after Kill. With the listener stopped, the five-second
			// Connect Timeout bounds the failure.
			writer.Invoke();
			Assert.True(done.WaitOne(30000));
			Assert.Equal(new[] { "exception" }, events);
		}
	}
}
