using System;
using System.IO;
using System.Linq;
using System.Xml;
using SYMETRO.Entities;
using SYMETRO.Processes;
using Xunit;

namespace Tests
{
	/// <summary>
	/// Reports of batch F on the sample school, as the host drives them.
	/// </summary>
	public class BatchFTests
	{
		[Fact]
		public void SubcodesAreListedUnderEachPupilOfTheirGroup()
		{
			using (Reports.School())
			{
				Page page = Reports.Run(ATWReportEnum.SubcodeReport, "2026-11-23", "2026-12-06", "REGGRP");
				Assert.Equal("24/11/2026 26/11/2026", Texts(page, "//BaseGroup[@BaseGroupID='110']/StudentDetail[@PersonIDAttribute='1001']/Subcode/@EventStart"));
				Assert.Equal("1003", page.Value("//BaseGroup[@BaseGroupID='111']/StudentDetail/@PersonIDAttribute"));
				Assert.Contains("<td>C1 Participating in a performance</td>", page.Html);
			}
		}

		[Fact]
		public void TodaysRegisterShowsSessionMarksOrEachPeriodsMark()
		{
			using (var school = Reports.School())
			{
				Page page = Reports.Run(ATWReportEnum.TodaysRegisterReport, "2026-11-30", "2026-11-30", "REGGRP");
				Assert.Equal("T Hill", page.Value("//Tutor[@BaseGroupID='110']/@DisplayName"));
				Assert.Equal("N", page.Value("//Attendee[@StudentID='1002']/@AM"));
				Assert.Null(page.Value("//Attendee[@StudentID='1002']/@PM"));
				Assert.Contains("<td>O Price</td>", page.Html);

				File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", "todays_lessons", "symetro.att_pix_todays_register_report.xml"),
					Path.Combine(school.DataFolder, "symetro.att_pix_todays_register_report.xml"), true);
				page = Reports.Run(ATWReportEnum.TodaysRegisterReport, "2026-11-30", "2026-11-30", "REGGRP",
					report => ((TodaysRegisterReportParams)report.ReportParams).ViewType = ViewTypeEnum.Lessons);
				Assert.Equal("AM 1 2 PM 3 4", Texts(page, "//Columns/Column"));
				Assert.Equal("N N \u25A1 - \u25A1 +", Texts(page, "//Attendee[@StudentID='1002']/Periods/Period"));
				Assert.Equal("/ / L \\ \u25A1 A", Texts(page, "//Attendee[@StudentID='1001']/Periods/Period"));
				Assert.Contains("<th>PM</th>", page.Html);
				Assert.Contains("@viewlessons=1", school.Journal);
			}
		}

		private static string Texts(Page page, string xpath)
		{
			return string.Join(" ", page.Xml.SelectNodes(xpath).Cast<XmlNode>().Select(node => node.InnerText));
		}
	}
}
