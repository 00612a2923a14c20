/*
 * Runs batch E attendance reports against the sample school the way the host drives them. Each
 * test checks the XML by XPath and the rendered HTML. Where a report passes options on to its data
 * calls, it also checks the parameter text recorded in school.Journal. Most tests run a report
 * twice, either per registration group (REGGRP) and then for individual pupils (INDIVL), or with
 * different options set in the callback before the run. The holiday planner keeps its chosen year
 * in a static property, and the certificate test edits the stored configuration and puts it back
 * in finally, so later runs see English data again.
 */
using System;
using SYMETRO.Entities;
using SYMETRO.Processes;
using Xunit;

namespace Tests
{
	/// <summary>
	/// Reports of batch E, each run the way the host runs it, on the sample school.
	/// </summary>
	public class BatchETests
	{
		[Fact]
		public void PupilAnalysisBySessionInWeekLaysOutTheWorkingWeekPerGroupOrForIndividuals()
		{
			using (Reports.School())
			{
				// With both Present and Aea switched on, the range label combines them as "Present
				// + AEA".
				Page groups = Reports.Run(ATWReportEnum.PupilAnalysisBySessionInWeek, "2026-11-23", "2026-12-06", "REGGRP", report =>
				{
					var options = (PupilAnalysisBySessionInWeekParams)report.ReportParams;
					options.Present = true;
					options.Aea = true;
				});
				Assert.Equal("Present + AEA", groups.Value("//BaseGroup[@BaseGroupId='110']/@ValueRange"));
				// SelectNodes counts every Day node: six in all, one of them the All Week total.
				Assert.Equal(6, groups.Xml.SelectNodes("//Days/Day").Count);
				Assert.Equal("100", groups.Value("//Days/Day[@Name='All Week']/@AM"));
				// Only group 111 has a missing mark. Group 110 has none and gets no MissingMark
				// attribute at all, rather than a 0.
				Assert.Equal("1", groups.Value("//BaseGroup[@BaseGroupId='111']/@MissingMark"));
				Assert.Null(groups.Value("//BaseGroup[@BaseGroupId='110']/@MissingMark"));
				Assert.Contains("<td>Present + AEA</td>", groups.Html);

				// INDIVL gathers all pupils under one header group named Individual Students.
				// ShowDataAsNumbers makes the All Week PM cell a count (59) instead of a
				// percentage.
				Page pupils = Reports.Run(ATWReportEnum.PupilAnalysisBySessionInWeek, "2026-11-23", "2026-12-06", "INDIVL", report =>
					((PupilAnalysisBySessionInWeekParams)report.ReportParams).ShowDataAsNumbers = true);
				Assert.Equal("Individual Students", pupils.Value("//Header/BaseGroup/@BaseGroupDescription"));
				Assert.Equal("1", pupils.Value("//Header/BaseGroup/@MissingMark"));
				Assert.Equal("59", pupils.Value("//Days/Day[@Name='All Week']/@PM"));
				// All six sample pupils appear as attendees.
				Assert.Equal(6, pupils.Xml.SelectNodes("//Attendee").Count);
				Assert.Contains("<td>59</td>", pupils.Html);
			}
		}

