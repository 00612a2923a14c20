/*
 * Each fact opens the sample school through Reports.School() in a using block and drives one
 * attendance process through the same steps the client uses: populate or load, edit marks or
 * flags, validate, then save. Every save is checked against standIn.Journal, which records each
 * stored-procedure call with its parameters as one line. Saves that pass validation show up
 * between BEGIN TRANSACTION and COMMIT TRANSACTION lines, and failed calls end in ROLLBACK
 * TRANSACTION. The static dates Monday and Tuesday give the two days that most ranges span.
 * Statics such as AttendanceCache.SelectedAttMark and the alert factory are set and reset inside a
 * single fact.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using SYMETRO.Entities;
using SYMETRO.Processes;
using SYMETRO.XMLServices;
using Xunit;

namespace Tests
{
	/// <summary>
	/// Taking a register and the processes that edit marks, on the sample school, as the attendance
	/// client calls them after sign-in.
	/// </summary>
	public class RegisterTests
	{
		/// <summary>
		/// Most facts build their range from Monday to Tuesday inclusive through
		/// Attendance.Program.DateRange. Changing either date moves every range and every timestamp
		/// expected in the journal strings.
		/// </summary>
		private static readonly DateTime Monday = new DateTime(2026, 11, 30);
		private static readonly DateTime Tuesday = new DateTime(2026, 12, 1);

		[Fact]
		public void TheTimelineAndThePeriodBrowserOfferTheDaysSessions()
		{
			// Each fact opens its own School() scope. Assertions such as DoesNotContain rely on
			// its Journal holding only the calls made inside that scope.
			using (var standIn = Reports.School())
			{
				var browse = new TakeRegisterBrowseProcess();
				TimelineData timeline = browse.GetTimeline(Monday);
				Assert.Equal("Ms. T Hill", timeline.Teacher.DisplayName);
				// the briefing has no group: it opens the day but is no register
				Assert.Equal(2, timeline.Events.Count);
				// FirstPeriodStart is 08:30, earlier than the 09:00 SessionStart of the AM
				// register saved in the next fact. It therefore follows the briefing that the
				// event count above leaves out.
				Assert.Equal(new DateTime(2026, 11, 30, 8, 30, 0), timeline.Events.FirstPeriodStart);
				Assert.Equal(PeriodEventType.Session, timeline.Events[0].EventType);

				LookupPeriods lookup = browse.GetLookupPeriods(Monday);
				// The text "Hi" becomes the prefix pattern 'Hi%' and the null forename becomes '%'
				// in the journalled call. The class_period_id of 1 comes from lookup[0], and the
				// date is sent at midnight with milliseconds.
				BrowsePeriods periods = browse.GetPeriods("Hi", null, lookup[0], Monday);
				Assert.Equal("7A", periods[0].Description);
				Assert.Equal("Ms. T Hill", periods[0].Teacher.DisplayName);
				// display_only_sessions=1 agrees with the last fact, where the lesson process is
				// unavailable in this same sample school.
				Assert.Contains("@surname='Hi%' @forename='%' @class_period_id=1 @effective_date='2026-11-30T00:00:00.000' @display_only_sessions=1 @cover=0", standIn.Journal);
			}
		}

		[Fact]
		public void ARegisterIsTakenWithAnExtraNameAndSaved()
		{
			using (var standIn = Reports.School())
			{
				TimelineData timeline = new TakeRegisterBrowseProcess().GetTimeline(Monday);
				var take = new TakeRegisterProcess();
				// GetRegisterData returns a base type. The cast holds because Events[0] is a
				// Session event, as the first fact checks.
				var register = (SessionRegisterData)take.GetRegisterData(timeline.Events[0], timeline.Teacher);
				Assert.Equal(2, register.Attendees.Count);
				Assert.Equal("AM", register.ActiveEvent.EventDescription);
				// One of the two attendees starts present. The other, 1002, starts with N, as the
				// PreviousMark in the saved XML shows.
				Assert.Equal(1, register.PresentMarks);

				// Ben came in after all: N, then blank, then present
				MarkBase ben = register.CurrentMarks.Cast<MarkBase>().Single(m => m.PersonID == 1002 && m.EventInstanceID == 4011);
				// Each ToggleMarks call moves the mark on one step in place on the same MarkBase
				// object. This is why ben can be checked directly after the two calls without
				// fetching it again.
				take.ToggleMarks(ben);
				take.ToggleMarks(ben);
				Assert.Equal("/", ben.Mark);
				// Only the ID is given. The added row appears in CurrentMarks under the register's
				// event instance 4011.
				take.AddStudent(register, new StudentSummary { ID = 1003 });
				MarkBase cara = register.CurrentMarks.Cast<MarkBase>().Single(m => m.PersonID == 1003 && m.EventInstanceID == 4011);
				// an extra name is present by default
				Assert.Equal("/", cara.Mark);
				// 3 = the 1 present mark at load + 1002 toggled to "/" + 1003 added as present.
				Assert.Equal(3, register.PresentMarks);
				// The save is checked through the journal text rather than only through this
				// return value.
				Assert.True(take.SaveRegisterData(register));

				// Only the two edited rows are sent; the attendee who was present from the start
				// has no row. PreviousMark keeps the value at load, N for 1002, even after
				// toggling through blank, and the extra name gets "-" with ExtraName="1".
				Assert.Contains("BEGIN TRANSACTION\nsymetro.att_pix_TakeRegister_SaveSessionMarks @MarksXML='<data>"
					+ "<row AttendanceMark=\"/\" SessionStart=\"2026-11-30T09:00:00\" SessionEnd=\"2026-11-30T09:15:00\" AMPM=\"AM\" PersonID=\"1002\" SubCode=\"\" MinsLate=\"0\" Comment=\"\" StatComment=\"\" ExtraName=\"0\" BaseGroupID=\"110\" PreviousMark=\"N\" PreviousComment=\"\" PreviousStatComment=\"\" />"
					+ "<row AttendanceMark=\"/\" SessionStart=\"2026-11-30T09:00:00\" SessionEnd=\"2026-11-30T09:15:00\" AMPM=\"AM\" PersonID=\"1003\" SubCode=\"\" MinsLate=\"0\" Comment=\"\" StatComment=\"\" ExtraName=\"1\" BaseGroupID=\"110\" PreviousMark=\"-\" PreviousComment=\"\" PreviousStatComment=\"\" /></data>' @MealsXML=NULL @UserID=3 @CalledBy3rdParty=0\nCOMMIT TRANSACTION\n", standIn.Journal);
				// after the save the register is loaded again, with nothing left to save
				Assert.False(register.Changed);
			}
		}

		[Fact]
		public void ARegisterWithABlankMarkIsRefusedAndAFailedSaveRolledBack()
		{
			using (var standIn = Reports.School())
			{
				TimelineData timeline = new TakeRegisterBrowseProcess().GetTimeline(Monday);
				var take = new TakeRegisterProcess();
				var register = (SessionRegisterData)take.GetRegisterData(timeline.Events[0], timeline.Teacher);
				MarkBase ben = register.CurrentMarks.Cast<MarkBase>().Single(m => m.PersonID == 1002 && m.EventInstanceID == 4011);
				// A single toggle leaves 1002 blank. SaveRegisterData must refuse this before any
				// call is made.
				take.ToggleMarks(ben);
				Assert.True(register.ContainsBlankMarks);
				// The ArgumentException is thrown before the journal records anything, so no
				// SaveSessionMarks call appears.
				Assert.Throws<ArgumentException>(() => take.SaveRegisterData(register));
				Assert.DoesNotContain("SaveSessionMarks", standIn.Journal);

				// The second toggle makes 1002 present again, so the next failure comes from the
				// call itself and not from validation.
				take.ToggleMarks(ben);
				// With this procedure's file gone from DataFolder, the SaveSessionMarks call
				// throws. The journal then records the call followed by ROLLBACK TRANSACTION.
				File.Delete(Path.Combine(standIn.DataFolder, "symetro.att_pix_TakeRegister_SaveSessionMarks.xml"));
				Assert.ThrowsAny<Exception>(() => take.SaveRegisterData(register));
				Assert.EndsWith("@CalledBy3rdParty=0\nROLLBACK TRANSACTION\n", standIn.Journal);
				// Changed stays true after the failure, so the edits are still there to retry.
				// Compare the successful save in the previous fact, which left Changed false.
				Assert.True(register.Changed);
			}
		}

		[Fact]
		public void SessionMarksAreEditedAndSaved()
		{
			using (var standIn = Reports.School())
			{
				var process = new EditSessionMarksProcess();
				process.Populate(Attendance.Program.DateRange(new DateTime(2026, 11, 30), Tuesday, "REGGRP"), 0);
				// The 16 marks cover the Monday-to-Tuesday range for the whole REGGRP scope. Two
				// of the attendees hold an N somewhere in it.
				Assert.Equal(16, process.SessionMarks.Count);
				Assert.Equal(2, process.AttendeesWithN.Count);
				// the Y marks of 7B's pupils on Monday afternoon carry the exceptional circumstance
				EditSessionMark closed = process.SessionMarks.GetMarksByDates(1004, new DateTime(2026, 11, 30, 13, 0, 0), new DateTime(2026, 11, 30, 15, 30, 0))[0];
				Assert.Equal("Burst pipe: 7B hut closed", closed.ExceptionalCircumstanceDescription.Value);

				EditSessionMark absent = process.SessionMarks.GetMarksByDates(1002, new DateTime(2026, 12, 1, 9, 0, 0), new DateTime(2026, 12, 1, 12, 0, 0))[0];
				Assert.Equal("N", absent.Mark);
				// Mark and Comments are set on the same object that SessionMarks holds, which is
				// how SaveChanges finds the edit.
				absent.Mark = "I";
				absent.Comments = "Phoned in: flu";
				Assert.True(process.SaveChanges());
				// This row shape differs from the register save. It adds Session_Event_ID and
				// Session_Type, has no BaseGroupID, and the call has no @CalledBy3rdParty.
				// SessionEnd is 09:15, not the 12:00 passed to GetMarksByDates.
				Assert.Contains("BEGIN TRANSACTION\nsymetro.att_pix_TakeRegister_SaveSessionMarks @MarksXML='<data><row AttendanceMark=\"I\" SessionStart=\"2026-12-01T09:00:00\" SessionEnd=\"2026-12-01T09:15:00\" AMPM=\"AM\" PersonID=\"1002\" MinsLate=\"0\" Comment=\"Phoned in: flu\" StatComment=\"\" SubCode=\"\" ExtraName=\"0\" PreviousMark=\"N\" PreviousComment=\"\" PreviousStatComment=\"\" Session_Event_ID=\"21\" Session_Type=\"AM\" /></data>' @MealsXML=NULL @UserID=3\nCOMMIT TRANSACTION\n", standIn.Journal);
				// A successful save clears the change flags, so a second SaveChanges would send
				// nothing.
				Assert.False(process.SessionMarks.Changed());
			}
		}

		[Fact]
		public void LessonMarksAreLaidOutByPeriodAndSavedWithTheirSessions()
		{
			using (var standIn = Reports.School())
			{
				var process = new EditLessonMarksProcess();
				process.Populate(Attendance.Program.DateRange(new DateTime(2026, 11, 30), Tuesday, "CLASSES"), false);
				// The week view is only laid out in periods when the scope is timetabled, as
				// IsTimeTabled shows here.
				Assert.True(process.IsTimeTabled);
				// each day: the AM session, periods 1 and 2, the PM session, periods 3 and 4
				Assert.Equal(new[] { "AM", "1", "2", "PM", "3", "4", "AM", "1", "2", "PM", "3", "4" },
					process.WeekViewColumns.Cast<StudentLessonMarkColumn>().Select(c => c.PeriodColumnName));
				// 24 entries against the 12 columns above, twice the column count.
				Assert.Equal(24, process.WeekViewMarks.Count);

				// First picks 1002's first N lesson mark in list order. The saved row shows this
				// is period 1 with ClassPeriodID 201.
				StudentLessonMark lesson = process.LessonMarks.Cast<StudentLessonMark>().First(m => m.PersonID == 1002 && m.Mark == "N");
				lesson.Mark = "A";
				EditSessionMark session = process.SessionMarks.Cast<EditSessionMark>().First(m => m.PersonID == 1002 && m.Mark == "N");
				session.Mark = "I";
				// One SaveChanges sends both kinds of mark in one transaction, session marks first
				// and lesson marks second.
				Assert.True(process.SaveChanges());
				Assert.Contains("BEGIN TRANSACTION\nsymetro.att_pix_TakeRegister_SaveSessionMarks @MarksXML='<data><row AttendanceMark=\"I\" ", standIn.Journal);
				// Lesson rows write EventStart with a space between date and time, not the "T"
				// used for SessionStart in session rows.
				Assert.Contains("@UserID=3\nsymetro.att_pix_TakeRegister_SaveLessonMarks @LessonMarks='<data><row PersonID=\"1002\" EventInstanceID=\"2612013\" MarkCode=\"A\" ClassPeriodID=\"201\" MinutesLate=\"0\" Comment=\"\" StatComment=\"\" ExtraName=\"0\" BaseGroupID=\"130\" PreviousMark=\"N\" PreviousComment=\"\" PreviousStatComment=\"\" PeriodNumber=\"1\" EventStart=\"2026-12-01 09:15:00\" /></data>' @UserID=3\nCOMMIT TRANSACTION\n", standIn.Journal);
			}
		}

		[Fact]
		public void MissingMarksAreListedPrintedAndFilledIn()
		{
			using (var standIn = Reports.School())
			{
				DateRangeAndScope range = Attendance.Program.DateRange(new DateTime(2026, 11, 30), Tuesday, "REGGRP");
				var sessions = new MissingMarkSessionsProcess();
				sessions.PopulateMissingSessionMarks(range);
				// Assert.Single fails unless exactly one session mark is missing in the range.
				MissingMark missing = Assert.Single(sessions.MissingMarks.Cast<MissingMark>());
				// MissingMarkEvent is the day/month/year date followed by the session type.
				Assert.Equal("30/11/2026 AM", missing.MissingMarkEvent);
				Assert.Equal("Finn Ford", missing.Attendee.DisplayName);
				// Reports.Print returns a Page whose Xml can be queried with XPath through Value
				// and whose Html holds the rendered table.
				Page page = Reports.Print(sessions);
				Assert.Equal("8A", page.Value("//Marks/@GroupAttribute"));
				Assert.Contains("<td>30/11/2026 AM</td>", page.Html);
				// The pupil ID 1006 resolves to the same attendee as the missing mark listed
				// above.
				Assert.Equal("Finn Ford", sessions.LoadStudentDetailForErrorNavigation(1006).DisplayName);

				var lessons = new MissingMarkLessonsProcess();
				lessons.PopulateMissingLessonMarks(range);
				// The lessons process lists the missing session mark as well as a missing lesson
				// mark, in this order.
				Assert.Equal(new[] { "30/11/2026 AM", "01/12/2026 Period 2" }, lessons.MissingMarks.Cast<MissingMark>().Select(m => m.MissingMarkEvent));
				foreach (MissingMark mark in lessons.MissingMarks)
					mark.Mark.Mark = "/";
				// Here the lesson marks are sent before the session marks, the reverse of
				// EditLessonMarksProcess.SaveChanges. Both calls fall within one transaction that
				// ends in COMMIT.
				Assert.True(lessons.Save());
				Assert.Contains("BEGIN TRANSACTION\nsymetro.att_pix_TakeRegister_SaveLessonMarks @LessonMarks='<data><row PersonID=\"1001\" EventInstanceID=\"2612014\" MarkCode=\"/\" ClassPeriodID=\"202\" ", standIn.Journal);
				Assert.Contains("symetro.att_pix_TakeRegister_SaveSessionMarks @MarksXML='<data><row AttendanceMark=\"/\" SessionStart=\"2026-11-30T09:00:00\" SessionEnd=\"2026-11-30T09:15:00\" AMPM=\"AM\" PersonID=\"1006\" ", standIn.Journal);
				Assert.EndsWith("@UserID=3\nCOMMIT TRANSACTION\n", standIn.Journal);
			}
		}

		[Fact]
		public void OnlyTheMissingMarksFilledInAreSaved()
		{
			using (var standIn = Reports.School())
			{
				DateRangeAndScope range = Attendance.Program.DateRange(new DateTime(2026, 11, 30), Tuesday, "REGGRP");
				var sessions = new MissingMarkSessionsProcess();
				sessions.PopulateMissingSessionMarks(range);
				// Save returns true with nothing filled in, and sends no mark rows at all.
				Assert.True(sessions.Save());
				Assert.DoesNotContain("SaveSessionMarks", standIn.Journal);

				// the morning register left blank, period 2 filled in
				var lessons = new MissingMarkLessonsProcess();
				lessons.PopulateMissingLessonMarks(range);
				// Index 1 is the period 2 entry, following the order checked in the previous fact.
				// Index 0, the morning session, stays blank.
				lessons.MissingMarks[1].Mark.Mark = "/";
				// An empty string means no invalid code, and the blank left at index 0 does not
				// count as one.
				Assert.Equal("", lessons.ListofInvalidcode());
				Assert.True(lessons.Save());
				// The blank session entry is skipped, so only the lesson save is called.
				Assert.DoesNotContain("SaveSessionMarks", standIn.Journal);
				Assert.Contains("symetro.att_pix_TakeRegister_SaveLessonMarks @LessonMarks='<data><row PersonID=\"1001\" EventInstanceID=\"2612014\" MarkCode=\"/\" ", standIn.Journal);
			}
		}

		[Fact]
		public void SessionMarksSavedWithNoChangeSaveNothing()
		{
			using (var standIn = Reports.School())
			{
				var process = new EditSessionMarksProcess();
				process.Populate(Attendance.Program.DateRange(new DateTime(2026, 11, 30), Tuesday, "REGGRP"), 0);
				// The return value is ignored; the rule checked here is only that an unchanged set
				// sends no save.
				process.SaveChanges();
				Assert.DoesNotContain("SaveSessionMarks", standIn.Journal);
			}
		}

		[Fact]
		public void UnexplainedAbsencesAreGroupedIntoRunsExplainedAndPrinted()
		{
			using (var standIn = Reports.School())
			{
				DateRangeAndScope range = Attendance.Program.DateRange(new DateTime(2026, 11, 30), Tuesday, "REGGRP");
				var sessions = new UnexplainedSessionAbsencesProcess();
				sessions.Populate(range);
				// Finn's Monday afternoon and Tuesday morning are one run
				UnexplainedAbsenceInstance finn = sessions.UnexplainedAbsInstances[2];
				Assert.Equal("Finn Ford", finn.Attendee.DisplayName);
				Assert.Equal("30/11/2026 PM", finn.FromPeriodAttribute.Value);
				Assert.Equal("01/12/2026 AM", finn.ToPeriodAttribute.Value);
				Page page = Reports.Print(sessions);
				// The printed page is checked by its count of Marks nodes.
				Assert.Equal(3, page.Xml.SelectNodes("//Marks").Count);
				Assert.Contains("<td>30/11/2026 PM</td>", page.Html);
				// Setting the run's single Mark writes the code to every mark in the run. The
				// journal shows rows for both the PM session and the next AM session.
				finn.Mark.Mark = "I";
				var invalid = new HashSet<string>();
				// The set passed by ref is the one that Save fills with invalid codes; the
				// invalid-codes fact shows it holding "Y". Here it is only passed through.
				sessions.Save(ref invalid);
				Assert.Contains("@MarksXML='<data><row AttendanceMark=\"I\" SessionStart=\"2026-11-30T13:30:00\" SessionEnd=\"2026-11-30T13:45:00\" AMPM=\"PM\" PersonID=\"1006\" MinsLate=\"0\" Comment=\"\" StatComment=\"\" SubCode=\"\" ExtraName=\"0\" PreviousMark=\"N\" PreviousComment=\"\" PreviousStatComment=\"\" />"
					+ "<row AttendanceMark=\"I\" SessionStart=\"2026-12-01T09:00:00\" ", standIn.Journal);

				// with lessons: Ben's Tuesday morning session and his two lessons are one run
				var lessons = new UnexplainedLessonAbsencesProcess();
				lessons.Populate(range);
				UnexplainedAbsenceInstance ben = lessons.UnexplainedAbsInstances[0];
				// 3 = the Tuesday AM session mark + the lesson marks for periods 1 and 2.
				Assert.Equal(3, ben.UnExplainedAbsenceMarks.Count);
				Assert.Equal("01/12/2026 Period 2", ben.ToPeriodAttribute.Value);
				ben.Mark.Mark = "B";
				lessons.Save(ref invalid);
				// Lesson rows for event instances 2612013 and 2612014 are sent first. The session
				// row comes last, just before COMMIT.
				Assert.Contains("BEGIN TRANSACTION\nsymetro.att_pix_TakeRegister_SaveLessonMarks @LessonMarks='<data><row PersonID=\"1002\" EventInstanceID=\"2612013\" MarkCode=\"B\" ", standIn.Journal);
				Assert.Contains("EventInstanceID=\"2612014\" MarkCode=\"B\" ", standIn.Journal);
				Assert.EndsWith("<row AttendanceMark=\"B\" SessionStart=\"2026-12-01T09:00:00\" SessionEnd=\"2026-12-01T09:15:00\" AMPM=\"AM\" PersonID=\"1002\" MinsLate=\"0\" Comment=\"\" StatComment=\"\" SubCode=\"\" ExtraName=\"0\" PreviousMark=\"N\" PreviousComment=\"\" PreviousStatComment=\"\" /></data>' @UserID=3\nCOMMIT TRANSACTION\n", standIn.Journal);
			}
		}

		[Fact]
		public void ConflictingLessonMarksAreResolvedAndPrinted()
		{
			using (var standIn = Reports.School())
			{
				var process = new ConflictingLessonMarksProcess();
				process.Populate(Attendance.Program.DateRange(new DateTime(2026, 11, 30), Tuesday, "CLASSES"));
				// Both conflicting marks fall in period 1, as the XPath count on
				// PeriodNameAttribute shows.
				Assert.Equal(2, process.LessonMarks.Count);
				Page page = Reports.Print(process);
				Assert.Equal(2, page.Xml.SelectNodes("//Marks[@PeriodNameAttribute='Period 1']").Count);
				Assert.Contains("<td>Mr H Hughes</td>", page.Html);

				// the cover register's N is dropped, Ms Taylor's present mark retained
				process.LessonMarks[1].SelectedAttribute.Value = false;
				// CanbeSaved is true once one mark of the pair is kept and the other dropped. The
				// conflict fact near the end shows it false with no choice made and with both
				// dropped.
				Assert.True(process.CanbeSaved());
				Assert.True(process.Save());
				Assert.EndsWith("BEGIN TRANSACTION\nsymetro.att_pix_save_conflicting_lesson_marks @LessonMarks='<data><row LessonMarkID=\"702\" /></data>' @user_ID=3\nCOMMIT TRANSACTION\n", standIn.Journal);
			}
		}

		[Fact]
		public void ConflictingSessionMarksAreSortedResolvedAndPrinted()
		{
			using (var standIn = Reports.School())
			{
				var process = new ConflictingSessionMarksProcess();
				// Populate takes no range here, unlike the lesson conflicts.
				process.Populate();
				// sorted by legal surname and forename, as the school's set-up asks
				Assert.Equal(new[] { "Dan Dale", "Eve Evans" }, process.SessionMarks.Value.Cast<ConflictingSessionMark>().Select(m => m.Attendee.DisplayName));
				Page page = Reports.Print(process);
				// NewMarkAttribute holds the incoming mark, M for 1004, next to the mark already
				// held.
				Assert.Equal("M", page.Value("//Marks[@PersonIDAttribute='1004']/@NewMarkAttribute"));
				Assert.Contains("<h1>Conflicting Session Marks</h1>", page.Html);

				// Index 0 takes the new mark and index 1 keeps the existing one. Each choice
				// becomes RetainExistingMark false or true on that row's ConflictingMarkID.
				process.SessionMarks[0].SelectedNewMarkAttribute.Value = true;
				process.SessionMarks[1].SelectedExistingMarkAttribute.Value = true;
				Assert.True(process.Valid());
				Assert.True(process.Save());
				// 802 belongs to 1004, the first in the sorted list, and is sent with
				// RetainExistingMark="false". 801 follows with "true".
				Assert.Contains("PersonID=\"1004\" MinsLate=\"0\" Comment=\"\" StatComment=\"\" SubCode=\"\" ExtraName=\"0\" PreviousMark=\"N\" PreviousComment=\"\" PreviousStatComment=\"\" ConflictingMarkID=\"802\" RetainExistingMark=\"false\" />", standIn.Journal);
				Assert.Contains("ConflictingMarkID=\"801\" RetainExistingMark=\"true\" /></data>' @user_ID=3\nCOMMIT TRANSACTION\n", standIn.Journal);
			}
		}

		[Fact]
		public void ACodeIsSetOverADateRange()
		{
			using (var standIn = Reports.School())
			{
				// the session register: C with its sub-code for both year groups on Thursday
				AttendanceCache.SelectedAttMark = "C";
				// The arguments are the code, the range, overwrite=false, the sub-code description
				// and the stat comment. The journal shows overwrite as @overwrite=0 and the
				// description as @subcode='C1'.
				Assert.True(CodeOverDateRangeSessionProcess.Instance.SaveMarks("C", Attendance.Program.DateRange(new DateTime(2026, 12, 3), new DateTime(2026, 12, 3), "YEARGP"), false, "Participating in a performance", "Carol concert rehearsal"));
				AttendanceCache.SelectedAttMark = null;
				Assert.Contains("BEGIN TRANSACTION\nsymetro.att_pix_codr_SaveSessionMarks @mark='C' @scope_xml='", standIn.Journal);
				// The YEARGP scope expands into base groups Y7 (100) and Y8 (101). A one-day range
				// sends the same midnight value for start and end.
				Assert.Contains("<base_groups><base_group id=\"100\" code=\"Y7\" /><base_group id=\"101\" code=\"Y8\" /></base_groups></root>' @grouptype='YEARGP' @start_date='2026-12-03T00:00:00.000' @end_date='2026-12-03T00:00:00.000' @overwrite=0 @user_id=3 @subcode='C1' @statComment='Carol concert rehearsal'\nCOMMIT TRANSACTION\n", standIn.Journal);

				// the lesson registers and their registration marks (A's session code is C), guests included in the lessons only
				Assert.True(CodeOverDateRangeLessonProcess.Instance.SaveMarks("A", Attendance.Program.DateRange(new DateTime(2026, 12, 4), new DateTime(2026, 12, 4), "CLASSES"), true, ""));
				Assert.Contains("symetro.att_pix_codr_SaveSessionMarks @mark='C' ", standIn.Journal);
				Assert.Contains("<include_guest_students>0</include_guest_students>", standIn.Journal);
				// No @subcode is sent here, unlike the session-only save above.
				Assert.Contains("@grouptype='CLASSES' @start_date='2026-12-04T00:00:00.000' @end_date='2026-12-04T00:00:00.000' @overwrite=1 @user_id=3 @statComment=''\nsymetro.att_pix_codr_SaveLessonMarks @mark='A' ", standIn.Journal);
				Assert.Contains("<include_guest_students>1</include_guest_students>", standIn.Journal);
				Assert.EndsWith("@overwrite=1 @user_id=3 @statComment=''\nCOMMIT TRANSACTION\n", standIn.Journal);

				// Y is a session code only: the lesson registers refuse it, so the session registers keep their marks too
				Assert.False(CodeOverDateRangeLessonProcess.Instance.SaveMarks("Y", Attendance.Program.DateRange(new DateTime(2026, 12, 4), new DateTime(2026, 12, 4), "CLASSES"), true, ""));
				// The regex allows exactly one call line, the session save, between BEGIN and
				// ROLLBACK at the very end. The lesson save is never reached, and the session save
				// is undone.
				Assert.Matches("BEGIN TRANSACTION\nsymetro.att_pix_codr_SaveSessionMarks @mark='Y' [^\n]*\nROLLBACK TRANSACTION\n$", standIn.Journal);
			}
		}

		[Fact]
		public void WeeklyPatternsAreLaidOutAndSavedOverTheRange()
		{
			using (var standIn = Reports.School())
			{
				// Wednesday afternoons off site for the next two weeks
				DateRangeAndScope range = Attendance.Program.DateRange(new DateTime(2026, 12, 7), new DateTime(2026, 12, 18), "YEARGP");
				var sessions = new EnterWeeklySessionPatternProcess();
				sessions.Populate(range);
				Assert.Equal(10, sessions.Marks.Count);
				// Session event 32 is a PM slot, as the Session_Type in the saved row shows.
				sessions.Marks.Cast<StudentSessionMark>().Single(m => m.SessionEventID == 32).Mark = "B";
				var invalid = new HashSet<string>();
				bool statCommentMissing = false;
				// The true flag is sent as @preserve=1. The row carries PersonID 0, an empty
				// SessionEnd and the range's first day at midnight.
				Assert.True(sessions.Save(range, true, ref invalid, ref statCommentMissing));
				Assert.Contains("@SessionMarksXML='<data><row AttendanceMark=\"B\" SessionStart=\"2026-12-07T00:00:00\" SessionEnd=\"\" AMPM=\"PM\" PersonID=\"0\" MinsLate=\"0\" Comment=\"\" StatComment=\"\" SubCode=\"\" ExtraName=\"0\" PreviousMark=\"-\" PreviousComment=\"\" PreviousStatComment=\"\" Session_Event_ID=\"32\" Session_Type=\"PM\" /></data>' @userID=3 @preserve=1\nCOMMIT TRANSACTION\n", standIn.Journal);

				var lessons = new EnterWeeklyLessonPatternProcess();
				lessons.Populate(range);
				// each day: the AM registration, periods 1 and 2, the PM registration, periods 3 and 4
				Assert.Equal(new[] { "AM", "Period 1", "Period 2", "PM", "Period 3", "Period 4" }, lessons.DayColumns.Cast<StudentLessonMarkColumn>().Select(c => c.PeriodColumnName));
				// 30 cells, five times the six day columns above.
				Assert.Equal(30, lessons.TTCells.Count);
				foreach (TTCell cell in lessons.TTCells)
				{
					// Worked case: cells linked to session 32 plus periods with EventID 303 or
					// 304, the only integers strictly between 302 and 305, get B. These are the PM
					// registration and periods 3 and 4.
					if ((cell.PeriodSessionLink != null && cell.PeriodSessionLink.SessionEventID == 32) || (cell.TTPeriod != null && cell.TTPeriod.EventID > 302 && cell.TTPeriod.EventID < 305))
						cell.AttendanceMark.Value = "B";
				}
				// The false flag gives @preserve=0 on both calls.
				Assert.True(lessons.Save(range, false, ref invalid, ref statCommentMissing));
				// The lesson pattern still saves session rows first, in a shorter shape with only
				// Session_Event_ID, Session_Type and AttendanceMark.
				Assert.Contains("@SessionMarksXML='<data><row Session_Event_ID=\"32\" Session_Type=\"PM\" AttendanceMark=\"B\" /></data>' @userID=3 @preserve=0\nsymetro.att_pix_save_weekly_lesson_pattern @drasXML=", standIn.Journal);
				// Period rows carry only Period_Event_ID, Period_Number and Mark, one for each of
				// events 303 and 304.
				Assert.EndsWith("<include_guest_students>1</include_guest_students><user_id>3</user_id><sessionsOnly>0</sessionsOnly><base_groups><base_group id=\"100\" code=\"Y7\" /><base_group id=\"101\" code=\"Y8\" /></base_groups></root>' @LessonMarksXML='<data><row Period_Event_ID=\"303\" Period_Number=\"3\" Mark=\"B\" /><row Period_Event_ID=\"304\" Period_Number=\"4\" Mark=\"B\" /></data>' @userID=3 @preserve=0\nCOMMIT TRANSACTION\n", standIn.Journal);
			}
		}

		[Fact]
		public void ExtraNamesAreListedAndTheCheckedOnesDeleted()
		{
			using (var standIn = Reports.School())
			{
				DateRangeAndScope range = Attendance.Program.DateRange(new DateTime(2026, 11, 30), Tuesday, "REGGRP");
				var sessions = new ExtraNameSessionProcess();
				sessions.PopulateExtraNames(range);
				ATWExtraName cara = sessions.ATWExtraNames.Cast<ATWExtraName>().Single();
				Assert.Equal("Cara Cole", cara.DisplayName);
				// Changed is driven by the check boxes: false at load, true once a name is
				// checked.
				Assert.False(sessions.Changed());
				cara.IsCheckedAttribute.Value = true;
				Assert.True(sessions.Changed());
				// Delete sends only checked names, each with its event instance, base group and
				// SessionOrLesson.
				Assert.True(sessions.Delete());
				Assert.Contains("BEGIN TRANSACTION\nsymetro.att_pix_delete_extra_names @ExtraNamesXML='<data><row PersonID=\"1003\" EventInstanceID=\"4011\" BaseGroupID=\"110\" SessionOrLesson=\"Session\" /></data>'\nCOMMIT TRANSACTION\n", standIn.Journal);

				var lessons = new ExtraNameLessonProcess();
				lessons.PopulateExtraNames(range);
				// The lesson list can hold session rows too. The filter on
				// ViewDescriptionAttribute picks the single Lesson row.
				lessons.ATWExtraNames.Cast<ATWExtraName>().Single(n => n.ViewDescriptionAttribute.Value == "Lesson").IsCheckedAttribute.Value = true;
				Assert.True(lessons.Delete());
				// @lessons=1 shows the lesson process loading both kinds of extra name.
				Assert.Contains("symetro.att_pix_load_extra_names @lessons=1 @scope_xml=", standIn.Journal);
				Assert.EndsWith("@ExtraNamesXML='<data><row PersonID=\"1004\" EventInstanceID=\"2611303\" BaseGroupID=\"130\" SessionOrLesson=\"Lesson\" /></data>'\nCOMMIT TRANSACTION\n", standIn.Journal);
			}
		}

		[Fact]
		public void ExceptionalCircumstancesAndTheirMarksAreKept()
		{
			using (var standIn = Reports.School())
			{
				var process = new ExceptionalCircumstanceProcess();
				var sessions = new ExceptionalCircumstanceSessionProcess();
				var lessons = new ExceptionalCircumstanceLessonProcess();
				// An empty code argument becomes the wildcard '%' in the load call.
				process.Load(new DateTime(2026, 11, 23), new DateTime(2026, 12, 6), "");
				Assert.Contains("@exceptional_circumstance_code='%'", standIn.Journal);
				ExceptionalCircumstance pipe = process.ExceptionalCircumstances.getCircumstancesById(1);
				Assert.Equal("PM", pipe.StartSessionTypeAttribute.Value.Code);
				Assert.Equal("Y", pipe.ExceptionalCodeAttribute.Value.Code);
				process.PopulateAttendees(pipe);
				Assert.Equal(new[] { "Cara Cole", "Dan Dale" }, pipe.Attendees.Cast<ATWAttendee>().Select(a => a.DisplayName));

				// the hut stayed closed on Tuesday morning
				pipe.EndDateAttribute.Value = Tuesday;
				// The new end session type is item 1, sent as @end_session_type_id=1. The PM start
				// is sent as id 2.
				pipe.EndSessionTypeAttribute.Value = AttendanceCache.GetSessionTypes().ItemByID(1);
				// The circumstance itself is updated first, then its session marks, then its
				// lesson marks. The journal lines follow that order.
				Assert.True(process.Update(pipe));
				Assert.True(sessions.UpdateSessionMarks(pipe));
				Assert.True(lessons.UpdateLessonMarks(pipe));
				Assert.Contains("symetro.att_pix_ExceptionalCircumstance_Update @exceptional_circumstance_id=1 @start_date='2026-11-30T00:00:00.000' @end_date='2026-12-01T00:00:00.000' @start_session_type_id=2 @end_session_type_id=1 @description='Burst pipe: 7B hut closed' @user_id=3 @exceptional_circumstance_code='Y' @stat_comment='Pipe burst over the weekend' @is_routine_modified=NULL OUTPUT\n"
					+ "symetro.att_pix_ExceptionalCircumstance_UpdateSessionMarks @exceptional_circumstance_id=1 @new_start_date='2026-11-30T00:00:00.000' @new_end_date='2026-12-01T00:00:00.000' @new_start_session_type_id=2 @new_end_session_type_id=1 @new_user_id=3 @new_exceptional_circumstance_code='Y' @new_stat_comment='Pipe burst over the weekend'\n"
					+ "symetro.att_pix_ExceptionalCircumstance_UpdateLessonMarks @exceptional_circumstance_id=1 ", standIn.Journal);

				// A SCHOOL-scope, one-day range creates circumstance 2, the next ID after the
				// loaded one.
				ExceptionalCircumstance snow = process.Create(Attendance.Program.DateRange(new DateTime(2026, 12, 7), new DateTime(2026, 12, 7), "SCHOOL"), "Snow: school closed", "Y", "Heavy snow overnight");
				Assert.Equal(2, snow.CircumstanceID);
				// && short-circuits, so a false from one call skips the calls after it. The
				// journal tail confirms each call ran.
				Assert.True(sessions.CreateSessionMarks(snow) && lessons.CreateLessonMarks(snow));
				// Marks are deleted before the circumstance they belong to. The journal ends on
				// the Delete call with no COMMIT TRANSACTION line after it.
				Assert.True(sessions.DeleteSessionMarks(snow) && lessons.DeleteLessonMarks(snow) && process.Delete(snow));
				Assert.Contains("<include_guest_students>1</include_guest_students>", standIn.Journal);
				Assert.EndsWith("@description='Snow: school closed' @exceptional_circumstance_code='Y' @stat_comment='Heavy snow overnight'\n"
					+ "symetro.att_pix_ExceptionalCircumstance_CreateSessionMarks @exceptional_circumstance_id=2\n"
					+ "symetro.att_pix_ExceptionalCircumstance_CreateLessonMarks @exceptional_circumstance_id=2\n"
					+ "symetro.att_pix_ExceptionalCircumstance_DeleteSessionMarks @exceptional_circumstance_id=2 @new_user_id=3\n"
					+ "symetro.att_pix_ExceptionalCircumstance_DeleteLessonMarks @exceptional_circumstance_id=2\n"
					+ "symetro.att_pix_ExceptionalCircumstance_Delete @exceptional_circumstance_id=2\n", standIn.Journal);
			}
		}

		[Fact]
		public void ReasonsForChangesOfMarkAreRecordedAndTheHistoryPrinted()
		{
			using (var standIn = Reports.School())
			{
				var process = new EditReasonForChangeProcess();
				process.Populate(Attendance.Program.DateRange(new DateTime(2026, 11, 23), new DateTime(2026, 12, 4), "REGGRP"), true);
				// Clearing the flags after Populate makes Changed report only the edits that
				// follow.
				process.ClearChangeFlags();
				Assert.Equal(3, process.Changes.Value.Count);
				Assert.True(process.Valid());
				Page page = Reports.Print(process);
				Assert.Equal("Sessions and Lessons", page.Value("//Parameter/@SessionLesson"));
				Assert.Equal("Late information from parent", page.Value("//BaseGroup[@BaseGroupID='111']/History/@Reason"));
				Assert.Contains("<h2>Registration group 7B (111)</h2>", page.Html);

				HistoryOfChange dan = process.Changes.Value.Cast<HistoryOfChange>().Single(h => h.PersonID == 1004);
				// Reason 1 is sent as ReasonForChange="1" on HistoryID 5, with IsLesson="0" for
				// this session change.
				dan.ReasonForChangeAttribute.Value = AttendanceCache.GetReasonForChanges().ItemByID(1);
				Assert.True(process.Changed());
				Assert.True(process.SaveReasonForChangeOfMark());
				Assert.EndsWith("BEGIN TRANSACTION\nsymetro.att_pix_save_reason_for_change_of_mark @reasons_xml='<data><row HistoryID=\"5\" PersonID=\"1004\" IsLesson=\"0\" ReasonForChange=\"1\" /></data>'\nCOMMIT TRANSACTION\n", standIn.Journal);

				// a reason is required
				dan.ReasonForChangeAttribute.Value = null;
				// Valid is false while any change has no reason.
				Assert.False(process.Valid());
			}
		}

		[Fact]
		public void InvalidCodesAreRefusedAndNothingIsSaved()
		{
			using (var standIn = Reports.School())
			{
				DateRangeAndScope range = Attendance.Program.DateRange(new DateTime(2026, 11, 30), Tuesday, "REGGRP");
				var edit = new EditSessionMarksProcess();
				edit.Populate(range, 0);
				edit.SessionMarks[0].Mark = "X";
				// ListofInvalidcode returns the offending codes as text, here just "X".
				// SaveChanges then returns false.
				Assert.Equal("X", edit.SessionMarks.ListofInvalidcode());
				Assert.False(edit.SaveChanges());

				var missing = new MissingMarkLessonsProcess();
				missing.PopulateMissingLessonMarks(range);
				missing.MissingMarks[0].Mark.Mark = "/";
				// Y is a session-only code, so it is invalid on the lesson entry while "/" on the
				// session entry passes.
				missing.MissingMarks[1].Mark.Mark = "Y";
				Assert.Equal("Y", missing.ListofInvalidcode());
				Assert.False(missing.Save());

				// Z is refused for both registers. The session and lesson overloads differ in
				// their argument lists.
				Assert.False(CodeOverDateRangeSessionProcess.Instance.SaveMarks("Z", range, false, null, ""));
				Assert.False(CodeOverDateRangeLessonProcess.Instance.SaveMarks("Z", range, false, ""));

				DateRangeAndScope weeks = Attendance.Program.DateRange(new DateTime(2026, 12, 7), new DateTime(2026, 12, 18), "YEARGP");
				var pattern = new EnterWeeklyLessonPatternProcess();
				pattern.Populate(weeks);
				pattern.TTCells.Cast<TTCell>().First(c => c.TTPeriod != null).AttendanceMark.Value = "Y";
				var invalid = new HashSet<string>();
				bool statCommentMissing = false;
				Assert.False(pattern.Save(weeks, false, ref invalid, ref statCommentMissing));
				// The ref set collects each invalid code once. This save leaves it holding only Y.
				Assert.Equal(new[] { "Y" }, invalid);
				// a mark that is none of the school's codes makes a cell invalid, a session cell as a lesson cell
				Assert.False(pattern.TTCells.Cast<TTCell>().First(c => c.TTPeriod != null).Valid());
				// The first cell with PeriodType Session holds a session mark. Q is no code of the
				// school, so this cell is invalid too.
				TTCell session = pattern.TTCells.Cast<TTCell>().First(c => c.PeriodType == PeriodEventType.Session);
				session.AttendanceMark.Value = "Q";
				Assert.False(session.Valid());

				// The replace strips empty BEGIN/COMMIT pairs. Refused saves may open and commit
				// an empty transaction, but any journalled call containing "Save" fails the
				// assertion.
				Assert.DoesNotContain("Save", standIn.Journal.Replace("BEGIN TRANSACTION\nCOMMIT TRANSACTION\n", ""));
			}
		}

		[Fact]
		public void AConflictIsResolvedOnlyToARetainedMark()
		{
			using (var standIn = Reports.School())
			{
				var lessons = new ConflictingLessonMarksProcess();
				lessons.Populate(Attendance.Program.DateRange(new DateTime(2026, 11, 30), Tuesday, "CLASSES"));
				// nothing chosen yet, then both of Amy's marks dropped: no mark would be left
				Assert.False(lessons.CanbeSaved());
				lessons.LessonMarks[0].SelectedAttribute.Value = false;
				lessons.LessonMarks[1].SelectedAttribute.Value = false;
				// Changed is true even though CanbeSaved is false. The two checks are independent.
				Assert.True(lessons.Changed());
				Assert.False(lessons.CanbeSaved());

				// a session conflict with neither mark chosen sends nothing
				var sessions = new ConflictingSessionMarksProcess();
				sessions.Populate();
				// With no choice made Save returns false and sends nothing, so no save_conflicting
				// call appears in the journal.
				Assert.False(sessions.Save());
				Assert.DoesNotContain("save_conflicting", standIn.Journal);
			}
		}

		[Fact]
		public void SessionAndLessonMarksAreSavedTogetherOrNotAtAll()
		{
			using (var standIn = Reports.School())
			{
				var process = new EditLessonMarksProcess();
				process.Populate(Attendance.Program.DateRange(new DateTime(2026, 11, 30), Tuesday, "CLASSES"), true);
				process.LessonMarks.Cast<StudentLessonMark>().First(m => m.PersonID == 1002 && m.Mark == "N").Mark = "A";
				process.SessionMarks.Cast<EditSessionMark>().First(m => m.PersonID == 1002 && m.Mark == "N").Mark = "I";
				// Removing the lesson procedure's file makes the second call throw after the
				// session call has already run.
				File.Delete(Path.Combine(standIn.DataFolder, "symetro.att_pix_TakeRegister_SaveLessonMarks.xml"));
				Assert.ThrowsAny<Exception>(() => process.SaveChanges());
				// Both calls appear, then ROLLBACK, so the session marks are undone with the
				// failed lesson marks.
				Assert.Matches("BEGIN TRANSACTION\nsymetro.att_pix_TakeRegister_SaveSessionMarks [^\n]*\nsymetro.att_pix_TakeRegister_SaveLessonMarks [^\n]*\nROLLBACK TRANSACTION\n$", standIn.Journal);
				// the edits wait for another try
				Assert.True(process.LessonMarks.Changed());
				// Both sets still report their edits after the rollback.
				Assert.True(process.SessionMarks.Changed());
			}
		}

		[Fact]
		public void WithoutTheLessonMonitorLicenceRegistersAreSessionsOnly()
		{
			using (var standIn = Reports.School())
			{
				// Without the lesson process, the timeline, lookup and register below hold
				// sessions only.
				Assert.False(Cache.ProcessAvailable(TakeRegisterProcess.CONST_LESSON_PROCESSNAME));
				TimelineData timeline = new TakeRegisterBrowseProcess().GetTimeline(Monday);
				Assert.All(timeline.Events.Cast<ATWPeriod>(), period => Assert.Equal(PeriodEventType.Session, period.EventType));
				Assert.Equal(2, new TakeRegisterBrowseProcess().GetLookupPeriods(Monday).Count);
				var take = new TakeRegisterProcess();
				var register = (SessionRegisterData)take.GetRegisterData(timeline.Events[0], timeline.Teacher);
				// Each event in the register is of type AttSession, so no lesson events are pulled
				// in.
				Assert.All(register.CurrentEvents.Cast<RegisterEventInstance>(), e => Assert.Equal("AttSession", e.EventInstanceType));
				Assert.Contains("@lm_licence_applied=0", standIn.Journal);
				Assert.Contains("symetro.att_pix_TakeRegister_GetEventsForDay @EventInstanceID=4011 @display_only_sessions=1", standIn.Journal);

				// InTouch is off: no alert is sent
				bool sent = false;
				// The factory delegate is replaced with one that only records that it ran, then
				// set back to null so no later fact sees it.
				AttendanceCache.InstantiateSendBehaviourAlertMessages = () => { sent = true; return null; };
				// The alert call never reaches the factory, so sent stays false.
				take.ProcessInTouchBehaviourAlerts(1);
				AttendanceCache.InstantiateSendBehaviourAlertMessages = null;
				Assert.False(sent);

				// After signing in as another user, constructing TakeRegisterProcess throws
				// ProcessUnavailableException.
				Cache.SignIn(standIn.ServerName, "SYMETRO", "clerk", "clerk123");
				Assert.Throws<ProcessUnavailableException>(() => new TakeRegisterProcess());
			}
		}

	}
}
