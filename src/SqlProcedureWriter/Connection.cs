/*
 * Dialog that collects a server, authentication mode, credentials and database name. Controls
 * enable in a chain: the SQL radio enables user and password, non-empty server text enables the
 * database box, and non-empty database text enables OK. The server list is enumerated once per
 * dialog on the first drop-down. The database list is fetched through a Server built from the
 * current controls and reused until the server text changes. The properties read and write the
 * controls directly.
 */
using System;
using System.Windows.Forms;

namespace SqlProcedureWriter
{
	public partial class Connection : System.Windows.Forms.Form
	{
		/// <summary>
		/// True after a successful database fetch for the current server text; cbServer_TextChanged
		/// clears it.
		/// </summary>
		private bool _dbListIsValid;
		/// <summary>
		/// Set before enumeration starts, so the server list is built at most once for this dialog,
		/// even if that attempt fails.
		/// </summary>
		private bool _serverListDone;

		public Connection()
		{
			this.InitializeComponent();
            // Checking radWin clears radSQL in the same group box; the calls below then set the
            // enabled states from the initial texts.
            this.radWin.Checked = true;
			this.SetUserPassState();
			this.SetDatabaseState(this.cbServer);
			this.SetOKState();
		}

		private void SetUserPassState()
		{
			this.txtPass.Enabled = this.radSQL.Checked;
			this.txtUser.Enabled = this.radSQL.Checked;
		}

		private void SetDatabaseState(ComboBox serverName)
		{
			this.cbDatabases.Enabled = (serverName.Text.Length > 0);
		}

		private void SetOKState()
		{
			// For example, an empty database text leaves OK disabled, so the dialog can only be
			// accepted with a database named.
			this.btnOK.Enabled = (this.cbDatabases.Text.Length > 0);
		}

		public string Username
		{
			get
			{
				return this.txtUser.Text;
			}
			set
			{
				this.txtUser.Text = value;
			}
		}

		public string Password
		{
			get
			{
				return this.txtPass.Text;
			}
			set
			{
				this.txtPass.Text = value;
			}
		}

		public string Servername
		{
			get
			{
				return this.cbServer.Text;
			}
			set
			{
				this.cbServer.Text = value;
			}
		}


		public string Database
		{
			get
			{
				return this.cbDatabases.Text;
			}
			set
			{
				this.cbDatabases.Text = value;
			}
		}

		public bool IsWindowsAuth
		{
			get
			{
				return this.radWin.Checked;
			}
			set
			{
				this.radWin.Checked = value;
			}
		}

		private void DatabasesDropDown(System.Windows.Forms.ComboBox combo)
		{
			this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
			// Cleared first so names from a previously chosen server do not remain in the list.
			combo.Items.Clear();
			string[] databases = this.EnumerateDatabases();
			foreach (string s in databases)
			{
				combo.Items.Add(s);
			}
			// Restored only on success; if the fetch throws, the catch in cbDatabases_DropDown
			// resets the cursor.
			this.Cursor = System.Windows.Forms.Cursors.Default;
		}

		private string[] EnumerateDatabases()
		{
			// User and password are used only when the SQL radio is checked; otherwise the Server
			// logs in with Windows authentication.
			Server server = this.GetServer(this.cbServer, this.txtUser, this.txtPass, this.radSQL);
			return server.GetDatabaseNames();
		}

		private Server GetServer(System.Windows.Forms.ComboBox serverName, System.Windows.Forms.TextBox user, System.Windows.Forms.TextBox password, System.Windows.Forms.RadioButton UseSql)
		{
			Server server = new Server();
			server.Name = serverName.Text;
			if (UseSql.Checked)
			{
				server.Authentication = ServerAuthentication.SQL;
                server.UserName = user.Text;
                server.Password = password.Text;
			}
			else
			{
				server.Authentication = ServerAuthentication.Windows;
			}
			return server;
		}

		private void cbServer_DropDown(object sender, System.EventArgs e)
		{
			if (!_serverListDone)
			{
				_serverListDone = true;
				this.ServerDropDown(this.cbServer);
			}
		}

		private void ServerDropDown(System.Windows.Forms.ComboBox serverList)
		{
			this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
			serverList.Items.Clear();
			// The typed server name is kept as the first entry so it survives the list being
			// rebuilt.
			if (serverList.Text.Length > 0)
			{
				serverList.Items.Add(serverList.Text);
			}

            SQLInfoEnumerator enumerator = new SQLInfoEnumerator();
            foreach (string s in enumerator.EnumerateSQLServers())
			{
				serverList.Items.Add(s);
			}
			this.Cursor = System.Windows.Forms.Cursors.Default;
		}

		private void cbServer_SelectedIndexChanged(object sender, System.EventArgs e)
		{
		}

		private void radWin_CheckedChanged(object sender, System.EventArgs e)
		{
			this.SetUserPassState();
		}

		private void radSQL_CheckedChanged(object sender, System.EventArgs e)
		{
			this.SetUserPassState();
		}

		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			// Assigning DialogResult on a modal form closes it and returns this value to the
			// caller.
			this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
		}

		private void btnOK_Click(object sender, System.EventArgs e)
		{
			this.DialogResult = System.Windows.Forms.DialogResult.OK;
		}

		private void cbDatabases_DropDown(object sender, System.EventArgs e)
		{
			if (!_dbListIsValid)
			{
				// The flag is set once the query has succeeded, so the list is not fetched again
				// until the server text changes. A failure is shown, and the next drop-down asks again.
				try
				{
					this.DatabasesDropDown(this.cbDatabases);
					_dbListIsValid = true;
				}
				catch (Exception ex)
				{
					this.Cursor = System.Windows.Forms.Cursors.Default;
					MessageBox.Show(this, ex.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
			}
		}

		private void cbServer_TextChanged(object sender, System.EventArgs e)
		{
			this.SetOKState();
			_dbListIsValid = false;
			this.SetDatabaseState(this.cbServer);
		}

		private void cbDatabases_TextChanged(object sender, System.EventArgs e)
		{
			this.SetOKState();
		}

	}
}
