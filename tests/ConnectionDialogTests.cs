/*
 * These tests drive the Connection dialog through reflection: they read its private controls and
 * call its private drop-down handlers directly, so no real clicks are needed. Boxes that the code
 * opens modally are answered by Application.Idle handlers, which run while the modal loop pumps
 * messages. Each handler is removed afterwards so it cannot act on a later step. One test walks
 * the dialog through server search, authentication mode and database listing. The other runs
 * Program.Main and answers the dialog with OK or Cancel.
 */
using System;
using System.Configuration;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace SqlProcedureWriter.Tests
{
	public class ConnectionDialogTests
	{
		/// <summary>
		/// A misspelt field name makes GetField return null, so the cast fails with a
		/// NullReferenceException rather than yielding a default control.
		/// </summary>
		private static T Get<T>(Connection dialog, string field)
		{
			return (T)typeof(Connection).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(dialog);
		}

		/// <summary>
		/// Invokes the handler with a null sender and empty arguments, as the DropDown event would,
		/// without opening the list on screen.
		/// </summary>
		private static void DropDown(Connection dialog, string handler)
		{
			typeof(Connection).GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(dialog, new object[] { null, EventArgs.Empty });
		}

		[Fact]
		public void FindsServersAndDatabasesAndEnablesWhatTheChoicesAllow()
		{
			// Guards against a broadcast: the search must ask this machine only.
			Assert.Equal("127.0.0.1", ConfigurationManager.AppSettings["SqlBrowserAddress"]);
			using (Connection dialog = new Connection())
			{
				ComboBox servers = Get<ComboBox>(dialog, "cbServer"), databases = Get<ComboBox>(dialog, "cbDatabases");
				TextBox user = Get<TextBox>(dialog, "txtUser");
				Button ok = Get<Button>(dialog, "btnOK");
				Assert.True(dialog.IsWindowsAuth);
				Assert.False(user.Enabled || databases.Enabled || ok.Enabled);

				servers.Text = "typed";
				DropDown(dialog, "cbServer_DropDown");
				// The typed text stays as the first item, and the instance the search found
				// follows it.
				Assert.Equal(new[] { "typed", "127.0.0.1\\STANDIN" }, servers.Items.Cast<string>());
				Assert.True(databases.Enabled);

				Get<RadioButton>(dialog, "radSQL").Checked = true;
				Assert.True(user.Enabled && Get<TextBox>(dialog, "txtPass").Enabled);
				dialog.Username = "sa";
				dialog.Password = "wrong";
				servers.SelectedIndex = 1;
				string shown = null;
				// The wrong password makes the lookup open another form. This handler records that
				// form's title and closes it so the modal call can return.
				EventHandler answer = delegate
				{
					foreach (Form box in Application.OpenForms.OfType<Form>().Where(f => !(f is Connection)).ToArray())
					{
						shown = box.Text;
						box.Close();
					}
				};
				Application.Idle += answer;
				DropDown(dialog, "cbDatabases_DropDown");
				Application.Idle -= answer;
				Assert.Equal("Connection", shown);
				// The cursor must be back to default after the failed lookup.
				Assert.Equal(Cursors.Default, dialog.Cursor);
				dialog.Password = "secret";
				DropDown(dialog, "cbDatabases_DropDown");
				Assert.Equal(new[] { "Shop", "Staff" }, databases.Items.Cast<string>());
				Assert.False(ok.Enabled);
				databases.SelectedIndex = 0;
				Assert.True(ok.Enabled);

				// With the server unchanged, a second drop-down leaves the cleared list empty.
				// Only a changed server name lists the two databases again.
				databases.Items.Clear();
				DropDown(dialog, "cbDatabases_DropDown");
				Assert.Empty(databases.Items);
				servers.Text = StandInServer.Name;
				DropDown(dialog, "cbDatabases_DropDown");
				Assert.Equal(2, databases.Items.Count);

				dialog.IsWindowsAuth = true;
				Assert.False(user.Enabled);
			}

			// The same server object lists its databases again after it has disconnected.
			Server server = new Server(ServerAuthentication.SQL, "sa", "secret", StandInServer.Name);
			// GetDatabaseNames is called twice on one object. The second call must still return
			// both names after the first has disconnected.
			MethodInfo getDatabaseNames = typeof(Server).GetMethod("GetDatabaseNames", BindingFlags.NonPublic | BindingFlags.Instance);
			getDatabaseNames.Invoke(server, null);
			Assert.Equal(new[] { "Shop", "Staff" }, (string[])getDatabaseNames.Invoke(server, null));
		}

		/// <summary>
		/// Runs the start while the handler answers the dialog it opens.
		/// </summary>
		private static int RunAnswering(EventHandler answer, string args, out string output, out string errors)
		{
			// The handler is attached before Run so it fires inside the dialog's modal loop, and
			// the finally block detaches it even if Main throws.
			Application.Idle += answer;
			try
			{
				return StandInServer.Run(args, out output, out errors);
			}
			finally
			{
				Application.Idle -= answer;
			}
		}

		[Fact]
		public void OkGoesOnWithTheDialogsValuesAndCancelEndsWithoutOutput()
		{
			string output, errors;
			// Idle can fire before the dialog exists, hence the early return. The dialog's values
			// reach the output as generated code, and the connection string they build is written
			// to the error stream.
			Assert.Equal(0, RunAnswering(delegate
			{
				Connection dialog = Application.OpenForms.OfType<Connection>().FirstOrDefault();
				if (dialog == null)
					return;
				dialog.Servername = StandInServer.Name;
				Get<RadioButton>(dialog, "radSQL").Checked = true;
				dialog.Username = "sa";
				dialog.Password = "secret";
				dialog.Database = "Staff";
				Get<Button>(dialog, "btnOK").PerformClick();
			}, "/n=Gen", out output, out errors));
			Assert.Contains("public class GetEmployee", output);
			Assert.Contains("Database=Staff; User ID=sa;", errors);

			// Cancel must give exit code 1 and leave both streams empty.
			Assert.Equal(1, RunAnswering(delegate
			{
				foreach (Connection dialog in Application.OpenForms.OfType<Connection>().ToArray())
					Get<Button>(dialog, "btnCancel").PerformClick();
			}, "/s=SERVER", out output, out errors));
			Assert.Equal("", output + errors);
		}
	}
}
