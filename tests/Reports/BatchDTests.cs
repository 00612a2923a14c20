/*
 * Runs batch D attendance reports end to end against the sample school and checks both the XML
 * each report builds and the HTML rendered from it. Each test opens the school with
 * Reports.School() in a using block. It then calls Reports.Run with a report kind, a date range, a
 * group type code and, when needed, a callback that edits the report's params before the run.
 * Assertions read the XML by XPath through Page.Value and search Page.Html for exact table cells.
 * Status messages arrive through the static Cache.StatusMessageRaised event, which each listening
 * test detaches again in finally.
 */
using System;
using System.Collections;
using SYMETRO.Entities;
using SYMETRO.Processes;
using Xunit;

namespace Tests
{
	/// <summary>
	/// Reports of batch D (missed curriculum to pupil analysis by attendance code) on the sample school.
	/// </summary>
	public class BatchDTests
	{
		[Fact]
		public void MissedCurriculumListsEachMissedSessionWithItsLessonsPerGroup()
		{
			// Every run below needs the sample school open, and the using block bounds how long it
			// stays open.
			using (Reports.School())
			{
				// status keeps only the last message raised, because each raise overwrites it; the
				// message kind is ignored.
				string status = null;
				Action<string, UserMessageEventEnum> listen = (message, kind) => status = message;
				// The handler is attached just before the run and detached in finally, even when
				// Run throws. Left attached to the static event, it would go on capturing messages
				// from later runs.
				Cache.StatusMessageRaised += listen;
				Page page;
				try
				{
					// The range runs from Monday 23 Nov 2026 to Sunday 6 Dec 2026, two full weeks.
					// With REGGRP the page groups pupils under registration groups such as 7A and
					// 7B.
					page = Reports.Run(ATWReportEnum.MissedCurriculum, "2026-11-23", "2026-12-06", "REGGRP", report =>
					{
						// The callback receives the report process before it runs, and its
						// ReportParams must be cast to the params class this report uses.
						var options = (SessionMissingMarksParams)report.ReportParams;
						// AtLeast with Count 1 keeps pupils who missed one or more sessions, and
						// the page prints this as the scope text checked below.
						options.ValueRange = ReportValueRangeEnum.AtLeast;
						options.Count = 1;
					});
				}
				finally
				{
					Cache.StatusMessageRaised -= listen;
				}
				// The sample data holds a missing mark in 7B, so this status is raised during the
				// run.
				Assert.Equal("Missing mark has been found.", status);
				Assert.Equal("At least 1 session", page.Value("//Parameter/@ScopeSelected"));
				// The first missed session listed for the 7B pupil is Tuesday 24 Nov, AM.
				Assert.Equal("Tu 24/11/2026 AM", page.Value("//BaseGroup[@BaseGroupDescription='7B']//Attendee[@DisplayName='Dan Dale']//Session"));
				// The expected value is an empty string, not null: the second Period node exists
				// for that pupil but has no text.
				Assert.Equal("", page.Value("//Attendee[@DisplayName='Finn Ford']//Period[2]"));
				Assert.Contains("<td>7A/En1 Mr Shaw</td>", page.Html);
			}
		}

		[Fact]
		public void NewAbsenteesNumberEachPupilsAbsencesWithinTheClass()
		{
			using (Reports.School())
			{
				// CLASSES groups pupils by teaching class instead of registration group.
				Page page = Reports.Run(ATWReportEnum.NewAbsenteesReport, "2026-11-23", "2026-12-06", "CLASSES");
				// Column numbers a pupil's absences within one class, so the absence that starts
				// on 01/12/2026 is number 1 in class 130. The same pupil also appears under class
				// 131.
				Assert.Equal("1", page.Value("//BaseGroup[@BaseGroupID='130']/StudentDetails[@PersonIDAttribute='1002']/Absences[@StartofAbsence='01/12/2026']/@Column"));
				Assert.Equal("P4", page.Value("//BaseGroup[@BaseGroupID='131']/StudentDetails[@PersonIDAttribute='1002']/Absences/@PeriodName"));
				// Assert.Null expects no Absences node under group 130 to match the class text
				// 7A/En1.
				Assert.Null(page.Value("//BaseGroup[@BaseGroupID='130']//Absences[@Class='7A/En1']"));
				Assert.Contains("<td>P3</td>", page.Html);
			}
		}

