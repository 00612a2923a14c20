using System;
using System.IO;
using System.Xml;
using SYMETRO.Entities;
using SYMETRO.Processes;
using SYMETRO.Utilities;
using SYMETRO.XMLServices;

namespace Attendance
{
	/// <summary>
	/// Does the part of the attendance client that hosts 003: signs in, then runs one report the way the
	/// client drives it and writes the page that its stylesheet makes.
	/// </summary>
	public static class Program
	{
		public static int Main(string[] args)
		{
			if (args.Length < 7)
			{
				Console.WriteLine("usage: Attendance <SYMETRO.ini> <user> <password> <report> <start yyyy-MM-dd> <end yyyy-MM-dd> <scope code> [output folder]");
				return 2;
			}
			INIFile ini = new INIFile(args[0]);
			Cache.StatusMessageRaised += (message, kind) => { if (message.Length > 0) Console.WriteLine(message); };
			Cache.SignIn(ini.Read("Database", "Server", ""), ini.Read("Database", "Database", ""), args[1], args[2]);

			ATWXMLReportProcess process = new ATWXMLReportProcess((ATWReportEnum)Enum.Parse(typeof(ATWReportEnum), args[3]));
			process.XMLReport.ReportParams.DateRange = DateRange(DateTime.Parse(args[4]), DateTime.Parse(args[5]), args[6]);
			process.XMLReport.PopulateAddtionalReportCriteria();
			if (!process.Populate())
			{
				Console.WriteLine("Nothing to print.");
				return 1;
			}
			string page = Path.GetFullPath(Path.Combine(args.Length > 7 ? args[7] : ".", args[3] + ".html"));
			using (StreamWriter output = new StreamWriter(page))
			{
				Print(process.XMLReport, output);
			}
			Console.WriteLine(page);
			return 0;
		}

		/// <summary>
		/// The dates and the scope, with every group (or pupil) that the scope has in the school.
		/// </summary>
		public static DateRangeAndScope DateRange(DateTime start, DateTime end, string scopeCode)
		{
			DateRangeAndScopeBrowserProcess browser = new DateRangeAndScopeBrowserProcess(DRASScopeTypeEnum.Browsing);
			DateRangeAndScope range = browser.DateRangeAndScope;
			range.StartDate = start;
			range.EndDate = end;
			range.PersonID = Cache.CurrentUser.PersonID;
			range.UserID = Cache.CurrentUser.UserID;
			// From the first session of the start date to the last session of the end date.
			range.StartSessionTypeAttribute.Value = AttendanceCache.SessionTypes.ItemByCode("AM");
			range.EndSessionTypeAttribute.Value = AttendanceCache.SessionTypes.ItemByCode("PM");
			foreach (Scope scope in browser.Scopes)
			{
				if (scope.Code == scopeCode)
				{
					range.SelectedScope = scope;
				}
			}
			if (range.SelectedScope == null)
			{
				throw new ArgumentException("No such scope: " + scopeCode);
			}
			browser.PopulateBrowserGroups();
			range.SelectedBrowserGroups = browser.BrowserGroups;
			return range;
		}

		/// <summary>
		/// The report's page: its XML, as GenerateXml writes it under one root element, through its first
		/// predefined stylesheet. Returns that XML.
		/// </summary>
		public static string Print(IXmlReport report, TextWriter output)
		{
			report.PredefinedReports();
			System.Xml.Xsl.XslTransform transform = report.PredefinedReport(0);
			StringWriter xml = new StringWriter();
			XmlTextWriter writer = new XmlTextWriter(xml);
			writer.WriteStartElement("Report");
			report.GenerateXml(writer);
			writer.WriteEndElement();
			writer.Flush();
			XmlDocument document = new XmlDocument();
			document.LoadXml(xml.ToString());
			transform.Transform(document, null, output, null);
			return xml.ToString();
		}
	}
}
