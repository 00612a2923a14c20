// Stand-in for SQL Server (the school's database host), used because no SQL Server runs here.
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Schema;

namespace SqlServerStandIn
{
	/// <summary>Answers stored procedure calls: sp_setapprole and sp_unsetapprole, else from the file
	/// &lt;name&gt;.xml of the data folder (a DataSet with its schema, or a plain XML document).</summary>
	internal class Procedures
	{
		private readonly Server server;
		private readonly Connection connection;

		public Procedures(Server server, Connection connection)
		{
			this.server = server;
			this.connection = connection;
		}

		/// <summary>Journals the call and writes its answer, ending with DONEPROC (more follow unless last).</summary>
		public void Call(string name, List<Parameter> parameters, TdsWriter w, bool last)
		{
			bool setRole = Is(name, "sp_setapprole");
			server.Journal(name + string.Concat(parameters.Select(p => " " + p.Name + "="
				+ (setRole && Is(p.Name, "@password") ? "'***'" : Literal.Quoted(p.Value)) + (p.Output ? " OUTPUT" : ""))));
			var answer = new TdsWriter();
			try
			{
				var outputs = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
				int status = 0;
				if (setRole) SetAppRole(parameters, outputs);
				else if (Is(name, "sp_unsetapprole")) UnsetAppRole(parameters);
				else status = FromFile(name, parameters, answer, outputs);
				answer.Write((byte)0x79);
				answer.Write(status);
				for (int i = 0; i < parameters.Count; i++)
				{
					var p = parameters[i];
					if (!p.Output) continue;
					object value;
					if (!outputs.TryGetValue(p.Name, out value)) value = p.Value;
					answer.Write((byte)0xAC); answer.Write((ushort)i); answer.BStr(p.Name); answer.Write((byte)1);
					answer.Write(0); answer.Write((ushort)0);
					p.Type.Write(answer);
					p.Type.WriteValue(answer, value);
				}
				w.Write(answer.ToArray());
				w.Done(0xFE, last ? 0 : 1, 0xE0, 0);
			}
			catch (Exception e)
			{
				var error = e as ServerError ?? new ServerError(50000, 16, e.GetType().Name + ": " + e.Message, 1, name);
				w.Error(error);
				w.Done(0xFE, last ? 2 : 3, 0xE0, 0);
			}
		}

		private static bool Is(string a, string b) { return string.Equals(a, b, StringComparison.OrdinalIgnoreCase); }

		private static Parameter Find(List<Parameter> parameters, string name)
		{
			return parameters.FirstOrDefault(p => Is(p.Name, name) || Is(p.Name, "@" + name));
		}

		private static object ValueOf(List<Parameter> parameters, string name)
		{
			var p = Find(parameters, name);
			return p == null ? null : p.Value;
		}

		private void SetAppRole(List<Parameter> parameters, Dictionary<string, object> outputs)
		{
			string role = Literal.Text(ValueOf(parameters, "@rolename")) ?? "";
			string password = Literal.Text(ValueOf(parameters, "@password"));
			if (File.Exists(Path.Combine(server.DataFolder, "approles.txt")) && server.Secret("approles.txt", role) != password)
				throw new ServerError(15151, 16, "Cannot set the application role '" + role + "', because it does not exist or the password is incorrect.", 1, "sp_setapprole");
			connection.AppRole = role;
			connection.Cookie = null;
			if (Literal.Bool(Literal.Text(ValueOf(parameters, "@fCreateCookie"))) == "1")
			{
				connection.Cookie = new byte[36];
				using (var random = RandomNumberGenerator.Create()) random.GetBytes(connection.Cookie);
			}
			outputs["@cookie"] = connection.Cookie;
		}

		private void UnsetAppRole(List<Parameter> parameters)
		{
			var cookie = ValueOf(parameters, "@cookie") as byte[];
			if (connection.Cookie == null || cookie == null || !cookie.SequenceEqual(connection.Cookie))
				throw new ServerError(15422, 16, "Application roles can only be activated at the ad hoc level.", 1, "sp_unsetapprole");
			connection.Cookie = null;
			connection.AppRole = null;
		}