		[Fact]
		public void PupilsSchoolCareerAttendanceListsEachPupilUnderTheirGroupAsAtTheEffectiveDate()
		{
			using (var school = Reports.School())
			{
				string status = null;
				Action<string, UserMessageEventEnum> listen = (message, kind) => status = message;
				Cache.StatusMessageRaised += listen;
				Page groups;
				try
				{
					// EffectiveDate sets the date at which each pupil's group is taken. The
					// journal check below shows it reaching the data call as a midnight timestamp.
					groups = Reports.Run(ATWReportEnum.PupilsSchoolCareerAttendanceReport, "2026-11-23", "2026-12-06", "REGGRP", report =>
						((PupilsSchoolCareerAttendanceReportParams)report.ReportParams).EffectiveDate = new DateTime(2026, 12, 4));
				}
				finally
				{
					Cache.StatusMessageRaised -= listen;
				}
				// The status text is matched exactly as the report raises it.
				Assert.Equal("Mising marks have been found", status);
				Assert.Contains("@effective_date='2026-12-04T00:00:00.000'", school.Journal);
				Assert.Equal("1", groups.Value("//Group[GroupName='Registration group 7B']/TotalMissingMarks"));
				Assert.Equal("Dan Dale", groups.Value("//Group[GroupName='Registration group 7B']/PupilInformation[MissingMarks='1']/FullName"));
				// DateOfLeave is expected to be present but empty for this pupil, rather than
				// missing.
				Assert.Equal("", groups.Value("//PupilInformation[FullName='Finn Ford']/DateOfLeave"));
				Assert.Contains("<td>95.3</td>", groups.Html);

				Page pupils = Reports.Run(ATWReportEnum.PupilsSchoolCareerAttendanceReport, "2026-11-23", "2026-12-06", "INDIVL");
				// With INDIVL there is no Groups element, and the pupils sit directly under
				// Header.
				Assert.Null(pupils.Value("//Groups"));
				Assert.Equal(6, pupils.Xml.SelectNodes("//Header/PupilInformation").Count);
			}
		}

		[Fact]
		public void PupilsYearlyAttendanceGivesOneRowPerYearAndNamesEachPupilOnce()
		{
			using (Reports.School())
			{
				Page groups = Reports.Run(ATWReportEnum.PupilsYearlyAttendanceReport, "2026-11-23", "2026-12-06", "REGGRP");
				Assert.Equal("1", groups.Value("//Group[GroupName='7B']/TotalMissingMarks"));
				// Group 8A has four PupilInformation rows, one per pupil per academic year.
				Assert.Equal(4, groups.Xml.SelectNodes("//Group[GroupName='8A']/PupilInformation").Count);
				// A pupil with two years of data is named only on the 2025/2026 row, and the
				// 2026/2027 row carries no FullName.
				Assert.Equal("Finn Ford", groups.Value("//Group[GroupName='8A']/PupilInformation[AcademicYear='2025/2026'][Attendances='360']/FullName"));
				Assert.Null(groups.Value("//Group[GroupName='8A']/PupilInformation[AcademicYear='2026/2027'][Attendances='120']/FullName"));
				Assert.Contains("<td>93.8</td>", groups.Html);

				Page pupils = Reports.Run(ATWReportEnum.PupilsYearlyAttendanceReport, "2026-11-23", "2026-12-06", "INDIVL");
				// Eight rows but six names: the two extra rows are further years for pupils
				// already named, and these rows carry no FullName.
				Assert.Equal(8, pupils.Xml.SelectNodes("//Header/PupilInformation").Count);
				Assert.Equal(6, pupils.Xml.SelectNodes("//Header/PupilInformation/FullName").Count);
			}
		}

