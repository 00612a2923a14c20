/*
 * Runs each batch B attendance report against a sample school and checks the XML each report
 * builds and the HTML rendered from it. Every test opens Reports.School() in a using block, and
 * all Reports.Run calls for that test happen inside it. Reports.Run takes the report kind, a start
 * and end date, a scope code and an optional callback that edits the report's parameters before it
 * runs. A test may run one report several times with different callbacks. UseOwnAnswer copies a
 * procedure answer into the school's data folder, so it must come before the run that needs that
 * answer.
 */
using System;
using System.Collections;
using System.IO;
using SYMETRO.Entities;
using SYMETRO.Processes;
using Xunit;

namespace Tests
{
	/// <summary>
	/// Attendance reports of batch B, run on the sample school as the host drives them.
	/// </summary>
	public class BatchBTests
	{
		/// <summary>
		/// Runs the comments report twice: first by registration group with sessions and one
		/// teacher chosen, then for individually chosen pupils with default options. With REGGRP,
		/// each pupil's comments sit under their group's BaseGroup.
		/// </summary>
		[Fact]
		public void CommentsArePrintedPerGroupAndPupilOrForEachChosenPupil()
		{
			using (Reports.School())
			{
				// The callback casts ReportParams to the comments report's own parameter type; any
				// other type makes the cast throw before the report runs.
				Page page = Reports.Run(ATWReportEnum.CommentsReport, "2026-11-23", "2026-12-06", "REGGRP", report =>
				{
					var options = (CommentsReportParams)report.ReportParams;
					options.Sessions = true;
					// Teacher 301 is expected to print as the supervisor name J Smith, while the
					// second run, with no teacher set, prints All Staff.
					options.TeacherID = 301;
				});
				Assert.Equal("J Smith", page.Value("//Parameter/@SupervisorName"));
				Assert.Equal("Orthodontist, letter seen", page.Value("//BaseGroup[@BaseGroupID='111']/StudentDetails[@PersonIDAttribute='1004']/Comments/@Comment"));
				// Event starts are written day/month/year in the XML.
				Assert.Equal("25/11/2026", page.Value("//BaseGroup[@BaseGroupID='110']/StudentDetails[@PersonIDAttribute='1002']/Comments/@EventStart"));
				Assert.Contains("<td>Collected by parent at break</td>", page.Html);

				// Chosen pupils: one block under the scope's name, each pupil with all of their comments.
				page = Reports.Run(ATWReportEnum.CommentsReport, "2026-11-23", "2026-12-06", "INDIVL");
				// Individually chosen pupils have no group, so their block carries group id 0.
				Assert.Equal("0", page.Value("//Header/BaseGroup/@BaseGroupID"));
				// Counting the Comments nodes, rather than reading one value, checks that both of
				// pupil 1001's comments in the period are kept.
				Assert.Equal(2, page.Xml.SelectNodes("//BaseGroup/StudentDetails[@PersonIDAttribute='1001']/Comments").Count);
				Assert.Equal("All Staff", page.Value("//Parameter/@SupervisorName"));
				Assert.Contains("<td>Arrived without a book</td>", page.Html);
			}
		}

		/// <summary>
		/// Runs the statutory explanation report by group for three chosen session codes, and
		/// checks each code's description, the teacher's name and the explanations listed per
		/// group.
		/// </summary>
		[Fact]
		public void StatutoryExplanationsArePrintedForTheChosenCodes()
		{
			using (Reports.School())
			{
				Page page = Reports.Run(ATWReportEnum.StatutoryExplanationReport, "2026-11-23", "2026-12-06", "REGGRP", report =>
				{
					var options = (StatExplanationReportParams)report.ReportParams;
					options.Sessions = true;
					options.TeacherID = 302;
					// The chosen codes travel as XML: each external code is resolved to its
					// session code object through the attendance cache, and the list is then
					// turned into CodesXml by the parameters' ToXML.
					var codes = new ArrayList();
					foreach (string code in new[] { "I", "M", "C" })
						codes.Add(AttendanceCache.Instance.SessionCodes.GetCodeByExternalCode(code));
					options.CodesXml = options.ToXML(codes);
				});
				Assert.Equal("Medical/dental appointment", page.Value("//Parameter/Codes/Code[@Code='M']/@CodeDescription"));
				Assert.Equal("M Jones", page.Value("//Parameter/@SupervisorName"));
				Assert.Equal(2, page.Xml.SelectNodes("//BaseGroup[@BaseGroupID='110']/StudentDetails/Statutory_Explanations[@Code='I']").Count);
				// With sessions chosen, PeriodNumber holds the session half rather than a lesson
				// period.
				Assert.Equal("PM", page.Value("//BaseGroup[@BaseGroupID='111']/StudentDetails[@PersonIDAttribute='1003']/Statutory_Explanations/@PeriodNumber"));
				Assert.Contains("<td>Grandparent funeral, agreed by head</td>", page.Html);
			}
		}

