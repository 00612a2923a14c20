using System;
using System.IO;
using System.Linq;
using SYMETRO.Entities;
using SYMETRO.Processes;
using Xunit;

namespace Tests
{
	/// <summary>
	/// OMR sheets on the sample school, as the attendance client drives them: printing registration and absence
	/// sheets (the OMR printer stand-in writes them into OMR_PRINT_FOLDER), reading scanned sheets (the scanner
	/// stand-in reads them from OMR_SCAN_FOLDER and writes each sheet's errors beside it), browsing the sessions read,
	/// and the OMR setup.
	/// </summary>
	public class OMRTests
	{
		/// <summary>
		/// These two dates bound the week that is printed and read; the sessions test also checks
		/// the first session against Monday plus nine hours.
		/// </summary>
		private static readonly DateTime Monday = new DateTime(2026, 11, 23), Friday = new DateTime(2026, 11, 27);

		/// <summary>The week from Monday 23 November 2026, every group of the scope.</summary>
		private static DateRangeAndScope Week(string scope)
		{
			// Program.DateRange builds the range over the scope's groups, and the selection type
			// is then set to week-of before any process sees it.
			DateRangeAndScope week = Attendance.Program.DateRange(Monday, Friday, scope);
			week.DateSelectionType = DRASDateSelectionTypeEnum.WeekOF;
			return week;
		}

		/// <summary>The OMR printer's or scanner's folder, in the stand-in's copy of the school (deleted with it).</summary>
		private static string Device(StandIn standIn, string variable)
		{
			string folder = Path.Combine(standIn.DataFolder, variable);
			Directory.CreateDirectory(folder);
			Environment.SetEnvironmentVariable(variable, folder);
			return folder;
		}

		/// <summary>A scanned sheet: its id, then its marks as the scanner gives them.</summary>
		private static void Scan(string folder, int sheetID, string marks)
		{
			// Errors later reads the matching id.errors file that the scanner writes beside this
			// one.
			File.WriteAllText(Path.Combine(folder, sheetID + ".sheet"), sheetID + "\n" + marks + "\n");
		}

		/// <summary>A registration sheet's marks, a line (ten sessions) a pupil, in the scanner's order: ten columns of 40 lines.</summary>
		private static string Columns(params string[] lines)
		{
			return string.Concat(Enumerable.Range(0, 400).Select(i => i % 40 < lines.Length ? lines[i % 40][i / 40] : '0'));
		}

		/// <summary>
		/// Each printed sheet is a file named sheet-&lt;id&gt;.txt in the printer folder, read back
		/// as lines.
		/// </summary>
		private static string[] Printed(string folder, int sheetID)
		{
			return File.ReadAllLines(Path.Combine(folder, "sheet-" + sheetID + ".txt"));
		}

		/// <summary>
		/// An empty error file means the sheet was read without errors.
		/// </summary>
		private static string Errors(string folder, int sheetID)
		{
			return File.ReadAllText(Path.Combine(folder, sheetID + ".errors"));
		}

		[Fact]
		public void RegistrationSheetsArePrintedForAWeekAndAScope()
		{
			using (var standIn = Reports.School())
			{
				string printer = Device(standIn, "OMR_PRINT_FOLDER");
				var process = new PrintOMRProcess();

				// The generate call returns a message, and the empty string means nothing went
				// wrong.
				Assert.Equal("", process.GenerateRegistrationSheets(Week("REGGRP"), 0));

				string[] sheet = Printed(printer, 502);
				Assert.Equal("sheet 502", sheet[0]);
				Assert.Contains("35\t19\tA1003 Cole, Cara", sheet);
				Assert.Contains("35\t20\tA1004 Dale, Dan", sheet);
				Assert.Contains("37\t8\tFrom " + Monday.ToShortDateString() + " to " + Friday.ToShortDateString(), sheet);
				Assert.Contains("37\t62\tAll unmarked students will be counted as present", sheet);
				// The printer folder ends up holding sheets 501 to 503 and no other file.
				Assert.Equal(new[] { "sheet-501.txt", "sheet-502.txt", "sheet-503.txt" }, Directory.GetFiles(printer).Select(Path.GetFileName).OrderBy(f => f));
				// Each printed pupil row is also stored with its sheet, person and row number;
				// person 1004 is row 2 of sheet 502.
				Assert.Contains("symetro.att_pix_OMR_studrow_insert @att_omr_sheet_id=502 @person_id=1004 @row_number=2", standIn.Journal);
			}
		}

