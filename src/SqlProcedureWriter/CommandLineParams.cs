/*
 * Parses command-line switches into connection and output settings: server, database, credentials,
 * Windows authentication, output folder, namespace, using and a regex filter. Each argument loses
 * its first character and is split at '=' into a name and a value. The name selects a field,
 * mostly by a long or a short form. Unknown names are ignored, and a repeated switch overwrites
 * the earlier value. The properties expose the results and can be reassigned afterwards.
 */
using System;

namespace SqlProcedureWriter
{
	public class CommandLineParams
	{
		#region Members

		private bool _isWin;
		private string _username = string.Empty;
		private string _password = string.Empty;
		private string _servername = string.Empty;
		private string _database = string.Empty;
		private string _filter = string.Empty;
		private string _folder = string.Empty;
		private string _using = string.Empty;
		private string _namespace = string.Empty;

		#endregion

		public CommandLineParams(string[] args)
		{
			foreach (string arg in args)
			{
				ArgValue av = this.GetParam(arg);
				// Names are compared case-sensitively, so "/S=x" matches no case and is ignored.
				switch (av.Arg)
				{
					case "i":
					{
						// A flag only: any value after '=' is ignored, for example "/i=no" still
						// turns Windows authentication on.
						_isWin = true;
						break;
					}
					case "folder":
					case "f":
					{
						_folder = av.Value;
						break;
					}
					case "namespace":
					case "n":
					{
						_namespace = av.Value;
						break;
					}
					case "u":
					case "using":
					{
						_using = av.Value;
						break;
					}
					case "s":
					case "server":
					{
						_servername = av.Value;
						break;
					}
					case "d":
					case "database":
					{
						_database = av.Value;
						break;
					}
					case "user":
					{
						_username = av.Value;
						break;
					}
					case "pass":
					{
						_password = av.Value;
						break;
					}
					case "r":
					case "regex":
					{
						_filter = av.Value;
						break;
					}
				}
			}
		}

		private ArgValue GetParam(string arg)
		{
			// The first character is dropped whatever it is: "/s=host" and "-s=host" both become
			// "s=host". An empty argument makes Remove throw.
			string nameAndValue = arg.Remove(0, 1);
			if (nameAndValue.Contains("="))
			{
				// Split cuts at every '=', and only the first two pieces are used, so "/r=a=b"
				// yields the value "a".
				string[] parts = nameAndValue.Split('=');
				return new ArgValue(parts[0], parts[1]);
			}
			else
			{
				// A switch with no '=' gets an empty value, so "/s" alone sets the server name to
				// empty.
				return new ArgValue(nameAndValue, string.Empty);
			}
		}

		public string Using
		{
			get
			{
				return _using;
			}
			set
			{
				_using = value;
			}
		}

		public string Namespace
		{
			get
			{
				return _namespace;
			}
			set
			{
				_namespace = value;
			}
		}

		public string Filter
		{
			get
			{
				return _filter;
			}
			set
			{
				_filter = value;
			}
		}

		public string Folder
		{
			get
			{
				return _folder;
			}
			set
			{
				_folder = value;
			}
		}

		public string Username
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

		public string Servername
		{
			get
			{
				return _servername;
			}
			set
			{
				_servername = value;
			}
		}

		public string Database
		{
			get
			{
				return _database;
			}
			set
			{
				_database = value;
			}
		}

		public bool IsWindowsAuth
		{
			get
			{
				return _isWin;
			}
			set
			{
				_isWin = value;
			}
		}

		private struct ArgValue
		{
			public readonly string Arg;
			public readonly string Value;

			public ArgValue(string arg, string val)
			{
				Arg = arg;
				Value = val;
			}
		};
	}
}
