// Stand-in for SQL Server (the school's database host), used because no SQL Server runs here.
using System;
using System.IO;
using System.Threading;

namespace SqlServerStandIn
{
	/// <summary>Command line: SqlServer.exe &lt;port&gt; &lt;dataFolder&gt;; serves until killed.</summary>
	internal static class Program
	{
		private static int Main(string[] args)
		{
			int port;
			if (args.Length != 2 || !int.TryParse(args[0], out port) || !Directory.Exists(args[1]))
			{
				Console.Error.WriteLine("usage: SqlServer.exe <port> <dataFolder>  (the data folder must exist)");
				return 2;
			}
			var server = new Server(port, args[1]);
			server.Start();
			Console.WriteLine("SqlServer stand-in listening on 127.0.0.1:" + server.Port);
			Console.Out.Flush();
			Thread.Sleep(Timeout.Infinite);
			return 0;
		}
	}
}