		[Fact]
		public void OfficialRegisterPairsEachDaysMarksAndAddsTotalsHistoryAndKey()
		{
			using (Reports.School())
			{
				// This run covers a single week, Monday 30 Nov to Sunday 6 Dec 2026.
				Page page = Reports.Run(ATWReportEnum.OfficialRegisterReport, "2026-11-30", "2026-12-06", "REGGRP", report =>
				{
					var options = (OfficialRegisterReportParams)report.ReportParams;
					options.ShowTotals = true;
					options.ShowHistoryOfChanges = true;
					options.ShowKeyToCodes = true;
				});
				// EventStart keys are in yyMMdd form, so 261203 is 3 Dec 2026. The literal "M\\"
				// is two characters, M and a backslash, one mark for each session of the day.
				Assert.Equal("M\\", page.Value("//StudentDetails[@PersonIDAttribute='1001']/Column[@EventStart='261203']/@AttendanceMark"));
				// Pupil 1003 is expected to have no column at all on 4 Dec.
				Assert.Null(page.Value("//StudentDetails[@PersonIDAttribute='1003']/Column[@EventStart='261204']"));
				// 261206 is the Sunday, so group 111 counts no PM presents that day.
				Assert.Equal("0", page.Value("//BaseGroup[@BaseGroupID='111']/CountOfPresentsPM/Column[@Date='261206']/@PMMarkCount"));
				Assert.Equal("Late information from parent", page.Value("//History/Change/@ReasonForChange"));
				// XPath positions start at 1, so Keycode[3] is the third key row.
				Assert.Equal("N", page.Value("//KeyToCodes/Keycode[3]/Key2/@code"));
				Assert.Contains("<td>O\\</td>", page.Html);
			}
		}

		[Fact]
		public void PercentageAttendanceByViewTypeSessionsPerGroupOrLessonsWithGroupTotals()
		{
			using (Reports.School())
			{
				// This run keeps the default params, with no range limit, and the page prints the
				// range as the exact text matched below, spacing included.
				Page sessions = Reports.Run(ATWReportEnum.PercentageAttendance, "2026-11-23", "2026-12-06", "REGGRP");
				Assert.Equal("1", sessions.Value("//BaseGroup[@BaseGroupId='111']/@MissingMark"));
				Assert.Equal("95", sessions.Value("//BaseGroup[@BaseGroupId='112']//Attendee[@DisplayName='Finn Ford']/@Percentage"));
				Assert.Contains("<td>Any  percent</td>", sessions.Html);

				Page lessons = Reports.Run(ATWReportEnum.PercentageAttendance, "2026-11-23", "2026-12-06", "CLASSES", report =>
				{
					var options = (PercentageAttendanceParams)report.ReportParams;
					// PerLesson works from lessons rather than sessions. AtLeast 80 includes the
					// boundary: a pupil at exactly 80.00 is still listed.
					options.ViewType = ViewTypeEnum.PerLesson;
					options.ValueRange = ReportValueRangeEnum.AtLeast;
					options.ValueRangeMin = 80;
				});
				// Per-lesson percentages carry two decimals, while the per-session figure above
				// (95) carries none.
				Assert.Equal("80.00", lessons.Value("//BaseGroup[@BaseGroupId='130']/StudentDetail[@DisplayName='Ben Brown']/@Percentage"));
				Assert.Equal("90", lessons.Value("//BaseGroup[@BaseGroupId='131']/@GroupTotal"));
				Assert.Contains("<td>At least 80 percent</td>", lessons.Html);
			}
		}

		[Fact]
		public void PeriodsWithChosenCodeCountAndListEachPupilsPeriodsPerClass()
		{
			using (Reports.School())
			{
				Page page = Reports.Run(ATWReportEnum.PeriodswithChosenCodeReport, "2026-11-23", "2026-12-06", "CLASSES", report =>
				{
					var options = (PeriodswithChosenCodeReportParams)report.ReportParams;
					// Collects the cached lesson codes N and O into an ArrayList, the list type
					// that ToXML and ToXMLExternal take. Both XML forms are built from the same
					// list so that they name the same codes.
					var codes = new ArrayList();
					foreach (LessonCode code in AttendanceCache.Instance.LessonCodes)
						if (code.Code == "N" || code.Code == "O")
							codes.Add(code);
					options.CodesXML = options.ToXML(codes);
					options.ExternalCodesXML = options.ToXMLExternal(codes);
					options.ShowPeriodClassandMark = true;
				});
				// Totals counts a pupil's N or O lessons within one class: 2 for pupil 1002 in
				// class 130.
				Assert.Equal("2", page.Value("//BaseGroup[@BaseGroupID='130']/StudentDetails[@PersonIDAttribute='1002']/@Totals"));
				Assert.Equal("p1", page.Value("//BaseGroup[@BaseGroupID='130']//ChosenMarks[@EventStart='01/12/2026']/@PeriodNumber"));
				// Pupil 1001 has no N or O lesson, so no Totals attribute is written for that
				// pupil anywhere.
				Assert.Null(page.Value("//StudentDetails[@PersonIDAttribute='1001']/@Totals"));
				Assert.Contains("<td>Unauthorised absence</td>", page.Html);
			}
		}

