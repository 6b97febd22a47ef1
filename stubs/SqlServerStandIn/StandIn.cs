// A plain stand-in for SQL Server, which cannot be installed here: a TDS listener on 127.0.0.1
// and a SQL Server Browser answer on UDP 127.0.0.1:1434. It serves the catalogue file beside it
// (logins; databases; per database its procedures with their parameters and result columns) and
// answers only the requests that SqlProcedureWriter makes, computed from the catalogue; any
// other request gets a TDS error.
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace SqlServerStandIn
{
	public class StandIn
	{
		private static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };
		private static readonly Dictionary<SqlDbType, byte[]> FixedTypes = new Dictionary<SqlDbType, byte[]>
		{
			{ SqlDbType.BigInt, new byte[] { 0x26, 8 } }, { SqlDbType.Int, new byte[] { 0x26, 4 } },
			{ SqlDbType.SmallInt, new byte[] { 0x26, 2 } },
			{ SqlDbType.Bit, new byte[] { 0x68, 1 } }, { SqlDbType.Float, new byte[] { 0x6D, 8 } },
			{ SqlDbType.Real, new byte[] { 0x6D, 4 } }, { SqlDbType.Money, new byte[] { 0x6E, 8 } },
			{ SqlDbType.DateTime, new byte[] { 0x6F, 8 } }, { SqlDbType.UniqueIdentifier, new byte[] { 0x24, 16 } },
		};

		private Dictionary<string, string> _logins = new Dictionary<string, string>();
		private SortedList<string, SortedList<string, Procedure>> _databases = new SortedList<string, SortedList<string, Procedure>>(StringComparer.OrdinalIgnoreCase);
		private TcpListener _listener;
		private UdpClient _browser;
		private int _port;

		public static void Main(string[] args)
		{
			int port = args.Length > 0 ? int.Parse(args[0]) : 1433;
			string catalogue = args.Length > 1 ? args[1] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "catalogue.txt");
			new StandIn(catalogue).Start(port);
			Console.WriteLine("SQL Server stand-in on 127.0.0.1,{0}", port);
			Thread.Sleep(Timeout.Infinite);
		}

		public StandIn(string cataloguePath)
		{
			SortedList<string, Procedure> procedures = null;
			Procedure procedure = null;
			foreach (string line in File.ReadAllLines(cataloguePath))
			{
				string[] words = line.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
				if (words.Length == 0)
					continue;
				switch (words[0])
				{
					case "login":
						_logins[words[1]] = words[2];
						break;
					case "database":
						procedures = new SortedList<string, Procedure>(StringComparer.OrdinalIgnoreCase);
						_databases[words[1]] = procedures;
						break;
					case "procedure":
						procedure = new Procedure();
						procedures[words[1]] = procedure;
						break;
					case "param":
						procedure.Parameters.Add(new Column(words));
						break;
					case "column":
						procedure.Columns.Add(new Column(words));
						break;
				}
			}
		}

		/// <summary>
		/// Listens on 127.0.0.1 at the port (0: a free one), which it returns, and answers the
		/// server search on UDP 127.0.0.1:1434.
		/// </summary>
		public int Start(int port)
		{
			_listener = new TcpListener(IPAddress.Loopback, port);
			_listener.Start();
			_port = ((IPEndPoint)_listener.LocalEndpoint).Port;
			_browser = new UdpClient(new IPEndPoint(IPAddress.Loopback, 1434));
			new Thread(this.Accept) { IsBackground = true }.Start();
			new Thread(this.Browse) { IsBackground = true }.Start();
			return _port;
		}

		private void Browse()
		{
			// The default instance is reached without a port, any other through this answer.
			string instance = _port == 1433 ? "MSSQLSERVER" : "STANDIN";
			string text = string.Format("ServerName;127.0.0.1;InstanceName;{0};IsClustered;No;Version;15.0.2000.5;tcp;{1};;", instance, _port);
			byte[] answer = new byte[text.Length + 3];
			answer[0] = 0x05;
			answer[1] = (byte)text.Length;
			answer[2] = (byte)(text.Length >> 8);
			Encoding.ASCII.GetBytes(text, 0, text.Length, answer, 3);
			while (true)
			{
				IPEndPoint from = null;
				try
				{
					// The request's bytes are never read: every datagram gets this single answer.
					// The SQL Server Browser answers according to the request type and the
					// instance asked for.
					_browser.Receive(ref from);
					_browser.Send(answer, answer.Length, from);
				}
				catch (SocketException)
				{
				}
			}
		}

		private void Accept()
		{
			while (true)
			{
				TcpClient client = _listener.AcceptTcpClient();
				new Thread(new Session(this).Serve) { IsBackground = true }.Start(client);
			}
		}

		private class Procedure
		{
			public List<Column> Parameters = new List<Column>();
			public List<Column> Columns = new List<Column>();
		}

		/// <summary>
		/// A parameter or result column: NAME TYPE [SIZE | PRECISION SCALE] [out].
		/// </summary>
		private class Column
		{
			public string Name;
			public SqlDbType Type;
			public int Size;
			public int Scale;
			public bool Output;

			public Column(params string[] words)
			{
				Name = words[1];
				Type = (SqlDbType)Enum.Parse(typeof(SqlDbType), words[2], true);
				Output = words[words.Length - 1] == "out";
				if (words.Length > 3 && !(Output && words.Length == 4))
					Size = int.Parse(words[3]);
				if (Type == SqlDbType.Decimal)
					Scale = int.Parse(words[4]);
			}

			public byte[] TypeInfo()
			{
				switch (Type)
				{
					case SqlDbType.NVarChar:
						return Sized(0xE7, Size * 2, Collation);
					case SqlDbType.VarChar:
						return Sized(0xA7, Size, Collation);
					case SqlDbType.VarBinary:
						return Sized(0xA5, Size, new byte[0]);
					case SqlDbType.Decimal:
						return new byte[] { 0x6A, 17, (byte)Size, (byte)Scale };
					default:
						return FixedTypes[Type];
				}
			}

			private static byte[] Sized(byte type, int length, byte[] collation)
			{
				byte[] info = new byte[3 + collation.Length];
				info[0] = type;
				info[1] = (byte)length;
				info[2] = (byte)(length >> 8);
				collation.CopyTo(info, 3);
				return info;
			}
		}

		/// <summary>
		/// One client connection: reads its messages and writes the replies.
		/// </summary>
		private class Session
		{
			private StandIn _server;
			private string _database = "master";
			private BinaryWriter _reply;

			public Session(StandIn server)
			{
				_server = server;
			}

			public void Serve(object client)
			{
				using ((TcpClient)client)
				{
					Stream stream = ((TcpClient)client).GetStream();
					try
					{
						byte type;
						byte[] message;
						while ((message = ReadMessage(stream, out type)) != null)
						{
							MemoryStream reply = new MemoryStream();
							_reply = new BinaryWriter(reply, Encoding.Unicode);
							try
							{
								this.Answer(type, message);
							}
							catch (Exception ex)
							{
								reply.SetLength(0);
								this.Error(50000, 16, ex.Message);
								this.Done(0xFD, 2, 0, 0);
							}
							Send(stream, reply.ToArray());
						}
					}
					catch (IOException)
					{
					}
				}
			}

			private void Answer(byte type, byte[] message)
			{
				switch (type)
				{
					case 0x12:
						// PRELOGIN: version 15.0, encryption not supported.
						_reply.Write(new byte[] { 0x00, 0x00, 0x0B, 0x00, 0x06, 0x01, 0x00, 0x11, 0x00, 0x01, 0xFF, 0x0F, 0x00, 0x07, 0xD0, 0x00, 0x00, 0x02 });
						break;
					case 0x10:
						this.Login(message);
						break;
					case 0x01:
						this.Batch(Encoding.Unicode.GetString(message, BitConverter.ToInt32(message, 0), message.Length - BitConverter.ToInt32(message, 0)));
						break;
					case 0x03:
						this.Rpc(message, BitConverter.ToInt32(message, 0));
						break;
					default:
						throw new NotSupportedException("The stand-in does not support TDS messages of type " + type + ".");
				}
			}

			private void Login(byte[] message)
			{
				string user = LoginField(message, 40, false);
				string password = LoginField(message, 44, true);
				string database = LoginField(message, 68, false);
				// Only logins listed in the catalogue pass, matched by plain name and password. A
				// Windows login sends no user name, so it fails here, where SQL Server would check
				// the Windows account.
				string expected;
				if (!_server._logins.TryGetValue(user, out expected) || expected != password)
				{
					this.Error(18456, 14, string.Format("Login failed for user '{0}'.", user));
					this.Done(0xFD, 2, 0, 0);
					return;
				}
				if (database.Length > 0 && database != "master" && !_server._databases.ContainsKey(database))
				{
					this.Error(4060, 11, string.Format("Cannot open database \"{0}\" requested by the login. The login failed.", database));
					this.Done(0xFD, 2, 0, 0);
					return;
				}
				if (database.Length > 0)
					_database = database;

				_reply.Write(new byte[] { 0xE3, 0x08, 0x00, 0x07, 0x05 });
				_reply.Write(Collation);
				_reply.Write((byte)0);
				_reply.Write((byte)0xE3);
				_reply.Write((ushort)(3 + 2 * _database.Length + 2 * "master".Length));
				_reply.Write((byte)1);
				this.BVarChar(_database);
				this.BVarChar("master");
				_reply.Write((byte)0xAD);
				_reply.Write((ushort)(1 + 4 + 1 + 2 * "StandIn".Length + 4));
				_reply.Write(new byte[] { 0x01, 0x74, 0x00, 0x00, 0x04 });
				this.BVarChar("StandIn");
				_reply.Write(new byte[] { 15, 0, 0x07, 0xD0 });
				this.Done(0xFD, 0, 0, 0);
			}

			private static string LoginField(byte[] message, int at, bool password)
			{
				int offset = BitConverter.ToUInt16(message, at);
				byte[] text = new byte[2 * BitConverter.ToUInt16(message, at + 2)];
				for (int i = 0; i < text.Length; i++)
				{
					byte b = password ? (byte)(message[offset + i] ^ 0xA5) : message[offset + i];
					text[i] = password ? (byte)((b << 4) | (b >> 4)) : b;
				}
				return Encoding.Unicode.GetString(text);
			}

			private void Batch(string sql)
			{
				SortedList<string, Procedure> procedures;
				// Batches are matched by substring, not executed. Any WHERE, ORDER BY or other
				// clause is ignored, so every procedure of the session's database comes back, and
				// a SET statement does nothing.
				if (sql.Contains("INFORMATION_SCHEMA.ROUTINES"))
				{
					_server._databases.TryGetValue(_database, out procedures);
					this.Names("ROUTINE_NAME", procedures == null ? new List<string>() : procedures.Keys);
				}
				else if (sql.Contains("sys.databases"))
				{
					// Only the catalogue's databases are listed; SQL Server also lists its system
					// databases, such as master.
					this.Names("name", _server._databases.Keys);
				}
				else if (sql.Trim().StartsWith("SET ", StringComparison.OrdinalIgnoreCase))
				{
					this.Done(0xFD, 0, 0, 0);
				}
				else
				{
					throw new NotSupportedException("The stand-in does not support this batch: " + sql);
				}
			}

			private void Names(string column, IList<string> names)
			{
				this.Metadata(new Column[] { new Column("", column, "NVarChar", "128") });
				foreach (string name in names)
					this.Row(name);
				this.Done(0xFD, 0x10, 0xC1, names.Count);
			}

			private void Rpc(byte[] message, int at)
			{
				int length = BitConverter.ToUInt16(message, at);
				if (length == 0xFFFF)
					throw new NotSupportedException("The stand-in does not support RPCs by procedure id.");
				string[] parts = Encoding.Unicode.GetString(message, at + 2, 2 * length).Split('.');
				// Only the last part of the name is used, and it is looked up in the session's
				// database. The schema and database parts, which SQL Server would resolve, are
				// dropped.
				string name = parts[parts.Length - 1].Trim('[', ']');
				at += 2 + 2 * length + 2;
				if (name.StartsWith("sp_procedure_params"))
				{
					// The first parameter is @procedure_name nvarchar: its name, status, type,
					// maximum length and collation come before the value.
					at += 1 + 2 * message[at] + 1 + 1 + 2 + 5;
					string target = Encoding.Unicode.GetString(message, at + 2, BitConverter.ToUInt16(message, at));
					this.Parameters(this.Find(target.Split('.')[target.Split('.').Length - 1].Trim('[', ']')));
				}
				else
				{
					// Calling a known procedure returns only its catalogue columns and no rows,
					// whatever the parameter values; SQL Server executes the procedure.
					Procedure procedure = this.Find(name);
					if (procedure == null)
					{
						this.Error(2812, 16, string.Format("Could not find stored procedure '{0}'.", name));
						this.Done(0xFE, 2, 0xE0, 0);
						return;
					}
					if (procedure.Columns.Count > 0)
						this.Metadata(procedure.Columns);
				}
				this.Done(0xFE, 0, 0xE0, 0);
			}

			/// <summary>
			/// The rows sp_procedure_params_100_managed gives: the return value, then each parameter.
			/// An unknown procedure gives none.
			/// </summary>
			private void Parameters(Procedure procedure)
			{
				this.Metadata(new Column[] {
					new Column("", "PARAMETER_NAME", "NVarChar", "128"), new Column("", "PARAMETER_TYPE", "SmallInt"),
					new Column("", "MANAGED_DATA_TYPE", "SmallInt"), new Column("", "CHARACTER_MAXIMUM_LENGTH", "Int"),
					new Column("", "NUMERIC_PRECISION", "SmallInt"), new Column("", "NUMERIC_SCALE", "SmallInt") });
				if (procedure == null)
					return;
				this.Row("@RETURN_VALUE", (short)4, (short)SqlDbType.Int, null, null, null);
				foreach (Column p in procedure.Parameters)
				{
					bool isDecimal = p.Type == SqlDbType.Decimal;
					this.Row(p.Name, (short)(p.Output ? 2 : 1), (short)p.Type, isDecimal || p.Size == 0 ? null : (object)p.Size,
						isDecimal ? (object)(short)p.Size : null, isDecimal ? (object)(short)p.Scale : null);
				}
			}

			private Procedure Find(string name)
			{
				SortedList<string, Procedure> procedures;
				Procedure procedure = null;
				if (_server._databases.TryGetValue(_database, out procedures))
					procedures.TryGetValue(name, out procedure);
				return procedure;
			}

			private void Metadata(IList<Column> columns)
			{
				_reply.Write((byte)0x81);
				_reply.Write((ushort)columns.Count);
				foreach (Column column in columns)
				{
					_reply.Write(0);
					_reply.Write((ushort)0x0009);
					_reply.Write(column.TypeInfo());
					this.BVarChar(column.Name);
				}
			}

			/// <summary>
			/// A row of nvarchar (string), smallint (short) and int values; null is NULL.
			/// </summary>
			private void Row(params object[] values)
			{
				_reply.Write((byte)0xD1);
				foreach (object value in values)
				{
					if (value == null)
					{
						_reply.Write((byte)0);
					}
					else if (value is string)
					{
						_reply.Write((ushort)(2 * ((string)value).Length));
						_reply.Write(((string)value).ToCharArray());
					}
					else if (value is short)
					{
						_reply.Write((byte)2);
						_reply.Write((short)value);
					}
					else
					{
						_reply.Write((byte)4);
						_reply.Write((int)value);
					}
				}
			}

			private void Error(int number, byte severity, string text)
			{
				_reply.Write((byte)0xAA);
				_reply.Write((ushort)(4 + 1 + 1 + 2 + 2 * text.Length + 1 + 2 * "StandIn".Length + 1 + 4));
				_reply.Write(number);
				_reply.Write((byte)1);
				_reply.Write(severity);
				_reply.Write((ushort)text.Length);
				_reply.Write(text.ToCharArray());
				this.BVarChar("StandIn");
				this.BVarChar("");
				_reply.Write(0);
			}

			private void Done(byte token, ushort status, ushort command, long count)
			{
				_reply.Write(token);
				_reply.Write(status);
				_reply.Write(command);
				_reply.Write(count);
			}

			private void BVarChar(string text)
			{
				_reply.Write((byte)text.Length);
				_reply.Write(text.ToCharArray());
			}

			/// <summary>
			/// The payload of the next message, its packets joined; null when the client is gone.
			/// </summary>
			private static byte[] ReadMessage(Stream stream, out byte type)
			{
				MemoryStream message = new MemoryStream();
				byte[] header = new byte[8];
				type = 0;
				do
				{
					if (!ReadFully(stream, header))
						return null;
					type = header[0];
					byte[] body = new byte[(header[2] << 8 | header[3]) - 8];
					if (!ReadFully(stream, body))
						return null;
					message.Write(body, 0, body.Length);
				}
				while ((header[1] & 0x01) == 0);
				return message.ToArray();
			}

			private static bool ReadFully(Stream stream, byte[] buffer)
			{
				int read = 0;
				while (read < buffer.Length)
				{
					int n = stream.Read(buffer, read, buffer.Length - read);
					if (n == 0)
						return false;
					read += n;
				}
				return true;
			}

			/// <summary>
			/// Sends the reply in packets of at most 4096 bytes, the last one marked.
			/// </summary>
			private static void Send(Stream stream, byte[] data)
			{
				int offset = 0;
				byte id = 1;
				do
				{
					int length = Math.Min(4096 - 8, data.Length - offset);
					byte[] packet = new byte[8 + length];
					packet[0] = 0x04;
					packet[1] = (byte)(offset + length == data.Length ? 0x01 : 0x00);
					packet[2] = (byte)((8 + length) >> 8);
					packet[3] = (byte)(8 + length);
					packet[6] = id++;
					Buffer.BlockCopy(data, offset, packet, 8, length);
					stream.Write(packet, 0, packet.Length);
					offset += length;
				}
				while (offset < data.Length);
			}
		}
	}
}
