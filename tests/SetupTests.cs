using System;
using System.Collections.Generic;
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
				Assert.Equal("CORR", setup.ATWSetup.ReasonForChangeAttribute.Value.Code);
				Assert.False(setup.Changed());

				setup.ATWSetup.NamesByGenderAttribute.Value = true;
				setup.ExclBelow = false;
				Assert.True(setup.Changed());
				setup.Save();

				Assert.Contains("symetro.att_pix_save_setup_options @ShowHouseAfterName=1 @NamesByYearGroup=0 @NamesByGender=1 @NamesByDOB=0 "
					+ "@ExcludeAboveDOB=NULL @ExcludeBelowDOB=NULL @ShowApplicants=0 @ExclBoarders='B' @ReasonForChange=1 @ShowOMREntry=0 ", standIn.Journal);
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
				// no weeks stored: the first week display
				Assert.Equal(1, userSetup.ATWUserSetup.NumberofWeeksToDisplayAttribute.Value.ID);
				userSetup.ATWUserSetup.NumberofWeeksToDisplayAttribute.Value = AttendanceUserSetup.GetWeekDisplays().ItemByID(3);
				Assert.True(userSetup.Changed());
				userSetup.Save();
				Assert.Contains("symetro.att_pix_save_user_setup_options @StudentCols=0 @ESMWeeks=3 @IncludeMiddleName=0 @UserID=3 @UserUDFs=''\nCOMMIT TRANSACTION\n", standIn.Journal);
				Assert.EndsWith("symetro.att_pix_Attendance_Cache_Populate @UserID=3\n", standIn.Journal);
			}
		}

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

				LessonCode excluded = codes.CreateNewLessonCode();
				excluded.ExternalCodeAttribute.Value = "E";
				excluded.ExternalDescriptionAttribute.Value = "Excluded";
				excluded.StatisticalMeaningAttribute.Value = AttendanceCache.GetStatisticalMeanings().ItemByID(3);
				excluded.PhysicalMeaningAttribute.Value = AttendanceCache.GetPhysicalMeanings().ItemByID(3);
				codes.AddLessonCode(excluded);
				Assert.Equal("E", excluded.Code);
				Assert.Equal("Authorised absence", excluded.StatisticalDescriptionAttribute.Value);

				LessonCode late = codes.MaintainCodesList.GetExternalCodeByCode("LA");
				LessonCode edited = new LessonCode(late, InformationDomainEnum.Attendance);
				edited.ExternalDescriptionAttribute.Value = "Late, within ten minutes";
				codes.UpdateLessonCode(late, edited);
				Assert.True(codes.Changed());
				Assert.True(codes.Save());

				// only the changed codes are sent
				Assert.Contains("symetro.att_pix_MaintainCodes_Save @codes_xml='<data>"
					+ "<row CodeID=\"27\" Code=\"L\" Description=\"Late, within ten minutes\" StatMapping=\"1\" PhysMapping=\"1\" EditDescr=\"1\" EditStat=\"0\" EditPhys=\"0\" Active=\"1\" SpecialPurpose=\"\" Statutory=\"0\" RegLink=\"L\" IsBasic=\"1\" />"
					+ "<row CodeID=\"-", standIn.Journal);
				// a new code has a new (negative) id
				Assert.Contains("\" Code=\"E\" Description=\"Excluded\" StatMapping=\"3\" PhysMapping=\"3\" EditDescr=\"0\" EditStat=\"0\" EditPhys=\"0\" Active=\"1\" SpecialPurpose=\"\" Statutory=\"0\" IsBasic=\"1\" /></data>' @user_id=3\n", standIn.Journal);
				Assert.Contains("@user_id=3\nCOMMIT TRANSACTION\nsymetro.att_pix_Attendance_Cache_Populate @UserID=3\n", standIn.Journal);
				Assert.False(codes.Changed());
			}
		}

		[Fact]
		public void TheLateCodesAreSaved()
		{
			using (var standIn = Reports.School())
			{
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
				var organisation = new ATWSetupRegistrationOrganisationProcess();
				organisation.Populate();
				Assert.Equal("LR", organisation.AttendanceSetupRO.RegistrationOrganisation);
				organisation.AttendanceSetupRO.RegistrationOrganisation = "RL";
				Assert.True(organisation.Valid());
				organisation.Save();
				Assert.Contains("BEGIN TRANSACTION\nsymetro.att_pix_reglesson_org_update @reg_organization='RL'\nCOMMIT TRANSACTION\n", standIn.Journal);

				// only LL, LR, RL and RR, as written
				foreach (string layout in new[] { "rl", "LX", "" })
				{
					organisation.AttendanceSetupRO.RegistrationOrganisation = layout;
					Assert.False(organisation.Valid());
					Assert.Throws<ArgumentException>(() => organisation.Save());
				}
				Assert.Single(standIn.Journal.Split('\n'), line => line.StartsWith("symetro.att_pix_reglesson_org_update"));
			}
		}

		[Fact]
		public void AYearIsArchivedAndTheHistoryShown()
		{
			using (var standIn = Reports.School())
			{
				var archiving = new ArchivingProcess();
				archiving.LoadSettings();
				Assert.Equal(2, archiving.ArchiveYears.Count);
				var lastYear = archiving.ArchiveYears.Cast<ATWArchiveYear>().First();
				lastYear.UserIDAttribute.Value = Cache.CurrentUser.UserID;
				archiving.SaveSettings();
				// only the changed year is sent
				Assert.Contains("<root><years><year event_instance_id=\"9\" user_id=\"3\" /></years></root>'\n", standIn.Journal);

				archiving.LoadArchiveYearsHistory();
				var archived = archiving.ArchiveHistoryYears.Cast<ATWArchiveYear>().Single();
				Assert.Equal("2025/2026", archived.ToString());
				Assert.Equal("attendance", archived.UserNameAttribute.Value);
			}
		}
	}
}
