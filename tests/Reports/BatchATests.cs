using System;
using SYMETRO.Entities;
using SYMETRO.Processes;
using Xunit;

namespace Tests
{
	/// <summary>
	/// Reports of batch A on the sample school, as the host drives them.
	/// </summary>
	public class BatchATests
	{
		[Fact]
		public void AbsenceTiersListTheirPupilsUnderTheTierHeaderWithThePercentageMissed()
		{
			using (Reports.School())
			{
				Page page = Reports.Run(ATWReportEnum.AbsenceTierReport, "2026-11-23", "2026-12-06", "REGGRP", report =>
				{
					// The callback casts ReportParams to the report's own type, sets the current
					// attendance year and hands the object back through the process's own
					// property.
					var tierParams = (AbsenceTierReportParams)report.ReportParams;
					tierParams.DateRange.SelectedAttendanceYear = AttendanceCacheProcess.Instance.GetCurrentAttendanceYear;
					((AbsenceTierReportProcess)report).AbsenceTierReportParams = tierParams;
				});
				Assert.Equal("Reg Groups: 7A, 7B, 8A", page.Value("//BaseGroup/@BaseGroupDescription"));
				// The tier header is found through the pupil's display name, and that pupil's
				// 25.00 percentage lies in the 20%+ band the header names.
				Assert.Equal("Tier 3 – Severe Chronic Pupils with 20%+ absence (4+ days per month)", page.Value("//AbsenceDetail[Students/Student/@DisplayName='Dan Dale']/@TierHeader"));
				Assert.Equal("25.00", page.Value("//Student[@DisplayName='Dan Dale']/@PercentageSessionsMissed"));
				// There are three detail blocks in all, and the HTML also prints a Tier 2 heading.
				Assert.Equal(3, page.Xml.SelectNodes("//AbsenceDetail").Count);
				Assert.Contains("<h3>Tier 2 – Chronic Pupils with 10% - 19.99% absence (2-3 days per month)</h3>", page.Html);
				Assert.Contains("<td>25.00</td>", page.Html);
			}
		}

		[Fact]
		public void AClassRegisterShowsEachPupilsMarkUnderItsLessonAndAnEmptyBoxWhereNoneWasTaken()
		{
			using (Reports.School())
			{
				Page page = Reports.Run(ATWReportEnum.ClassRegisterReport, "2026-11-23", "2026-12-06", "CLASSES", report =>
				{
					((ClassRegisterReportParams)report.ReportParams).ShowTotals = true;
					report.ReportParams.ShowKeyToCodes = true;
				});
				// Columns are matched by IDAttribute here and by EventInstance below; both select
				// a lesson within a pupil's row.
				Assert.Equal("N", page.Value("//BaseGroup[@BaseGroupID='130']/StudentDetail[@PersonIDAttribute='1002']/Column[@IDAttribute='1']/@AttendanceMark"));
				// U+25A1 is the empty box printed where no mark was taken for that lesson.
				Assert.Equal("\u25A1", page.Value("//StudentDetail[@PersonIDAttribute='1003']/Column[@EventInstance='6004']/@AttendanceMark"));
				Assert.Equal("2", page.Value("//StudentDetail[@PersonIDAttribute='1003']/TotalMarks/@PresentAttendance"));
				Assert.Equal("G", page.Value("//KeyToCodes/Keycode[2]/Key2/@code"));
				Assert.Contains("<td>Ms Nia Price<br></td>", page.Html);
			}
		}

