// Stand-in for SQL Server (the school's database host), used because no SQL Server runs here.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace SqlServerStandIn
{
	/// <summary>Serves TDS on 127.0.0.1 at a port, answering stored procedures from a data folder;
	/// one thread per connection. Port 0 takes a free port, which <see cref="Port"/> tells after Start.</summary>
	public class Server : IDisposable
	{
		private static readonly object JournalLock = new object();
		private readonly object gate = new object();
		private readonly List<TcpClient> clients = new List<TcpClient>();
		private TcpListener listener;

		public Server(int port, string dataFolder)
		{
			Port = port;
			DataFolder = Path.GetFullPath(dataFolder);
		}

		public int Port { get; private set; }
		public string DataFolder { get; private set; }

		public void Start()
		{
			listener = new TcpListener(IPAddress.Loopback, Port);
			listener.Start();
			Port = ((IPEndPoint)listener.LocalEndpoint).Port;
			new Thread(Accept) { IsBackground = true, Name = "SqlServer stand-in" }.Start();
		}

		public void Stop()
		{
			if (listener != null) listener.Stop();
			lock (gate)
			{
				foreach (var c in clients) c.Close();
				clients.Clear();
			}
		}

		public void Dispose() { Stop(); }

		private void Accept()
		{
			try
			{
				while (true)
				{
					var client = listener.AcceptTcpClient();
					client.NoDelay = true;
					lock (gate) clients.Add(client);
					new Thread(() => serve(client)) { IsBackground = true }.Start();
				}
			}
			catch (SocketException) { }
			catch (ObjectDisposedException) { }
			// Stop can close the listener before the first accept.
			catch (InvalidOperationException) { }
		}

		private void serve(TcpClient client)
		{
			Connection connection;
			// Stop may close the client before its thread starts.
			try { connection = new Connection(this, client); }
			catch (InvalidOperationException) { return; }
			connection.Run();
		}

		internal void Closed(TcpClient client) { lock (gate) clients.Remove(client); }

		/// <summary>Appends one line to journal.txt in the data folder.</summary>
		internal void Journal(string line)
		{
			lock (JournalLock) File.AppendAllText(Path.Combine(DataFolder, "journal.txt"), line + "\n", new UTF8Encoding(false));
		}

		/// <summary>The secret of a name in a `name=secret` file of the data folder (names ignore case; # starts a comment line);
		/// null when the name is not there.</summary>
		internal string Secret(string file, string name)
		{
			string path = Path.Combine(DataFolder, file);
			if (!File.Exists(path)) return null;
			return File.ReadAllLines(path).Where(l => !l.StartsWith("#") && l.Contains("="))
				.Where(l => string.Equals(l.Substring(0, l.IndexOf('=')).Trim(), name, StringComparison.OrdinalIgnoreCase))
				.Select(l => l.Substring(l.IndexOf('=') + 1)).FirstOrDefault();
		}
	}
}