		/// <summary>The answer of &lt;name&gt;.xml; returns the return status.</summary>
		private int FromFile(string name, List<Parameter> parameters, TdsWriter w, Dictionary<string, object> outputs)
		{
			// No procedure body is run. The answer is read from <name>.xml, with a
			// case-insensitive file match as fallback, and the call's parameter values only pick
			// rows through the columns named with @.
			string path = name.IndexOfAny(new[] { '/', '\\' }) < 0 && !name.Contains("..") ? Path.Combine(server.DataFolder, name + ".xml") : null;
			if (path != null && !File.Exists(path))
				path = Directory.GetFiles(server.DataFolder, "*.xml").FirstOrDefault(f => Is(Path.GetFileName(f), name + ".xml"));
			if (path == null)
				throw new ServerError(2812, 16, "Could not find stored procedure '" + name + "'.", 62);
			var document = new XmlDocument();
			document.Load(path);
			// A file without an inline XSD schema is sent, minus its XML declaration, as a single
			// row of one unnamed nvarchar(max) column.
			if (!document.DocumentElement.ChildNodes.OfType<XmlElement>().Any(e => e.LocalName == "schema" && e.NamespaceURI == XmlSchema.Namespace))
			{
				string text = Regex.Replace(File.ReadAllText(path), @"^\s*<\?xml.*?\?>\s*", "", RegexOptions.Singleline);
				var type = TdsType.NVarCharMax();
				w.Write((byte)0x81); w.Write((ushort)1); w.Write(0); w.Write((ushort)9); type.Write(w); w.BStr("");
				w.Write((byte)0xD1); type.WriteValue(w, text);
				w.Done(0xFF, 0x11, 0xC1, 1);
				return 0;
			}
			var data = new DataSet();
			data.ReadXml(path, XmlReadMode.ReadSchema);
			int status = 0;
			foreach (DataTable table in data.Tables)
			{
				var columns = table.Columns.Cast<DataColumn>().ToList();
				if (table.TableName == "@output")
				{
					Func<DataColumn, bool> isOutput = c => parameters.Any(p => p.Output && (Is(p.Name, c.ColumnName) || Is(p.Name, "@" + c.ColumnName)));
					var row = Rows(table, columns.Where(c => c.ColumnName.StartsWith("@") && !isOutput(c)), parameters).FirstOrDefault();
					if (row != null) foreach (var c in columns.Where(isOutput)) outputs[(c.ColumnName.StartsWith("@") ? "" : "@") + c.ColumnName] = row[c];
				}
				else if (table.TableName == "@return")
				{
					var value = columns.FirstOrDefault(c => !c.ColumnName.StartsWith("@")) ?? columns.FirstOrDefault();
					var row = value == null ? null : Rows(table, columns.Where(c => c != value && c.ColumnName.StartsWith("@")), parameters).FirstOrDefault();
					if (row != null && !row.IsNull(value)) status = Convert.ToInt32(row[value]);
				}
				else WriteTable(table, parameters, w);
			}
			return status;
		}

		/// <summary>The rows whose filter cells all admit the call's values of the parameters they name.</summary>
		private static List<DataRow> Rows(DataTable table, IEnumerable<DataColumn> filters, List<Parameter> parameters)
		{
			var f = filters.ToList();
			return table.Rows.Cast<DataRow>().Where(r => f.All(c => Literal.Admits(r[c], ValueOf(parameters, c.ColumnName)))).ToList();
		}

		/// <summary>A result set: the columns not named @..., the rows that the @... columns admit.</summary>
		private static void WriteTable(DataTable table, List<Parameter> parameters, TdsWriter w)
		{
			var all = table.Columns.Cast<DataColumn>();
			var columns = all.Where(c => !c.ColumnName.StartsWith("@")).ToList();
			if (columns.Count == 0) return;
			var rows = Rows(table, all.Where(c => c.ColumnName.StartsWith("@")), parameters);
			var types = columns.Select(c => TdsType.For(c.DataType, rows.Select(r => r[c]))).ToList();
			w.Write((byte)0x81);
			w.Write((ushort)columns.Count);
			for (int i = 0; i < columns.Count; i++)
			{
				w.Write(0);
				w.Write((ushort)(columns[i].AllowDBNull ? 9 : 8));
				types[i].Write(w);
				w.BStr(columns[i].ColumnName);
			}
			foreach (var row in rows)
			{
				w.Write((byte)0xD1);
				for (int i = 0; i < columns.Count; i++) types[i].WriteValue(w, row[columns[i]]);
			}
			w.Done(0xFF, 0x11, 0xC1, rows.Count);
		}
	}
}