		[Fact]
		public void PupilsWithChosenCodeNamesTheSessionRangeAndTheChosenCodes()
		{
			using (var school = Reports.School())
			{
				Page codes = Reports.Run(ATWReportEnum.PupilsWithChosenCode, "2026-11-23", "2026-12-06", "REGGRP", report =>
				{
					var options = (PupilsWithChosenCodeParams)report.ReportParams;
					var chosen = new System.Collections.ArrayList();
					// Session codes are matched on CodeAttribute.Value, while the lesson codes in
					// batch D expose Code directly.
					foreach (SessionCode code in AttendanceCache.Instance.SessionCodes)
						if (code.CodeAttribute.Value == "N" || code.CodeAttribute.Value == "O")
							chosen.Add(code);
					// "Individual Codes" is paired with a list of SessionCode items here, while
					// the second run pairs "Group Codes" with StatisticalMeaning items.
					options.CodeCategory = "Individual Codes";
					options.CodesXml = options.ToXML(chosen);
					options.ExternalCodesXml = options.ToXMLExternal(chosen);
					options.ValueRange = ReportValueRangeEnum.AtLeast;
					options.ValueRangeMin = 1;
				});
				// The ToXML output reaches the data call as codes_xml: a data element holding row
				// elements with code and Description attributes, starting with the N row.
				Assert.Contains("@codes_xml='<data><row code=\"N\" Description=\"No reason yet provided\" />", school.Journal);
				Assert.Equal("At least 1 session", codes.Value("//Parameter/@ValueRange"));
				Assert.Equal("Unauthorised absence", codes.Value("//Codes/Code[@Code='O']/@Description"));
				Assert.Equal("7A", codes.Value("//BaseGroup[StudentDetails/@PersonIDAttribute='1002']/@Description"));
				// Totals counts N and O sessions together for pupil 1002, giving 3; the session
				// absences test finds three N sessions for the same pupil.
				Assert.Equal("3", codes.Value("//StudentDetails[@PersonIDAttribute='1002']/@Totals"));
				Assert.Equal("1", codes.Value("//BaseGroup[@BaseGroupID='111']/MissingMarks/@MissingMark"));
				Assert.Contains("<td>At least 1 session</td>", codes.Html);

				Page groupCodes = Reports.Run(ATWReportEnum.PupilsWithChosenCode, "2026-11-23", "2026-12-06", "REGGRP", report =>
				{
					var options = (PupilsWithChosenCodeParams)report.ReportParams;
					var chosen = new System.Collections.ArrayList();
					// Group codes come from the statistical mappings, and only the UNAUTH meaning
					// is kept.
					foreach (StatisticalMeaning meaning in AttendanceCache.StatisticalMappings)
						if (meaning.Code == "UNAUTH")
							chosen.Add(meaning);
					options.CodeCategory = "Group Codes";
					options.CodesXml = options.ToXML(chosen);
					options.ExternalCodesXml = options.ToXMLExternal(chosen);
					// Exactly 3 prints with the plural "sessions", and the single group code shows
					// as "All Unauthorised absence codes".
					options.ValueRange = ReportValueRangeEnum.Exactly;
					options.ValueRangeMin = 3;
				});
				Assert.Equal("Exactly 3 sessions", groupCodes.Value("//Parameter/@ValueRange"));
				Assert.Equal("All Unauthorised absence codes", groupCodes.Value("//Codes/Code/@Code"));
			}
		}

		[Fact]
		public void RegistersWithMissingMarksRunsBetweenTheChosenPeriods()
		{
			using (var school = Reports.School())
			{
				// This range ends on Friday 4 Dec 2026.
				Page page = Reports.Run(ATWReportEnum.RegistersWithMissingMarks, "2026-11-23", "2026-12-04", "REGGRP", report =>
				{
					var options = (RegisterswithMissingMarksReportParams)report.ReportParams;
					// Period lists are indexed from 0, so EndDatePeriods[3] is the fourth entry,
					// printed as Period 4. Each description is set together with its EventID, and
					// both ids, 7001 and 7104, appear in the journal.
					options.PeriodStart = options.StartDatePeriods[0].Description;
					options.PeriodStartEventId = options.StartDatePeriods[0].EventID;
					options.PeriodEnd = options.EndDatePeriods[3].Description;
					options.PeriodEndEventId = options.EndDatePeriods[3].EventID;
					options.IncludeLessons = true;
					options.IncludeSessions = true;
					// Between uses both ValueRangeMin and ValueRangeMax, and the label reads
					// "Between 1 and 3 marks".
					options.ValueRange = ReportValueRangeEnum.Between;
					options.ValueRangeMin = 1;
					options.ValueRangeMax = 3;
				});
				Assert.Contains("@selected_start_period_eventid=7001 @selected_end_period_eventid=7104 @include_lessons=1 @include_sessions=1", school.Journal);
				Assert.Equal("Between 1 and 3 marks", page.Value("//Parameters/@ValueRange"));
				Assert.Equal("Period 4", page.Value("//Parameters/@EndPeriod"));
				// Register columns carry numeric ids: the 7B column has Id 2, and column Id 0 is
				// dated 25/11/2026.
				Assert.Equal("2", page.Value("//Column[@Class='7B']/@Id"));
				Assert.Equal("25/11/2026", page.Value("//Column[@Id='0']/@Date"));
				Assert.Contains("<td>Between 1 and 3 marks</td>", page.Html);
			}
		}