		[Fact]
		public void PersistentAbsenceSplitsTheTermsAndCountsPupilsOverTheThresholds()
		{
			using (var school = Reports.School())
			{
				Page summary = Reports.Run(ATWReportEnum.PersistentAbsenceReport, "2026-11-23", "2026-12-06", "REGGRP",
					report => ((PersistentAbsenceReportParams)report.ReportParams).AcadYearInstanceId = 10);
				Assert.Equal("To: 25/10/2026", summary.Value("//Terms/Term[1]/@EndDate"));
				// AbsenceDetails[n] follows the order of the terms. Rows Id 1 and Id 2 are
				// threshold bands, and the detailed run below labels Id 2 with 29+.
				Assert.Equal("1", summary.Value("//BaseGroup[@BaseGroupID='112']/AbsenceDetails[2]/AbsenceDetail[@Id='1']/@Column1"));
				Assert.Equal("0", summary.Value("//BaseGroup[@BaseGroupID='111']/AbsenceDetails[1]/AbsenceDetail[@Id='2']/@Column1"));
				Assert.Contains("<td>No of pupils/students with 29+ absence</td>", summary.Html);

				Page details = Reports.Run(ATWReportEnum.PersistentAbsenceReport, "2026-11-23", "2026-12-06", "REGGRP",
					report => ((PersistentAbsenceReportProcess)report).TypeOfReport = PersistentAbsenceReportProcess.PersistentAbsenceReportEnum.Detailed);
				// A pupil with 30 absent sessions falls in the Id 2 band.
				Assert.Equal("30", details.Value("//BaseGroup[@BaseGroupID='111']//AbsenceDetail[@Id='2']/Students/Student[@DisplayName='Dan Dale']/@AbsentSessions"));
				Assert.Equal("(29+) 1-2", details.Value("//BaseGroup[@BaseGroupID='111']//AbsenceDetail[@Id='2']/@ColumnText2"));
				Assert.Contains("<td>Dan Dale</td>", details.Html);

				// With the terms load emptied, the run is expected to return null and raise "No
				// terms defined" instead of producing a page.
				Reports.Empty(school, "symetro.att_pix_load_acadyear_terms", 0);
				string status = null;
				Action<string, UserMessageEventEnum> listen = (message, kind) => status = message;
				Cache.StatusMessageRaised += listen;
				try
				{
					Assert.Null(Reports.Run(ATWReportEnum.PersistentAbsenceReport, "2026-11-23", "2026-12-06", "REGGRP"));
				}
				finally
				{
					Cache.StatusMessageRaised -= listen;
				}
				Assert.Equal("No terms defined", status);
			}
		}

		[Fact]
		public void PersistentAbsenceThresholdListsPupilsOverItForTheDatesOrByTerm()
		{
			using (Reports.School())
			{
				Page summary = Reports.Run(ATWReportEnum.PersistentAbsenceReportThreshold, "2026-11-23", "2026-12-06", "REGGRP",
					report => ((PersistentAbsenceThresholdReportProcess)report).PAThresholdReportParams = (PersistentAbsenceThresholdReportParams)report.ReportParams);
				Assert.Equal("Reg Groups: 7A, 7B, 8A", summary.Value("//groups/@GroupDescription"));
				Assert.Equal("Ben Brown", summary.Value("//students/student[1]/@Name"));
				Assert.Contains("<td>33.33</td>", summary.Html);

				// The range starts on 03/09/2026, the first day of Term 1, so the by-term run
				// covers the year to date.
				Page terms = Reports.Run(ATWReportEnum.PersistentAbsenceReportThreshold, "2026-09-03", "2026-12-06", "REGGRP", report =>
				{
					var options = (PersistentAbsenceThresholdReportParams)report.ReportParams;
					options.TypeOfReport = PersistentAbsenceThresholdReportTypeEnum.SummaryByTerm;
					// The year id and the year object are set together, and the page is expected
					// to name 2026/2027.
					options.DateRange.AttendanceYearID = 10;
					options.DateRange.SelectedAttendanceYear = AttendanceCache.Instance.AttendanceYears[1];
					((PersistentAbsenceThresholdReportProcess)report).PAThresholdReportParams = options;
				});
				Assert.Equal("All Terms Included : (03/09/2026 to 06/12/2026)", terms.Value("//SummaryInformation[1]/@Termdetail"));
				Assert.Equal("Term 1 (03/09/2026 - 23/10/2026)", terms.Value("//AbsenceDetails[1]//AbsenceDetail/@TermDateRangeHeader"));
				// starts-with finds the year-to-date block whatever dates follow in its header.
				Assert.Equal("Ben Brown", terms.Value("//AbsenceDetail[starts-with(@TermDateRangeHeader, 'Year to Date')]//Student[3]/@DisplayName"));
				Assert.Contains("<td>2026/2027</td>", terms.Html);
			}
		}