		[Fact]
		public void MarksCompareByColumnInNameOrderOrInTheOrderOfTheChosenColumn()
		{
			using (Reports.School())
			{
				// orderBy returns an options callback that sets the order and takes the first and
				// third timetable periods as the left and right columns, copying their
				// descriptions for the headings.
				Func<string, Action<ATWAbstractXMLReport>> orderBy = order => report =>
				{
					var columns = (CompareMarksbyColumnReportParams)report.ReportParams;
					columns.OrderBy = order;
					columns.ColumnLeft = columns.TTPeriods[0].EventID;
					columns.ColumnLeftAttribute.Description = columns.TTPeriods[0].Description;
					columns.ColumnRight = columns.TTPeriods[2].EventID;
					columns.ColumnRightAttribute.Description = columns.TTPeriods[2].Description;
				};
				Page byName = Reports.Run(ATWReportEnum.CompareMarksbyColumnReport, "2026-11-23", "2026-11-23", "REGGRP", orderBy("Name"));
				Assert.Equal("L", byName.Value("//StudentDetails[@PersonIDAttribute='1005']/LeftMark/@Mark"));
				// Person 1005 has a left mark but no right one, so the attribute is absent and
				// Value returns null.
				Assert.Null(byName.Value("//StudentDetails[@PersonIDAttribute='1005']/RightMark/@Mark"));
				Assert.Contains("<td>Period 3</td>", byName.Html);

				Page byColumn2 = Reports.Run(ATWReportEnum.CompareMarksbyColumnReport, "2026-11-23", "2026-11-23", "REGGRP", orderBy("By Column 2"));
				Assert.Equal("1002", byColumn2.Value("//BaseGroup[@Id='110']/StudentDetails[1]/@PersonIDAttribute"));
				// Ordered by column 2, person 1005, who has no right mark, is not listed at all.
				Assert.Equal(0, byColumn2.Xml.SelectNodes("//StudentDetails[@PersonIDAttribute='1005']").Count);
			}
		}

		[Fact]
		public void ContinuousAbsenceCountsRunsOfUnauthorisedSessionsWithinTheValueRange()
		{
			using (Reports.School())
			{
				// range builds a callback that sets the value-range mode and its session count.
				Func<ReportValueRangeEnum, int, Action<ATWAbstractXMLReport>> range = (mode, sessions) => report =>
				{
					((SessionAbsencesReportParams)report.ReportParams).ValueRange = mode;
					((SessionAbsencesReportParams)report.ReportParams).ValueRangeMin = sessions;
				};
				Page page = Reports.Run(ATWReportEnum.ContinuousAbsence, "2026-11-23", "2026-12-06", "REGGRP", range(ReportValueRangeEnum.AtLeast, 3));
				// With at least 3, runs of 3 and 5 sessions qualify, which gives exactly two
				// pupils.
				Assert.Equal("3", page.Value("//StudentDetails[@PersonIDAttribute='1002']/@SessionCount"));
				Assert.Equal("5", page.Value("//StudentDetails[@PersonIDAttribute='1004']/@SessionCount"));
				Assert.Equal(2, page.Xml.SelectNodes("//StudentDetails").Count);
				Assert.Equal("Flat 2 , Oak House", page.Value("//StudentDetails[@PersonIDAttribute='1004']/PhoneAndAddress/@AddressLineOneAttribute"));
				Assert.Contains("<td>At least 3 sessions of continuous absences</td>", page.Html);

				// Exactly 4 matches neither run, so Populate finds nothing and Run returns null.
				Assert.Null(Reports.Run(ATWReportEnum.ContinuousAbsence, "2026-11-23", "2026-12-06", "REGGRP", range(ReportValueRangeEnum.Exactly, 4)));
			}
		}