		[Fact]
		public void RegistrationCertificateShowsPublicCodesDetailsAndAnalysisInEnglishOrEnglishAndWelsh()
		{
			using (var school = Reports.School())
			{
				Page page = Reports.Run(ATWReportEnum.RegisterCertificateReport, "2026-11-23", "2026-12-06", "REGGRP", report =>
				{
					var options = (RegistrationCertificateReportParams)report.ReportParams;
					options.ShowKeyToCodes = true;
					options.ShowAnalysis = true;
					options.ShowPersonalDetails = true;
				});
				// MonReg holds Monday's two session marks for the week beginning Monday
				// 30/11/2026, N and a backslash.
				Assert.Equal("N\\", page.Value("//StudentDetails[@PersonIDAttribute='1002']/WeekColumn[@WeekStart='30/11/2026']/@MonReg"));
				// Several agencies are joined with ", " into one attribute.
				Assert.Equal("Education Welfare Service, Young Carers", page.Value("//StudentDetails[@PersonIDAttribute='1002']/@AgencyNameAttribute"));
				Assert.Equal("01632 960100", page.Value("//StudentDetails[@PersonIDAttribute='1002']/@AgencyTelephone"));
				// Address lines are joined with " , ", and the spacing is matched exactly.
				Assert.Equal("Flat 2 , Rose Court", page.Value("//StudentDetails[@PersonIDAttribute='1001']/@AddressLineOneAttribute"));
				Assert.Equal("85.00", page.Value("//StudentDetails[@PersonIDAttribute='1002']/Summary/Attendances/@Percentage"));
				Assert.Equal("1", page.Value("//StudentDetails[@PersonIDAttribute='1004']/MissingMarks/@Value"));
				// The key prints fourteen Code rows.
				Assert.Equal(14, page.Xml.SelectNodes("//KeyToCodes/Code").Count);
				// Under the English setting the page carries no ShowEnglishAndWelsh attribute.
				Assert.Null(page.Value("//Parameter/@ShowEnglishAndWelsh"));
				Assert.Contains("<td>Education Welfare Service, Young Carers</td>", page.Html);

				// Switches the stored configuration from ENG to WALES by editing the school's data
				// file in place.
				string configuration = System.IO.Path.Combine(school.DataFolder, "symetro.sys_pix_SystemConfiguration_Load.xml");
				System.IO.File.WriteAllText(configuration, System.IO.File.ReadAllText(configuration).Replace(">ENG<", ">WALES<"));
				try
				{
					// Signs in again and repopulates the attendance cache, so the next run works
					// from the edited configuration.
					Cache.SignIn(school.ServerName, "SYMETRO", "attendance", "attend123");
					AttendanceCacheProcess.Instance.PopulateAttendanceCache(true);
					Page welsh = Reports.Run(ATWReportEnum.RegisterCertificateReport, "2026-11-23", "2026-12-06", "REGGRP", report =>
						((RegistrationCertificateReportParams)report.ReportParams).ShowReportAsEnglishWelsh = true);
					Assert.Equal("True", welsh.Value("//Parameter/@ShowEnglishAndWelsh"));
					Assert.Contains("<th>Week beginning / Wythnos yn dechrau</th>", welsh.Html);
				}
				finally
				{
					// The finally block restores ENG and reloads the cache the same way, even when
					// an assertion above fails, so the rest of the test run sees the English
					// configuration.
					System.IO.File.WriteAllText(configuration, System.IO.File.ReadAllText(configuration).Replace(">WALES<", ">ENG<"));
					Cache.SignIn(school.ServerName, "SYMETRO", "attendance", "attend123");
					AttendanceCacheProcess.Instance.PopulateAttendanceCache(true);
				}
			}
		}

