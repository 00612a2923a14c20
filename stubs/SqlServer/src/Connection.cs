// Stand-in for SQL Server (the school's database host), used because no SQL Server runs here.
using System;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace SqlServerStandIn
{
	/// <summary>One client connection: TDS packets, PRELOGIN, LOGIN7, SQLBatch, RPC, attention and transaction requests.</summary>
	internal class Connection
	{
		private static readonly string[] ProcIds = { "", "sp_cursor", "sp_cursoropen", "sp_cursorprepare", "sp_cursorexecute",
			"sp_cursorprepexec", "sp_cursorunprepare", "sp_cursorfetch", "sp_cursoroption", "sp_cursorclose", "sp_executesql",
			"sp_prepare", "sp_execute", "sp_prepexec", "sp_prepexecrpc", "sp_unprepare" };
		private static int lastSpid = 50;
		private static long lastTransaction;
		private static readonly byte[] None = new byte[0];

		private readonly Server server;
		private readonly TcpClient client;
		private readonly NetworkStream stream;
		private readonly int spid = Interlocked.Increment(ref lastSpid);
		private int packetSize = 4096, agreedPacketSize;
		private byte packetId;
		private bool loggedIn;
		private string database;
		private long transaction;

		/// <summary>The cookie of the application role set with sp_setapprole, if any.</summary>
		public byte[] Cookie;
		public string AppRole;

		public Connection(Server server, TcpClient client)
		{
			this.server = server;
			this.client = client;
			stream = client.GetStream();
		}

		public void Run()
		{
			try
			{
				byte type, status;
				for (byte[] message; (message = Receive(out type, out status)) != null; )
					if (!Handle(type, status, message)) break;
			}
			catch (IOException) { }
			catch (SocketException) { }
			catch (ObjectDisposedException) { }
			finally
			{
				if (transaction != 0) server.Journal("ROLLBACK TRANSACTION");
				client.Close();
				server.Closed(client);
			}
		}

		private byte[] Receive(out byte type, out byte status)
		{
			var message = new MemoryStream();
			type = status = 0;
			for (bool first = true; ; first = false)
			{
				byte[] header = ReadExactly(8);
				if (header == null) return null;
				if (first) { type = header[0]; status = header[1]; }
				byte[] data = ReadExactly((header[2] << 8 | header[3]) - 8);
				if (data == null) return null;
				message.Write(data, 0, data.Length);
				if ((header[1] & 1) != 0) return message.ToArray();
			}
		}

		private byte[] ReadExactly(int n)
		{
			var b = new byte[n];
			for (int at = 0, k; at < n; at += k)
				if ((k = stream.Read(b, at, n - at)) <= 0) return null;
			return b;
		}

		/// <summary>Sends a response message as type-4 packets of the agreed size.</summary>
		private void Send(byte[] message)
		{
			int at = 0;
			do
			{
				int n = Math.Min(packetSize - 8, message.Length - at);
				var p = new byte[n + 8];
				p[0] = 4;
				p[1] = (byte)(at + n >= message.Length ? 1 : 0);
				p[2] = (byte)((n + 8) >> 8); p[3] = (byte)(n + 8);
				p[4] = (byte)(spid >> 8); p[5] = (byte)spid;
				p[6] = ++packetId;
				Buffer.BlockCopy(message, at, p, 8, n);
				stream.Write(p, 0, p.Length);
				at += n;
			} while (at < message.Length);
		}

		/// <summary>Answers one request; false when the connection is to close.</summary>
		private bool Handle(byte type, byte status, byte[] message)
		{
			var w = new TdsWriter();
			bool keep = true;
			try
			{
				if (!loggedIn && type != 0x12 && type != 0x10)
					throw new ServerError(4060, 11, "The client sent a request before logging in.");
				if (loggedIn && (status & 0x18) != 0) Reset((status & 0x08) != 0, w);
				switch (type)
				{
					case 0x12: Prelogin(w); break;
					case 0x10: keep = Login(message, w); break;
					// A SQLBatch is answered with a bare DONE, and its SQL text is neither read
					// nor run here, unlike SQL Server, which executes the batch and returns its
					// results.
					case 0x01: w.Done(0xFD, 0, 0, 0); break;
					case 0x03: Rpc(new TdsReader(message), w); break;
					case 0x0E: TransactionRequest(new TdsReader(message), w); break;
					case 0x06: w.Done(0xFD, 0x20, 0, 0); break;
					default: throw new ServerError(4014, 20, string.Format("The SQL Server stand-in does not handle TDS packets of type 0x{0:X2}.", type));
				}
			}
			catch (Exception e)
			{
				var error = e as ServerError ?? new ServerError(50000, 16, e.GetType().Name + ": " + e.Message);
				w = new TdsWriter();
				w.Error(error);
				w.Done(0xFD, 2, 0, 0);
				keep = loggedIn;
			}
			Send(w.ToArray());
			if (agreedPacketSize != 0) { packetSize = agreedPacketSize; agreedPacketSize = 0; }
			return keep;
		}

		/// <summary>The reset-connection flag of a request: the session starts afresh (keeping a transaction if asked).</summary>
		private void Reset(bool endTransaction, TdsWriter w)
		{
			if (endTransaction && transaction != 0) { server.Journal("ROLLBACK TRANSACTION"); transaction = 0; }
			// Only the transaction and the application role are reset here, unlike SQL Server,
			// whose connection reset also clears the session's options, temporary tables and other
			// session state.
			Cookie = null;
			AppRole = null;
			w.Env(18, None, None);
		}

		/// <summary>PRELOGIN answer: version 15.0.2000, encryption not supported, no instance failure, no MARS.</summary>
		private void Prelogin(TdsWriter w)
		{
			// A client that requires encryption cannot connect here, unlike SQL Server, which
			// always offers at least encryption of the login.
			byte[][] options = { new byte[] { 15, 0, 0x07, 0xD0, 0, 0 }, new byte[] { 2 }, new byte[] { 0 }, null, new byte[] { 0 } };
			int at = 4 * 5 + 1;
			for (int i = 0; i < options.Length; i++)
			{
				if (options[i] == null) continue;
				w.Write((byte)i);
				w.Write((byte)(at >> 8)); w.Write((byte)at);
				w.Write((byte)0); w.Write((byte)options[i].Length);
				at += options[i].Length;
			}
			w.Write((byte)0xFF);
			foreach (var o in options) if (o != null) w.Write(o);
		}

		/// <summary>LOGIN7: SQL user and password checked against users.txt.</summary>
		private bool Login(byte[] m, TdsWriter w)
		{
			Func<int, byte[]> field = at => { var b = new byte[BitConverter.ToUInt16(m, at + 2) * 2]; Array.Copy(m, BitConverter.ToUInt16(m, at), b, 0, b.Length); return b; };
			string user = Encoding.Unicode.GetString(field(40));
			byte[] pw = field(44);
			for (int i = 0; i < pw.Length; i++) { int b = pw[i] ^ 0xA5; pw[i] = (byte)(b >> 4 | (b & 0x0F) << 4); }
			string password = Encoding.Unicode.GetString(pw);
			// An empty user name, which a LOGIN7 using Windows (SSPI) authentication sends, always
			// fails here, unlike SQL Server, which can accept integrated sign-in.
			if (user.Length == 0 || server.Secret("users.txt", user) != password)
			{
				w.Error(new ServerError(18456, 14, "Login failed for user '" + user + "'."));
				w.Done(0xFD, 2, 0, 0);
				return false;
			}
			database = Encoding.Unicode.GetString(field(68));
			if (database.Length == 0) database = "master";
			int size = BitConverter.ToInt32(m, 8);
			agreedPacketSize = size == 0 ? 4096 : Math.Max(512, Math.Min(32767, size));
			w.Env(1, database, "master");
			w.Env(7, TdsType.DefaultCollation, None);
			var ack = new TdsWriter();
			ack.Write((byte)1);
			ack.Write(new byte[] { 0x74, 0, 0, 4 });
			ack.BStr("SqlServer stand-in");
			ack.Write(new byte[] { 15, 0, 0x07, 0xD0 });
			w.Token(0xAD, ack.ToArray());
			w.Env(4, agreedPacketSize.ToString(), "4096");
			w.Done(0xFD, 0, 0, 0);
			loggedIn = true;
			return true;
		}

		/// <summary>RPC request: one or more calls, each a procedure name (or ProcID) and its parameters.</summary>
		private void Rpc(TdsReader r, TdsWriter w)
		{
			r.SkipHeaders();
			while (!r.End)
			{
				int n = r.ReadUInt16();
				string name = n == 0xFFFF ? ProcIds[Math.Min(r.ReadUInt16(), ProcIds.Length - 1)] : r.Str(n);
				r.ReadUInt16();
				var parameters = new System.Collections.Generic.List<Parameter>();
				while (!r.End)
				{
					int next = r.Peek();
					if (next == 0x80 || next == 0xFE || next == 0xFF) { r.ReadByte(); break; }
					var p = new Parameter { Name = r.BStr() };
					p.Output = (r.ReadByte() & 1) != 0;
					p.Type = TdsType.Read(r);
					p.Value = p.Type.ReadValue(r);
					parameters.Add(p);
				}
				new Procedures(server, this).Call(name, parameters, w, r.End);
			}
		}

		/// <summary>Transaction manager request: begin, commit, rollback (MS-TDS 2.2.6.9).</summary>
		private void TransactionRequest(TdsReader r, TdsWriter w)
		{
			r.SkipHeaders();
			int request = r.ReadUInt16();
			if (request == 5) { r.ReadByte(); r.BStr(); Begin(w); }
			else if (request == 7 || request == 8)
			{
				string name = r.BStr();
				int flags = r.ReadByte();
				string verb = request == 7 ? "COMMIT" : "ROLLBACK";
				if (transaction == 0)
					throw new ServerError(request == 7 ? 3902 : 3903, 16, "The " + verb + " TRANSACTION request has no corresponding BEGIN TRANSACTION.");
				if (request == 8 && name.Length > 0) server.Journal("ROLLBACK TRANSACTION " + name);
				else
				{
					server.Journal(verb + " TRANSACTION");
					w.Env((byte)(request == 7 ? 9 : 10), None, BitConverter.GetBytes(transaction));
					transaction = 0;
					if ((flags & 1) != 0) { r.ReadByte(); r.BStr(); Begin(w); }
				}
			}
			else if (request == 9) server.Journal("SAVE TRANSACTION " + r.BStr());
			else throw new ServerError(8509, 16, "The SQL Server stand-in does not take part in distributed transactions.");
			w.Done(0xFD, 0, 0, 0);
		}

		private void Begin(TdsWriter w)
		{
			transaction = Interlocked.Increment(ref lastTransaction);
			server.Journal("BEGIN TRANSACTION");
			w.Env(8, BitConverter.GetBytes(transaction), None);
		}
	}
}
