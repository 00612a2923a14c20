// Stand-in for SQL Server (the school's database host), used because no SQL Server runs here.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Numerics;
using System.Text;

namespace SqlServerStandIn
{
	/// <summary>A TDS TYPE_INFO (MS-TDS 2.2.5.4-6): reads and writes the type and values of it.</summary>
	internal class TdsType
	{
		/// <summary>SQL_Latin1_General_CP1_CI_AS.</summary>
		public static readonly byte[] DefaultCollation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };
		private static readonly byte[] FixedTypes = { 0x1F, 0x30, 0x32, 0x34, 0x38, 0x3A, 0x3B, 0x3C, 0x3D, 0x3E, 0x7A, 0x7F };
		private static readonly int[] FixedLengths = { 0, 1, 1, 2, 4, 4, 4, 8, 8, 8, 4, 8 };
		private static readonly DateTime Base1900 = new DateTime(1900, 1, 1);
		private static Encoding ansi;

		public byte T;
		public int Len;
		public byte Prec, Scale;
		public byte[] Coll;

		private bool Fixed { get { return Array.IndexOf(FixedTypes, T) >= 0; } }
		private bool ShortLen { get { return T == 0xA5 || T == 0xAD || T == 0xA7 || T == 0xAF || T == 0xE7 || T == 0xEF; } }
		private bool LongLen { get { return T == 0x22 || T == 0x23 || T == 0x63; } }
		private bool Plp { get { return T == 0xF1 || ShortLen && Len == 0xFFFF; } }
		private int TimeLen { get { return Scale <= 2 ? 3 : Scale <= 4 ? 4 : 5; } }
		private long TimeUnit { get { return (long)Math.Pow(10, 7 - Scale); } }

		private static Encoding Ansi
		{
			get
			{
				if (ansi == null)
					try { ansi = Encoding.GetEncoding(1252); } catch (Exception) { ansi = Encoding.GetEncoding(28591); }
				return ansi;
			}
		}

		private static TdsType Of(byte t, int len) { return new TdsType { T = t, Len = len }; }

		/// <summary>The type a result column of this CLR type is sent as.</summary>
		public static TdsType For(Type t, IEnumerable<object> values)
		{
			// Result column types come from the DataSet column's CLR type, not from a declared SQL
			// type. Integers, floats and datetime go as nullable types. UInt64 and decimal go as
			// numeric(38, s), where s is the largest scale among the column's decimal values. Any
			// other unmatched type goes as nvarchar(max).
			switch (Type.GetTypeCode(t))
			{
				case TypeCode.Int32: case TypeCode.UInt16: return Of(0x26, 4);
				case TypeCode.Int64: case TypeCode.UInt32: return Of(0x26, 8);
				case TypeCode.Int16: case TypeCode.SByte: return Of(0x26, 2);
				case TypeCode.Byte: return Of(0x26, 1);
				case TypeCode.Boolean: return Of(0x68, 1);
				case TypeCode.Double: return Of(0x6D, 8);
				case TypeCode.Single: return Of(0x6D, 4);
				case TypeCode.DateTime: return Of(0x6F, 8);
				case TypeCode.Decimal: case TypeCode.UInt64:
					int scale = values.OfType<decimal>().Select(d => (decimal.GetBits(d)[3] >> 16) & 0xFF).DefaultIfEmpty(0).Max();
					return new TdsType { T = 0x6A, Len = 17, Prec = 38, Scale = (byte)scale };
			}
			if (t == typeof(Guid)) return Of(0x24, 16);
			if (t == typeof(byte[])) return Of(0xA5, 0xFFFF);
			if (t == typeof(DateTimeOffset)) return new TdsType { T = 0x2B, Scale = 7 };
			if (t == typeof(TimeSpan)) return new TdsType { T = 0x29, Scale = 7 };
			return NVarCharMax();
		}

		public static TdsType NVarCharMax() { return new TdsType { T = 0xE7, Len = 0xFFFF, Coll = DefaultCollation }; }

