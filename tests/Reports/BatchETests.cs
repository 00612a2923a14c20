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
	}
}