		/// <summary>
		/// Runs the individual register with the analysis and the key to codes turned on. Each
		/// pupil's marks sit in numbered CalendarWeek blocks, one per week of the two-week range,
		/// and each WeekColumn id names a period column listed once under WeekCols.
		/// </summary>
		[Fact]
		public void TheIndividualRegisterLaysEachPupilsMarksOutWeekByWeek()
		{
			using (Reports.School())
			{
				Page page = Reports.Run(ATWReportEnum.IndividualRegister, "2026-11-23", "2026-12-06", "REGGRP", report =>
				{
					var options = (IndividualStudentReportParams)report.ReportParams;
					options.ShowAnalysis = true;
					options.ShowKeyToCodes = true;
				});
				// The XPath prefix selects pupil 1002, so the assertions that use it read that
				// pupil's weeks and summaries.
				string ben = "//StudentDetail[@PersonIDAttribute='1002']";
				Assert.Equal("SESSION", page.Value(ben + "/LessonWeekViewMarks/CalendarWeek[1]/WeekColumn[@IDAttribute='3']/@PeriodTypeAttribute"));
				// A + mark means more than one mark in the slot, as the key to codes asserted
				// below describes.
				Assert.Equal("+", page.Value(ben + "/LessonWeekViewMarks/CalendarWeek[2]/WeekColumn[@IDAttribute='8']/@AttendanceMark"));
				Assert.Equal("\u25A1", page.Value("//StudentDetail[@PersonIDAttribute='1004']/LessonWeekViewMarks/CalendarWeek[1]/WeekColumn[@IDAttribute='2']/@AttendanceMark"));
				// The column header for id 3 is named P, and in pupil 1002's week 1 the same
				// column is a SESSION column.
				Assert.Equal("P", page.Value("//WeekCols/weekCol[@IDAttribute='3']/@PeriodColumnNameAttribute"));
				// Missing_Marks is a count held as an attribute string on the pupil node.
				Assert.Equal("2", page.Value("//StudentDetail[@PersonIDAttribute='1004']/@Missing_Marks"));
				// With ShowAnalysis on, this pupil's lesson summary has two rows and the session
				// summary gives a percentage to one decimal place.
				Assert.Equal(2, page.Xml.SelectNodes(ben + "/LessonSummary/Row").Count);
				Assert.Equal("75.0", page.Value(ben + "/SessionSummary/Row/@Percent"));
				Assert.Equal("More than one mark", page.Value("//KeyToCodes/Keycode/*[@code='+']/@description"));
				Assert.Contains("<td>7A/En1</td>", page.Html);
				// The stylesheet prints each mark with its period type under it in small type.
				Assert.Contains("<td>+<br><small>LESSON</small></td>", page.Html);
			}
		}