		public static TdsType Read(TdsReader r)
		{
			var t = new TdsType { T = r.ReadByte() };
			int f = Array.IndexOf(FixedTypes, t.T);
			if (f >= 0) { t.Len = FixedLengths[f]; return t; }
			switch (t.T)
			{
				case 0x24: case 0x26: case 0x68: case 0x6D: case 0x6E: case 0x6F: t.Len = r.ReadByte(); break;
				case 0x6A: case 0x6C: t.Len = r.ReadByte(); t.Prec = r.ReadByte(); t.Scale = r.ReadByte(); break;
				case 0x28: break;
				case 0x29: case 0x2A: case 0x2B: t.Scale = r.ReadByte(); break;
				case 0xA5: case 0xAD: t.Len = r.ReadUInt16(); break;
				case 0xA7: case 0xAF: case 0xE7: case 0xEF: t.Len = r.ReadUInt16(); t.Coll = r.ReadBytes(5); break;
				case 0x22: t.Len = r.ReadInt32(); break;
				case 0x23: case 0x63: t.Len = r.ReadInt32(); t.Coll = r.ReadBytes(5); break;
				case 0xF1: if (r.ReadByte() != 0) { r.BStr(); r.BStr(); r.UsStr(); } break;
				case 0xF3: r.BStr(); r.BStr(); r.BStr(); break;
				default: throw new ServerError(8016, 16, string.Format("The incoming tabular data stream (TDS) remote procedure call (RPC) protocol stream is incorrect. Data type 0x{0:X2} is unknown.", t.T));
			}
			return t;
		}

		public void Write(TdsWriter w)
		{
			w.Write(T);
			switch (T)
			{
				case 0x24: case 0x26: case 0x68: case 0x6D: case 0x6E: case 0x6F: w.Write((byte)Len); break;
				case 0x6A: case 0x6C: w.Write((byte)Len); w.Write(Prec); w.Write(Scale); break;
				case 0x29: case 0x2A: case 0x2B: w.Write(Scale); break;
				case 0xA5: case 0xAD: w.Write((ushort)Len); break;
				case 0xA7: case 0xAF: case 0xE7: case 0xEF: w.Write((ushort)Len); w.Write(Coll ?? DefaultCollation); break;
				// An xml type is always sent without a schema collection.
				case 0xF1: w.Write((byte)0); break;
				default: if (!Fixed && T != 0x28) throw new ServerError(8016, 16, string.Format("The SQL Server stand-in cannot send data type 0x{0:X2}.", T)); break;
			}
		}

		/// <summary>Reads a value of this type: null for NULL, a List&lt;object[]&gt; of rows for a TVP.</summary>
		public object ReadValue(TdsReader r)
		{
			if (T == 0xF3) return ReadTable(r);
			byte[] d;
			if (Plp) d = r.Plp();
			else if (ShortLen) { int n = r.ReadUInt16(); d = n == 0xFFFF ? null : r.ReadBytes(n); }
			else if (LongLen) { int n = r.ReadInt32(); d = n == -1 ? null : r.ReadBytes(n); }
			else if (Fixed) d = T == 0x1F ? null : r.ReadBytes(Len);
			else { int n = r.ReadByte(); d = n == 0 ? null : r.ReadBytes(n); }
			return d == null ? null : Decode(d);
		}

		/// <summary>A table-valued parameter (MS-TDS 2.2.5.5.5): column metadata, optional tokens, rows.</summary>
		private static object ReadTable(TdsReader r)
		{
			int count = r.ReadUInt16();
			var cols = new List<TdsType>();
			var skip = new List<bool>();
			for (int i = 0; count != 0xFFFF && i < count; i++)
			{
				r.ReadUInt32();
				int flags = r.ReadUInt16();
				cols.Add(Read(r));
				r.BStr();
				skip.Add((flags & 0x200) != 0);
			}
			for (int token; (token = r.ReadByte()) != 0; ) r.ReadBytes(r.ReadUInt16() * (token == 0x10 ? 3 : 2));
			var rows = new List<object[]>();
			while (!r.End && r.ReadByte() == 1)
			{
				var row = new object[cols.Count];
				// A table-valued parameter column flagged 0x200 gets null in each row, where SQL
				// Server would use the column's default.
				for (int i = 0; i < cols.Count; i++) row[i] = skip[i] ? null : cols[i].ReadValue(r);
				rows.Add(row);
			}
			return count == 0xFFFF ? null : rows;
		}

		private static long Int(byte[] d, int at, int n)
		{
			long v = 0;
			for (int i = n - 1; i >= 0; i--) v = v << 8 | d[at + i];
			return v;
		}

		private static byte[] Bytes(long v, int n)
		{
			var d = new byte[n];
			for (int i = 0; i < n; i++, v >>= 8) d[i] = (byte)v;
			return d;
		}

