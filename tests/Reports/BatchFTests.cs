/*
 * Tests that drive batch F reports end to end on the sample school. Each test opens the school
 * with Reports.School in a using block, so its copy is disposed when the test ends. It then runs a
 * report through Reports.Run over a date range and scope. An optional callback sets
 * report-specific parameters after the shared criteria are filled and before Populate runs. The
 * test checks the printed XML by XPath and the HTML by substring, and often checks the school's
 * Journal of procedure parameters. The register tests build register data with SessionRegister,
 * then sign in as another user to confirm the report process is refused.
 */
using System;
using System.Collections;
using System.Data;
using System.IO;
using System.Linq;
using System.Xml;
using SYMETRO.Entities;
using SYMETRO.Entities.DinnerMoney;
using SYMETRO.Processes;
using Xunit;
using Cache = SYMETRO.Entities.Cache;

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
			// The returned school is not kept, because this test reads neither its data folder nor
			// its journal, but the using block still disposes it.
			using (Reports.School())
			{
				Page page = Reports.Run(ATWReportEnum.SubcodeReport, "2026-11-23", "2026-12-06", "REGGRP");
				// Texts joins every matching EventStart with spaces, so the expected string fixes
				// both the number of subcodes for this pupil and their order.
				Assert.Equal("24/11/2026 26/11/2026", Texts(page, "//BaseGroup[@BaseGroupID='110']/StudentDetail[@PersonIDAttribute='1001']/Subcode/@EventStart"));
				// Value returns only the first matching node, so this checks the first pupil
				// listed under group 111.
				Assert.Equal("1003", page.Value("//BaseGroup[@BaseGroupID='111']/StudentDetail/@PersonIDAttribute"));
				Assert.Contains("<td>C1 Participating in a performance</td>", page.Html);
			}
		}

		[Fact]
		public void TodaysRegisterShowsSessionMarksOrEachPeriodsMark()
		{
			using (var school = Reports.School())
			{
				// Equal start and end dates make the report cover a single day.
				Page page = Reports.Run(ATWReportEnum.TodaysRegisterReport, "2026-11-30", "2026-11-30", "REGGRP");
				Assert.Equal("T Hill", page.Value("//Tutor[@BaseGroupID='110']/@DisplayName"));
				Assert.Equal("N", page.Value("//Attendee[@StudentID='1002']/@AM"));
				// Value returns null when the XPath matches nothing, so this asserts that the
				// attribute is absent.
				Assert.Null(page.Value("//Attendee[@StudentID='1002']/@PM"));
				Assert.Contains("<td>O Price</td>", page.Html);
				// a host that sets no date range still has the sessions view
				var unscoped = new ATWXMLReportProcess(ATWReportEnum.TodaysRegisterReport);
				unscoped.XMLReport.ReportParams.DateRange = null;
				Assert.True(unscoped.Populate());

				// Overwrites the procedure's data in the school's folder with the lessons variant
				// shipped beside the tests; it must happen before the next run, which reads that
				// file.
				File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", "todays_lessons", "symetro.att_pix_todays_register_report.xml"),
					Path.Combine(school.DataFolder, "symetro.att_pix_todays_register_report.xml"), true);
				// The callback switches to the lessons view after the criteria are filled and
				// before Populate, in the order Reports.Run applies it.
				page = Reports.Run(ATWReportEnum.TodaysRegisterReport, "2026-11-30", "2026-11-30", "REGGRP",
					report => ((TodaysRegisterReportParams)report.ReportParams).ViewType = ViewTypeEnum.Lessons);
				// Session headings are interleaved with their periods, so the column count is
				// sessions plus periods.
				Assert.Equal("AM 1 2 PM 3 4", Texts(page, "//Columns/Column"));
				Assert.Equal("N N \u25A1 - \u25A1 +", Texts(page, "//Attendee[@StudentID='1002']/Periods/Period"));
				Assert.Equal("/ / L \\ \u25A1 A", Texts(page, "//Attendee[@StudentID='1001']/Periods/Period"));
				Assert.Contains("<th>PM</th>", page.Html);
				// The journal records the parameters passed to the procedure, showing that the
				// lessons view reached it.
				Assert.Contains("@viewlessons=1", school.Journal);
			}
		}

		[Fact]
		public void UnauthorisedAbsencesListThePupilsWithTheChosenCodesAndWeeks()
		{
			using (var school = Reports.School())
			{
				Page page = Reports.Run(ATWReportEnum.NoofUnauthorisedAbsencesspecifiedinAlerts, "2026-11-23", "2026-12-06", "REGGRP", report =>
				{
					var options = (UnauthorisedAbsenceReportParams)report.ReportParams;
					SessionCodes codes = AttendanceCache.Instance.SessionCodes;
					// CodesXml is built by ToXML from the external codes that match the two
					// session codes, in list order, which the Codes assertion below expects.
					options.CodesXml = options.ToXML(new ArrayList { codes.GetExternalCodeByCode("N"), codes.GetExternalCodeByCode("O") });
					options.NoOfWeeks = 2;
					options.Noofunauthabs = 3;
				});
				Assert.Equal("23/11/2026", page.Value("//Parameter/@Date_from_wb"));
				// The predicate picks the group whose StudentDetails include pupil 1004, so this
				// returns that group's description.
				Assert.Equal("7B", page.Value("//BaseGroup[StudentDetails/@PersonIDAttribute='1004']/@Description"));
				Assert.Equal("N O", Texts(page, "//Parameter/Codes/Code/@Code"));
				Assert.Contains("<td>Unauthorised absence</td>", page.Html);
				// The substring match requires both parameters to appear adjacent and in this
				// order in the journal.
				Assert.Contains("@no_of_weeks=2 @no_of_unauth_abs=3", school.Journal);
			}
		}

		[Fact]
		public void UnexplainedAbsencesGiveSessionsAddressesAndContactsOfTheChosenOptions()
		{
			using (var school = Reports.School())
			{
				Page page = Reports.Run(ATWReportEnum.UnexplainedAbsencesReport, "2026-11-23", "2026-12-04", "REGGRP", report =>
				{
					var options = (UnexplainedAbsencesReportParams)report.ReportParams;
					// Taking the first start session and the last end session widens the span to
					// the whole range.
					options.StartSessionType = options.StartSessions.Cast<TTSession>().First().AMPM;
					options.EndSessionType = options.EndSessions.Cast<TTSession>().Last().AMPM;
					// AtLeast with a minimum of 1 appears as wording in the Parameter node and as
					// value_range=1 in the journal.
					options.ValueRange = ReportValueRangeEnum.AtLeast;
					options.ValueRangeMin = 1;
					options.ShowPhoneAddressColumn = true;
					options.ShowParentalContacts = true;
				});
				Assert.Equal("At least 1 absence", page.Value("//Parameter/@ValueRange"));
				// Each SessionDate text holds the date followed by AM or PM, so three sessions
				// give six words.
				Assert.Equal("24/11/2026 AM 24/11/2026 PM 30/11/2026 AM", Texts(page, "//StudentDetails[@PersonIDAttribute='1002']/SessionDetails/Session/@SessionDate"));
				Assert.Equal("Flat 2, Rose Court, Mill Lane, Eastside, Northtown, Northshire, NT3 4CD", page.Value("//StudentDetails[@PersonIDAttribute='1003']/PhoneAndAddress/@Address"));
				// Two contacts for the pupil give the column numbers 1 and 2.
				Assert.Equal("1 2", Texts(page, "//StudentDetails[@PersonIDAttribute='1002']/ParentalContact/ContactInfo/@Column"));
				Assert.Contains("<td>12, High Street, Northtown, NT1 2AB</td>", page.Html);
				Assert.Contains("@start_session='AM' @end_session='PM' @value_range=1 @value_range_min=1 @show_phone_and_address=1 @show_parental_contacts=1", school.Journal);
			}
		}

		[Fact]
		public void WeeklyLessonAttendanceGivesEachGroupsWeeksAndEachPupilsPercentages()
		{
			using (var school = Reports.School())
			{
				Page page = Reports.Run(ATWReportEnum.StudentWeeklyLessonAttendance, "2026-11-23", "2026-12-06", "REGGRP", report =>
				{
					var options = (WeeklyLessonAttendanceReportParams)report.ReportParams;
					// Counting AEA as present is passed to the procedure as
					// count_aea_as_present=1.
					options.CountAEAasPresent = true;
					options.ShowTotalsAs = "Percentage";
				});
				// EndDate is the start of the last week in the range, not the Sunday given as the
				// end.
				Assert.Equal("30/11/2026", page.Value("//Parameters/@EndDate"));
				// WeekStart is printed as yyMMdd, one entry for each week of the range.
				Assert.Equal("261123 261130", Texts(page, "//BaseGroup[@Id='111']/WeekBegining/Column/@WeekStart"));
				// Percentages are zero-padded to two integer digits and one decimal place.
				Assert.Equal("05.0 35.0", Texts(page, "//StudentDetails[@PersonIDAttribute='1006']/AnalysisDetails/@Percent"));
				Assert.Contains("<td>58.3</td>", page.Html);
				Assert.Contains("@count_aea_as_present=1", school.Journal);
			}
		}

		[Fact]
		public void SchoolPerformanceInformationGivesTheSchoolTotalsAndEachPupilsAbsences()
		{
			using (Reports.School())
			{
				Page page = Reports.Run(ATWReportEnum.WelshSchoolPerformanceInformationReport, "2026-11-23", "2026-12-04", "SCHOOL");
				// ToShortDateString makes the expected text follow the current culture's date
				// format, as the report does.
				Assert.Equal(new DateTime(2026, 12, 4).ToShortDateString(), page.Value("//Header/Period/End"));
				Assert.Equal("School Performance Information", page.Value("//Header/ReportTitle"));
				Assert.Equal("4", page.Value("//PupilInformation[FullName='Ben Brown']/Unauthorised"));
				Assert.Contains("<td>Ben Brown</td>", page.Html);
			}
		}

		[Fact]
		public void ATakenSessionRegisterPrintsItsMarksAndInTheHistoryViewItsDays()
		{
			using (var school = Reports.School())
			{
				IRegisterData register = SessionRegister(new TakeRegisterProcess());
				// The same callback is reused below, and combined with a second callback that
				// overrides only ViewStyle.
				Action<ATWAbstractXMLReport> print = report =>
				{
					((TakeRegisterPrintParams)report.ReportParams).RegisterData = register;
					((TakeRegisterPrintParams)report.ReportParams).ViewStyle = RegisterView.Register;
				};
				Page page = Reports.Run(ATWReportEnum.TakeRegisterPrint, "2026-11-30", "2026-11-30", "REGGRP", print);
				Assert.Equal("Mrs. T Hill", page.Value("//Parameters/@Teacher"));
				// //@Type matches a Type attribute anywhere in the document, and Value takes the
				// first one.
				Assert.Equal("Session", page.Value("//@Type"));
				Assert.Equal("N -", Texts(page, "//Mark[@PersonID='1002']/@Mark"));
				// The register view prints no Bands node, so Value returns null.
				Assert.Null(page.Value("//Bands"));
				Assert.Contains("<td>Ben Brown</td>", page.Html);

				page = Reports.Run(ATWReportEnum.TakeRegisterPrint, "2026-11-30", "2026-11-30", "REGGRP",
					print + (report => ((TakeRegisterPrintParams)report.ReportParams).ViewStyle = RegisterView.History));
				// Each band name is a short weekday followed by day and month, one band for each
				// day in the history.
				Assert.Equal("Thu26/11 Fri27/11 Mon30/11", Texts(page, "//Band/@BandUniqueName"));
				Assert.Equal("C", page.Value("//Mark[@PersonID='1001' and @EventInstanceID='4008']/@Mark"));
				// These IDs come from the session row that SessionRegister builds.
				Assert.Contains("@EventInstanceID=4011 @BaseGroupID=110", school.Journal);

				Cache.SignIn(school.ServerName, "SYMETRO", "clerk", "clerk123");
				// The constructor failure arrives wrapped in TargetInvocationException, so the
				// real exception is checked through InnerException.
				var refused = Assert.Throws<System.Reflection.TargetInvocationException>(() => new ATWXMLReportProcess(ATWReportEnum.TakeRegisterPrint));
				Assert.IsType<ProcessUnavailableException>(refused.InnerException);
			}
		}

		[Fact]
		public void TheDinnerRegisterPrintsEachPupilsMealOnEachDateOfTheGrid()
		{
			using (var school = Reports.School())
			{
				// The process is kept because GetMealTakens is read after GetRegisterData has
				// filled it.
				var process = new TakeRegisterProcess();
				IRegisterData register = SessionRegister(process);
				var grid = new MealGridData();
				// The fixed columns mirror the visible attributes of the first attendee, which the
				// FixedColumn assertions expect.
				foreach (AbstractAttribute column in register.Attendees[0].Attributes.Where(column => column.Visible))
					grid.FixedColumns.Add(new MealGridData.FixedColumn(column.Description));
				foreach (DateTime day in new[] { new DateTime(2026, 11, 30), new DateTime(2026, 12, 1) })
					grid.Columns.Add(new MealGridData.Column(day, day.ToString("ddd dd/MM")));
				foreach (StudentMealTaken meal in process.GetMealTakens)
					grid.Cells.Add(new MealGridData.Cell(meal, meal.MealDate != register.TimelineEvent.StartDateTime.Date));
				Page page = Reports.Run(ATWReportEnum.TakeRegisterMealsPrint, "2026-11-30", "2026-11-30", "REGGRP", report =>
				{
					var options = (TakeRegisterMealsPrintParams)report.ReportParams;
					options.RegisterData = register;
					options.MealGridData = grid;
				});
				Assert.Equal("House Reg", Texts(page, "//FixedColumn/@DisplayName"));
				Assert.Equal("True", page.Value("//FixedColumn[@DisplayName='Reg']/@IsUDF"));
				Assert.Equal("P", page.Value("//Meal[@PersonID='1002' and @MealDate='2026-11-30T00:00:00']/@Meal"));
				// A date with no meal prints a single space, not an empty value.
				Assert.Equal(" ", page.Value("//Meal[@PersonID='1002' and @MealDate='2026-12-01T00:00:00']/@Meal"));
				Assert.Contains("<td>S (read only)</td>", page.Html);

				Cache.SignIn(school.ServerName, "SYMETRO", "clerk", "clerk123");
				var refused = Assert.Throws<System.Reflection.TargetInvocationException>(() => new ATWXMLReportProcess(ATWReportEnum.TakeRegisterMealsPrint));
				Assert.IsType<ProcessUnavailableException>(refused.InnerException);
			}
		}

		/// <summary>
		/// 7A's AM register of Monday 30/11/2026, as the host opens it from the tutor's timeline.
		/// </summary>
		private static IRegisterData SessionRegister(TakeRegisterProcess process)
		{
			// The column names are those that ATWPeriod reads from the row it is given.
			var session = new DataTable();
			session.Columns.Add("event_instance_id", typeof(int));
			session.Columns.Add("base_group_id", typeof(int));
			session.Columns.Add("base_group_desc");
			session.Columns.Add("event_desc");
			session.Columns.Add("event_code");
			session.Columns.Add("event_start", typeof(DateTime));
			// Instance 4011 and group 110 are the IDs the history test later finds in the journal.
			session.Rows.Add(4011, 110, "7A", "AM", "AttSession", new DateTime(2026, 11, 30, 9, 0, 0));
			var teacher = new DataTable();
			teacher.Columns.Add("person_id", typeof(int));
			teacher.Columns.Add("title");
			teacher.Columns.Add("forename");
			teacher.Columns.Add("surname");
			teacher.Rows.Add(301, "Mrs", "Tara", "Hill");
			// The first row of each table is wrapped as an attendance-domain period and teacher,
			// and the process builds the register from them.
			return process.GetRegisterData(new ATWPeriod(session.Rows[0], InformationDomainEnum.INFO_DOMAIN_ATTENDANCE),
				new EventTeacher(teacher.Rows[0], InformationDomainEnum.INFO_DOMAIN_ATTENDANCE));
		}

		private static string Texts(Page page, string xpath)
		{
			// Returns an empty string when the XPath matches no nodes.
			return string.Join(" ", page.Xml.SelectNodes(xpath).Cast<XmlNode>().Select(node => node.InnerText));
		}
	}
}