		[Fact]
		public void AbsenceSheetsArePrintedForAWeekAndAScope()
		{
			using (var standIn = Reports.School())
			{
				string printer = Device(standIn, "OMR_PRINT_FOLDER");
				var process = new PrintOMRProcess();

				Assert.Equal("", process.GenerateAbsenceSheets(Week("REGGRP"), 0, false, 0, "F"));

				string[] sheet = Printed(printer, 602);
				// Exactly one line ends with person 1004's entry, so the pupil's name is printed
				// once on the sheet.
				Assert.Equal(1, sheet.Count(line => line.EndsWith("A1004 Dale, Dan")));
				Assert.Contains("28\t19\t24/11-AM  to  24/11-PM", sheet);
				Assert.Contains("28\t20\t25/11-PM  to  26/11-PM", sheet);
				Assert.Contains("37\t63\tM Medical/dental appointment", sheet);
				Assert.Equal(new[] { "sheet-601.txt", "sheet-602.txt" }, Directory.GetFiles(printer).Select(Path.GetFileName).OrderBy(f => f));
				// The absence row stores the start and end date and session of the range printed
				// on row 20.
				Assert.Contains("symetro.att_pix_OMR_absrow_insert @att_omr_sheet_id=602 @person_id=1004 @row_number=2 @AbsStartDate='2026-11-25' @AbsStartSession='PM' @AbsEndDate='2026-11-26' @AbsEndSession='PM'", standIn.Journal);
			}
		}

		[Fact]
		public void ARegistrationSheetIsReadAndItsMarksSaved()
		{
			using (var standIn = Reports.School())
			{
				string scanner = Device(standIn, "OMR_SCAN_FOLDER");
				Scan(scanner, 501, Columns("1111111111", "1111001111"));
				var process = new ReadOMRProcess();
				// SetFormType chooses the form type before reading, and the registration save
				// expected below shows which one it chose. The absence tests assign OMRFormType
				// directly instead.
				process.SetFormType();

				// ReadSheet reads the sheet files in the scanner folder for the given week and
				// sessions.
				process.ReadSheet(0, Monday, Friday, "AM", "PM");

				// Marks written column by column come back line by line: the first line's ten
				// marks, then the second's "1111001111", then 380 zeros for the 38 empty lines,
				// 400 characters in all.
				Assert.Contains("symetro.att_pix_OMR_SaveRegistrationSheetMarks @omrsheetid=501 @startdate='2026-11-23T00:00:00.000' @startsession='AM' @enddate='2026-11-27T00:00:00.000' @endsession='PM' @sheetmarks='11111111111111001111" + new string('0', 380) + "' @UserID=3", standIn.Journal);
				Assert.Equal("", Errors(scanner, 501));
			}
		}

		[Fact]
		public void AnAbsenceSheetIsReadAndItsMarksSaved()
		{
			using (var standIn = Reports.School())
			{
				string scanner = Device(standIn, "OMR_SCAN_FOLDER");
				// An absence sheet's marks are saved unchanged: 400 characters with a single mark
				// at the third position of the first line.
				string marks = "0010000000" + new string('0', 390);
				Scan(scanner, 601, marks);
				var process = new ReadOMRProcess();
				// This is the single-session type; the errors test later switches to the
				// multi-session type, where two marks on one line are an error.
				process.OMRFormType = OMRFormTypeEnum.WeeklyAttendanceSingleSession;

				process.ReadSheet(0, Monday, Friday, "AM", "PM");

				Assert.Contains("symetro.att_pix_OMR_SaveAbsenceSheetMarks @omrsheetid=601 @sheetmarks='" + marks + "'", standIn.Journal);
				Assert.Equal("", Errors(scanner, 601));
			}
		}

		[Fact]
		public void ReadSheetsReportTheirErrorsAndExtraMarksAreSaved()
		{
			using (var standIn = Reports.School())
			{
				string scanner = Device(standIn, "OMR_SCAN_FOLDER");
				Scan(scanner, 502, Columns("1111111111", "1101111111", "0000010000"));
				Scan(scanner, 503, Columns("1111111111"));
				var process = new ReadOMRProcess();
				process.SetFormType();

				process.ReadSheet(0, Monday, Friday, "AM", "PM");

				Assert.Equal("   Missing Mark for Dale, Dan 24/11/2026 AM\n"
					+ "   Conflicting mark for Cole, Cara 27/11/2026 AM Old mark B New mark / saved to CMF\n"
					+ "   Extra Mark on Line 3 25/11/2026 PM\n", Errors(scanner, 502));
				// Sheet 503's id is zero-padded to six digits in this message, which is written
				// when the sheet's sessions do not cover the chosen range.
				Assert.Equal("Sheet No 000503 This sheet does not include the selected session(s)\n", Errors(scanner, 503));

				// The extra mark is kept in ExtraMarks without a pupil until a person id is
				// assigned. SaveExtraMarks then sends it as an XML row with sheet, person, row 3
				// and column 6, so the column counts from 1.
				process.ExtraMarks[0].PersonID = 1004;
				process.SaveExtraMarks();
				Assert.Contains("symetro.att_pix_OMR_SaveExtraMarks @extraMarksXML='<data><row SheetID=\"502\" PersonID=\"1004\" Row=\"3\" Col=\"6\"", standIn.Journal);

				// Removing the earlier sheets leaves only sheet 602 for the next read, which
				// reuses the same process object with another form type.
				File.Delete(Path.Combine(scanner, "502.sheet"));
				File.Delete(Path.Combine(scanner, "503.sheet"));
				Scan(scanner, 602, "0110000000" + new string('0', 390));
				process.OMRFormType = OMRFormTypeEnum.WeeklyAttendanceMultiSession;
				process.ReadSheet(0, Monday, Friday, "AM", "PM");
				// Marks "0110000000" put two marks on the first line, and under the multi-session
				// type they are reported as more than one reason for that line's pupil.
				Assert.Equal("   More than one reason for A1004 Dale, Dan 24/11/2026 AM\n", Errors(scanner, 602));
			}
		}