		[Fact]
		public void AFirstDayOfAbsenceFollowsPresenceOrClosureAndAnUnclearHistoryCountsAsAMissingMark()
		{
			using (Reports.School())
			{
				Page page = Reports.Run(ATWReportEnum.FirstDayofAbsenceReport, "2026-11-23", "2026-12-04", "REGGRP", report =>
				{
					((SessionAbsencesReportParams)report.ReportParams).ShowPhoneAddressColumn = true;
					((SessionAbsencesReportParams)report.ReportParams).ShowParentalContacts = true;
				});
				// The predicates here test child elements rather than attributes, because this
				// report writes its fields as elements.
				Assert.Equal("1003", page.Value("//Group[BaseGroupID='111']/PupilInformation/PersonID"));
				Assert.Equal("1", page.Value("//Group[BaseGroupID='111']/MissingMarks"));
				Assert.Equal(2, page.Xml.SelectNodes("//PupilInformation").Count);
				// Parental contacts are present because the callback set ShowParentalContacts, and
				// the second contact is picked by position.
				Assert.Equal("Mr Bill Brown", page.Value("//PupilInformation[PersonID='1002']/ParentalContact/ContactInfo[2]/ContactName"));
				Assert.Contains("<td>12 , High Street</td>", page.Html);
			}
		}

		[Fact]
		public void SessionsOfTheWeekShowNumbersWithSummedPossiblesOrPercentagesOfAWholeWeek()
		{
			using (Reports.School())
			{
				// numbers selects the Present and AEA categories and chooses counts or
				// percentages.
				Func<bool, Action<ATWAbstractXMLReport>> numbers = asNumbers => report =>
				{
					var sessions = (GroupAnalysisbySessioninWeekParams)report.ReportParams;
					sessions.Present = true;
					sessions.Aea = true;
					sessions.ShowDataAsNumbers = asNumbers;
				};
				Page counts = Reports.Run(ATWReportEnum.GroupAnalysisBySessionInWeek, "2026-11-23", "2026-12-06", "REGGRP", numbers(true));
				Assert.Equal("59", counts.Value("//Days/Day[@Name='All Week']/@AM"));
				Assert.Equal("2", counts.Value("//Marks[@BaseGroup='Registration group 7B']/GroupMarks/Mark[3]/@AM"));
				Assert.Equal("Present + AEA", counts.Value("//Parameter/@ScopeSelected"));
				Assert.Equal("Reg Group  7A+7B+8A", counts.Value("//Header/Type/@Scope"));

				Page percentages = Reports.Run(ATWReportEnum.GroupAnalysisBySessionInWeek, "2026-11-23", "2026-12-06", "REGGRP", numbers(false));
				Assert.Equal("100.0", percentages.Value("//Days/Day[@Name='All Week']/@PM"));
				// Group 7B's third AM cell is 2 as a count and 66.7 as a percentage, so its base
				// is 3: 2 / 3 = 66.7%.
				Assert.Equal("66.7", percentages.Value("//Marks[@BaseGroup='Registration group 7B']/GroupMarks/Mark[3]/@AM"));
				Assert.Equal(6, percentages.Xml.SelectNodes("//Days/Day").Count);
				Assert.Contains("<td>66.7</td>", percentages.Html);
			}
		}

		[Fact]
		public void AmAndPmAnalysisShowsEachGroupsSessionsAsPercentagesUnderTheScopesGroups()
		{
			using (Reports.School())
			{
				Page page = Reports.Run(ATWReportEnum.GroupAnalysisbyAMPM, "2026-11-23", "2026-12-06", "REGGRP",
					report => ((GroupReportParams)report.ReportParams).ShowPercentages = true);
				Assert.Equal("79.0", page.Value("//MarksMale/Group[@GroupName='7B']/GroupAM/@PresentAttribute"));
				Assert.Equal("84.2", page.Value("//MarksMale/Group[@GroupName='7B']/GroupAM/@PercentAttendanceAttribute"));
				Assert.Equal("Reg Group 7A+7B+8A", page.Value("//Parameters/@ScopeType"));
				Assert.Equal("1", page.Value("//Parameters/@MissingMarksMale"));
				Assert.Contains("<td>79.0</td>", page.Html);
			}
		}