		private object Decode(byte[] d)
		{
			switch (T)
			{
				case 0x26: case 0x30: case 0x34: case 0x38: case 0x7F:
					if (d.Length == 1) return d[0];
					if (d.Length == 2) return BitConverter.ToInt16(d, 0);
					if (d.Length == 4) return BitConverter.ToInt32(d, 0);
					return BitConverter.ToInt64(d, 0);
				case 0x32: case 0x68: return d[0] != 0;
				case 0x3B: case 0x3E: case 0x6D: return d.Length == 4 ? (object)BitConverter.ToSingle(d, 0) : BitConverter.ToDouble(d, 0);
				case 0x3C: case 0x7A: case 0x6E:
					return (d.Length == 4 ? BitConverter.ToInt32(d, 0) : (long)BitConverter.ToInt32(d, 0) << 32 | BitConverter.ToUInt32(d, 4)) / 10000m;
				case 0x3A: case 0x3D: case 0x6F:
					if (d.Length == 4) return Base1900.AddDays(BitConverter.ToUInt16(d, 0)).AddMinutes(BitConverter.ToUInt16(d, 2));
					return Base1900.AddDays(BitConverter.ToInt32(d, 0)).AddTicks((long)(BitConverter.ToUInt32(d, 4) / 0.3 + 0.5) * 10000);
				case 0x24: return new Guid(d);
				case 0x6A: case 0x6C: return ToDecimal(d);
				case 0x28: return DateTime.MinValue.AddDays(Int(d, 0, 3));
				case 0x29: return new TimeSpan(Int(d, 0, d.Length) * TimeUnit);
				case 0x2A: return DateTime.MinValue.AddDays(Int(d, d.Length - 3, 3)).AddTicks(Int(d, 0, d.Length - 3) * TimeUnit);
				case 0x2B:
					var offset = TimeSpan.FromMinutes(BitConverter.ToInt16(d, d.Length - 2));
					var utc = DateTime.MinValue.AddDays(Int(d, d.Length - 5, 3)).AddTicks(Int(d, 0, d.Length - 5) * TimeUnit);
					return new DateTimeOffset(utc + offset, offset);
				case 0xE7: case 0xEF: case 0x63: return Encoding.Unicode.GetString(d);
				case 0xF1: return Encoding.Unicode.GetString(d).TrimStart('\uFEFF');
				case 0xA7: case 0xAF: case 0x23: return Ansi.GetString(d);
				default: return d;
			}
		}

		private decimal ToDecimal(byte[] d)
		{
			var b = new byte[d.Length];
			Array.Copy(d, 1, b, 0, d.Length - 1);
			var m = new BigInteger(b);
			int scale = Scale;
			// Values beyond what a .NET decimal holds lose their last digits here (a scale above
			// 28, or a mantissa over 96 bits), while SQL Server keeps all 38 digits.
			while (scale > 28 || (m >> 96) != 0 && scale > 0) { m /= 10; scale--; }
			if ((m >> 96) != 0) throw new OverflowException("The decimal value does not fit a .NET decimal.");
			var a = new byte[13];
			var mb = m.ToByteArray();
			Array.Copy(mb, a, Math.Min(13, mb.Length));
			return new decimal(BitConverter.ToInt32(a, 0), BitConverter.ToInt32(a, 4), BitConverter.ToInt32(a, 8), d[0] == 0, (byte)scale);
		}

		private byte[] FromDecimal(decimal v)
		{
			int[] bits = decimal.GetBits(v);
			int s = (bits[3] >> 16) & 0xFF;
			var raw = new byte[13];
			for (int i = 0; i < 3; i++) Array.Copy(BitConverter.GetBytes(bits[i]), 0, raw, i * 4, 4);
			var m = new BigInteger(raw);
			if (s <= Scale) m *= BigInteger.Pow(10, Scale - s);
			else m = (m + 5 * BigInteger.Pow(10, s - Scale - 1)) / BigInteger.Pow(10, s - Scale);
			var mb = m.ToByteArray();
			var d = new byte[Len];
			for (int i = Len - 1; i < mb.Length; i++)
				if (mb[i] != 0) throw new OverflowException("Arithmetic overflow converting " + v.ToString(CultureInfo.InvariantCulture) + " to numeric.");
			d[0] = (byte)(bits[3] < 0 && !m.IsZero ? 0 : 1);
			Array.Copy(mb, 0, d, 1, Math.Min(Len - 1, mb.Length));
			return d;
		}

		private static DateTime ToDateTime(object v)
		{
			if (v is DateTimeOffset) return ((DateTimeOffset)v).DateTime;
			return Convert.ToDateTime(v, CultureInfo.InvariantCulture);
		}

