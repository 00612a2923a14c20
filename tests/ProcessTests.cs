using System;
using System.Data.SqlClient;
using System.IO;
using SYMETRO.Entities;
using SYMETRO.Processes;
using Xunit;

namespace Tests
{
	/// <summary>
	/// The processes of 003 through the database layer, against the SQL Server stand-in. Cache is
	/// process-wide, so these run in one class, one after another.
	/// </summary>
	public class ProcessTests
	{
		[Fact]
		public void AProcessLoadsAndSavesThroughTheDatabase()
		{
			using (var standIn = new StandIn("processes"))
			{
				Cache.SignIn(standIn.ServerName, "SYMETRO", "admin", "admin123");
				var process = new ATWSetupRegistrationOrganisationProcess();
				process.Populate();
				Assert.Equal("LR", process.AttendanceSetupRO.RegistrationOrganisation);

				process.AttendanceSetupRO.RegistrationOrganisation = "RL";
				process.Save();
				// The save is wrapped in a transaction, and the journal shows the new code inside
				// it followed by the commit.
				Assert.EndsWith("BEGIN TRANSACTION\nsymetro.att_pix_reglesson_org_update @reg_organization='RL'\nCOMMIT TRANSACTION\n", standIn.Journal);
			}
		}

		[Fact]
		public void AFailedSaveIsRolledBack()
		{
			using (var standIn = new StandIn("processes"))
			{
				Cache.SignIn(standIn.ServerName, "SYMETRO", "admin", "admin123");
				var process = new ATWSetupRegistrationOrganisationProcess();
				process.Populate();
				// Removing the update procedure's data makes Save fail after the transaction has
				// opened, so the journal ends with the call and then the rollback.
				File.Delete(Path.Combine(standIn.DataFolder, "symetro.att_pix_reglesson_org_update.xml"));

				Assert.ThrowsAny<Exception>(() => process.Save());
				Assert.EndsWith("BEGIN TRANSACTION\nsymetro.att_pix_reglesson_org_update @reg_organization='LR'\nROLLBACK TRANSACTION\n", standIn.Journal);

				process.AttendanceSetupRO.RegistrationOrganisation = "XX";
				// An unknown organisation code is refused by Save with ArgumentException.
				Assert.Throws<ArgumentException>(() => process.Save());
			}
		}

		[Fact]
		public void SignInIsRefusedForAWrongPassword()
		{
			using (var standIn = new StandIn("processes"))
			{
				Assert.Throws<SqlException>(() => Cache.SignIn(standIn.ServerName, "SYMETRO", "admin", "wrong"));
			}
		}

		[Fact]
		public void AProcessRefusesAUserWithoutTheRight()
		{
			using (var standIn = new StandIn("processes"))
			{
				Cache.SignIn(standIn.ServerName, "SYMETRO", "clerk", "clerk123");
				// ProcessAvailable answers by process name for the signed-in user, and
				// constructing an unavailable process throws.
				Assert.False(Cache.ProcessAvailable("LateCodesSetupProcess"));
				Assert.Throws<ProcessUnavailableException>(() => new LateCodesSetupProcess());
				Assert.False(Cache.ProcessAvailable("AttendanceSetupProcess"));
			}
		}
	}
}
