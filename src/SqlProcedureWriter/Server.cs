/*
 * Wraps a SQL-DMO server connection used to list and open databases. Name (default "."),
 * authentication and credentials are set first; Connect then logs in either with Windows security
 * or with the stored user and password. GetDatabaseNames and GetDatabase connect on demand when no
 * connection is held. GetDatabaseNames disconnects before returning, while GetDatabase keeps the
 * connection open until Disconnect is called.
 */
using System.Collections;
using SQLDMO;

namespace SqlProcedureWriter
{
	public class Server
	{
		#region Members

		string _name = ".";
		string _password = string.Empty;
		string _username = string.Empty;
		ServerAuthentication _Authentication;
		SQLServer _SQLServer;

		#endregion

		#region Public Methods

		public Server()
		{
		}

		public Server (ServerAuthentication Authentication, string UserName, string Password)
		{
			_Authentication = Authentication;
			_username = UserName;
			_password = Password;
		}

		public Server (ServerAuthentication Authentication, string UserName, string Password, string ServerName) : this(Authentication, UserName, Password)
		{
			_name = ServerName;
		}

		public ServerAuthentication Authentication
		{
			get
			{
				return _Authentication;
			}
			set
			{
				_Authentication = value;
			}
		}

		public string Name
		{
			get
			{
				return _name;
			}
			set
			{
				_name = value;
			}
		}

		public string UserName
		{
			get
			{
				return _username;
			}
			set
			{
				_username = value;
			}
		}

		public string Password
		{
			get
			{
				return _password;
			}
			set
			{
				_password = value;
			}
		}

		#endregion

		#region Internal Methods

		internal void Connect()
		{
			SQLServer srv = new SQLServerClass();
			if(_Authentication == ServerAuthentication.Windows)
			{
				srv.LoginSecure = true;
				// LoginSecure makes SQL-DMO use the Windows login, so user and password are passed
				// as null.
				srv.Connect(this.Name, null, null);
			}
			else
			{
				srv.Connect(this.Name, this.UserName, this.Password);
			}
			_SQLServer = srv;
		}

		internal void Disconnect()
		{
			if (_SQLServer != null)
				_SQLServer.DisConnect();
			_SQLServer = null;
		}

		internal string[] GetDatabaseNames()
		{
			if (_SQLServer == null)
				this.Connect();
			Databases dbs = _SQLServer.Databases;

			// Keyed by name so that reading Values yields the names in sorted order.
			System.Collections.SortedList list = new System.Collections.SortedList();
			foreach (SQLDMO._Database db in dbs)
			{
				string dbn = db.Name;
				list.Add(dbn, dbn);
			}

			// Sized from dbs.Count, which equals the number of entries added to the sorted list.
			string[] names = new string[dbs.Count];

            int i = 0;
			foreach (string name in list.Values)
			{	
				names[i] = name;
				i++;
			}

			// The connection is dropped after every listing, so the next call connects again.
			this.Disconnect();
			return names;
		}

		internal _Database GetDatabase(string name, string owner)
		{
			if (_SQLServer == null)
				this.Connect();
			return _SQLServer.Databases.Item(name, owner);
		}

		#endregion
	}
}
