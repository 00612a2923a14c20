using System;
using System.IO;
using System.Data.SqlClient;
using System.Xml;
using ThirdPartyCommands;
using ThirdPartyCommands.Infrastructure;
using Xunit;

namespace Tests
{
	public class PartnerCommandTests
	{
		[Fact]
		public void EncryptPasswordUppercasesPadsRotatesAndXors()
		{
			// Both outputs are 24 characters although the inputs are 10 and 26 characters long, so
			// the result's length does not follow the input's.
			Assert.Equal("oW03H2IJ16LLF1Z9UXFr8GSz", Encrypt64.EncryptPassword("Partner123"));
			Assert.Equal("KQ50BXlnc06SOYjTRDS2Zq4r", Encrypt64.EncryptPassword("abcdefghijklmnopqrstuvwxyz"));
		}

		[Fact]
		public void LoginCannotExecuteWithoutAUserAndPassword()
		{
			// CanExecute is false while the user and password are empty and true once both have a
			// value.
			Assert.False(new PartnerLogin(new SymetroConnectionBuilder("127.0.0.1", "SYMETRO", false, "", "", 0)).CanExecute());
			Assert.True(new PartnerLogin(new SymetroConnectionBuilder("127.0.0.1", "SYMETRO", false, "u", "p", 0)).CanExecute());
		}
	
		[Fact]
		public void AssessmentResultsAreSavedOnlyWhenTheyMatchTheEmbeddedSchema()
		{
			using (var standIn = new StandIn("extract"))
			{
				var command = new AssessmentResultsSaveCommand(standIn.ServerName, "SYMETRO", false, "symetro_partner", "partner123");
				// A person_id that is not a number and unclosed XML both give null, and no journal
				// file exists afterwards, so validation stops them before any database call.
				Assert.Null(command.ExecuteCommand("<assignments><assignment person_id=\"x\" aspect_id=\"1\" result=\"5\" /></assignments>"));
				Assert.Null(command.ExecuteCommand("<assignments>"));
				Assert.False(File.Exists(Path.Combine(standIn.DataFolder, "journal.txt")));

				string results = "<assignments><assignment person_id=\"101\" aspect_id=\"1\" result=\"5\" /></assignments>";
				// A valid document is sent unchanged as the procedure's one parameter, and the
				// reply's root carries saved="1".
				Assert.Equal("1", command.ExecuteCommand(results).DocumentElement.GetAttribute("saved"));
				Assert.Contains("symetro.tpa_pix_create_update_results @xmlAssignments='" + results + "'", standIn.Journal);
			}
		}

		[Fact]
		public void ACandidatesEntriesAreReadForTheSeasonAndPersonGiven()
		{
			using (var standIn = new StandIn("school"))
			{
				var command = new ExamsBrowseCandidateEntriesCommand(standIn.ServerName, "SYMETRO", false, "symetro_partner", "partner123");
				// The season and the person are passed in that order, and the command appends the
				// user id.
				Assert.Equal("102", command.ExecuteCommand(1, 102).DocumentElement.GetAttribute("person_id"));
				Assert.Contains("symetro.tpa_exam_pix_candidate_entries_browse @season_id=1 @person_id=102 @user_id=501", standIn.Journal);
			}
		}

		[Fact]
		public void APersonsMembershipsAreReadForTheTypeCodeAndDateRangeGiven()
		{
			using (var standIn = new StandIn("school"))
			{
				var command = new GroupManagementBrowsePersonMembershipCommand(standIn.ServerName, "SYMETRO", false, "symetro_partner", "partner123");
				// Both dates reach the procedure as midnight with milliseconds, and the type code
				// is quoted.
				XmlDocument memberships = command.ExecuteCommand(102, "REG", new DateTime(2025, 9, 1), new DateTime(2026, 8, 31));
				Assert.Equal("7A", memberships.SelectSingleNode("/memberships/membership/@code").Value);
				Assert.Contains("@person_id=102 @typecode='REG' @start_date='2025-09-01T00:00:00.000' @end_date='2026-08-31T00:00:00.000' @user_id=501", standIn.Journal);
			}
		}