		[Fact]
		public void TheReadSessionsOfTheAttendanceYearAreListed()
		{
			using (var standIn = Reports.School())
			{
				var process = new BrowseOMRSessionsProcess();

				process.PopulateSessions();

				// Sessions.Value holds the list. The query spans the whole attendance year in the
				// journal, yet only ten sessions come back, the last of them a PM.
				Assert.Equal(10, process.Sessions.Value.Count);
				Assert.Equal(Monday.AddHours(9), process.Sessions[0].EventStart);
				Assert.Equal("PM", process.Sessions[9].Session);
				Assert.Contains("symetro.att_pix_sessions @DateFrom='2026-09-01T00:00:00.000' @DateTo='2027-08-31T00:00:00.000'", standIn.Journal);
			}
		}

		[Fact]
		public void TheOMRSetupIsValidatedAndSaved()
		{
			using (var standIn = Reports.School())
			{
				var process = new ATWOMRSetupProcess();
				process.Populate();
				// Clearing the flags after Populate lets Changed report only the edits the test
				// makes afterwards.
				process.ClearChangeFlags();
				Assert.Equal("AbsOMR", process.AttendanceOMRSetup.AbsenceOMRProcessCode);
				Assert.False(process.Changed());

				// Valid asks for an absence process code that is one of the session codes.
				Assert.False(process.Valid());
				process.AttendanceOMRSetup.AbsenceOMRProcessCode = " ";
				Assert.False(process.Valid());
				process.AttendanceOMRSetup.AbsenceOMRProcessCode = "N";
				Assert.True(process.Valid());

				// Changing GlobalMark raises the change flag. Save then writes all the options in
				// one procedure call inside a transaction, with an unset late code sent as NULL.
				process.AttendanceOMRSetup.GlobalMark = "ABSENT";
				Assert.True(process.Changed());
				process.Save();
				Assert.EndsWith("BEGIN TRANSACTION\nsymetro.att_pix_omr_setup_options_save @AllowGlobalMark=1 @AllowAutomaticResolution=0 @GlobalMark='ABSENT' @AbsenceOMRProcessCode='N' @CodeLateBeforeOMR=NULL\nCOMMIT TRANSACTION\n", standIn.Journal);
			}
		}

		[Fact]
		public void SheetsFollowTheRegistrationOrganisationAndTheScope()
		{
			using (var standIn = Reports.School())
			{
				string printer = Device(standIn, "OMR_PRINT_FOLDER");
				string organisation = Path.Combine(standIn.DataFolder, "symetro.att_pix_setup_registration_organisation_load.xml");
				File.WriteAllText(organisation, File.ReadAllText(organisation).Replace(">RR<", ">LR<"));
				var process = new PrintOMRProcess();

				// Any organisation but RR prints the advanced layout: a column a session, from the sheet's sessions.
				Assert.Equal("", process.GenerateRegistrationSheets(Week("REGGRP"), 0));
				string[] sheet = Printed(printer, 502);
				Assert.Contains("37\t23\tA1003 Cole, Cara", sheet);
				Assert.Contains("20\t18\tMon", sheet);
				Assert.Contains("2\t18\tFri", sheet);
				Assert.Contains("2\t20\tPM", sheet);
				// The column's session is looked up per sheet and column number, and column
				// numbers start at 0.
				Assert.Contains("symetro.att_pix_omr_column_session @attOMRsheetID=502 @colnum=0", standIn.Journal);

				// No absence in the houses that week: nothing to print.
				Assert.Equal(PrintOMRProcess.NO_ABSENCES_IN_RANGE, process.GenerateAbsenceSheets(Week("HOUSE"), 0, false, 0, "F"));
			}
		}

		[Fact]
		public void AUserWithoutTheOMRRightsIsRefused()
		{
			using (var standIn = Reports.School("clerk", "clerk123"))
			{
				// Each of these processes throws on construction when the signed-in clerk lacks
				// the OMR rights.
				Assert.Throws<ProcessUnavailableException>(() => new PrintOMRProcess());
				Assert.Throws<ProcessUnavailableException>(() => new ReadOMRProcess());
				Assert.Throws<ProcessUnavailableException>(() => new BrowseOMRSessionsProcess());
			}
		}
	}
}