		[Fact]
		public void SchoolHolidayAndClosurePlannerShowsTheYearTheCallerChose()
		{
			using (var school = Reports.School())
			{
				Page current = Reports.Run(ATWReportEnum.SchoolHolidayAndClosurePlanner, "2026-11-23", "2026-12-06", "SCHOOL", report =>
					SchoolHolidayAndClosurePlannerProcess.SelectedAttendanceYear = ((SchoolHolidayAndClosurePlannerProcess)report).getCurrentYear());
				Assert.Equal("School Holidays and Closures Planner for 2026 - 2027", current.Value("//SchoolDetails/@ReportHeader"));
				// The current year shows 189 teaching days, five holiday rows and one closure.
				Assert.Equal("189", current.Value("//SchoolDetails/@TotalTeachingDays"));
				Assert.Equal(5, current.Xml.SelectNodes("//HolidayDetail").Count);
				Assert.Equal("Closed for snow", current.Value("//ExceptionalCircumstance/@description"));
				Assert.Contains("<td>Closed for snow</td>", current.Html);

				Page last = Reports.Run(ATWReportEnum.SchoolHolidayAndClosurePlanner, "2026-11-23", "2026-12-06", "SCHOOL", report =>
				{
					// Picks the attendance year that starts in 2025, and the journal then shows
					// StartYear 2025 and EndYear 2026.
					foreach (ATWAttendanceYear year in ((SchoolHolidayAndClosurePlannerProcess)report).getAttendanceYears())
						if (year.AttYearStart.Year == 2025)
							SchoolHolidayAndClosurePlannerProcess.SelectedAttendanceYear = year;
				});
				Assert.Contains("@StartYear=2025 @EndYear=2026", school.Journal);
				Assert.Equal("School Holidays and Closures Planner for 2025 - 2026", last.Value("//SchoolDetails/@ReportHeader"));
				Assert.Equal("Christmas", last.Value("//HolidayDetail/@description"));
				// That earlier year has no exceptional circumstance, so the node is absent.
				Assert.Null(last.Value("//ExceptionalCircumstance"));
			}
		}