		[Fact]
		public void EmployeeUpdatesAreSentAsTheyAreWithTheSignedInUser()
		{
			using (var standIn = new StandIn("school"))
			{
				var command = new SetXmlEmployeesCommand(standIn.ServerName, "SYMETRO", false, "symetro_partner", "partner123");
				string employees = "<employees><employee person_id=\"201\" role=\"Head of Mathematics\" /></employees>";
				// The employees XML is forwarded as it is, followed by the user id, and the
				// reply's root reports updated="1".
				Assert.Equal("1", command.ExecuteCommand(employees).DocumentElement.GetAttribute("updated"));
				Assert.Contains("symetro.tpa_pix_update_employees_tpcommand @xmlEmployees='" + employees + "' @user_id=501", standIn.Journal);
			}
		}

		[Fact]
		public void AttendanceCodeErrorsNamingTheV2ProcedureAskForV3AndOthersPassOn()
		{
			using (var standIn = new StandIn("school"))
			{
				// Deleting the V2 data makes that call fail. The command turns an error that names
				// the V2 procedure into a NotImplementedException pointing to V3.
				File.Delete(Path.Combine(standIn.DataFolder, "symetro.tpa_pix_att_AttendanceCodes_V2_load.xml"));
				var codes = new GetAttendanceCodesCommand(standIn.ServerName, "SYMETRO", false, "symetro_partner", "partner123");
				Assert.Equal("Please change the code to use symetro.tpa_pix_att_AttendanceCodes_V3_load",
					Assert.Throws<NotImplementedException>(() => codes.ExecuteCommand()).Message);

				// A data file that cannot be parsed gives a different error, which the sub-codes
				// command lets through as SqlException.
				File.WriteAllText(Path.Combine(standIn.DataFolder, "symetro.tpa_pix_att_Attendance_SubCodes_load.xml"), "not xml");
				var subCodes = new GetXmlAttendanceSubCodesCommand(standIn.ServerName, "SYMETRO", false, "symetro_partner", "partner123");
				Assert.Throws<SqlException>(() => subCodes.ExecuteCommand());
			}
		}

		[Fact]
		public void UPFSMExceptionsCheckTheirDatesAndGiveAnEmptyDocumentWhenTheQueryFails()
		{
			using (var standIn = new StandIn("school"))
			{
				var command = new GetXmlUPFSM_ExceptionsCommand(standIn.ServerName, "SYMETRO", false, "symetro_partner", "partner123");
				// A start after the end, or an end beyond the default end used below, returns
				// null. The missing journal afterwards shows that neither case reached the
				// database.
				Assert.Null(command.ExecuteCommand(new DateTime(2026, 12, 31), new DateTime(2026, 9, 1)));
				Assert.Null(command.ExecuteCommand(new DateTime(2026, 9, 1), new DateTime(2080, 1, 1)));
				Assert.False(File.Exists(Path.Combine(standIn.DataFolder, "journal.txt")));

				// Null dates fall back to the default start and end seen in the journal, and the
				// reply holds two exception elements.
				Assert.Equal(2, command.ExecuteCommand(null, null).SelectNodes("/upfsm_exceptions/exception").Count);
				Assert.Contains("@start_date='2020-01-01T00:00:00.000' @end_date='2079-06-06T00:00:00.000'", standIn.Journal);

				// The start alone keeps the end; the procedure returns nothing for that range.
				Assert.Equal("Empty", command.ExecuteCommand(new DateTime(2026, 9, 1)).DocumentElement.Name);
				Assert.Contains("@start_date='2026-09-01T00:00:00.000' @end_date='2079-06-06T00:00:00.000'", standIn.Journal);
			}
		}
	}
}
