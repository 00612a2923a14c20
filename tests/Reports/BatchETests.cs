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
				Page groups = Reports.Run(ATWReportEnum.PupilAnalysisBySessionInWeek, "2026-11-23", "2026-12-06", "REGGRP", report =>
				{
					var options = (PupilAnalysisBySessionInWeekParams)report.ReportParams;
					options.Present = true;
					options.Aea = true;
				});
				Assert.Equal("Present + AEA", groups.Value("//BaseGroup[@BaseGroupId='110']/@ValueRange"));
				Assert.Equal(6, groups.Xml.SelectNodes("//Days/Day").Count);
				Assert.Equal("100", groups.Value("//Days/Day[@Name='All Week']/@AM"));
				Assert.Equal("1", groups.Value("//BaseGroup[@BaseGroupId='111']/@MissingMark"));
				Assert.Null(groups.Value("//BaseGroup[@BaseGroupId='110']/@MissingMark"));
				Assert.Contains("<td>Present + AEA</td>", groups.Html);

				Page pupils = Reports.Run(ATWReportEnum.PupilAnalysisBySessionInWeek, "2026-11-23", "2026-12-06", "INDIVL", report =>
					((PupilAnalysisBySessionInWeekParams)report.ReportParams).ShowDataAsNumbers = true);
				Assert.Equal("Individual Students", pupils.Value("//Header/BaseGroup/@BaseGroupDescription"));
				Assert.Equal("2", pupils.Value("//Header/BaseGroup/@MissingMark"));
				Assert.Equal("59", pupils.Value("//Days/Day[@Name='All Week']/@PM"));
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
					groups = Reports.Run(ATWReportEnum.PupilsSchoolCareerAttendanceReport, "2026-11-23", "2026-12-06", "REGGRP", report =>
						((PupilsSchoolCareerAttendanceReportParams)report.ReportParams).EffectiveDate = new DateTime(2026, 12, 4));
				}
				finally
				{
					Cache.StatusMessageRaised -= listen;
				}
				Assert.Equal("Mising marks have been found", status);
				Assert.Contains("@effective_date='2026-12-04T00:00:00.000'", school.Journal);
				Assert.Equal("1", groups.Value("//Group[GroupName='Registration group 7B']/TotalMissingMarks"));
				Assert.Equal("Dan Dale", groups.Value("//Group[GroupName='Registration group 7B']/PupilInformation[MissingMarks='1']/FullName"));
				Assert.Equal("", groups.Value("//PupilInformation[FullName='Finn Ford']/DateOfLeave"));
				Assert.Contains("<td>95.3</td>", groups.Html);

				Page pupils = Reports.Run(ATWReportEnum.PupilsSchoolCareerAttendanceReport, "2026-11-23", "2026-12-06", "INDIVL");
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
				Assert.Equal(4, groups.Xml.SelectNodes("//Group[GroupName='8A']/PupilInformation").Count);
				Assert.Equal("Finn Ford", groups.Value("//Group[GroupName='8A']/PupilInformation[AcademicYear='2025/2026'][Attendances='360']/FullName"));
				Assert.Null(groups.Value("//Group[GroupName='8A']/PupilInformation[AcademicYear='2026/2027'][Attendances='120']/FullName"));
				Assert.Contains("<td>93.8</td>", groups.Html);

				Page pupils = Reports.Run(ATWReportEnum.PupilsYearlyAttendanceReport, "2026-11-23", "2026-12-06", "INDIVL");
				Assert.Equal(8, pupils.Xml.SelectNodes("//Header/PupilInformation").Count);
				Assert.Equal(6, pupils.Xml.SelectNodes("//Header/PupilInformation/FullName").Count);
			}
		}
	}
}