		[Fact]
		public void SchoolProspectusAnalysisListsTheGroupsForAllPupilsOrBoysAndGirlsApart()
		{
			using (var school = Reports.School())
			{
				string status = null;
				Action<string, UserMessageEventEnum> listen = (message, kind) => status = message;
				// The listener stays attached across both runs. All assertions sit inside try, so
				// finally detaches it whatever fails.
				Cache.StatusMessageRaised += listen;
				try
				{
					Page all = Reports.Run(ATWReportEnum.SchoolProspectusAnalysis, "2026-11-23", "2026-12-06", "REGGRP");
					// status is checked before the second run, which could overwrite it.
					Assert.Equal("Missing mark has been found.", status);
					// The group names are joined with " + " and end with a trailing space, and the
					// text is matched exactly.
					Assert.Equal("Reg Group - 7A + 7B + 8A ", all.Value("//Header/GroupType"));
					// Without ShowSeparately, a single BaseGroup with Gender All holds all three
					// groups.
					Assert.Equal(3, all.Xml.SelectNodes("//BaseGroup[@Gender='All']/Groups").Count);
					Assert.Equal("39", all.Value("//Groups[GroupName='7B']/PossibleSessionsCount"));
					Assert.Null(all.Value("//Header/DOBRange"));

					Page apart = Reports.Run(ATWReportEnum.SchoolProspectusAnalysis, "2026-11-23", "2026-12-06", "REGGRP", report =>
					{
						var options = (SchoolProspectusAnalysisParams)report.ReportParams;
						// ShowSeparately splits boys from girls. RestrictByDOBRange with the two
						// dates keeps pupils born from 1 Sep 2013 to 31 Aug 2015. The journal
						// records these as T flags and two timestamps.
						options.ShowSeparately = true;
						options.RestrictByDOBRange = true;
						options.StartDateOfBirth = new DateTime(2013, 9, 1);
						options.EndDateOfBirth = new DateTime(2015, 8, 31);
					});
					Assert.Contains("@Gender='T' @RestrictByDOB='T' @EarliestDOB='2013-09-01T00:00:00.000' @LatestDOB='2015-08-31T00:00:00.000'", school.Journal);
					Assert.Equal("T", apart.Value("//Header/ShowBoysAndGirlsSeparately"));
					Assert.NotNull(apart.Value("//Header/DOBRange/EarliestDOB"));
					// In 7A all three unauthorised sessions belong to boys, and the girls have
					// none.
					Assert.Equal("3", apart.Value("//BaseGroup[@Gender='Boys']/Groups[GroupName='7A']/UnauthorisedAbsences/UnauthorisedSessionsCount"));
					Assert.Equal("0", apart.Value("//BaseGroup[@Gender='Girls']/Groups[GroupName='7A']/UnauthorisedAbsences/UnauthorisedSessionsCount"));
					Assert.Contains("<h2>Girls</h2>", apart.Html);
				}
				finally
				{
					Cache.StatusMessageRaised -= listen;
				}
			}
		}

		[Fact]
		public void SessionAbsencesListsEachPupilsAbsencesWithContactsAndCodeTotals()
		{
			using (Reports.School())
			{
				Page groups = Reports.Run(ATWReportEnum.SessionAbsencesReport, "2026-11-23", "2026-12-06", "REGGRP", report =>
				{
					var options = (SessionAbsencesReportParams)report.ReportParams;
					// The start and end session types are looked up in the cache by code, so the
					// range runs from the AM of the first day to the PM of the last.
					options.DateRange.StartSessionTypeAttribute.Value = AttendanceCache.SessionTypes.ItemByCode("AM");
					options.DateRange.EndSessionTypeAttribute.Value = AttendanceCache.SessionTypes.ItemByCode("PM");
					options.ShowSessionColumn = true;
					options.ShowPhoneAddressColumn = true;
					options.ShowParentalContacts = true;
				});
				Assert.Equal("Reg Group 7B", groups.Value("//BaseGroup[@BaseGroupID='111']/@Description"));
				// The display name is written surname first.
				Assert.Equal("Brown, Ben", groups.Value("//StudentDetails[@PersonIDAttribute='1002']/@DisplayName"));
				// Pupil 1002 has three session rows marked N.
				Assert.Equal(3, groups.Xml.SelectNodes("//StudentDetails[@PersonIDAttribute='1002']/SessionDetails/Session[@Mark='N']").Count);
				// An address spread over several lines is joined with " , ", while a one-line
				// address stands alone.
				Assert.Equal("Flat 1 , Bridge House", groups.Value("//StudentDetails[@PersonIDAttribute='1006']/PhoneAndAddress/@AddressLineOneAttribute"));
				Assert.Equal("The Old Barn", groups.Value("//StudentDetails[@PersonIDAttribute='1004']/PhoneAndAddress/@AddressLineOneAttribute"));
				// Contacts are picked out by relationship code, and DAD selects the father's
				// entry.
				Assert.Equal("Mr Frank Ford", groups.Value("//StudentDetails[@PersonIDAttribute='1006']/ParentalContact/ContactInfo[@ContactRel='DAD']/@ContactName"));
				Assert.Equal("2", groups.Value("//BaseGroup[@BaseGroupID='111']/CodeGroups/CodeGroup[@Code='I']/@Total"));
				// With no range set, the value description reads Any Absences.
				Assert.Equal("Any Absences", groups.Value("//Parameter/@ValueDescription"));
				Assert.Equal("23/11/2026 AM", groups.Value("//Parameter/@StartSession"));
				Assert.Contains("<td>Mr Frank Ford</td>", groups.Html);

				Page pupils = Reports.Run(ATWReportEnum.SessionAbsencesReport, "2026-11-23", "2026-12-06", "INDIVL", report =>
				{
					var options = (SessionAbsencesReportParams)report.ReportParams;
					options.DateRange.StartSessionTypeAttribute.Value = AttendanceCache.SessionTypes.ItemByCode("AM");
					options.DateRange.EndSessionTypeAttribute.Value = AttendanceCache.SessionTypes.ItemByCode("PM");
					// AtLeast 2 leaves three pupils under the Individual Students header, and the
					// individual page has no CodeGroups.
					options.ValueRange = ReportValueRangeEnum.AtLeast;
					options.ValueRangeMin = 2;
				});
				Assert.Equal("At least 2 absences", pupils.Value("//Parameter/@ValueDescription"));
				Assert.Equal(3, pupils.Xml.SelectNodes("//Header/BaseGroup[@Description='Individual Students']/StudentDetails").Count);
				Assert.Null(pupils.Value("//CodeGroups"));
				Assert.Contains("<td>At least 2 absences</td>", pupils.Html);
			}
		}

