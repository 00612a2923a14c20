/*
 * Drives the broken week report along the path every attendance report shares: open the sample
 * school, run with a date range and group type, then read the XML and HTML. It also covers an
 * empty result and a user refused at construction.
 */
using System;
using SYMETRO.Entities;
using SYMETRO.Processes;
using Xunit;

namespace Tests
{
	/// <summary>
	/// The report path that every attendance report takes, as the host drives it.
	/// </summary>
	public class ReportTests
	{
		[Fact]
		public void BrokenWeeksArePrintedPerGroupWithTheMissingMarkNote()
		{
			using (Reports.School())
			{
				Page page = Reports.Run(ATWReportEnum.BrokenWeekReport, "2026-11-23", "2026-12-06", "REGGRP");
				// 23 Nov to 6 Dec 2026 spans two weeks, each starting on a Monday.
				Assert.Equal("w/b 23/11/2026 to w/b 30/11/2026 (2 weeks)", page.Value("//Parameter/@Period"));
				Assert.Equal("2", page.Value("//BrokenWeek[@PersonId='1002']/@BrokenWeeksCount"));
				Assert.Equal("Missing marks have been ignored", page.Value("//BaseGroup[@BaseGroupID='111']/@MissingMarksMessage"));
				Assert.Equal("", page.Value("//BaseGroup[@BaseGroupID='110']/@MissingMarksMessage"));
				Assert.Contains("<td>Ben Brown</td>", page.Html);
				Assert.Contains("<td>Missing marks have been ignored</td>", page.Html);
			}
		}

		[Fact]
		public void TheBrokenWeeksRangeIsPrintedUnderItsOwnName()
		{
			using (Reports.School())
			{
				// This report's params are cast to SessionAbsencesReportParams, and Exactly 1
				// prints as "Exactly 1 broken week".
				Page page = Reports.Run(ATWReportEnum.BrokenWeekReport, "2026-11-23", "2026-12-06", "REGGRP", report =>
				{
					((SessionAbsencesReportParams)report.ReportParams).ValueRange = ReportValueRangeEnum.Exactly;
					((SessionAbsencesReportParams)report.ReportParams).ValueRangeMin = 1;
				});
				Assert.Equal("Exactly 1 broken week", page.Value("//BaseGroup[@BaseGroupID='110']/@ValueRange"));
				Assert.Contains("Exactly 1 broken week", page.Html);
			}
		}

		[Fact]
		public void AReportWithNothingToShowSaysSoAndAUserWithoutRightsIsRefused()
		{
			using (var school = Reports.School())
			{
				// With the broken week load emptied, Run returns null and raises a status instead
				// of producing a page.
				Reports.Empty(school, "symetro.att_pix_broken_week_report", 0);
				string status = null;
				Action<string, UserMessageEventEnum> listen = (message, kind) => status = message;
				Cache.StatusMessageRaised += listen;
				try
				{
					Assert.Null(Reports.Run(ATWReportEnum.BrokenWeekReport, "2026-11-23", "2026-12-06", "REGGRP"));
				}
				finally
				{
					Cache.StatusMessageRaised -= listen;
				}
				Assert.Equal("No attendees found.", status);

				Cache.SignIn(school.ServerName, "SYMETRO", "clerk", "clerk123");
				// A user without rights is refused when the process is constructed. The refusal
				// arrives wrapped in TargetInvocationException, the wrapper reflection uses, so
				// the test checks InnerException.
				var refused = Assert.Throws<System.Reflection.TargetInvocationException>(() => new ATWXMLReportProcess(ATWReportEnum.BrokenWeekReport));
				Assert.IsType<ProcessUnavailableException>(refused.InnerException);
			}
		}
	}
}