		[Fact]
		public void AGroupSessionSummaryListsEachSelectedGroupWithItsPercentagesFromAmToPm()
		{
			using (Reports.School())
			{
				Page page = Reports.Run(ATWReportEnum.GroupSessionSummaryReport, "2026-11-23", "2026-12-04", "REGGRP", report =>
				{
					// The attendance cache must be filled before SessionTypes is read. Types 0 and
					// 1 make the range start at the first session type and end at the second,
					// which prints as PM after the end date.
					AttendanceCacheProcess.Instance.PopulateAttendanceCache();
					report.ReportParams.DateRange.StartSessionTypeAttribute.Value = AttendanceCache.SessionTypes[0];
					report.ReportParams.DateRange.EndSessionTypeAttribute.Value = AttendanceCache.SessionTypes[1];
				});
				Assert.Equal("82.05", page.Value("//Group[GroupName='7B']/GroupInformation/AttendancesPercent"));
				Assert.Equal("1", page.Value("//Group[GroupName='8A']/GroupInformation/LatesAfter"));
				Assert.Equal(3, page.Xml.SelectNodes("//Groups/Group").Count);
				Assert.Equal(new DateTime(2026, 12, 4).ToShortDateString() + " PM", page.Value("//Parameters/Period/End"));
				Assert.Contains("<td>82.05</td>", page.Html);
			}
		}

		[Fact]
		public void GroupWeeklyAnalysisGivesEachGroupItsWeeksForAllPupilsOrForGirlsAndBoysApart()
		{
			using (Reports.School())
			{
				// The second week's start is formatted with the current culture, as the report
				// writes its dates.
				string secondWeek = new DateTime(2026, 11, 30).ToShortDateString();
				Page all = Reports.Run(ATWReportEnum.GroupWeeklyAnalysisReport, "2026-11-23", "2026-12-06", "REGGRP");
				Assert.Equal("13", all.Value("//Groups[GroupName='Registration group 7B']/BaseGroup[@Gender='All']/SubGroup[1]/Attendances"));
				Assert.Equal(secondWeek, all.Value("//Header/Period/End"));

				Page apart = Reports.Run(ATWReportEnum.GroupWeeklyAnalysisReport, "2026-11-23", "2026-12-06", "REGGRP",
					report => ((GroupReportParams)report.ReportParams).ShowGirlsandBoysSeperately = true);
				Assert.Equal("1", apart.Value("//Groups[GroupName='Registration group 7B']/BaseGroup[@Gender='F']/SubGroup[WeekBegining='" + secondWeek + "']/AuthorisedAbsences"));
				Assert.Equal("5", apart.Value("//Groups[GroupName='Registration group 7B']/BaseGroup[@Gender='M']/SubGroup[1]/UnauthorisedAbsences"));
				Assert.Equal(6, apart.Xml.SelectNodes("//Groups/BaseGroup").Count);
				Assert.Contains("<h3>M (group 111, missing marks 0)</h3>", apart.Html);
			}
		}

		[Fact]
		public void WeeklyLessonAttendanceGivesEachClassAndEveryWeekItsPercentage()
		{
			using (Reports.School())
			{
				Page page = Reports.Run(ATWReportEnum.GroupWeeklyLessonAttendanceReport, "2026-11-23", "2026-12-06", "CLASSES",
					report => ((WeeklyLessonAttendanceReportParams)report.ReportParams).ShowTotalsAs = "Percentages");
				// EventStart and WeekStart are six digits of year, month and day.
				Assert.Equal("66.7", page.Value("//AnalysisDetail[@GroupName='7A/En1' and @EventStart='261123']/@Percent"));
				// The second week is column 1, so columns count from 0.
				Assert.Equal("1", page.Value("//WeekBegining/Column[@WeekStart='261130']/@Id"));
				// EndDate shows the last week's start rather than the range's end.
				Assert.Equal("30/11/2026", page.Value("//Parameters/@EndDate"));
				Assert.Equal("1", page.Value("//Parameters/@MissingMarks"));
				Assert.Contains("<td>66.7</td>", page.Html);
			}
		}
	}
}