		/// <summary>
		/// Runs the full register by registration group and then for individually chosen pupils
		/// over the same two weeks. Days and period columns are numbered across the whole range,
		/// and each day heading carries its number and date.
		/// </summary>
		[Fact]
		public void TheFullRegisterLaysEachGroupsMarksOutDayByDay()
		{
			using (Reports.School())
			{
				Page page = Reports.Run(ATWReportEnum.FullRegisterReport, "2026-11-23", "2026-12-06", "REGGRP");
				Assert.Equal("Tuesday 01/12", page.Value("//CalendarDates/CalendarDate[@ID='7']/@Description"));
				string eve = "//BaseGroup[@BaseGroupID='112']/StudentDetail[@PersonIDAttribute='1005']";
				// Column 36 is a session column named A, and the HTML shows its mark over 'SESSION
				// A'.
				Assert.Equal("M", page.Value(eve + "/Column[@IDAttribute='36']/@AttendanceMark"));
				Assert.Equal("A", page.Value(eve + "/Column[@IDAttribute='36']/@PeriodColumnNameAttribute"));
				Assert.Equal("+", page.Value("//BaseGroup[@BaseGroupID='110']/StudentDetail[@PersonIDAttribute='1002']/Column[@IDAttribute='38']/@AttendanceMark"));
				Assert.Equal("P", page.Value("//Columns/Column[@IDAttribute='37']/@PeriodColumnNameAttribute"));
				// The heading for day 7 spans six period columns.
				Assert.Contains("<th colspan=\"6\">7: Tuesday 01/12</th>", page.Html);
				Assert.Contains("<td>M<br><small>SESSION A</small></td>", page.Html);

				// pupils chosen one by one stand under group 0, each under their own id
				page = Reports.Run(ATWReportEnum.FullRegisterReport, "2026-11-23", "2026-12-06", "INDIVL");
				// The INDIVL run keeps the same StudentDetail layout under BaseGroup 0, with the
				// pupil's chosen name.
				Assert.Equal("Ben Brown", page.Value("//BaseGroup[@BaseGroupID='0']/StudentDetail[@PersonIDAttribute='1002']/@ChosenNameAttribute"));
			}
		}

		/// <summary>
		/// Runs the group analysis by code on the sample answer, then runs it again on the answer
		/// copied from data/boysandgirls with boys and girls apart, percentages and the key to
		/// codes. The second run gets the split answer only because UseOwnAnswer has replaced the
		/// procedure's answer first.
		/// </summary>
		[Fact]
		public void GroupAnalysisByCodeCountsEachCodePerGroupForAllPupilsOrForBoysAndGirlsApart()
		{
			// The school object is kept so that UseOwnAnswer can reach its data folder.
			using (var school = Reports.School())
			{
				Page page = Reports.Run(ATWReportEnum.GroupAnalysisbyCodeReport, "2026-11-23", "2026-12-06", "REGGRP");
				// The scope type joins the chosen group names with +.
				Assert.Equal("Reg Group 7A+7B+8A", page.Value("//Parameters/@ScopeType"));
				Assert.Equal("2", page.Value("//GroupsMale/Group[@GroupName='8A']/GroupMark[@Code='G']/@MarkValue"));
				Assert.Equal("0", page.Value("//GroupsMale/Group[@GroupName='7B']/GroupMark[@Code='N']/@MarkValue"));
				// Even when boys and girls are not split, the combined counts are read from the
				// nodes named Male.
				Assert.Equal("54", page.Value("//GroupTotalsMale/GroupTotalMale[@Code='/']/@Totals"));
				Assert.Contains("<td>Reg Group 7A+7B+8A</td>", page.Html);

				// Boys and girls apart (the procedure then answers with 13 result sets), as percentages, with the key.
				UseOwnAnswer(school, "symetro.att_pix_Group_Analysis_by_Code_Report");
				page = Reports.Run(ATWReportEnum.GroupAnalysisbyCodeReport, "2026-11-23", "2026-12-06", "REGGRP", report =>
				{
					var options = (GroupReportParams)report.ReportParams;
					options.ShowGirlsandBoysSeperately = true;
					options.ShowPercentages = true;
					options.ShowKeyToCodes = true;
				});
				// In this run the values are percentages with three decimals, where the first run
				// gave whole counts.
				Assert.Equal("10.526", page.Value("//GroupsMale/Group[@GroupName='8A']/GroupMark[@Code='G']/@MarkValue"));
				Assert.Equal("10.000", page.Value("//GroupsFemale/Group[@GroupName='7A']/GroupMark[@Code='I']/@MarkValue"));
				// Missing marks are counted separately for each sex in the parameters, and the
				// girls have none.
				Assert.Equal("0", page.Value("//Parameters/@MissingMarksFemale"));
				// ShowKeyToCodes adds one Keycode node per code in the key, five in this answer.
				Assert.Equal(5, page.Xml.SelectNodes("//KeyToCodes/Keycode").Count);
				Assert.Contains("<h2>Girls</h2>", page.Html);
			}
		}

