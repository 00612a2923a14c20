using System;
using SYMETRO.Entities;
using SYMETRO.Processes;
using Xunit;

namespace Tests
{
	/// <summary>
	/// Reports of batch C on the sample school, as the host drives them.
	/// </summary>
	public class BatchCTests
	{
		[Fact]
		public void IndividualSummaryPutsEachPupilsMarksUnderTheirGroupInEnglishOrWelsh()
		{
			using (Reports.School())
			{
				Page page = Reports.Run(ATWReportEnum.IndividualSummary, "2026-11-23", "2026-12-06", "REGGRP");
				Assert.Equal("23/11/2026 AM", page.Value("//Parameter/@StartSession"));
				Assert.Equal("Cara Cole", page.Value("//BaseGroup[@BaseGroupID='111']/StudentDetails[1]/@DisplayName"));
				Assert.Equal("89.47", page.Value("//StudentDetails[@SurnameAttribute='Cole']/Summary/Attendances/@Percentage"));
				Assert.Equal("1", page.Value("//StudentDetails[@SurnameAttribute='Cole']/MissingMarks/@MissingMark"));
				Assert.Null(page.Value("//StudentDetails[@SurnameAttribute='Dale']/MissingMarks/@MissingMark"));
				Assert.Contains("<td>89.47</td>", page.Html);
				Assert.DoesNotContain("Crynodeb", page.Html);

				// A Welsh region that asks for English and Welsh gets the bilingual stylesheet.
				AttendanceSetup setup = AttendanceCache.Instance.AtwSetup;
				setup.IsWelshRegion = true;
				try
				{
					page = Reports.Run(ATWReportEnum.IndividualSummary, "2026-11-23", "2026-12-06", "REGGRP",
						report => ((RegistrationCertificateReportParams)report.ReportParams).ShowReportAsEnglishWelsh = true);
				}
				finally
				{
					setup.IsWelshRegion = false;
				}
				Assert.Contains("Individual Session Summary / Crynodeb Sesiwn Unigol", page.Html);
				Assert.Contains("<td>89.47</td>", page.Html);
			}
		}
	}
}