		[Fact]
		public void PostRegistrationAbsenceTotalsTheGroupsAndFlagsMissingMarks()
		{
			using (Reports.School())
			{
				Page page = Reports.Run(ATWReportEnum.PostRegistrationAbsence, "2026-11-23", "2026-12-06", "REGGRP");
				// The Total row sums the groups, 8A gets no row, and group 111's missing mark is
				// reported as ignored rather than counted.
				Assert.Equal("2", page.Value("//PostRegAbsence[@GroupName='Total']/@Unexplained"));
				Assert.Null(page.Value("//PostRegAbsence[@GroupName='8A']"));
				Assert.Equal("Missing marks have been ignored", page.Value("//MissingMark[@BaseGroupID='111']/@MissingMarks"));
				Assert.Contains("<td>Total</td>", page.Html);
			}
		}

		[Fact]
		public void PupilAnalysisByAMPMGivesPercentagesOrNumbersPerPupilAndGroup()
		{
			using (Reports.School())
			{
				Page percentages = Reports.Run(ATWReportEnum.PupilAnalysisByAMPMReport, "2026-11-23", "2026-12-06", "REGGRP");
				// The default output gives percentages with one decimal.
				Assert.Equal("90.0", percentages.Value("//Group[GroupName='Registration group 7B']/PupilInformation[FullName='Cara Cole']/PupilPMMarks/Possible"));
				Assert.Equal("1", percentages.Value("//Group[GroupName='Registration group 7B']/TotalMissingMarks"));
				Assert.Contains("<td>94.7</td>", percentages.Html);

				Page numbers = Reports.Run(ATWReportEnum.PupilAnalysisByAMPMReport, "2026-11-23", "2026-12-06", "REGGRP",
					report => ((LessonMarksbyCategoryParams)report.ReportParams).ShowDataAsNumbers = true);
				Assert.Equal("1", numbers.Value("//PupilInformation[FullName='Ben Brown']/PupilAMMarks/UnauthorisedAbsences"));
				Assert.Equal("19", numbers.Value("//Group[GroupName='Registration group 7B']/GroupPMTotals/Possible"));
			}
		}

		[Fact]
		public void PupilAnalysisByAttendanceCodeGivesEachCodeUsedPerPupilAndGroup()
		{
			using (Reports.School())
			{
				Page percentages = Reports.Run(ATWReportEnum.PupilAnalysisByAttendanceCodeReport, "2026-11-23", "2026-12-06", "REGGRP");
				// This report prints its percentages with two decimals.
				Assert.Equal("95.00", percentages.Value("//PupilInformation[FullName='Cara Cole']/Possible"));
				Assert.Contains("<td>47.50</td>", percentages.Html);

				Page numbers = Reports.Run(ATWReportEnum.PupilAnalysisByAttendanceCodeReport, "2026-11-23", "2026-12-06", "REGGRP", report =>
				{
					var options = (PupilAnalysisByAttendanceCodeParams)report.ReportParams;
					options.ShowDataAsNumbers = true;
					options.ShowKeyToCodes = true;
				});
				// A code the pupil never received still gets a Mark row, with a value of 0.
				Assert.Equal("0", numbers.Value("//PupilInformation[FullName='Amy Adams']/PupilAttendanceCodes/Mark[Code='L']/MarkValue"));
				Assert.Equal("2", numbers.Value("//Group[GroupName='7B']/Totals/Mark[Code='I']/MarkValue"));
				Assert.Equal("C", numbers.Value("//KeyToCodes/Keycode[2]/Key2/Code"));
			}
		}
	}
}