		/// <summary>
		/// Runs the group analysis by star field for FSM, first as percentages and then, on the
		/// copied boys-and-girls answer, as numbers split by sex. The fsm callback is reused by the
		/// second run, so both runs share the same field, session range and selected codes.
		/// </summary>
		[Fact]
		public void GroupAnalysisByStarFieldShowsEachCategoryOfEachGroupAsPercentagesOrAsNumbersForBoysAndGirls()
		{
			using (var school = Reports.School())
			{
				Action<ATWAbstractXMLReport> fsm = report =>
				{
					var options = (GroupAnalysisByStarFieldReportParams)report.ReportParams;
					options.StarTypeCode = "FSM";
					// The start and end halves come from the session events with ids 1 and 3 in
					// the parameters' own start and end lists, and the callback reads AMPM from
					// each.
					options.StartSessionType = options.StartSessions.FindSessionEventID(1).AMPM;
					options.EndSessionType = options.EndSessions.FindSessionEventID(3).AMPM;
					options.SelectedCode1 = "I";
					options.SelectedCode2 = "N";
				};
				Page page = Reports.Run(ATWReportEnum.GroupAnalysisbySTARField, "2026-11-23", "2026-12-06", "REGGRP", fsm);
				string sevenA = "//Groups/Group[GroupName='7A']";
				// Each group has an All pupils row and one row per star category, given as
				// percentages with one decimal.
				Assert.Equal("90.0", page.Value(sevenA + "/GroupInformation[StarGroupCode='All pupils']/Attendances"));
				Assert.Equal("10.0", page.Value(sevenA + "/GroupInformation[StarGroupCode='FSM']/Unauthorised"));
				// Missing is the group's missing mark count.
				Assert.Equal("1", page.Value(sevenA + "/Missing"));
				Assert.Equal("I", page.Value("//Parameters/Code1"));
				Assert.Contains("<td>Not FSM</td>", page.Html);

				UseOwnAnswer(school, "symetro.att_pix_Group_Analysis_by_Star_Field");
				page = Reports.Run(ATWReportEnum.GroupAnalysisbySTARField, "2026-11-23", "2026-12-06", "REGGRP", report =>
				{
					// Calling fsm first and then setting the split and number options layers the
					// second run's choices over the first run's.
					fsm(report);
					var options = (GroupAnalysisByStarFieldReportParams)report.ReportParams;
					options.ShowBoysandGirlsSeperately = true;
					options.ShowDataAsNumbers = true;
				});
				// Once ShowDataAsNumbers is on, the values are whole counts, and each sex gets its
				// own information rows and missing mark count.
				Assert.Equal("2", page.Value(sevenA + "/GirlsInformation[StarGroupCode='All pupils']/ExtraCodeOne"));
				Assert.Equal("2", page.Value(sevenA + "/BoysInformation[StarGroupCode='FSM']/ExtraCodeTwo"));
				Assert.Equal("0", page.Value(sevenA + "/GirlsMissingMarks"));
				Assert.Equal("1", page.Value(sevenA + "/BoysMissingMarks"));
				Assert.Contains("<td>Boys</td>", page.Html);
			}
		}

		/// <summary>
		/// Runs the analysis by vulnerability with the star field parameter type, leaving the first
		/// selected code blank and setting the second to N.
		/// </summary>
		[Fact]
		public void GroupAnalysisByVulnerabilityShowsEachVulnerableGroupOfEachGroup()
		{
			using (Reports.School())
			{
				Page page = Reports.Run(ATWReportEnum.GroupAnalysisbyVulnerability, "2026-11-23", "2026-12-06", "REGGRP", report =>
				{
					var options = (GroupAnalysisByStarFieldReportParams)report.ReportParams;
					options.SelectedCode1 = "";
					options.SelectedCode2 = "N";
				});
				// Vulnerability percentages have two decimals, unlike the one decimal of the FSM
				// analysis.
				Assert.Equal("10.00", page.Value("//Groups/Group[GroupName='7B']/GroupInformation[StarGroupCode='CLA']/Authorised"));
				Assert.Equal("15.79", page.Value("//Groups/Group[GroupName='8A']/GroupInformation[StarGroupCode='SEN']/Unauthorised"));
				// With SelectedCode1 empty, Code1 in the parameters shows N, the code set as the
				// second choice.
				Assert.Equal("N", page.Value("//Parameters/Code1"));
				Assert.Contains("<td>CLA</td>", page.Html);
			}
		}

