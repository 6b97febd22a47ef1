using System;
using System.Collections;
using System.Configuration;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace SqlProcedureWriter
{
	/// <summary>
	/// Asks the SQL Server Browser service (UDP 1434) at the address the appSettings entry
	/// "SqlBrowserAddress" names, or at the broadcast address without it, which instances answer.
	/// </summary>
	public class SQLInfoEnumerator
	{
		public string[] EnumerateSQLServers()
		{
			string address = ConfigurationManager.AppSettings["SqlBrowserAddress"];
			if (address == null)
				address = IPAddress.Broadcast.ToString();

			ArrayList servers = new ArrayList();
			using (UdpClient udp = new UdpClient())
			{
				udp.EnableBroadcast = true;
				udp.Client.ReceiveTimeout = 1000;
				udp.Send(new byte[] { 0x02 }, 1, new IPEndPoint(IPAddress.Parse(address), 1434));
				try
				{
					// Answers are read until none comes within the timeout.
					while (true)
					{
						IPEndPoint from = null;
						byte[] answer = udp.Receive(ref from);
						// 0x05, the length, then "ServerName;X;InstanceName;Y;...;;" once per instance.
						string text = Encoding.ASCII.GetString(answer, 3, answer.Length - 3);
						foreach (string instance in text.Split(new string[] { ";;" }, StringSplitOptions.RemoveEmptyEntries))
						{
							string[] parts = instance.Split(';');
							servers.Add(parts[3] == "MSSQLSERVER" ? parts[1] : parts[1] + "\\" + parts[3]);
						}
					}
				}
				catch (SocketException)
				{
				}
			}
			return (string[])servers.ToArray(typeof(string));
		}
	}
}
