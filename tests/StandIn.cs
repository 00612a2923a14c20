using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Xunit;

// Mono's runtime crashes now and then when the test classes run in parallel; Cache is
// process-wide as well, so the tests run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
	/// <summary>
	/// Runs the SQL Server stand-in on a free port over a fresh copy of one of the tests' data folders.
	/// </summary>
	public sealed class StandIn : IDisposable
	{
		private readonly SqlServerStandIn.Server server;
		public readonly int Port;
		public readonly string DataFolder;

		public StandIn(string data)
		{
			DataFolder = Path.Combine(Path.GetTempPath(), "standin-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(DataFolder);
			foreach (string file in Directory.GetFiles(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", data)))
				File.Copy(file, Path.Combine(DataFolder, Path.GetFileName(file)));
			var listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			Port = ((IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop();
			server = new SqlServerStandIn.Server(Port, DataFolder);
			server.Start();
		}

		public string ServerName { get { return "127.0.0.1," + Port; } }

		public string Journal { get { return File.ReadAllText(Path.Combine(DataFolder, "journal.txt")); } }

		public void Dispose()
		{
			server.Stop();
			Directory.Delete(DataFolder, true);
		}
	}
}
