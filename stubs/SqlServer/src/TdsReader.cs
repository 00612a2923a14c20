// Stand-in for SQL Server (the school's database host), used because no SQL Server runs here.
using System.IO;
using System.Text;

namespace SqlServerStandIn
{
	/// <summary>Reads the little-endian fields of a TDS message.</summary>
	internal class TdsReader : BinaryReader
	{
		public TdsReader(byte[] data) : base(new MemoryStream(data)) { }

		public bool End { get { return BaseStream.Position >= BaseStream.Length; } }

		public int Peek()
		{
			long at = BaseStream.Position;
			int b = BaseStream.ReadByte();
			BaseStream.Position = at;
			return b;
		}

		public override byte[] ReadBytes(int count)
		{
			byte[] b = base.ReadBytes(count);
			if (b.Length < count) throw new EndOfStreamException();
			return b;
		}

		public string Str(int chars) { return Encoding.Unicode.GetString(ReadBytes(chars * 2)); }
		public string BStr() { return Str(ReadByte()); }
		public string UsStr() { return Str(ReadUInt16()); }

		/// <summary>Skips ALL_HEADERS (TDS 7.2+ SQLBatch, RPC and TM requests).</summary>
		public void SkipHeaders() { long total = ReadUInt32(); BaseStream.Position = total; }

		/// <summary>A partially length-prefixed value: total length, chunks, zero terminator; null for PLP NULL.</summary>
		public byte[] Plp()
		{
			if (ReadUInt64() == ulong.MaxValue) return null;
			var m = new MemoryStream();
			for (int n; (n = ReadInt32()) != 0; ) m.Write(ReadBytes(n), 0, n);
			return m.ToArray();
		}
	}
}
