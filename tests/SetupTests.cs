/*
 * Runs the attendance set-up, code, letter, pupil-marks, picker and cache processes against the
 * sample school that Reports.School() opens for each test. Each test builds a process, populates
 * it, edits entity attributes and saves. It then checks the Journal text, which the assertions
 * read as the ordered record of procedure calls with their parameters and the BEGIN and COMMIT
 * markers around them. Tests that touch files also open an Installation or a DocumentStore, which
 * change process-wide state (the SystemRoot variable or the current folder) and restore it on
 * Dispose. Because they are declared after the school, they are disposed before it. Printed views
 * are checked through Reports.Print, whose Page offers XPath lookups and the HTML.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Xml;
using SYMETRO.Entities;
using SYMETRO.Processes;
using Xunit;

namespace Tests
{
	/// <summary>
	/// The attendance set-up screens, letters, one pupil's marks views, the date range and scope
	/// picker and the attendance cache, on the sample school, as the attendance client calls them
	/// after sign-in.
	/// </summary>
	public class SetupTests
	{
		/// <summary>
		/// Populate loads the school options. ClearChangeFlags runs before any edit, so Changed()
		/// reports only what the test changes afterwards, and the first false shows that loading
		/// alone marks nothing as changed.
		/// </summary>
		[Fact]
		public void TheSchoolsOptionsAreLoadedChangedAndSaved()
		{
			using (var standIn = Reports.School())
			{
				var setup = new AttendanceSetupProcess();
				setup.Populate();
				setup.ClearChangeFlags();
				// a date or a boarder code in the database ticks its box
				Assert.True(setup.ExclBelow);
				Assert.False(setup.ExclAbove);
				Assert.True(setup.ExcludeBoarders);
				// ReasonForChange is a lookup that shows the code CORR after loading, while the
				// saved call below carries it as @ReasonForChange=1.
				Assert.Equal("CORR", setup.ATWSetup.ReasonForChangeAttribute.Value.Code);
				Assert.False(setup.Changed());

				// Two kinds of edit are made: an attribute value and a checkbox property.
				// Changed() becomes true after them.
				setup.ATWSetup.NamesByGenderAttribute.Value = true;
				setup.ExclBelow = false;
				Assert.True(setup.Changed());
				setup.Save();

				// Clearing ExclBelow sends @ExcludeBelowDOB=NULL instead of a date, and
				// NamesByGender=1 carries the attribute edit. The other parameters repeat the
				// loaded values, including the boarder code 'B' behind ExcludeBoarders.
				Assert.Contains("symetro.att_pix_save_setup_options @ShowHouseAfterName=1 @NamesByYearGroup=0 @NamesByGender=1 @NamesByDOB=0 "
					+ "@ExcludeAboveDOB=NULL @ExcludeBelowDOB=NULL @ShowApplicants=0 @ExclBoarders='B' @ReasonForChange=1 @ShowOMREntry=0 ", standIn.Journal);
				// The same call carries the licensed-process list as an XML string parameter, with
				// a row for the OMR reading process.
				Assert.Contains("@ReadOMRXml='<data><row ProcessName=\"ReadOMRProcess\" Licensed=\"F\" ReadOnly=\"0\" /></data>'", standIn.Journal);
				// the cache is loaded again with what was saved
				Assert.EndsWith("COMMIT TRANSACTION\nsymetro.att_pix_Attendance_Cache_Populate @UserID=3\n", standIn.Journal);
			}
		}

		[Fact]
		public void TheUsersOptionsAreSavedWithTheWeeksChosen()
		{
			using (var standIn = Reports.School())
			{
				var userSetup = new AttendanceUserSetupProcess();
				userSetup.Populate();
				userSetup.ClearChangeFlags();
				// a field that the school no longer uses stays inactive
				Assert.False(((IIDCodeDescriptionInactiveEntity)AttendanceCache.UDFs.ItemByID(1)).Active);
				// no weeks stored: the first week display
				Assert.Equal(1, userSetup.ATWUserSetup.NumberofWeeksToDisplayAttribute.Value.ID);
				userSetup.ATWUserSetup.NumberofWeeksToDisplayAttribute.Value = AttendanceUserSetup.GetWeekDisplays().ItemByID(3);
				Assert.True(userSetup.Changed());
				userSetup.Save();
				// The user options go inside the transaction before COMMIT, and the cache reload
				// comes after it.
				Assert.Contains("symetro.att_pix_save_user_setup_options @StudentCols=0 @ESMWeeks=3 @IncludeMiddleName=0 @UserID=3 @UserUDFs=''\nCOMMIT TRANSACTION\n", standIn.Journal);
				// EndsWith shows that the cache reload is the last call the save makes.
				Assert.EndsWith("symetro.att_pix_Attendance_Cache_Populate @UserID=3\n", standIn.Journal);
			}
		}

		/// <summary>
		/// MaintainCodesList holds the school's editable lesson codes, six in the sample school.
		/// GetExternalCodeByCode looks a row up by the school's code and gives null when no row has
		/// it. ExternalCode gives the statutory code that the row stands for.
		/// </summary>
		[Fact]
		public void ALessonCodeIsAddedAndAnotherChanged()
		{
			using (var standIn = Reports.School())
			{
				var codes = new AttendanceCodesProcess();
				codes.PopulateAllCodes();
				// the statutory L gives way to the school's LA, which stands for it
				Assert.Equal(6, codes.MaintainCodesList.Count);
				Assert.Null(codes.MaintainCodesList.GetExternalCodeByCode("L"));
				Assert.Equal("L", codes.MaintainCodesList.GetExternalCodeByCode("LA").ExternalCode);

				// CreateNewLessonCode gives a blank code. After AddLessonCode, the asserts show
				// that Code is filled from the external code and the statistical description from
				// the meaning with id 3.
				LessonCode excluded = codes.CreateNewLessonCode();
				excluded.ExternalCodeAttribute.Value = "E";
				excluded.ExternalDescriptionAttribute.Value = "Excluded";
				excluded.StatisticalMeaningAttribute.Value = AttendanceCache.GetStatisticalMeanings().ItemByID(3);
				excluded.PhysicalMeaningAttribute.Value = AttendanceCache.GetPhysicalMeanings().ItemByID(3);
				codes.AddLessonCode(excluded);
				Assert.Equal("E", excluded.Code);
				Assert.Equal("Authorised absence", excluded.StatisticalDescriptionAttribute.Value);

				LessonCode late = codes.MaintainCodesList.GetExternalCodeByCode("LA");
				// UpdateLessonCode takes the original row and an edited copy made with the
				// LessonCode copy constructor. The saved row keeps CodeID 27, so the copy keeps
				// the original's identity.
				LessonCode edited = new LessonCode(late, InformationDomainEnum.Attendance);
				edited.ExternalDescriptionAttribute.Value = "Late, within ten minutes";
				codes.UpdateLessonCode(late, edited);
				Assert.True(codes.Changed());
				// Save returns true on success. The XML holds only the edited row and the new one.
				// The assertions check the text on each side of the new row's negative CodeID, so
				// its digits are left open.
				Assert.True(codes.Save());

				// only the changed codes are sent
				Assert.Contains("symetro.att_pix_MaintainCodes_Save @codes_xml='<data>"
					+ "<row CodeID=\"27\" Code=\"L\" Description=\"Late, within ten minutes\" StatMapping=\"1\" PhysMapping=\"1\" EditDescr=\"1\" EditStat=\"0\" EditPhys=\"0\" Active=\"1\" SpecialPurpose=\"\" Statutory=\"0\" RegLink=\"L\" IsBasic=\"1\" />"
					+ "<row CodeID=\"-", standIn.Journal);
				// a new code has a new (negative) id
				Assert.Contains("\" Code=\"E\" Description=\"Excluded\" StatMapping=\"3\" PhysMapping=\"3\" EditDescr=\"0\" EditStat=\"0\" EditPhys=\"0\" Active=\"1\" SpecialPurpose=\"\" Statutory=\"0\" IsBasic=\"1\" /></data>' @user_id=3\n", standIn.Journal);
				// Both rows go in one call before the commit, and the cache reload follows.
				Assert.Contains("@user_id=3\nCOMMIT TRANSACTION\nsymetro.att_pix_Attendance_Cache_Populate @UserID=3\n", standIn.Journal);
				// A successful save clears the change flags.
				Assert.False(codes.Changed());
			}
		}

		[Fact]
		public void TheLateCodesAreSaved()
		{
			using (var standIn = Reports.School())
			{
				// LateBefore and LateAfter hold code strings. The save sends both in one call even
				// though only LateAfter changed.
				var lateCodes = new LateCodesSetupProcess();
				lateCodes.Populate();
				lateCodes.ClearChangeFlags();
				Assert.Equal("L", lateCodes.LateCodes.LateBefore);
				lateCodes.LateCodes.LateAfter = "LA";
				Assert.True(lateCodes.Changed());
				lateCodes.Save();
				Assert.Contains("BEGIN TRANSACTION\nsymetro.att_pix_Save_LateCodes @LateAfter='LA' @LateBefore='L'\nCOMMIT TRANSACTION\n", standIn.Journal);
			}
		}

		[Fact]
		public void TheRegistrationOrganisationIsSavedAndAnUnknownLayoutRefused()
		{
			using (var standIn = Reports.School())
			{
				// Valid() accepts the two-letter layout code. For an invalid layout, Save throws
				// ArgumentException instead of returning false.
				var organisation = new ATWSetupRegistrationOrganisationProcess();
				organisation.Populate();
				Assert.Equal("RR", organisation.AttendanceSetupRO.RegistrationOrganisation);
				organisation.AttendanceSetupRO.RegistrationOrganisation = "RL";
				Assert.True(organisation.Valid());
				organisation.Save();
				Assert.Contains("BEGIN TRANSACTION\nsymetro.att_pix_reglesson_org_update @reg_organization='RL'\nCOMMIT TRANSACTION\n", standIn.Journal);

				// only LL, LR, RL and RR, as written
				foreach (string layout in new[] { "rl", "LX", "" })
				{
					// Lower case, an unknown letter and the empty string are each refused.
					organisation.AttendanceSetupRO.RegistrationOrganisation = layout;
					Assert.False(organisation.Valid());
					Assert.Throws<ArgumentException>(() => organisation.Save());
				}
				// Assert.Single with a predicate: the whole journal has exactly one update call,
				// the one for RL, so none of the refused layouts reached the database.
				Assert.Single(standIn.Journal.Split('\n'), line => line.StartsWith("symetro.att_pix_reglesson_org_update"));
			}
		}

		[Fact]
		public void AYearIsArchivedAndTheHistoryShown()
		{
			using (var standIn = Reports.School())
			{
				// LoadSettings gives two archive years. Setting UserID on the first one marks it,
				// and SaveSettings sends only that year, as XML with its event instance id.
				var archiving = new ArchivingProcess();
				archiving.LoadSettings();
				Assert.Equal(2, archiving.ArchiveYears.Count);
				var lastYear = archiving.ArchiveYears.Cast<ATWArchiveYear>().First();
				lastYear.UserIDAttribute.Value = Cache.CurrentUser.UserID;
				archiving.SaveSettings();
				// only the changed year is sent
				Assert.Contains("<root><years><year event_instance_id=\"9\" user_id=\"3\" /></years></root>'\n", standIn.Journal);

				// LoadArchiveYearsHistory fills ArchiveHistoryYears, a collection separate from
				// ArchiveYears. The one archived year shows its description through ToString and
				// the name of the user who archived it.
				archiving.LoadArchiveYearsHistory();
				var archived = archiving.ArchiveHistoryYears.Cast<ATWArchiveYear>().Single();
				Assert.Equal("2025/2026", archived.ToString());
				Assert.Equal("attendance", archived.UserNameAttribute.Value);
			}
		}

		[Fact]
		public void TheSchoolWorkingDaysAreSavedAndAnImpossibleCountRefused()
		{
			using (var standIn = Reports.School())
			{
				var workingDays = new SetSchoolWorkingDaysProcess();
				AcademicYear current = new AcademicYearCache().ItemCurrent();
				Assert.Equal("2026/2027", current.Description);
				// GetSchoolWorkingDays takes the year id wrapped in an IntegerAttribute. It loads
				// a row for each of the two year groups.
				var year = new IntegerAttribute(InformationDomainEnum.Unknown) { Value = current.ID };
				workingDays.GetSchoolWorkingDays(year);
				Assert.Equal(2, workingDays.SchoolWorkingDays.Value.Count);
				SchoolWorkingDay year7 = workingDays.SchoolWorkingDays.ObjectAtIndex(0);
				Assert.Equal("Year 7", year7.YearDescription);

				// a term has at most 366 days: nothing is sent
				year7.FirstTerm = 400;
				// Valid() and SaveDetails both refuse the value of 400. SaveDetails returns false
				// and sends no call.
				Assert.False(workingDays.Valid());
				Assert.False(workingDays.SaveDetails(year));
				Assert.DoesNotContain("att_pix_india_save_school_working_days", standIn.Journal);

				// A value in range saves. Only the year 7 row is sent, together with its unchanged
				// second-term count. The year id appears both as @AcadYearId and inside the row.
				year7.FirstTerm = 70;
				Assert.True(workingDays.SaveDetails(year));
				Assert.Contains("BEGIN TRANSACTION\nsymetro.att_pix_india_save_school_working_days @AcadYearId=21 @working_days='<data>"
					+ "<row acadyear_event_instance_id=\"21\" year_id=\"100\" Term1_working_days=\"70\" Term2_working_days=\"58\" /></data>'\nCOMMIT TRANSACTION\n", standIn.Journal);
			}
		}

		[Fact]
		public void APeriodIsMappedToASessionAndEveryLaterOneLikeIt()
		{
			using (var standIn = Reports.School())
			{
				// Populate loads the sessions of the date range, eight here, each with the period
				// it is mapped to. GetPeriodsForSession(id) fills the lookup of periods on that
				// session's day, and getPeriodsForSessionsCollection returns it.
				var periods = new SelectPeriodsForSessionsSetupProcess();
				periods.Populate(new DateTime(2026, 11, 23), new DateTime(2026, 12, 1));
				Assert.Equal(8, periods.PeriodsForSessionsCollection.Value.Count);

				// the periods offered for Monday afternoon are those of its day
				periods.GetPeriodsForSession(4002);
				AbstractCollection monday = periods.getPeriodsForSessionsCollection();
				Assert.Equal(4, monday.Count);
				// The lookup's Code is the display text made of the time range and the period
				// name. A session's MappedPeriodDescription is set to that same text.
				string period3 = ((PeriodsForSessionLookup)monday[2]).Code;
				Assert.Equal("13:45 - 14:45   Period 3", period3);

				PeriodsForSession mondayPM = periods.PeriodsForSessionsCollection[1];
				mondayPM.MappedPeriodDescriptionAttribute.Value = period3;
				// MapPeriod turns the description into a period event id. Following the asserts,
				// it also maps later sessions of the same weekday and half-day to the matching
				// period of their own day (5023 here). Sessions on other days stay null.
				periods.MapPeriod(4002);
				// the next Monday afternoon takes the period of its own day; Tuesday does not change
				Assert.Equal(5023, periods.PeriodsForSessionsCollection[5].MappedEventInstanceIDAttribute.Value);
				Assert.True(periods.PeriodsForSessionsCollection[3].MappedEventInstanceIDAttribute.IsNull);

				// a description no period has leaves the session unmapped
				PeriodsForSession tuesdayAM = periods.PeriodsForSessionsCollection[2];
				tuesdayAM.MappedPeriodDescriptionAttribute.Value = "08:00 - 08:30   Breakfast";
				// UpdateMappingPeriod, given a description that no period has, clears both the id
				// and the description.
				periods.UpdateMappingPeriod(4003);
				Assert.True(tuesdayAM.MappedEventInstanceIDAttribute.IsNull);
				Assert.Equal("", tuesdayAM.MappedPeriodDescriptionAttribute.Value);

				Assert.True(periods.Changed());
				// The saved XML holds only the changed sessions. The unmapped session is sent
				// without a PeriodEventInstanceID attribute.
				periods.Save();
				// Tuesday morning goes without a period
				Assert.Contains("symetro.att_pix_select_periods_for_sessions_save @periods_for_sessions_xml='<data>"
					+ "<row AttSessionID=\"701\" PeriodEventInstanceID=\"5003\" /><row AttSessionID=\"702\" /><row AttSessionID=\"711\" PeriodEventInstanceID=\"5023\" /></data>'\nCOMMIT TRANSACTION\n", standIn.Journal);
			}
		}

		[Fact]
		public void AGroupsRegisterConfigurationIsSaved()
		{
			using (var standIn = Reports.School())
			{
				// Populate takes a categories XML and a groups XML. The marksheet browse call
				// passes @user_id=203, the person id the picker also uses, while the save passes
				// user id 3.
				var configure = new UserGroupConfigure();
				configure.Populate("<categories />", "<groups><group id=\"110\" /></groups>");
				Assert.Equal(2, configure.GroupMarksheetsDetails.Count);
				Assert.Equal("Year 7 English reading", configure.GroupMarksheetsDetails[1].Description);
				// neither an assessment module nor exams: every module's marksheets
				Assert.Contains("symetro.asm_pix_MarksheetBrowse_Populate @template_name='' @user_id=203 @module_id=0 @category_XML='<categories />' ", standIn.Journal);

				// Save passes the configuration XML on unchanged, as a string parameter.
				configure.Save(110, "<configuration default=\"REG\"><tab marksheet_id=\"31\" /></configuration>");
				Assert.Contains("BEGIN TRANSACTION\nsymetro.att_pix_Group_configuration_save @user_id=3 @base_group_id=110 "
					+ "@configurationXML='<configuration default=\"REG\"><tab marksheet_id=\"31\" /></configuration>'\nCOMMIT TRANSACTION\n", standIn.Journal);
			}
		}

		[Fact]
		public void TheLessonMonitorSetupIsSavedAndPrinted()
		{
			using (var standIn = Reports.School())
			{
				// PopulateTTModels loads the timetable models, the first of them current. Populate
				// for a date loads the periods and their register links. ValidateRegPattern
				// returns 0 when the loaded pattern keeps the rules.
				var monitor = new LessonMonitorSetupProcess();
				monitor.PopulateTTModels();
				Assert.True(monitor.TimetableModels[0].Current);
				monitor.Populate(new DateTime(2026, 11, 30));
				monitor.ClearChangeFlags();
				// period names give the columns
				Assert.Equal("3", monitor.TTPeriods[2].PeriodColumnName);
				Assert.Equal(0, monitor.ValidateRegPattern());

				// Monday's morning register moves from period 1 to period 2
				monitor.RegAndPeriods[0].AttendanceMark.Value = "";
				monitor.RegAndPeriods[1].AttendanceMark.Value = "A";
				Assert.True(monitor.Changed());
				// Save returns 0 on success and one of the class's error constants otherwise. Its
				// two arguments appear as @TTModelID=1 and @CurrentModel=1.
				Assert.Equal(0, monitor.Save(1, true));
				Assert.Contains("symetro.att_pix_save_lesson_monitor_setup_options @CopyLessonMarksAM=1 @CopyLessonMarksPM=0 @SessionAutoupdateAM=1 @SessionAutoupdatePM=1 "
					+ "@SessionAutoupdateValueAM='N' @SessionAutoupdateValuePM='N' @ReasonForAbsence=1 @EarliestAM=1 @EarliestPM=0 @RegAndPeriodsPatternXML='<data>"
					+ "<row event_id=\"901\" session_link=\"\" am_pm=\"1\" linkChanged=\"1\" am_pmChanged=\"0\" />"
					+ "<row event_id=\"902\" session_link=\"A\" am_pm=\"1\" linkChanged=\"1\" am_pmChanged=\"0\" />"
					+ "<row event_id=\"903\" session_link=\"P\" am_pm=\"2\" linkChanged=\"0\" am_pmChanged=\"0\" />", standIn.Journal);
				Assert.Contains("</data>' @TTModelID=1 @CurrentModel=1 @AllowNullRoom=0 @CopySessionBMark=0 @CopySessionDMark=0 @LimitCopyLessonToSession=0\nCOMMIT TRANSACTION\n", standIn.Journal);

				Page page = Reports.Print(monitor);
				Assert.Equal("Monday", page.Value("//Day[1]/@DayName"));
				// the links as loaded
				Assert.Equal("A", page.Value("//Day[1]/PeriodPattern[1]/@SessionLink"));
				Assert.Equal("P", page.Value("//Day[1]/PeriodPattern[3]/@AMPM"));
				// CopyAM prints as the text TRUE. It is the same flag that the save sent as
				// @CopyLessonMarksAM=1.
				Assert.Equal("TRUE", page.Value("//Parameter/@CopyAM"));
				Assert.Contains("<td>Tuesday</td>", page.Html);
			}
		}

		[Fact]
		public void ARegisterPatternThatBreaksTheRulesIsNotSaved()
		{
			using (var standIn = Reports.School())
			{
				// Each Save below returns a rule code instead of 0. The journal check at the end
				// shows that none of them sent the options.
				var monitor = new LessonMonitorSetupProcess();
				monitor.Populate(new DateTime(2026, 11, 30));
				RegAndPeriodsPattern period1 = monitor.RegAndPeriods[0], period3 = monitor.RegAndPeriods[2], period4 = monitor.RegAndPeriods[3];

				// With no period linked to the AM register, the first rule fails.
				period1.AttendanceMark.Value = "";
				Assert.Equal(LessonMonitorSetupProcess.NO_AM_SESSION_LINK, monitor.Save(1, true));
				// the morning register taken in an afternoon period, after the afternoon one
				period4.AttendanceMark.Value = "A";
				Assert.Equal(LessonMonitorSetupProcess.AM_LINK_AFTER_PM, monitor.Save(1, true));
				period4.AttendanceMark.Value = "";
				period1.AttendanceMark.Value = "A";
				// A period that carries the AM link but is flagged as afternoon (AMPM 2) fails a
				// separate rule. Setting it back to 1 below lets the next case reach its own rule.
				period1.AMPMAttribute.Value = 2;
				Assert.Equal(LessonMonitorSetupProcess.NO_AM_LINK_TO_AM_SESSION, monitor.Save(1, true));
				period1.AMPMAttribute.Value = 1;
				// nothing to copy to when the afternoon register is the end of the day
				period3.AttendanceMark.Value = "N";
				monitor.LessonMSetup.CopyLessonMarksPMAttribute.Value = true;
				Assert.Equal(LessonMonitorSetupProcess.CANNOT_COPY_REG_IS_END_OF_DAY, monitor.Save(1, true));
				// Two periods now carry the A link. Switching copying off keeps the end-of-day
				// rule from being reported, so MORE_THAN_ONE_AM_LINK comes back instead.
				monitor.RegAndPeriods[1].AttendanceMark.Value = "A";
				monitor.LessonMSetup.CopyLessonMarksPMAttribute.Value = false;
				Assert.Equal(LessonMonitorSetupProcess.MORE_THAN_ONE_AM_LINK, monitor.Save(1, true));
				Assert.DoesNotContain("att_pix_save_lesson_monitor_setup_options", standIn.Journal);
			}
		}

		[Fact]
		public void PupilsJoinTheEarliestMarkScheme()
		{
			using (var standIn = Reports.School())
			{
				// PopulateEarliestMarks loads the pupils of the range with their membership flag.
				// Filter narrows FilteredEarliestMarkMembers to members (Checked) or non-members
				// (Unchecked). The save sends only the pupil whose flag changed.
				var monitor = new LessonMonitorSetupProcess();
				monitor.PopulateEarliestMarks(Attendance.Program.DateRange(new DateTime(2026, 11, 30), new DateTime(2026, 12, 4), "REGGRP"));
				monitor.EarliestMarksClearChangeFlags();
				Assert.Equal(6, monitor.FilteredEarliestMarkMembers.Value.Count);
				monitor.Filter(LessonMonitorSetupProcess.FilterStudents.Checked);
				Assert.Equal(2, monitor.FilteredEarliestMarkMembers.Value.Count);

				monitor.Filter(LessonMonitorSetupProcess.FilterStudents.Unchecked);
				// The first non-member is pupil 1002, the id that appears in the saved row.
				var ben = (EarliestMark)monitor.FilteredEarliestMarkMembers.Value[0];
				ben.InEarliestMark = true;
				Assert.True(monitor.EarliestMarksChanged());
				monitor.SaveEarliestMarks();
				Assert.Contains("BEGIN TRANSACTION\nsymetro.att_pix_save_earliest_marks_options @EarliestMarkSchemeMembersXML='<data><row person_id=\"1002\" in_EarliestMark=\"1\" /></data>'\nCOMMIT TRANSACTION\n", standIn.Journal);
			}
		}

		[Fact]
		public void ThePickerOffersTheScopesOfEachKindAndTheGroupsOfChosenPeriods()
		{
			using (var standIn = Reports.School())
			{
				var expected = new Dictionary<DRASScopeTypeEnum, string>
				{
					{ DRASScopeTypeEnum.Browsing, "SCHOOL,YEARGP,REGGRP,CLASSES,HOUSE,USERDEFINED,DISCOVER,INDIVL,MYGROUPS" },
					{ DRASScopeTypeEnum.Reporting, "SCHOOL_BY_YEARGP,SCHOOL_BY_REGGRP,SCHOOL_BY_HOUSE,YEARGP_BY_REGGRP,USERDEFINED" },
					{ DRASScopeTypeEnum.Detailed, "SCHOOL,YEARGP,REGGRP,CLASSES,HOUSE,USERDEFINED,DISCOVER,MYGROUPS" },
					// the module reports offer every year group of the school
					{ DRASScopeTypeEnum.AttendanceModuleReport, "ALLYEARS,100,101" },
					{ DRASScopeTypeEnum.OMRModuleReport, "OMR_ALLYEARS,100,101" },
					{ DRASScopeTypeEnum.UpdatePartTimeGroups, "PARTTIME,YEARGP,REGGRP,USERDEFINED,DISCOVER,INDIVL" },
					{ DRASScopeTypeEnum.GroupReport, "" },
				};
				// Each scope type builds its own picker, and its scopes are compared by code, in
				// order. GroupReport has none, so its joined string is empty.
				foreach (var scopeType in expected)
				{
					var picker = new DateRangeAndScopeBrowserProcess(scopeType.Key);
					Assert.Equal(scopeType.Value, string.Join(",", picker.Scopes.Cast<Scope>().Select(scope => scope.Code)));
				}

				// a day's registers and periods, and the classes that meet in periods 1 to 2
				var browser = new DateRangeAndScopeBrowserProcess(DRASScopeTypeEnum.Browsing);
				// GetPeriods for one day gives six entries, its registers and its periods, with
				// EventDescription written as day and period.
				ATWPeriods periods = browser.GetPeriods(new DateTime(2026, 11, 30));
				Assert.Equal(6, periods.Count);
				Assert.Equal("Mon:1", periods[1].EventDescription);
				DateRangeAndScope range = browser.DateRangeAndScope;
				range.StartDate = range.EndDate = new DateTime(2026, 11, 30);
				range.PersonID = Cache.CurrentUser.PersonID;
				range.SelectedScope = browser.Scopes.Cast<Scope>().Single(scope => scope.Code == "CLASSES");
				// PopulateBrowserGroups with a start and an end period keeps only the classes
				// meeting in that span and sends them as @start_period and @end_period. For
				// Browsing the scope type is sent as @scope_type=6.
				browser.PopulateBrowserGroups(1, 2);
				Assert.Equal("7A/Ma1,7A/En1", string.Join(",", browser.BrowserGroups.Cast<ATWBaseGroup>().Select(group => group.Code)));
				Assert.Contains("symetro.att_pix_dras_scopes_period @start_date='2026-11-30T00:00:00.000' @end_date='2026-11-30T00:00:00.000' @scope_type=6 @scope_code='CLASSES' "
					+ "@include_accepted_applicants=0 @include_guest_students=0 @person_id=203 @start_period=1 @end_period=2\n", standIn.Journal);
			}
		}

		[Fact]
		public void TheAttendanceCacheIsLoadedRefreshedAndHandedIn()
		{
			using (var standIn = Reports.School())
			{
				// AttendanceCacheProcess.Instance is shared. PopulateAttendanceCache with no
				// argument makes no call when the cache is already loaded, and with true it
				// reloads. The journal compared before and after each call shows this.
				AttendanceCacheProcess cache = AttendanceCacheProcess.Instance;
				string journal = standIn.Journal;
				// loaded already: no call
				cache.PopulateAttendanceCache();
				Assert.Equal(journal, standIn.Journal);
				cache.PopulateAttendanceCache(true);
				Assert.Equal(journal + "symetro.att_pix_Attendance_Cache_Populate @UserID=3\n", standIn.Journal);
				Assert.Equal(new DateTime(2026, 11, 30), cache.StartOfWeek);
				// The cache's start of week falls on a Monday, matching StartDayOfWeek.
				Assert.Equal(System.DayOfWeek.Monday, cache.StartDayOfWeek);
				Assert.Equal("2026/2027", cache.GetCurrentAttendanceYear.YearDesc);
				// the exceptional circumstance codes among the session codes, and the report characters with the lesson codes
				Assert.Equal("#,Y", string.Join(",", AttendanceCache.Instance.ExceptionalCircumstancesSessionCodes.Cast<SessionCode>().Select(code => code.Code)));
				Assert.NotNull(AttendanceCache.Instance.LessonCodesWithSpecialChars.GetExternalCodeByCode("+"));

				// AttendanceRequiredCheck sends today's date with the month and day not padded to
				// two digits, so the expected text is built from DateTime.Now in the same way.
				Assert.True(cache.AttendanceRequiredCheck());
				DateTime today = DateTime.Now;
				Assert.Contains("symetro.att_pix_attendance_required_count_ATW620 @date='" + today.Year + "-" + today.Month + "-" + today.Day + "'\n", standIn.Journal);

				// a host without a database hands the same result sets in
				var data = new DataSet();
				// AttendanceCache.Populate(DataSet) fills the static cache from result sets read
				// with their schema from the file named after the procedure. It then counts 11
				// lesson codes and 13 with the report characters, two more.
				data.ReadXml(Path.Combine(standIn.DataFolder, "symetro.att_pix_Attendance_Cache_Populate.xml"), XmlReadMode.ReadSchema);
				AttendanceCache.Populate(data);
				Assert.True(AttendanceCache.Initialised);
				Assert.Equal(11, AttendanceCache.Instance.LessonCodes.Count);
				Assert.Equal(13, AttendanceCache.Instance.LessonCodesWithSpecialChars.Count);
			}
		}

		[Fact]
		public void ATuitionClassesMarksConflictByTheirMeanings()
		{
			using (var standIn = Reports.School())
			{
				// The cache is reloaded first so that the codes' meanings are present.
				// CheckConflict compares the marks of one lesson across classes by those meanings
				// and returns None, Minor, Major or Conflict.
				AttendanceCacheProcess.Instance.PopulateAttendanceCache(true);
				AttendanceCache cache = AttendanceCache.Instance;
				// two different marks of attendance
				Assert.Equal(ATWLessonMark.ConflictingMarkStatus.Conflict, cache.CheckConflict(new List<string> { "/", "L" }));
				// the same present mark twice: its meaning makes it major
				Assert.Equal(ATWLessonMark.ConflictingMarkStatus.Major, cache.CheckConflict(new List<string> { "/", "/" }));
				// no reason yet given, then an absence: minor; the other way round: major
				Assert.Equal(ATWLessonMark.ConflictingMarkStatus.Minor, cache.CheckConflict(new List<string> { "N", "O" }));
				Assert.Equal(ATWLessonMark.ConflictingMarkStatus.Major, cache.CheckConflict(new List<string> { "O", "N" }));
				// "-" is no mark to compare, and is taken out of the caller's list
				var marks = new List<string> { "N", "-", "N" };
				// With the '-' gone, two N marks remain and give None. The count falling to 2
				// shows that the list itself was changed.
				Assert.Equal(ATWLessonMark.ConflictingMarkStatus.None, cache.CheckConflict(marks));
				Assert.Equal(2, marks.Count);
				// A single real mark, left after '-' is removed, gives None.
				Assert.Equal(ATWLessonMark.ConflictingMarkStatus.None, cache.CheckConflict(new List<string> { "A", "-" }));
			}
		}

		[Fact]
		public void TheUsersActiveYearIsCheckedForArchivingOnEveryRead()
		{
			using (var standIn = Reports.School())
			{
				// IsArchivedYear reads from the database on each access. After Reports.Edit sets
				// archived_year in that procedure's result, the next read sees true, and the load
				// call appears twice.
				var utilities = new AttendanceUtilities();
				Assert.False(utilities.IsArchivedYear);
				Reports.Edit(standIn, "symetro.att_pix_AttendanceUtilities_Load", 0, row => row["archived_year"] = true);
				Assert.True(utilities.IsArchivedYearAttribute.Value);
				Assert.Equal(2, standIn.Journal.Split('\n').Count(line => line == "symetro.att_pix_AttendanceUtilities_Load @user_id=3"));
			}
		}

		[Fact]
		public void APupilBecomesPartTimeOnWeekdayMornings()
		{
			using (var standIn = Reports.School())
			{
				// Scope builds a picker range for the single pupil 1004. Populate loads the
				// session events of the range, ten here, and a session pattern grid for the pupil.
				DateRangeAndScope dan = Scope(DRASScopeTypeEnum.UpdatePartTimeGroups, "INDIVL", 1004);
				var partTime = new PartTimePupilsProcess();
				partTime.Populate(dan);
				Assert.Equal(10, partTime.SessionEvents.Count);
				PartTimeSessionPattern pattern = partTime.PTSessionPatterns[0];
				// Each day attribute's description comes from the session events wherever there
				// are any.
				Assert.Equal("Fri PM", pattern.Day5PMAttribute.Description);
				// no weekend sessions: the entity's own labels
				Assert.Equal("Sat AM", pattern.Day6AMAttribute.Description);

				pattern.Day1AM = pattern.Day2AM = pattern.Day3AM = pattern.Day4AM = pattern.Day5AM = true;
				Assert.True(partTime.Changed());
				// the host sends the grid as one flag a session, in the grid's order
				string weekly = string.Concat(((EntityDataSetMapper.IGetAttributes)pattern).Attributes().Select(a => ((BoolAttribute)a).Value ? "1" : "0"));
				// Save takes the range, the weekly string and an overwrite flag sent as
				// @overwrite=1. The scope goes as XML listing the selected pupil. Success clears
				// the change flags.
				Assert.True(partTime.Save(dan, weekly, true));
				Assert.Contains("<scope_code>INDIVL</scope_code><include_guest_students>0</include_guest_students><user_id>3</user_id><sessionsOnly>0</sessionsOnly>"
					+ "<students><student id=\"1004\" /></students></root>' @grouptype='INDIVL' @start_date='2026-11-30T00:00:00.000' @end_date='2026-12-04T00:00:00.000' @overwrite=1 @user_id=3 @weeklypattern='10101010100000'\n", standIn.Journal);
				Assert.False(partTime.Changed());
			}
		}

		/// <summary>
		/// The week of Mon 30 Nov 2026 in a picker of the scope type, with the scope of this code and
		/// only the group or pupil of this id selected.
		/// </summary>
		private static DateRangeAndScope Scope(DRASScopeTypeEnum scopeType, string code, int id)
		{
			var browser = new DateRangeAndScopeBrowserProcess(scopeType);
			DateRangeAndScope range = browser.DateRangeAndScope;
			range.StartDate = new DateTime(2026, 11, 30);
			range.EndDate = new DateTime(2026, 12, 4);
			range.PersonID = Cache.CurrentUser.PersonID;
			range.UserID = Cache.CurrentUser.UserID;
			range.SelectedScope = browser.Scopes.Cast<Scope>().Single(scope => scope.Code == code);
			// With no periods given, PopulateBrowserGroups loads every group or pupil of the
			// scope. The one with the id is copied into a fresh collection from
			// CreateEmptyCollection, so the range selects only it. Single throws unless exactly
			// one has the id.
			browser.PopulateBrowserGroups();
			IATWBrowserGroups selected = browser.BrowserGroups.CreateEmptyCollection();
			selected.Add(browser.BrowserGroups.Cast<IATWBrowserGroup>().Single(group => ((IIDCodeDescriptionEntity)group).ID == id));
			range.SelectedBrowserGroups = selected;
			return range;
		}

		[Fact]
		public void LetterTemplatesAreDefinedAndTheirMergeFieldsWrittenWhereTheInstallationIs()
		{
			using (var standIn = Reports.School())
			using (var installation = new Installation())
			{
				// the templates folder of the installation that SYMETRO.ini names
				string templates = new PrintLettersProcess().GetSYMETROPath() + "\\Attend\\Templates\\";
				// The path lookup finds the installation folder through the ini file that
				// Installation writes under the folder named by SystemRoot.
				Assert.Equal(installation.Folder + "\\Attend\\Templates\\", templates);
				var define = new DefineLettersProcess();
				define.LoadLetterTypes();
				Assert.Equal("Second letter", define.ATWLetterTypes.ItemByCode("SECOND").Description);
				// LoadLetterFields writes a field CSV for sessions and one for lessons into the
				// templates folder, each named with the user id 3 in front.
				define.LoadLetterFields(templates);
				// one header of the fields and one empty row, for each user
				Assert.Equal("\"forename\",\"surname\",\"reg\",\"date_created\",\"dates_of_specified_codes\",\"total_of_specified_codes\"\r\n,,,,,\r\n",
					File.ReadAllText(Path.Combine(installation.Folder, "Attend", "Templates", "3Attendance7Fields.csv")));
				Assert.EndsWith(",\"dates_of_unexplained_PRT\"\r\n,,,,,,\r\n", File.ReadAllText(Path.Combine(installation.Folder, "Attend", "Templates", "3Attendance7LFields.csv")));

				define.LoadLetterTemplates();
				// Three templates are loaded. The added template's save and the delete of index 1,
				// the lateness template, each run in their own transaction.
				Assert.Equal(3, define.ATWLetterTemplates.Value.Count);
				LetterTemplate second = define.CreateNewLetterTemplate("Second absence letter", "SECOND", "Sessions", "First absence letter");
				define.AddLetterTemplate(second);
				Assert.True(define.SaveLetterTemplate(second));
				Assert.True(define.DeleteLetterTemplate(define.ATWLetterTemplates[1]));
				Assert.Contains("BEGIN TRANSACTION\nsymetro.att_pix_save_letter_template @template_name='Second absence letter' @template_type='SECOND' @attendance_type='Sessions'\nCOMMIT TRANSACTION\n"
					+ "BEGIN TRANSACTION\nsymetro.att_pix_delete_letter_template @template_name='Lateness letter' @template_type='LATE' @attendance_type='Sessions'\nCOMMIT TRANSACTION\n", standIn.Journal);

				// RemoveFieldsCSV deletes the field files, which leaves the templates folder
				// empty.
				define.RemoveFieldsCSV(templates);
				Assert.Empty(Directory.GetFiles(Path.Combine(installation.Folder, "Attend", "Templates")));
			}
		}

		[Fact]
		public void LettersArePrintedForUnauthorisedAbsenceAndUploadedToTheDocumentStore()
		{
			using (var standIn = Reports.School())
			using (var store = new DocumentStore(standIn))
			{
				// PrintParams choose the letter type, sessions, the codes and a count of at least
				// three. These appear as @FilterType=1, @MinFilterValue=3 and @MaxFilterValue=0.
				// PrintLetters returns the merge data and fills StudentLetters, two pupils here.
				var print = new PrintLettersProcess();
				print.LoadLetterTypes();
				print.LoadLetterTemplates();
				print.PrintParams.LetterType = "FIRST";
				print.PrintParams.AttendanceType = "Sessions";
				print.PrintParams.Codes = "N, O";
				print.PrintParams.ValueRange = ReportValueRangeEnum.AtLeast;
				print.PrintParams.ValueRangeMin = 3;
				print.Dras = Attendance.Program.DateRange(new DateTime(2026, 11, 23), new DateTime(2026, 12, 4), "REGGRP");
				Assert.Equal("dates_of_specified_codes", print.LoadLetterFields().Rows[4][0]);
				DataSet letters = print.PrintLetters();
				Assert.Equal(2, print.StudentLetters.Value.Count);
				Assert.Contains("symetro.att_pix_print_letters @ScopeXML='", standIn.Journal);
				Assert.Contains("' @LetterType='FIRST' @FilterType=1 @MinFilterValue=3 @MaxFilterValue=0 @LateCodes=0 @ChosenCodes='N, O'\n", standIn.Journal);

				// Dan's merge data: his run of N (through a session he was not required at) and its total
				string csv = Path.Combine(store.Letters, "3Attendance7Fields.csv");
				// TableToCSV writes the rows of one pupil, chosen by id, with text fields quoted.
				// A run of one code is written as a first-to-last range followed by the code. The
				// date field holds a line break, so splitting on CRLF puts its total on the next
				// line.
				print.TableToCSV(letters.Tables[0], csv, 1004);
				string[] lines = File.ReadAllText(csv).Split(new[] { "\r\n" }, StringSplitOptions.None);
				Assert.Equal("\"studentLetterId\",\"baseGroupID\",\"chosen_surname\",\"chosen_forename\",\"forename\",\"surname\",\"reg\",\"letterName\",\"notes\",\"dateCreated\","
					+ "\"dates_of_specified_codes\",\"total_of_specified_codes\"", lines[0]);
				Assert.Equal("802,111,\"Dale\",\"Dan\",\"Dan\",\"Dale\",\"7B\",\"A1004 First letter.doc\", ,\"07 December 2026\",\"Tue 24/11/26 AM - Thu 26/11/26 PM (N)", lines[1]);
				Assert.Equal("\",\"Total for N = 5", lines[2]);
				// Ben's last N stands alone at the end of his marks and still takes its code
				print.TableToCSV(letters.Tables[0], csv, 1002);
				// The other pupil's field gives one range per run, one per line.
				Assert.Contains("Fri 04/12/26 PM (N)\r\nThu 03/12/26 PM - Fri 04/12/26 AM (O)", File.ReadAllText(csv));

				// the letter the mail merge made is uploaded and recorded against Dan
				var dan = (ATWStudentLetter)print.StudentLetters.Value[1];
				// Write puts the merged letter in the letters folder under its LetterName.
				// UpdateDocument copies it into the document store and records it twice, once
				// linked to the pupil and once to the letter record.
				store.Write(dan.LetterName, "Dear parent of Dan");
				Assert.True(print.UpdateDocument(dan));
				// GetFiles takes the relative folder against the current folder that DocumentStore
				// set.
				string stored = Directory.GetFiles("documents").Single();
				Assert.Equal("Dear parent of Dan", File.ReadAllText(stored));
				Assert.Contains("symetro.att_pix_upload_documents @documents_xml='<data><row document_type_id=\"2\" summary=\"A1004 First letter.doc\" note=\"FIRST\" attachment_name=\""
					+ stored + "\" ", standIn.Journal);
				// linked to Dan and to his letter
				Assert.Contains("linked_entity_id=\"1004\" linked_entity_type=\"PERSON\" /><row document_type_id=\"2\" ", standIn.Journal);
				Assert.Contains("linked_entity_id=\"802\" linked_entity_type=\"ATTLETTER\" /></data>' @student_id=1004\n", standIn.Journal);
			}
		}

		[Fact]
		public void LettersForASessionOnlyCodeGiveItsDates()
		{
			using (var standIn = Reports.School())
			using (var store = new DocumentStore(standIn))
			{
				// Dan's unexplained absences turn out to be a holiday not agreed
				Reports.Edit(standIn, "symetro.att_pix_print_letters", 2, row => row["mark"] = (string)row["mark"] == "N" ? "G" : row["mark"]);
				// The edit above rewrites the mark column of the print procedure's result, so N
				// reads G. The letter data then gives the same run under G.
				var print = new PrintLettersProcess();
				print.PrintParams.LetterType = "FIRST";
				print.PrintParams.AttendanceType = "Sessions";
				print.PrintParams.Codes = "G";
				print.Dras = Attendance.Program.DateRange(new DateTime(2026, 11, 23), new DateTime(2026, 12, 4), "REGGRP");
				print.LoadLetterFields();
				string csv = Path.Combine(store.Letters, "3Attendance7Fields.csv");
				print.TableToCSV(print.PrintLetters().Tables[0], csv, 1004);
				Assert.Contains(",\"Tue 24/11/26 AM - Thu 26/11/26 PM (G)", File.ReadAllText(csv));
			}
		}

		[Fact]
		public void EachSegmentOfTheTimetableGivesItsOwnPeriodColumns()
		{
			using (Reports.School())
			{
				var monitor = new LessonMonitorSetupProcess();
				monitor.Populate(new DateTime(2026, 11, 30));
				var segments = new DataTable();
				segments.Columns.Add("segmentId", typeof(int));
				segments.Columns.Add("description");
				segments.Columns.Add("minPeriod", typeof(int));
				segments.Columns.Add("maxPeriod", typeof(int));
				foreach (DataRow row in new[] { segments.Rows.Add(1, "Morning", 1, 2), segments.Rows.Add(2, "Afternoon", 3, 4) })
				{
					// InitPeriodsforSegment rebuilds TTPeriods from a segment row. The columns are
					// named by period number, from the segment's minimum period to its maximum.
					monitor.InitPeriodsforSegment(new LessonMonitorSetupSegment(row));
					// Each segment spans two periods, so its min and max, compared as strings, are
					// its whole column list.
					Assert.Equal(new[] { row["minPeriod"].ToString(), row["maxPeriod"].ToString() }, monitor.TTPeriods.Cast<StudentLessonMarkColumn>().Select(c => c.PeriodColumnName));
				}
			}
		}

		[Fact]
		public void LessonLettersListTheLessonsMissedAfterRegistrationAndNothingIsUploadedWithoutTheStore()
		{
			using (var standIn = Reports.School())
			using (var store = new DocumentStore(standIn))
			{
				var print = new PrintLettersProcess();
				print.PrintParams.LetterType = "FIRST";
				print.PrintParams.AttendanceType = "Lessons";
				print.PrintParams.Prt = true;
				print.PrintParams.Codes = "N, O";
				print.Dras = Attendance.Program.DateRange(new DateTime(2026, 11, 23), new DateTime(2026, 12, 4), "REGGRP");
				// With Lessons and Prt set, the lesson-letters procedure is called with @PRT=1,
				// and the field list gains the unexplained PRT field at row 6.
				Assert.Equal("dates_of_unexplained_PRT", print.LoadLetterFields().Rows[6][0]);
				DataSet letters = print.PrintLetters();
				Assert.Contains("symetro.att_pix_print_lesson_letters @ScopeXML='", standIn.Journal);
				Assert.Contains("@PRT=1 @ChosenCodes='N, O'\n", standIn.Journal);
				string csv = Path.Combine(store.Letters, "3Attendance7LFields.csv");
				// An id of -1 writes the rows of every pupil, as the text holds both pupils'
				// periods.
				print.TableToCSV(letters.Tables[0], csv, -1);
				string text = File.ReadAllText(csv);
				// Ben's two periods of one session, and Dan's one
				Assert.Contains(",\"Wed 25/11/26 p2 - p3\r\n\"\r\n", text);
				Assert.Contains(",\"Tue 24/11/26 p4\"\r\n", text);

				// GetUnauthorisedData fills UnAuthorisedAbsAlert. The first attribute of its first
				// alert is 5.
				print.GetUnauthorisedData();
				Assert.Equal(5, ((UnauthorisedAbsenceAlert)print.UnAuthorisedAbsAlert.Value[0]).Attributes()[0].Value);

				// the store's folder is gone: nothing is uploaded or recorded
				Directory.Delete("documents");
				// With the store folder deleted, UpdateDocument returns false and no upload call
				// is journalled.
				var ben = (ATWStudentLetter)print.StudentLetters.Value[0];
				store.Write(ben.LetterName, "Dear parent of Ben");
				Assert.False(print.UpdateDocument(ben));
				Assert.DoesNotContain("att_pix_upload_documents", standIn.Journal);
			}
		}

		[Fact]
		public void LettersWrittenElsewhereAreImportedIntoTheDocumentStore()
		{
			using (var standIn = Reports.School())
			using (var store = new DocumentStore(standIn))
			{
				var import = new ATWLettersImportProcess();
				import.FromDate.Value = new DateTime(2026, 12, 7);
				import.ToDate.Value = new DateTime(2026, 12, 11);
				// Populate returns true when the date range has letters. It returns false once the
				// import procedure's result is emptied.
				Assert.True(import.Populate());
				var ben = (ATWStudentLetter)import.StudentLetters.Value[0];
				Assert.Equal("Sent by post", ben.Notes);
				store.Write(ben.LetterName, "Second letter to Ben's parents");

				import.UploadDocumentsToDMS();
				// UploadDocumentsToDMS stores each letter under its name with a suffix added. It
				// records the letter with a summary naming the pupil and with the pupil's id.
				string stored = Directory.GetFiles("documents").Single();
				Assert.StartsWith(Path.Combine("documents", "A1002 Second letter_"), stored);
				Assert.Contains("symetro.att_pix_Import_Attendance_Letters_Populate @start_date='2026-12-07T00:00:00.000' @end_date='2026-12-11T00:00:00.000'\n", standIn.Journal);
				Assert.Contains("summary=\"Attendance Letter for Ben Brown\" attachment_name=\"" + stored + "\" ", standIn.Journal);
				Assert.Contains("/></data>' @student_id=1002\n", standIn.Journal);

				// a range without letters
				Reports.Empty(standIn, "symetro.att_pix_Import_Attendance_Letters_Populate", 1);
				Assert.False(import.Populate());
			}
		}

		/// <summary>
		/// An installation folder with its SYMETRO.ini, named by SystemRoot while it lasts.
		/// </summary>
		private sealed class Installation : IDisposable
		{
			/// <summary>
			/// A Guid makes the folder unique to each instance, so repeated runs do not share
			/// files.
			/// </summary>
			public readonly string Folder = Path.Combine(Path.GetTempPath(), "symetro-" + Guid.NewGuid().ToString("N"));
			/// <summary>
			/// The earlier SystemRoot value, put back by Dispose.
			/// </summary>
			private readonly string systemRoot = Environment.GetEnvironmentVariable("SystemRoot");

			public Installation()
			{
				// Created first so that the letter field files have a folder to go to.
				Directory.CreateDirectory(Path.Combine(Folder, "Attend", "Templates"));
				File.WriteAllText(Path.Combine(Folder, "SYMETRO.ini"), "[Setup]\r\nSYMETRODirectory=" + Folder + "\r\n");
				// The path lookup finds this ini file because SystemRoot points at this folder.
				Environment.SetEnvironmentVariable("SystemRoot", Folder);
			}

			public void Dispose()
			{
				// SystemRoot is restored before the folder is removed. The recursive delete
				// removes the ini file and anything a test left behind.
				Environment.SetEnvironmentVariable("SystemRoot", systemRoot);
				Directory.Delete(Folder, true);
			}
		}

		/// <summary>
		/// The document store of the sign-in's settings (the folder "documents", here in the stand-in's
		/// data folder as the current folder) and the user's documents folder, where the client's
		/// mail merge leaves the letters.
		/// </summary>
		private sealed class DocumentStore : IDisposable
		{
			/// <summary>
			/// The user's documents folder, where letters are written as the mail merge would write
			/// them.
			/// </summary>
			public readonly string Letters = DocumentManagement.MySYMETRODocumentsFolder;
			private readonly string current = Directory.GetCurrentDirectory();
			/// <summary>
			/// Field initializers run before the constructor body, so this records whether the
			/// folder existed before this instance created it. Dispose then deletes the folder only
			/// in that case.
			/// </summary>
			private readonly bool lettersFolderMade = !Directory.Exists(DocumentManagement.MySYMETRODocumentsFolder);
			private readonly List<string> written = new List<string>();

			public DocumentStore(StandIn standIn)
			{
				// Changing the current folder makes the relative DocumentStoreFolder setting
				// resolve under the data folder.
				Directory.SetCurrentDirectory(standIn.DataFolder);
				Directory.CreateDirectory(Cache.Settings["DocumentStoreFolder"]);
				Directory.CreateDirectory(Letters);
			}

			public void Write(string letter, string text)
			{
				written.Add(Path.Combine(Letters, letter));
				// The last entry is the path that was just added.
				File.WriteAllText(written[written.Count - 1], text);
			}

			public void Dispose()
			{
				// The current folder is restored first, so that later tests resolve relative paths
				// as they did before. Then the letters written and any field CSVs the processes
				// left are deleted.
				Directory.SetCurrentDirectory(current);
				foreach (string file in written.Concat(Directory.GetFiles(Letters, "3Attendance7*Fields.csv")))
					File.Delete(file);
				if (lettersFolderMade)
					Directory.Delete(Letters);
			}
		}

		[Fact]
		public void OnePupilsSessionMarksArePrintedByWeekAndByMonth()
		{
			using (var standIn = Reports.School())
			{
				// StudentSessionMarksProcess.Instance is loaded for one pupil and a date. ViewType
				// picks which view Reports.Print renders from the same loaded marks.
				StudentSessionMarksProcess sessions = StudentSessionMarksProcess.Instance;
				sessions.Populate(1002, new DateTime(2026, 12, 4));
				sessions.ViewType = "Session Week View";
				Page week = Reports.Print(sessions);
				Assert.Equal("75.0", week.Value("//Summary/Row[@Description = 'Present']/@Percent"));
				// Wednesday morning of the first week, under its session
				Assert.Equal("N", week.Value("//WeeklyView/Row[1]/Column[5]"));
				Assert.Equal("Wed", week.Value("//SessionEvents/Event[5]/@DayName"));
				Assert.Equal("TRUE", week.Value("//Parameter/@ShowSessionComments"));
				Assert.Contains("<td>Seen leaving the site at lunch</td>", week.Html);

				sessions.ViewType = "Session Month View";
				Page month = Reports.Print(sessions);
				// Friday 4 December (AM then PM) sits under its weekday
				Assert.Equal("ON", month.Value("//MonthlyView/Row[2]/Column[@Date = '4']/@Mark"));
				// The XPath counts the Column siblings before the day-4 cell to find its position,
				// then reads the month header at that position, so the cell sits under F.
				Assert.Equal("F", month.Value("//MonthViewColumns/Month[count(//MonthlyView/Row[2]/Column[@Date = '4']/preceding-sibling::Column) + 1]/@ColumnText"));
				Assert.Contains("<h1>Session Marks: Month View</h1>", month.Html);
				Assert.Contains("<td>4 ON</td>", month.Html);
			}
		}

		[Fact]
		public void OnePupilsLessonMarksArePrintedByDayAndByWeekBesideTheirSessions()
		{
			using (var standIn = Reports.School())
			{
				// The session marks are loaded for the same pupil and date as the lesson marks,
				// and the day view shows each register beside its lessons.
				StudentSessionMarksProcess.Instance.Populate(1002, new DateTime(2026, 12, 4));
				StudentLessonMarksProcess lessons = StudentLessonMarksProcess.Instance;
				lessons.Populate(1002, new DateTime(2026, 12, 4));
				lessons.ViewType = "Lesson Day View";
				Page day = Reports.Print(lessons);
				// each register sits before the lessons it is linked to
				Assert.Equal("AM,1,2,PM,3,4", string.Join(",", day.Xml.SelectNodes("//dayCol/@PeriodColumnNameAttribute").Cast<XmlNode>().Select(n => n.Value)));
				Assert.Equal("SESSION", day.Value("//LessonDayView[@RowIDAttribute = '3' and @ColumnIDAttribute = '3']/@PeriodTypeAttribute"));
				Assert.Equal("O", day.Value("//LessonDayView[@RowIDAttribute = '3' and @ColumnIDAttribute = '4']/@AttendanceMark"));
				Assert.Equal("70.0", day.Value("//Summary/Row[@Description = 'Present']/@Percent"));
				Assert.Contains("<td>Not back after lunch</td>", day.Html);

				lessons.ViewType = "Lesson Week View";
				Page week = Reports.Print(lessons);
				// Thirty week columns: five days of six columns each, matching MaxPeriodsPerDay of
				// 6.
				Assert.Equal(30, week.Xml.SelectNodes("//weekCol").Count);
				Assert.Equal("Friday", week.Value("//weekCol[@IDAttribute = '27']/@DayOfWeekNameAttribute"));
				Assert.Equal("N", week.Value("//LessonWeekView[@ColumnIDAttribute = '27']/@AttendanceMark"));
				Assert.Equal("6", week.Value("//Parameter/@MaxPeriodsPerDay"));
				Assert.Contains("<th>Friday PM (27)</th>", week.Html);
			}
		}
	}
}