		private byte[] Encode(object v)
		{
			var c = CultureInfo.InvariantCulture;
			switch (T)
			{
				case 0x26: case 0x30: case 0x34: case 0x38: case 0x7F:
					if (Len == 1) return new[] { Convert.ToByte(v, c) };
					if (Len == 2) return BitConverter.GetBytes(Convert.ToInt16(v, c));
					if (Len == 4) return BitConverter.GetBytes(Convert.ToInt32(v, c));
					return BitConverter.GetBytes(Convert.ToInt64(v, c));
				case 0x32: case 0x68: return new[] { (byte)(Literal.Bool(Literal.Text(v)) == "0" ? 0 : 1) };
				case 0x3B: case 0x3E: case 0x6D:
					return Len == 4 ? BitConverter.GetBytes(Convert.ToSingle(v, c)) : BitConverter.GetBytes(Convert.ToDouble(v, c));
				case 0x3C: case 0x7A: case 0x6E:
					long money = (long)Math.Round(Convert.ToDecimal(v, c) * 10000m);
					return Len == 4 ? BitConverter.GetBytes((int)money) : BitConverter.GetBytes((int)(money >> 32)).Concat(BitConverter.GetBytes((uint)money)).ToArray();
				case 0x3A: case 0x3D: case 0x6F:
					var t = ToDateTime(v);
					int days = (t.Date - Base1900).Days;
					if (Len == 4) return Bytes(days, 2).Concat(Bytes((long)Math.Round(t.TimeOfDay.TotalMinutes), 2)).ToArray();
					long ticks = (long)Math.Round(t.TimeOfDay.Ticks * 3 / 100000.0);
					if (ticks >= 300 * 86400) { days++; ticks = 0; }
					return Bytes(days, 4).Concat(Bytes(ticks, 4)).ToArray();
				case 0x24: return (v is Guid ? (Guid)v : new Guid(Literal.Text(v))).ToByteArray();
				case 0x6A: case 0x6C: return FromDecimal(Convert.ToDecimal(v, c));
				case 0x28: return Bytes((ToDateTime(v).Date - DateTime.MinValue).Days, 3);
				case 0x29: return Bytes((v is TimeSpan ? (TimeSpan)v : TimeSpan.Parse(Literal.Text(v), c)).Ticks / TimeUnit, TimeLen);
				case 0x2A:
					var dt = ToDateTime(v);
					return Bytes(dt.TimeOfDay.Ticks / TimeUnit, TimeLen).Concat(Bytes((dt.Date - DateTime.MinValue).Days, 3)).ToArray();
				case 0x2B:
					var o = v is DateTimeOffset ? (DateTimeOffset)v : new DateTimeOffset(ToDateTime(v), TimeSpan.Zero);
					var u = o.UtcDateTime;
					return Bytes(u.TimeOfDay.Ticks / TimeUnit, TimeLen).Concat(Bytes((u.Date - DateTime.MinValue).Days, 3))
						.Concat(BitConverter.GetBytes((short)o.Offset.TotalMinutes)).ToArray();
				case 0xE7: case 0xEF: case 0x63: case 0xF1: return Encoding.Unicode.GetBytes(Literal.Text(v));
				case 0xA7: case 0xAF: case 0x23: return Ansi.GetBytes(Literal.Text(v));
				default:
					if (v is byte[]) return (byte[])v;
					if (v is Guid) return ((Guid)v).ToByteArray();
					string s = Literal.Text(v);
					if (s.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
						return Enumerable.Range(0, (s.Length - 2) / 2).Select(i => Convert.ToByte(s.Substring(2 + 2 * i, 2), 16)).ToArray();
					return Convert.FromBase64String(s);
			}
		}

		/// <summary>Writes a value of this type (as in a ROW or RETURNVALUE token); null or DBNull is NULL.</summary>
		public void WriteValue(TdsWriter w, object v)
		{
			byte[] d = v == null || v is DBNull ? null : Encode(v);
			if (Plp)
			{
				if (d == null) { w.Write(ulong.MaxValue); return; }
				w.Write((ulong)d.Length);
				if (d.Length > 0) { w.Write(d.Length); w.Write(d); }
				w.Write(0);
			}
			else if (ShortLen)
			{
				if (d == null) { w.Write((ushort)0xFFFF); return; }
				if (d.Length > Len) Array.Resize(ref d, Len);
				w.Write((ushort)d.Length); w.Write(d);
			}
			else if (Fixed) w.Write(d ?? new byte[Len]);
			else if (d == null) w.Write((byte)0);
			else { w.Write((byte)d.Length); w.Write(d); }
		}
	}
}