		/// <summary>
		/// Runs the category analysis three times: by sessions with defaults, by lessons, and by
		/// sessions with boys and girls apart on the copied answer. A group with missing marks gets
		/// a message in place of a count, and a group without them gets an empty value.
		/// </summary>
		[Fact]
		public void GroupAnalysisByAttendanceCategoryTotalsSessionsOrLessonsPerGroup()
		{
			using (var school = Reports.School())
			{
				Page page = Reports.Run(ATWReportEnum.GroupLessonReportByCategory, "2026-11-23", "2026-12-06", "REGGRP");
				Assert.Equal("7A+7B+8A", page.Value("//SelectedBrowserGroups/@BrowserGroups"));
				Assert.Equal("86.8", page.Value("//GroupType[@Type='Girls']/Group[@BaseGroupID='112']/@PercentAttend"));
				Assert.Equal("88.1", page.Value("//GroupType/GrandTotals/@TotalPercentPresent"));
				// MissingMarkCount carries a message, not a number.
				Assert.Equal("Missing marks have been ignored", page.Value("//GroupType/MissingMarks/MissingMark/@MissingMarkCount"));
				Assert.Contains("<h2>All pupils</h2>", page.Html);

				// Only ViewType changes between the first and second runs, and the lessons run
				// gives raw counts such as Present.
				Action<ATWAbstractXMLReport> lessons = report => ((GroupLessonMarksByCategoryParams)report.ReportParams).ViewType = ViewTypeEnum.Lesson;
				page = Reports.Run(ATWReportEnum.GroupLessonReportByCategory, "2026-11-23", "2026-12-06", "REGGRP", lessons);
				Assert.Equal("72", page.Value("//BaseGroups/BaseGroup[@BaseGroupID='110']/@Present"));
				Assert.Equal("4", page.Value("//GrandTotals/@TotalLate"));
				Assert.Equal("Missing marks have been ignored", page.Value("//MissingMark[@BaseGroupID='111']/@MissingMarks"));
				// Value returns an empty string here, not null, so the MissingMark node for group
				// 110 exists but its attribute is blank.
				Assert.Equal("", page.Value("//MissingMark[@BaseGroupID='110']/@MissingMarks"));
				Assert.Contains("<th>Count AEA as present</th>", page.Html);

				// From this point on, the procedure's answer in this block is the boys-and-girls
				// one.
				UseOwnAnswer(school, "symetro.att_pix_group_analysis_by_attendance_category");
				page = Reports.Run(ATWReportEnum.GroupLessonReportByCategory, "2026-11-23", "2026-12-06", "REGGRP",
					report => ((GroupLessonMarksByCategoryParams)report.ReportParams).ShowBoysGirlsSeparate = true);
				Assert.Equal("15.8", page.Value("//GroupType[@Type='Boys']/Group[@BaseGroupID='112']/@PercentUnauthorised"));
				Assert.Equal("Missing marks have been ignored", page.Value("//GroupType[@Type='Boys']/MissingMarks/MissingMark/@MissingMarkCount"));
				Assert.Equal("", page.Value("//GroupType[@Type='Girls']/MissingMarks/MissingMark/@MissingMarkCount"));
				Assert.Contains("<h2>Boys</h2>", page.Html);
			}
		}

