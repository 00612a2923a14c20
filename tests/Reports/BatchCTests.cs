/*
 * Runs each batch C report on a sample school and checks the report's XML, its HTML and, through
 * school.Journal, the procedure calls and parameters that were sent. Several tests keep the report
 * process from the Reports.Run callback, set its selections and CurrentPage, and then call
 * Reports.Print to render later stages of multi-page reports. A setting shared outside the report,
 * the Welsh region flag in the attendance cache, is changed inside a try block and reset in
 * finally.
 */
using System;
using System.Collections;
using System.IO;
using System.Xml;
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
		/// <summary>
		/// Runs the individual summary by group in English, then again with the region marked Welsh
		/// and English-and-Welsh requested. This report's parameters are of the registration
		/// certificate type, so the callback casts to that type.
		/// </summary>
		[Fact]
		public void IndividualSummaryPutsEachPupilsMarksUnderTheirGroupInEnglishOrWelsh()
		{
			using (Reports.School())
			{
				Page page = Reports.Run(ATWReportEnum.IndividualSummary, "2026-11-23", "2026-12-06", "REGGRP");
				// The start session prints as the start date followed by AM.
				Assert.Equal("23/11/2026 AM", page.Value("//Parameter/@StartSession"));
				Assert.Equal("Cara Cole", page.Value("//BaseGroup[@BaseGroupID='111']/StudentDetails[1]/@DisplayName"));
				// Cara Cole's 89.47 matches 17 sessions present, which the pupil analysis test
				// counts for her, out of 19 marked sessions: 17 / 19 = 0.8947.
				Assert.Equal("89.47", page.Value("//StudentDetails[@SurnameAttribute='Cole']/Summary/Attendances/@Percentage"));
				Assert.Equal("1", page.Value("//StudentDetails[@SurnameAttribute='Cole']/MissingMarks/@MissingMark"));
				// Dale has no missing marks, so the attribute is absent rather than 0.
				Assert.Null(page.Value("//StudentDetails[@SurnameAttribute='Dale']/MissingMarks/@MissingMark"));
				Assert.Contains("<td>89.47</td>", page.Html);
				Assert.DoesNotContain("Crynodeb", page.Html);

				// A Welsh region that asks for English and Welsh gets the bilingual stylesheet.
				AttendanceSetup setup = AttendanceCache.Instance.AtwSetup;
				// AtwSetup is shared through the cache instance, so the flag is restored in
				// finally even if the run throws.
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
				// The bilingual stylesheet puts the English and Welsh titles side by side, while
				// the figures stay the same.
				Assert.Contains("Individual Session Summary / Crynodeb Sesiwn Unigol", page.Html);
				Assert.Contains("<td>89.47</td>", page.Html);
			}
		}

		/// <summary>
		/// Takes joint absence detection through three stages on one process: leaders by group
		/// against followers by year group, then one chosen leader with all of their followers,
		/// then one chosen pair with the sessions both missed. Stages 2 and 3 reuse the process
		/// kept from the first run's callback, so their selections come from its Leaders and Pairs
		/// lists.
		/// </summary>
		[Fact]
		public void JointAbsenceDetectionNarrowsLeadersToFollowersToSharedSessions()
		{
			using (var school = Reports.School())
			{
				JointAbsenceDetectionReportProcess joint = null;
				Page page = Reports.Run(ATWReportEnum.JointAbsenceDetection, "2026-11-23", "2026-12-06", "REGGRP", report =>
				{
					joint = (JointAbsenceDetectionReportProcess)report;
					var parameters = (JointAbsenceDetectionReportParams)report.ReportParams;
					// Followers get their own date range over the same dates but with a YEARGP
					// scope, and the journal shows both types being sent.
					parameters.DateRangeFollowers = Attendance.Program.DateRange(DateTime.Parse("2026-11-23"), DateTime.Parse("2026-12-06"), "YEARGP");
					// With authorised absence excluded, the IncludeAbsences text names only
					// unauthorised absences.
					parameters.IncludeAuthorisedAbsence = false;
					// AtLeast with a minimum of 1 is printed in the parameters as 'At least 1
					// sessions'.
					parameters.ValueRange = ReportValueRangeEnum.AtLeast;
					parameters.ValueRangeMin = 1;
				});
				Assert.Contains("@leadertype='REGGRP'", school.Journal);
				Assert.Contains("@followertype='YEARGP'", school.Journal);
				Assert.Equal("Including Unauthorised Absences", page.Value("//Parameter/@IncludeAbsences"));
				Assert.Equal("At least 1 sessions", page.Value("//Parameter/@ValueRange"));
				Assert.Equal("Ben Brown", page.Value("//Attendees/Attendee[1]/@Name"));
				Assert.Contains("<td>Year Group</td>", page.Html);

				// Stage 2: the leader chosen, with every follower paired with him.
				joint.SelectedLeaders = new JointAbsDetectionLeaders();
				// getLeaderByID looks up person 1002 among the leaders found by the first run.
				joint.SelectedLeaders.Add(joint.Leaders.getLeaderByID(1002));
				// CurrentPage selects which stage Reports.Print renders: 4 for the chosen-leader
				// stage and 5 for the chosen-pair stage of this report.
				joint.CurrentPage = 4;
				page = Reports.Print(joint);
				Assert.Equal(1, page.Xml.SelectNodes("//Leader").Count);
				// The absences text has two spaces between the count and the word.
				Assert.Equal("4  Absences", page.Value("//Leader/@Absences"));
				Assert.Equal("2", page.Value("//Leader/Pair[@PersonID='1004']/@SessionsInCommon"));
				Assert.Contains("<td>Finn Ford</td>", page.Html);

				// Stage 3: one follower chosen, with the sessions both missed.
				joint.SelectedFollowers = new Hashtable();
				// The key is a label, and the value is the first match the pairs list gives for
				// leader 1002.
				joint.SelectedFollowers.Add("Brown Dale", joint.Pairs.GetJointAbsDetectionMatches(1002)[0]);
				joint.CurrentPage = 5;
				page = Reports.Print(joint);
				// Follower 1006 was not chosen, so no Pair with that id appears in stage 3.
				Assert.Null(page.Value("//Pair[@PersonID='1006']/@Name"));
				Assert.Equal(2, page.Xml.SelectNodes("//Pair[@PersonID='1004']/SessionDetails").Count);
				Assert.Equal("O", page.Value("//SessionDetails[@SessionStart='25/11/2026 PM']/@FollowerMark"));
				Assert.Contains("<td>25/11/2026 PM</td>", page.Html);
			}
		}

		/// <summary>
		/// Runs sibling absence detection by group, then reprints the session stage for one chosen
		/// sibling pair. The process kept from the callback holds the Pairs list that the second
		/// print selects from.
		/// </summary>
		[Fact]
		public void SiblingAbsenceDetectionListsSiblingsThenTheSessionsTheyMissedTogether()
		{
			using (Reports.School())
			{
				SiblingAbsenceDetectionReportProcess sibling = null;
				Page page = Reports.Run(ATWReportEnum.SiblingAbsenceDetection, "2026-11-23", "2026-12-06", "REGGRP",
					report => sibling = (SiblingAbsenceDetectionReportProcess)report);
				Assert.Equal("Ben Brown", page.Value("//Leaders/Leader[1]/@Name"));
				Assert.Equal("Finn Ford", page.Value("//Leader[@PersonID='1002']/Pair/@Name"));
				Assert.Equal("Selected \"leaders\" with names of \"siblings\".", page.Value("//Parameter/@SubTitle"));
				// The HTML shows the leader's absence count with the same two spaces as the joint
				// report.
				Assert.Contains("<td>1  Absences</td>", page.Html);

				sibling.SelectedFollowers = new Hashtable();
				sibling.SelectedFollowers.Add("Ford Brown", sibling.Pairs.GetJointAbsDetectionMatches(1006)[0]);
				// In this report the session stage is page 3.
				sibling.CurrentPage = 3;
				page = Reports.Print(sibling);
				Assert.Equal(1, page.Xml.SelectNodes("//Leader").Count);
				Assert.Equal("02/12/2026 AM", page.Value("//Leader[@PersonID='1006']/Pair[@PersonID='1002']/SessionDetails/@SessionStart"));
				Assert.Contains("<td>02/12/2026 AM</td>", page.Html);
			}
		}

		/// <summary>
		/// Runs lesson absences by group for pupils with at least one absent period, counting only
		/// authorised absences, and checks that each absence is named by its date and period.
		/// </summary>
		[Fact]
		public void LessonAbsencesListEachPupilsPeriodsUnderTheirGroupWithCodeTotals()
		{
			using (Reports.School())
			{
				Page page = Reports.Run(ATWReportEnum.LessonAbsences, "2026-11-23", "2026-12-06", "REGGRP", report =>
				{
					var parameters = (LessonAbsencesReportParams)report.ReportParams;
					parameters.ValueRange = ReportValueRangeEnum.AtLeast;
					parameters.ValueRangeMin = 1;
					parameters.IncludeUnauthorisedAbsence = false;
				});
				Assert.Equal("At least 1 period", page.Value("//BaseGroup[@BaseGroupID='110']/@ValueRange"));
				Assert.Equal("Include Authorised Absences", page.Value("//Parameter/@IncludeAbsences"));
				// The expected period is built with ToShortDateString, so it follows the machine's
				// date format, then adds the period name.
				string period = new DateTime(2026, 11, 26).ToShortDateString() + " P3";
				Assert.Equal(period, page.Value("//Attendees[@PersonIDAttribute='1001']/Absence/@Period"));
				Assert.Equal("Missing marks have been ignored", page.Value("//BaseGroup[@BaseGroupID='110']/MissingMark/@MissingMarks"));
				// Group 110 carries the missing marks message, while group 111 has the attribute
				// but empty.
				Assert.Equal("", page.Value("//BaseGroup[@BaseGroupID='111']/MissingMark/@MissingMarks"));
				Assert.Contains("<td>" + period + "</td>", page.Html);
			}
		}

		/// <summary>
		/// Runs lesson attendance by classes with the CLASSES scope, where each class lists its
		/// pupils' marks per subject, an overall percentage and a missing mark count.
		/// </summary>
		[Fact]
		public void LessonAttendanceByClassesGivesEachClassItsPupilsMarksAndMissingMarks()
		{
			using (Reports.School())
			{
				Page page = Reports.Run(ATWReportEnum.LessonAttendancebyClasses, "2026-11-23", "2026-12-06", "CLASSES");
				Assert.Equal("7A/Ma1", page.Value("//BaseGroup[@BaseGroupId='131']/Attendees/StudentDetail[@PersonIDAttribute='1001']/MarkSubjects/MarkSubject[1]/@ClassName"));
				Assert.Equal("97.44", page.Value("//BaseGroup[@BaseGroupId='131']//StudentDetail[@PersonIDAttribute='1001']/OverallMarks/@OverallPercent"));
				Assert.Equal("1", page.Value("//BaseGroup[@BaseGroupId='131']/MissingMarks"));
				// Class 130 has no missing marks, so its MissingMarks node is absent, not zero.
				Assert.Null(page.Value("//BaseGroup[@BaseGroupId='130']/MissingMarks"));
				Assert.Equal("T", page.Value("//Parameter/@ShowHouse"));
				Assert.Contains("<td>97.44</td>", page.Html);
			}
		}

		/// <summary>
		/// Runs lesson attendance by subjects by group, with a total per group, a total per subject
		/// and a percentage per pupil and subject.
		/// </summary>
		[Fact]
		public void LessonAttendanceBySubjectsGivesEachPupilASubjectColumnAndTheGroupTotals()
		{
			using (Reports.School())
			{
				Page page = Reports.Run(ATWReportEnum.LessonAttendancebySubjects, "2026-11-23", "2026-12-06", "REGGRP");
				Assert.Equal("88.61", page.Value("//BaseGroup[@BaseGroupID='110']/@TotalPercentage"));
				// Group 111 totals 0 in this report.
				Assert.Equal("0", page.Value("//BaseGroup[@BaseGroupID='111']/@TotalPercentage"));
				Assert.Equal("89.74", page.Value("//BaseGroup[@BaseGroupID='110']/Subjects/Subject[@Code='2']/@Total"));
				Assert.Equal("80", page.Value("//StudentDetail[@PersonIDAttribute='1002']/Marks/Mark[@SubjectID='2']/@Percentage"));
				// Each subject cell joins the subject code and the pupil's percentage.
				Assert.Contains("<td>EN: 80</td>", page.Html);
				Assert.Contains("<td>88.61</td>", page.Html);
			}
		}

		[Fact]
		public void PupilAnalysisByAttendanceCategoryTakesSessionsOrLessonsByViewType()
		{
			using (var school = Reports.School())
			{
				Page page = Reports.Run(ATWReportEnum.LessonReportbyCategory, "2026-11-23", "2026-12-06", "REGGRP");
				Assert.Contains("symetro.att_pix_PupilAnalysisByAttendanceCategory_Populate @percent='T'", school.Journal);
				Assert.Equal("89.5", page.Value("//PupilInformation[FullName='Cara Cole']/Present"));
				Assert.Equal("1", page.Value("//Group[GroupName='Registration group 7B']/TotalMissingMarks"));
				Assert.Contains("<td>94.7</td>", page.Html);

				page = Reports.Run(ATWReportEnum.LessonReportbyCategory, "2026-11-23", "2026-12-06", "REGGRP",
					report => ((LessonMarksbyCategoryParams)report.ReportParams).ShowDataAsNumbers = true);
				// Switching to numbers turns Present into a count, 17, while PercAttended stays a
				// percentage. 17 of 19 sessions gives the 89.5 of the first run.
				Assert.Equal("17", page.Value("//PupilInformation[FullName='Cara Cole']/Present"));
				Assert.Equal("94.7", page.Value("//PupilInformation[FullName='Cara Cole']/PercAttended"));

				page = Reports.Run(ATWReportEnum.LessonReportbyCategory, "2026-11-23", "2026-12-06", "REGGRP",
					report => ((LessonMarksbyCategoryParams)report.ReportParams).ViewType = ViewTypeEnum.Lessons);
				// Choosing ViewTypeEnum.Lessons calls the lesson marks procedure and gives a
				// Category and GroupStudent layout.
				Assert.Contains("symetro.att_pix_lesson_marks_by_category_report", school.Journal);
				Assert.Equal("88.61", page.Value("//Category[@BaseGroupID='110']/@PercentAttend"));
				Assert.Equal("80.00", page.Value("//GroupStudent[@Surname='Brown']/@PercentAttend"));
				// Group 111 has no PercentAttend on its Category in the lessons view.
				Assert.Null(page.Value("//Category[@BaseGroupID='111']/@PercentAttend"));
				Assert.Contains("<td>88.61</td>", page.Html);
			}
		}

		[Fact]
		public void LettersCreatedNameEachPupilOnceWhenOrderedByStudent()
		{
			using (var school = Reports.School())
			{
				Page page = Reports.Run(ATWReportEnum.LettersReport, "2026-11-23", "2026-12-06", "REGGRP");
				Assert.Contains("@orderBy='Student'", school.Journal);
				Assert.Equal("Dale, Dan", page.Value("//BaseGroup[@BaseGroupID='111']/Letter[1]/@NameAttribute"));
				Assert.Equal("", page.Value("//BaseGroup[@BaseGroupID='111']/Letter[2]/@NameAttribute"));
				Assert.Equal("Invitation to meet the head of year", page.Value("//BaseGroup[@BaseGroupID='111']/Letter[2]/@LetterType"));
				Assert.Contains("<td>Brown, Ben</td>", page.Html);

				page = Reports.Run(ATWReportEnum.LettersReport, "2026-11-23", "2026-12-06", "REGGRP",
					report => ((LettersReportParams)report.ReportParams).OrderBy = "Date");
				Assert.Equal("Dale, Dan", page.Value("//BaseGroup[@BaseGroupID='111']/Letter[2]/@NameAttribute"));
			}
		}

		/// <summary>
		/// Prints the manual entry register for one week with existing marks and the key, then the
		/// absence sheet with several sessions per line. The absence sheet comes from the same
		/// ManualEntryProcess type, with TypeOfReport set in the callback.
		/// </summary>
		[Fact]
		public void ManualEntryPrintsTheWeeksRegisterOrTheAbsenceSheetAsTypeOfReportSays()
		{
			using (Reports.School())
			{
				Page page = Reports.Run(ATWReportEnum.ManualEntryRegister, "2026-11-30", "2026-12-06", "REGGRP", report =>
				{
					var parameters = (ManualEntryRegisterParams)report.ReportParams;
					parameters.IncludeExistingMarks = true;
					parameters.ShowKeyToCodes = true;
				});
				// Week 0 lists 14 sessions, two a day for the seven days from 30/11 to 06/12.
				Assert.Equal(14, page.Xml.SelectNodes("//Weeks[@WeekNumber='0']/SessionEvents/Sessions").Count);
				Assert.Equal("Mrs Hill", page.Value("//BaseGroup[@BaseGroupID='110']/@Teacher"));
				Assert.Equal("N", page.Value("//StudentDetail[@DisplayName='Ben Brown']/Marks/Mark[@SessionId='9004']/@AttendanceMark"));
				// A session with no mark gives an empty AttendanceMark rather than a missing node.
				Assert.Equal("", page.Value("//StudentDetail[@DisplayName='Cara Cole']/Marks/Mark[@SessionId='9008']/@AttendanceMark"));
				Assert.Equal("M", page.Value("//KeyToCodes/Keycode[1]/Key2/@code"));
				Assert.Contains("<th>Wed 02/12 AM</th>", page.Html);

				page = Reports.Run(ATWReportEnum.ManualAbsenceSheet, "2026-11-30", "2026-12-06", "REGGRP", report =>
				{
					((ManualEntryProcess)report).TypeOfReport = ManualEntryProcess.ManualEntryProcessEnum.PrintAbsenceSheet;
					((ManualEntryAbsenceSheetParams)report.ReportParams).MultipleSessionsPerLine = true;
				});
				// Ben's two sessions on 02/12 make one line.
				Assert.Equal("02/12/2026 AM", page.Value("//StudentDetail[@DisplayName='Ben Brown']/Marks/Mark/@From"));
				// One Mark spans from the AM to the PM session.
				Assert.Equal("02/12/2026 PM", page.Value("//StudentDetail[@DisplayName='Ben Brown']/Marks/Mark/@To"));
				// Splitting the HTML on the cell and subtracting one counts how often the cell
				// occurs, so a count of one shows that the two sessions share a single line.
				Assert.Equal(1, page.Html.Split(new[] { "<td>02/12/2026 PM</td>" }, StringSplitOptions.None).Length - 1);
				// IsMissingMark is the string TRUE on a missing mark row.
				Assert.Equal("TRUE", page.Value("//StudentDetail[@DisplayName='Cara Cole']/Marks/Mark/@IsMissingMark"));
			}
		}

		/// <summary>
		/// Runs the meal list for a single day and the AM session, with every cached meal option
		/// chosen and the summary turned on.
		/// </summary>
		[Fact]
		public void MealListCountsEachChosenMealPerGroupAndListsThePupils()
		{
			using (var school = Reports.School())
			{
				Page page = Reports.Run(ATWReportEnum.MealList, "2026-11-23", "2026-11-23", "REGGRP", report =>
				{
					var parameters = (MealListParams)report.ReportParams;
					// The loop takes the AMPM text of any AM session in the list, so SessionType
					// is a string, not an id.
					foreach (TTSession session in parameters.Session)
						if (session.AMPM == "AM")
							parameters.SessionType = session.AMPM;
					// Every cached meal option is added first, and only then is the list turned
					// into MealTypesXml by ToXML.
					foreach (SYMETRO.Entities.DinnerMoney.StudentMealType meal in SYMETRO.Entities.DinnerMoney.Cache.MealOptions)
						parameters.SelectedStudentMealTypes.Add(meal);
					parameters.MealTypesXml = parameters.ToXML();
					parameters.MealListSummary = true;
				});
				// The journal shows the session and the summary flag exactly as sent.
				Assert.Contains("@selected_session='AM' @meal_list_summary=1", school.Journal);
				Assert.Equal("1", page.Value("//BaseGroup[@BaseGroupDescription='7A']/MealListData/MealList[@MealCode='SCH']/@TotalFreeSchoolMeals"));
				Assert.Equal("0", page.Value("//BaseGroup[@BaseGroupDescription='7B']/MealListData/MealList[@MealCode='PL']/@TotalPresent"));
				Assert.Equal(3, page.Xml.SelectNodes("//BaseGroup[@BaseGroupDescription='8A']/MealListData/MealList").Count);
				Assert.Equal("Y", page.Value("//MealListSummary[@DisplayName='Dan Dale']/@FreeSchoolMealEligibility"));
				// The session codes whose statistical meaning is Present.
				Assert.Equal("/ \\ L ", page.Value("//Parameter/@Codes"));
				Assert.Contains("<td>Home for lunch</td>", page.Html);
			}
		}

		/// <summary>
		/// Runs minutes late for sessions with an empty subject list, then for lessons with one
		/// chosen subject. An empty list is sent as the single subject All.
		/// </summary>
		[Fact]
		public void MinutesLateListsSessionOrLessonLatesAndTheChosenSubjects()
		{
			using (var school = Reports.School())
			{
				Page page = Reports.Run(ATWReportEnum.MinutesLateReport, "2026-11-23", "2026-12-06", "REGGRP", report =>
				{
					var parameters = (MinutesLateReportParams)report.ReportParams;
					parameters.Sessions = true;
					parameters.Subjects = parameters.ToXML(new ArrayList());
				});
				// For sessions, EventStart holds only the date; the lessons run gives a Period
				// instead.
				Assert.Equal("40", page.Value("//StudentDetail[@PersonIDAttribute='1004']/MinutesLate[@EventStart='03/12/2026']/@MinutesLate"));
				Assert.Equal(3, page.Xml.SelectNodes("//BaseGroup[@BaseGroupID='112']/StudentDetail/MinutesLate").Count);
				Assert.Equal("All", page.Value("//Parameter/Subjects/Subject/@SubjectCode"));
				Assert.Contains("<td>Registration 7B</td>", page.Html);

				// Lessons alone send the subjects chosen from the list the criteria loaded, which starts with "All".
				page = Reports.Run(ATWReportEnum.MinutesLateReport, "2026-11-23", "2026-12-06", "REGGRP", report =>
				{
					var parameters = (MinutesLateReportParams)report.ReportParams;
					// The assertion inside the callback checks that ClassSubjects is already
					// loaded before the run, with All at id 0.
					Assert.Equal("All", parameters.ClassSubjects.ItemByID(0).Description);
					parameters.Lessons = true;
					// Setting Lessons alone sends sessions 0 and lessons 1, as the journal shows.
					// The subject with id 2 prints as EN.
					parameters.Subjects = parameters.ToXML(new ArrayList { parameters.ClassSubjects.ItemByID(2) });
				});
				Assert.Contains("@sessions='0' @lessons='1'", school.Journal);
				Assert.Equal("EN", page.Value("//Parameter/Subjects/Subject/@SubjectCode"));
				Assert.Equal("P2", page.Value("//StudentDetail[@PersonIDAttribute='1001']/MinutesLate/@Period"));
				// In the lessons run, pupil 1004 has no RegGroup attribute.
				Assert.Null(page.Value("//StudentDetail[@PersonIDAttribute='1004']/@RegGroup"));
				Assert.Contains("<td>EN (English)</td>", page.Html);
			}
		}
	}
}