		[Fact]
		public void SessionMissingMarksListsThePupilsAndTheSessionsTheyLack()
		{
			using (var school = Reports.School())
			{
				Page groups = Reports.Run(ATWReportEnum.SessionMissingMarksReport, "2026-11-23", "2026-12-06", "REGGRP", report =>
				{
					var options = (SessionMissingMarksParams)report.ReportParams;
					options.DateRange.StartSessionTypeAttribute.Value = AttendanceCache.SessionTypes.ItemByCode("AM");
					options.DateRange.EndSessionTypeAttribute.Value = AttendanceCache.SessionTypes.ItemByCode("PM");
					options.ValueRange = ReportValueRangeEnum.AtLeast;
					options.Count = 1;
				});
				// Count and the AtLeast range reach the data call as Count=1 and ValueCount=1.
				Assert.Contains("@Count=1 @ValueCount=1", school.Journal);
				Assert.Equal("1", groups.Value("//Header/Count"));
				// EndsWith checks only the session part, AM for the period start and PM for the
				// missing session, whatever the date text before it.
				Assert.EndsWith(" AM", groups.Value("//Period/Start"));
				Assert.Equal("Dan Dale", groups.Value("//Group[GroupName='Registration group 7B']/PupilInformation/FullName"));
				Assert.Equal("1", groups.Value("//PupilInformation/TotalMissingMarks"));
				Assert.EndsWith(" PM", groups.Value("//MissingSessionDetails/Session"));
				// 7A has no pupil with missing marks, so no PupilInformation appears under it.
				Assert.Null(groups.Value("//Group[GroupName='Registration group 7A']/PupilInformation"));
				Assert.Contains("<td>Dan Dale</td>", groups.Html);

				Page pupils = Reports.Run(ATWReportEnum.SessionMissingMarksReport, "2026-11-23", "2026-12-06", "INDIVL", report =>
				{
					var options = (SessionMissingMarksParams)report.ReportParams;
					options.DateRange.StartSessionTypeAttribute.Value = AttendanceCache.SessionTypes.ItemByCode("AM");
					options.DateRange.EndSessionTypeAttribute.Value = AttendanceCache.SessionTypes.ItemByCode("PM");
				});
				// Without Count or a range, Header/Count is absent and ValueRange reads Any.
				Assert.Null(pupils.Value("//Header/Count"));
				Assert.Equal("Any", pupils.Value("//Header/ValueRange"));
				Assert.Null(pupils.Value("//Groups"));
				Assert.Equal("1", pupils.Value("//Header/PupilInformation/TotalMissingMarks"));
			}
		}
	}
}
