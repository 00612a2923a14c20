// Stand-in for SQL Server (the school's database host), used because no SQL Server runs here.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace SqlServerStandIn
{
	/// <summary>Invariant text of values: for the journal and for comparing filter cells with parameter values.</summary>
	internal static class Literal
	{
		private static readonly CultureInfo C = CultureInfo.InvariantCulture;

		/// <summary>The value as plain invariant text; null for NULL.</summary>
		public static string Text(object v)
		{
			if (v == null || v is DBNull) return null;
			if (v is string) return (string)v;
			if (v is bool) return (bool)v ? "1" : "0";
			if (v is DateTime) return ((DateTime)v).ToString("yyyy-MM-ddTHH:mm:ss.fff", C);
			if (v is DateTimeOffset) return ((DateTimeOffset)v).ToString("yyyy-MM-ddTHH:mm:ss.fffzzz", C);
			if (v is TimeSpan) return ((TimeSpan)v).ToString("c", C);
			if (v is decimal) return ((decimal)v).ToString("0.############################", C);
			if (v is double) return ((double)v).ToString("R", C);
			if (v is float) return ((float)v).ToString("R", C);
			if (v is Guid) return ((Guid)v).ToString("D").ToUpperInvariant();
			if (v is byte[]) return "0x" + BitConverter.ToString((byte[])v).Replace("-", "");
			var rows = v as IEnumerable<object[]>;
			if (rows != null) return "[" + string.Join(",", rows.Select(r => "(" + string.Join(",", r.Select(Quoted)) + ")")) + "]";
			return Convert.ToString(v, C);
		}

		/// <summary>The value as the journal writes it: NULL, a number or 0x..., or text in single quotes.</summary>
		public static string Quoted(object v)
		{
			string s = Text(v);
			if (s == null) return "NULL";
			bool quote = v is string || v is DateTime || v is DateTimeOffset || v is TimeSpan || v is Guid;
			return quote ? "'" + s.Replace("'", "''") + "'" : s;
		}

		/// <summary>"1"/"0" for the texts of true and false, else the text itself.</summary>
		public static string Bool(string s)
		{
			if (string.Equals(s, "true", StringComparison.OrdinalIgnoreCase)) return "1";
			if (string.Equals(s, "false", StringComparison.OrdinalIgnoreCase)) return "0";
			return s;
		}

		/// <summary>Whether a filter cell admits a parameter value: a NULL cell admits anything, else the texts are equal
		/// (case-sensitive; a GUID ignoring case, a bit as 1/0 or True/False).</summary>
		public static bool Admits(object cell, object value)
		{
			string c = Text(cell), v = Text(value);
			if (c == null) return true;
			if (v == null) return false;
			if (cell is Guid || value is Guid) return string.Equals(c, v, StringComparison.OrdinalIgnoreCase);
			if (cell is bool || value is bool) return Bool(c) == Bool(v);
			return c == v;
		}
	}
}
