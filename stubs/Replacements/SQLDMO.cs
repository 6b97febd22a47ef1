// Replacement for the SQL-DMO COM library, which is served by no registry and needs COM: only
// the members this program calls. It really connects (SqlClient, database master) and lists the
// server's databases with a query.
using System.Collections;
using System.Data.SqlClient;

namespace SQLDMO
{
	public class SQLServer
	{
		private bool _loginSecure;
		private SqlConnection _connection;

		public bool LoginSecure
		{
			get { return _loginSecure; }
			set { _loginSecure = value; }
		}

		public void Connect(object serverName, object login, object password)
		{
			SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder();
			builder.DataSource = (string)serverName;
			builder.InitialCatalog = "master";
			builder.IntegratedSecurity = _loginSecure;
			if (!_loginSecure)
			{
				builder.UserID = (string)login;
				builder.Password = (string)password;
			}
			SqlConnection connection = new SqlConnection(builder.ConnectionString);
			connection.Open();
			_connection = connection;
		}

		public void DisConnect()
		{
			if (_connection != null)
				_connection.Close();
			_connection = null;
		}

		public Databases Databases
		{
			get
			{
				Databases databases = new Databases();
				SqlCommand command = new SqlCommand("SELECT name FROM sys.databases", _connection);
				using (SqlDataReader reader = command.ExecuteReader())
				{
					while (reader.Read())
						databases.Add(new _Database(reader.GetString(0)));
				}
				return databases;
			}
		}
	}

	public class SQLServerClass : SQLServer
	{
	}

	public class Databases : IEnumerable
	{
		private ArrayList _list = new ArrayList();

		internal void Add(_Database database)
		{
			_list.Add(database);
		}

		public int Count
		{
			get { return _list.Count; }
		}

		/// <summary>
		/// A name that is not in the list gives null here, and the owner argument is ignored.
		/// SQL-DMO raises an error for a name its collection lacks.
		/// </summary>
		public _Database Item(object name, object owner)
		{
			foreach (_Database database in _list)
			{
				if (string.Compare(database.Name, (string)name, true) == 0)
					return database;
			}
			return null;
		}

		public IEnumerator GetEnumerator()
		{
			return _list.GetEnumerator();
		}
	}

	public class _Database
	{
		private string _name;

		public _Database(string name)
		{
			_name = name;
		}

		public string Name
		{
			get { return _name; }
		}
	}
}
