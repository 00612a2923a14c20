using System;
using System.Data;
using System.IO;
using System.Xml;
using SYMETRO.Entities;
using SYMETRO.Processes;
using SYMETRO.XMLServices;

namespace Tests
{
	/// <summary>
	/// Runs an attendance report on the stand-in the way the attendance example (the host) does.
	/// </summary>
	public static class Reports
	{
		/// <summary>
		/// The stand-in over the sample school (or a test's own copy of it), with the attendance user signed in.
		/// </summary>
		public static StandIn School(string user = "attendance", string password = "attend123")
		{
			var standIn = new StandIn("school");
			Cache.SignIn(standIn.ServerName, "SYMETRO", user, password);
			return standIn;
		}

		/// <summary>
		/// Empties one result set of a procedure of the stand-in's copy of the school.
		/// </summary>
		public static void Empty(StandIn standIn, string procedure, int table)
		{
			Edit(standIn, procedure, table, null);
		}

		/// <summary>
		/// Changes every row of one result set of a procedure of the stand-in's copy of the school, or
		/// removes them all when change is null.
		/// </summary>
		public static void Edit(StandIn standIn, string procedure, int table, Action<DataRow> change)
		{
			string path = Path.Combine(standIn.DataFolder, procedure + ".xml");
			var data = new DataSet();
			data.ReadXml(path, XmlReadMode.ReadSchema);
			if (change == null)
				data.Tables[table].Rows.Clear();
			else
				foreach (DataRow row in data.Tables[table].Rows)
					change(row);
			data.WriteXml(path, XmlWriteMode.WriteSchema);
		}

		/// <summary>
		/// The report over the dates and every group of the scope; options sets its own parameters before
		/// Populate. Null when Populate finds nothing to print.
		/// </summary>
		public static Page Run(ATWReportEnum report, string start, string end, string scope, Action<ATWAbstractXMLReport> options = null)
		{
			var process = new ATWXMLReportProcess(report);
			process.XMLReport.ReportParams.DateRange = Attendance.Program.DateRange(DateTime.Parse(start), DateTime.Parse(end), scope);
			process.XMLReport.PopulateAddtionalReportCriteria();
			if (options != null)
				options(process.XMLReport);
			if (!process.Populate())
				return null;
			return Print(process.XMLReport);
		}

		/// <summary>
		/// A report's (or a printable process's) page as the host prints it, with the XML it printed.
		/// </summary>
		public static Page Print(IXmlReport report)
		{
			var html = new StringWriter();
			var page = new Page { Xml = new XmlDocument() };
			page.Xml.LoadXml(Attendance.Program.Print(report, html));
			page.Html = html.ToString();
			return page;
		}
	}

	public sealed class Page
	{
		public XmlDocument Xml;
		public string Html;

		/// <summary>The value of the first node that the XPath selects.</summary>
		public string Value(string xpath)
		{
			XmlNode node = Xml.SelectSingleNode(xpath);
			return node == null ? null : node.Value ?? node.InnerText;
		}
	}
}