		/// <summary>
		/// Runs the history of changes by group with defaults, then with sessions and lessons and
		/// without changes from N marks. In the first run, a pupil's name and register date print
		/// only on the first of their History rows, and later rows leave them blank.
		/// </summary>
		[Fact]
		public void HistoryOfChangesNamesEachPupilAndSessionOnceAndFollowsTheChosenRegisters()
		{
			using (Reports.School())
			{
				Page page = Reports.Run(ATWReportEnum.HistoryOfChanges, "2026-11-23", "2026-12-06", "REGGRP");
				string ben = "//BaseGroup[@BaseGroupID='110']/History";
				Assert.Equal("Ben Brown", page.Value(ben + "[1]/@ChosenNameAttribute"));
				Assert.Equal("", page.Value(ben + "[2]/@ChosenNameAttribute"));
				Assert.Equal("", page.Value(ben + "[2]/@RegisterDate"));
				Assert.Equal("Late information from parent", page.Value(ben + "[1]/@Reason"));
				// A change without a reason is expected to carry a single space, not an empty
				// string.
				Assert.Equal(" ", page.Value(ben + "[3]/@Reason"));
				// Include N defaults to Yes, and the second run turns it off, so the HTML then
				// says No.
				Assert.Contains("<td>Include changes from 'N' mark: Yes</td>", page.Html);

				page = Reports.Run(ATWReportEnum.HistoryOfChanges, "2026-11-23", "2026-12-06", "REGGRP", report =>
				{
					var options = (HistoryOfChangesReportParams)report.ReportParams;
					options.SessionsandLessons = true;
					options.IncludeN = false;
				});
				Assert.Equal("Sessions and Lessons", page.Value("//Parameter/@SessionLesson"));
				// With SessionsandLessons on, lesson changes appear with their class name.
				Assert.Equal("7A/Ma1", page.Value("//History[@PersonIDAttribute='1001']/@Class"));
				Assert.Equal("Ben Brown", page.Value("//History[@PersonIDAttribute='1002']/@ChosenNameAttribute"));
				Assert.Contains("<td>Include changes from 'N' mark: No</td>", page.Html);
			}
		}

		/// <summary>
		/// Runs the individual attendance summary for chosen pupils, first with defaults, where
		/// lates and sessions are left out, and then with lates, sessions and AEA counted. The
		/// second callback keeps the parameters in a local variable so the test can read
		/// Missing_Marks_Exists after the run.
		/// </summary>
		[Fact]
		public void TheIndividualAttendanceSummaryShowsEachPupilsSubjectsAndWhenAskedSessionsAndLates()
		{
			using (Reports.School())
			{
				Page page = Reports.Run(ATWReportEnum.IndividualAttendanceSummary, "2026-11-23", "2026-12-06", "INDIVL");
				Assert.Equal("95.00", page.Value("//StudentDetail[@PersonID='1001']/Lessons/Row[@Subject='MA']/@Percentage"));
				// Assert.Null relies on Value returning null when no node matches, so these lines
				// check that the attribute and node are absent, not merely empty.
				Assert.Null(page.Value("//StudentDetail/Lessons/Row/@Lates"));
				Assert.Null(page.Value("//StudentDetail/Sessions"));

				IndividualAttendanceSummaryReportParams options = null;
				page = Reports.Run(ATWReportEnum.IndividualAttendanceSummary, "2026-11-23", "2026-12-06", "INDIVL", report =>
				{
					options = (IndividualAttendanceSummaryReportParams)report.ReportParams;
					options.ShowLates = true;
					options.ShowSession = true;
					options.CountAEA = true;
				});
				Assert.Equal("90.00", page.Value("//StudentDetail[@PersonID='1004']/Lessons/Row[@Subject='MA']/@Percentage"));
				Assert.Equal("80.00", page.Value("//StudentDetail[@PersonID='1002']/Sessions/Row[@SessionType='PM']/@Percentage"));
				Assert.Equal("1", page.Value("//StudentDetail[@PersonID='1002']/Sessions/Row[@SessionType='AM']/@Lates"));
				// Missing_Marks_Exists is read from the same parameters object after the run has
				// finished.
				Assert.True(options.Missing_Marks_Exists);
				Assert.Contains("<th>Lates</th>", page.Html);
			}
		}

		/// <summary>
		/// Puts the procedure's answer from tests/data/boysandgirls in place of the sample school's.
		/// </summary>
		private static void UseOwnAnswer(StandIn school, string procedure)
		{
			// The source is the procedure's file in data/boysandgirls under the test's base
			// directory. Overwrite is set to true, so the copy replaces the sample school's file
			// of the same name.
			File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", "boysandgirls", procedure + ".xml"),
				Path.Combine(school.DataFolder, procedure + ".xml"), true);
		}
	}
}
