// Stand-in for SQL Server (the school's database host), used because no SQL Server runs here.
using System;
using System.IO;
using System.Text;

namespace SqlServerStandIn
{
	/// <summary>Writes the tokens of a TDS response.</summary>
	internal class TdsWriter : BinaryWriter
	{
		public TdsWriter() : base(new MemoryStream()) { }

		public byte[] ToArray() { return ((MemoryStream)BaseStream).ToArray(); }

		public void Str(string s) { Write(Encoding.Unicode.GetBytes(s)); }
		public void BStr(string s) { if (s.Length > 255) s = s.Substring(0, 255); Write((byte)s.Length); Str(s); }
		public void UsStr(string s) { Write((ushort)s.Length); Str(s); }

		/// <summary>A token with a USHORT length before its body.</summary>
		public void Token(byte token, byte[] body) { Write(token); Write((ushort)body.Length); Write(body); }

		/// <summary>DONE (0xFD), DONEPROC (0xFE) or DONEINPROC (0xFF).</summary>
		public void Done(byte token, int status, int command, long count)
		{
			Write(token); Write((ushort)status); Write((ushort)command); Write(count);
		}

		public void Error(ServerError e)
		{
			var b = new TdsWriter();
			b.Write(e.Number); b.Write(e.State); b.Write(e.Class); b.UsStr(e.Message);
			b.BStr(Environment.MachineName); b.BStr(e.Procedure); b.Write(1);
			Token(0xAA, b.ToArray());
		}

		/// <summary>ENVCHANGE with B_VARBYTE new and old values.</summary>
		public void Env(byte type, byte[] value, byte[] old)
		{
			var b = new TdsWriter();
			b.Write(type); b.Write((byte)value.Length); b.Write(value); b.Write((byte)old.Length); b.Write(old);
			Token(0xE3, b.ToArray());
		}

		/// <summary>ENVCHANGE with B_VARCHAR new and old values.</summary>
		public void Env(byte type, string value, string old)
		{
			var b = new TdsWriter();
			b.Write(type); b.BStr(value); b.BStr(old);
			Token(0xE3, b.ToArray());
		}
	}
}
