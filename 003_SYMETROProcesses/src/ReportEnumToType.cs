/*
 * Maps each ATWReportEnum value to three things a report needs: the process class that produces
 * it, the parameter class that holds its settings, and the text shown as its name. Each of the
 * three static methods is a separate switch with no shared mutable state; the only shared data are
 * the readonly strings, and only GetEnumDescription reads them. A value missing from one switch
 * takes that method's default: null for the process type, ATWReportParams for the parameter type,
 * and the enum member's own name for the description. Because the switches are kept apart, a value
 * can appear in one and not another; SubcodeReport, for example, has a process type and a
 * description but gets the default parameter class.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SYMETRO.Entities;

namespace SYMETRO.Processes
{
    /// <summary>
    /// Declared with no access modifier, so it is internal to its assembly. Every member is static,
    /// so callers use it without creating an instance.
    /// </summary>
    class ReportEnumToType
    {
        /// <summary>
        /// Display names returned by GetEnumDescription, one per report. Each is read only in that
        /// method. As static readonly fields, they are set once when the type is initialised and
        /// cannot be reassigned afterwards.
        /// </summary>
        private static readonly string STR_INDIVIDUAL_REGISTER = "Individual Register Report";
        private static readonly string STR_FULL_REGISTER = "Full Register Report";
        private static readonly string STR_INDIVIDUAL_ATTENDANCE_SUMMARY = "Individual Student's Attendance Summary by Subject";
        private static readonly string STR_CLASS_REGISTER = "Class Register Report";
        /// <summary>
        /// Returned for LessonReportbyCategory. The text reads as a pupil analysis by attendance
        /// category, not the lesson attendance wording in the field name, so go by the text when
        /// checking what users see.
        /// </summary>
        private static readonly string STR_LESSON_ATTENDANCE_BY_CATEGORY = "Pupil Analysis By Attendance Category";
        private static readonly string STR_LESSON_ATTENDANCE_BY_SUBJECTS = "Lesson Attendance by Subjects";
        private static readonly string STR_LESSON_ABSENCES = "Lesson Absence Report";
        private static readonly string STR_MINUTES_LATE = "Minutes Late Report";
        private static readonly string STR_SUBCODE = "Subcode Report";
        private static readonly string STR_LESSON_ATTENDANCE_BY_CLASSES = "Lesson Attendance by Classes";
        private static readonly string STR_COMMENTS_REPORT = "Comments Report";
        /// <summary>
        /// Returned for PercentageAttendance. The text is "Percentage Attendance" even though the
        /// field name mentions lesson attendance.
        /// </summary>
        private static readonly string STR_PERCENTAGE_LESSON_ATTENDANCE_REPORT = "Percentage Attendance";
        private static readonly string STR_POST_REGISTRATION_ABSENCE_REPORT = "Post Registration Absence";
        private static readonly string STR_HISTORY_OF_CHANGES_REPORT = "History of Changes";
        private static readonly string STR_COMPARE_MARKS_BY_COLUMN_REPORT = "Compare Marks by Column";
        private static readonly string STR_REGISTERS_WITH_MISSING_MARKS_REPORT = "Registers with Missing Marks";
        private static readonly string STR_PERIODS_WITH_CHOSEN_CODE_REPORT = "Periods with Chosen Code";
        private static readonly string STR_NEW_ABSENTEES_REPORT = "New Absentees Report";
        /// <summary>
        /// Returned for GroupLessonReportByCategory, and worded as a group analysis to match the
        /// pupil analysis text used for LessonReportbyCategory.
        /// </summary>
        private static readonly string STR_GROUP_LESSON_ATTENDANCE_BY_CATEGORY = "Group Analysis by Attendance Category";
        private static readonly string STR_GROUP_WEEKLY_LESSON_ATTENDANCE_REPORT = "Group Weekly Lesson Attendance";
        private static readonly string STR_STUDENT_WEEKLY_LESSON_ATTENDANCE_REPORT = "Student Weekly Lesson Attendance";
        private static readonly string STR_JOINT_ABSENCE_DETECTION_REPORT = "Joint Absence Detection";
        private static readonly string STR_SIBLING_ABSENCE_DETECTION_REPORT = "Sibling Absence Detection";
        /// <summary>
        /// Returned for RegisterCertificateReport. Note that the text says "Registration" while the
        /// enum member says "Register".
        /// </summary>
        private static readonly string STR_REGISTER_CERTIFICATE_REPORT = "Registration Certificate";
        private static readonly string STR_SCHOOL_PROSPECTUS_ANALYSIS_REPORT = "School Prospectus Analysis";
        private static readonly string STR_PUPILS_SCHOOL_CAREER_ATTENDANCE_REPORT = "Pupils' School Career Attendance";
        /// <summary>
        /// Returned for IndividualSummary, whose parameter class is shared with
        /// RegisterCertificateReport.
        /// </summary>
        private static readonly string STR_INDIVIDUAL_SUMMARY_REPORT = "Individual Session Summary";
        private static readonly string STR_OFFICIAL_REGISTER_REPORT = "Official Register";
        private static readonly string STR_SESSION_ABSENCES_REPORT = "Session Absences";
        private static readonly string STR_MISSING_SESSION_MARKS_REPORT = "Missing Session Marks";
        private static readonly string STR_TODAYS_REGISTER_REPORT = "Todays Register Report";
        /// <summary>
        /// Returned for UnexplainedAbsencesReport. The text does not include the word "Marks" that
        /// appears in the field name.
        /// </summary>
        private static readonly string STR_UNEXPLAINED_ABSENCES_MARKS_REPORT = "Unexplained Absences";
        private static readonly string STR_FIRST_DAY_OF_ABSENCE_REPORT = "First Day of Absence";
        private static readonly string STR_PUP_ANA_BY_AM_PM_REPORT = "Pupil Analysis by AM/PM";
        private static readonly string STR_BROKEN_WEEK_REPORT = "Broken Weeks";
        private static readonly string STR_PUPILS_YEARLY_ATT_REPORT = "Pupils' Yearly Attendance";
        private static readonly string STR_GROUP_ANALYSIS_BY_CODE_REPORT = "Group Analysis by Code";
        /// <summary>
        /// Returned for WelshSchoolPerformanceInformationReport. The displayed text leaves out the
        /// word in the enum name before "School".
        /// </summary>
        private static readonly string STR_WELSH_SCHOOL_PER_INFO_REPORT = "School Performance Information";
        private static readonly string STR_PUPIL_ANALYSIS_BY_SESSION_IN_WEEK = "Pupil Analysis By Session In Week";
        private static readonly string STR_GROUP_WEEKLY_ANALYSIS = "Group Weekly Analysis";
        private static readonly string STR_GROUP_ANALYSIS_BY_AM_PM_REPORT = "Group Analysis by AM/PM";
        private static readonly string STR_MISSED_CURRICULUM_REPORT = "Missed Curriculum";
        private static readonly string STR_PUP_ANA_BY_ATT_CODE_REPORT = "Pupil Analysis By Attendance Code";
        private static readonly string STR_GROUP_ANALYSIS_BY_SESSION_IN_WEEK = "Group Analysis by Session in Week";
        private static readonly string STR_CONTINUOUS_ABSENCE = "Continuous Absence";
        private static readonly string STR_PUPILS_WITH_CHOSEN_CODE = "Pupils with Chosen Code";
        private static readonly string STR_GRP_SESSION_SUMMARY_REPORT = "Group Session Summary";
        /// <summary>
        /// Returned for GroupAnalysisbySTARField, which shares its parameter class with
        /// GroupAnalysisbyVulnerability.
        /// </summary>
        private static readonly string STR_GRP_ANALYSIS_BY_STAR_FIELD_REPORT = "Group Analysis by STAR Field";
        private static readonly string STR_LETTERS_REPORT = "Letters Created";
        /// <summary>
        /// The next two strings are the only difference users see between ManualEntryRegister and
        /// ManualAbsenceSheet in name, because both map to the same process type.
        /// </summary>
        private static readonly string STR_MANUAL_ENTRY_REGISTER = "Manual Entry Register";
        private static readonly string STR_MANUAL_ABSENCE_SHEET = "Manual Absence Sheet";
        private static readonly string STR_PERSISTENT_ABSENCE_REPORT = "Persistent Absence Report";
        private static readonly string STR_MEAL_LIST_REPORT = "Meal List Report";
        private static readonly string STR_GRP_ANALYSIS_BY_VULNERABILITY_REPORT = "Group Analysis by Vulnerability";
        /// <summary>
        /// Returned for PersistentAbsenceReportThreshold. It is kept separate from the plain
        /// persistent absence text because the two reports have different process and parameter
        /// classes.
        /// </summary>
        private static readonly string STR_PERSISTENT_ABSENCE_REPORT_THRESHOLD = "Persistent Absence Report - Student Threshold";
        private static readonly string STR_ABSENCE_TIER_REPORT = "Absence Tier Report";
        /// <summary>
        /// Returned for NoofUnauthorisedAbsencesspecifiedinAlerts. The full wording is kept here
        /// even though the field name is abbreviated.
        /// </summary>
        private static readonly string STR_UNAUTHABS_REPORT = "No. of Unauthorised Absences Specified in Alerts";
        /// <summary>
        /// Returned for StatutoryExplanationReport, the last named case in GetEnumDescription.
        /// </summary>
        private static readonly string STR_STAT_EXP_REPORT = "Statutory Explanation Report";


        /// <summary>
        /// Return the System.Types.Type of the process class that
        /// implements a particular enum.
        /// </summary>
        public static Type GetTypeFromEnum(ATWReportEnum reportEnum)
        {
            // Gives back a Type, not an instance, so nothing is constructed here and the caller
            // decides how to create the process. A value with no case, including an integer cast
            // to ATWReportEnum that matches no member, reaches the default and yields null, so
            // callers must check the result before using it.
            switch (reportEnum)
            {
                // IndividualRegister and FullRegisterReport get different process classes here,
                // but both use IndividualStudentReportParams in GetParameterClassTypeFromEnum.
                case ATWReportEnum.IndividualRegister:
                    return typeof(IndividualStudentReportProcess);
                case ATWReportEnum.FullRegisterReport:
                    return typeof(FullRegisterReportProcess);
                case ATWReportEnum.LessonReportbyCategory:
                    return typeof(LessonMarksbyCategoryProcess);
                case ATWReportEnum.LessonAbsences:
                    return typeof(Processes.LessonAbsencesReportProcess);
                case ATWReportEnum.IndividualAttendanceSummary:
                    return typeof(Processes.IndividualAttendanceSummaryProcess);
                case ATWReportEnum.ClassRegisterReport:
                    return typeof(Processes.ClassRegisterReportProcess);
                // TakeRegisterPrint has a process class and a parameter class but no case in
                // GetEnumDescription, so its description falls back to the enum member name.
                case ATWReportEnum.TakeRegisterPrint:
                    return typeof(Processes.TakeRegisterPrintProcess);
                case ATWReportEnum.LessonAttendancebySubjects:
                    return typeof(Processes.LessonAttendancebySubjectsProcess);
                case ATWReportEnum.MinutesLateReport:
                    return typeof(Processes.MinutesLateReportProcess);
                // SubcodeReport has a process class and a description, but no case in
                // GetParameterClassTypeFromEnum, so its parameter type comes from that method's
                // default, ATWReportParams.
                case ATWReportEnum.SubcodeReport:
                    return typeof(Processes.SubCodeReportProcess);
                case ATWReportEnum.LessonAttendancebyClasses:
                    return typeof(Processes.LessonAttendancebyClassesProcess);
                case ATWReportEnum.CommentsReport:
                    return typeof(Processes.CommentsReportProcess);
                case ATWReportEnum.StatutoryExplanationReport:
                    return typeof(Processes.StatutoryExplanationReportProcess);
                case ATWReportEnum.PercentageAttendance:
                    return typeof(Processes.PercentageAttendanceProcess);
                // PostRegistrationAbsence is mapped explicitly to the base ATWReportParams in the
                // parameter lookup. The result is the same as the default, but the mapping is
                // written out.
                case ATWReportEnum.PostRegistrationAbsence:
                    return typeof(Processes.PostRegistrationAbsenceProcess);
                case ATWReportEnum.HistoryOfChanges:
                    return typeof(Processes.HistoryOfChangesProcess);
                case ATWReportEnum.GroupLessonReportByCategory:
                    return typeof(Processes.GroupLessonMarksByCategoryReportProcess);
                case ATWReportEnum.GroupWeeklyLessonAttendanceReport:
                    return typeof(Processes.GroupWeeklyLessonAttendanceReportProcess);
                case ATWReportEnum.StudentWeeklyLessonAttendance:
                    return typeof(Processes.WeeklyLessonAttendanceReportProcess);
                case ATWReportEnum.CompareMarksbyColumnReport:
                    return typeof(Processes.CompareMarksbyColumnReportProcess);
                case ATWReportEnum.PeriodswithChosenCodeReport:
                    return typeof(Processes.PeriodswithChosenCodeReportProcess);
                case ATWReportEnum.TodaysRegisterReport:
                    return typeof(Processes.TodaysRegisterProcess);
                case ATWReportEnum.RegistersWithMissingMarks:
                    return typeof(Processes.RegistersWithMissingMarksReportProcess);
                // NewAbsenteesReport has its own process class but reuses
                // LessonAbsencesReportParams, the parameter class of LessonAbsences.
                case ATWReportEnum.NewAbsenteesReport:
                    return typeof(Processes.NewAbsenteesReportProcess);
                // JointAbsenceDetection and SiblingAbsenceDetection run different process classes,
                // yet both take JointAbsenceDetectionReportParams. A change to that parameter
                // class therefore reaches both reports.
                case ATWReportEnum.JointAbsenceDetection:
                    return typeof(JointAbsenceDetectionReportProcess);
                case ATWReportEnum.SiblingAbsenceDetection:
                    return typeof(SiblingAbsenceDetectionReportProcess);
                case ATWReportEnum.RegisterCertificateReport:
                    return typeof(RegistrationCertificateReportProcess);
                case ATWReportEnum.SchoolProspectusAnalysis:
                    return typeof(SchoolProspectusAnalysisProcess);
                case ATWReportEnum.PupilsSchoolCareerAttendanceReport:
                    return typeof(PupilsSchoolCareerAttendanceProcess);
                // IndividualSummary has its own process class but takes
                // RegistrationCertificateReportParams, the same parameter class as
                // RegisterCertificateReport.
                case ATWReportEnum.IndividualSummary:
                    return typeof(IndividualSummaryProcess);
                case ATWReportEnum.OfficialRegisterReport:
                    return typeof(OfficialRegisterProcess);
                // SessionMissingMarksReport and MissedCurriculum share SessionMissingMarksParams
                // while running different process classes.
                case ATWReportEnum.SessionMissingMarksReport:
                    return typeof(SessionMissingMarksProcess);
                // SessionAbsencesReport shares SessionAbsencesReportParams with
                // FirstDayofAbsenceReport, BrokenWeekReport and ContinuousAbsence. Each of the
                // four has its own process class.
                case ATWReportEnum.SessionAbsencesReport:
                    return typeof(SessionAbsencesProcess);
                case ATWReportEnum.UnexplainedAbsencesReport:
                    return typeof(Processes.UnexplainedAbsencesProcess);
                case ATWReportEnum.FirstDayofAbsenceReport:
                    return typeof(Processes.FirstDayofAbsenceProcess);
                case ATWReportEnum.PupilAnalysisByAMPMReport:
                    return typeof(Processes.PupilAnalysisByAMPMProcess);
                case ATWReportEnum.PupilsYearlyAttendanceReport:
                    return typeof(PupilsYearlyAttendanceProcess);
                case ATWReportEnum.BrokenWeekReport:
                    return typeof(Processes.BrokenWeekReportProcess);
                case ATWReportEnum.WelshSchoolPerformanceInformationReport:
                    return typeof(WelshSchoolPerformanceInformationProcess);
                case ATWReportEnum.GroupAnalysisbyCodeReport:
                    return typeof(Processes.GroupAnalysisbyCodeProcess);
                case ATWReportEnum.PupilAnalysisBySessionInWeek:
                    return typeof(Processes.PupilAnalysisBySessionInWeekProcess);
                case ATWReportEnum.GroupWeeklyAnalysisReport:
                    return typeof(Processes.GroupWeeklyAnalysisProcess);
                case ATWReportEnum.GroupAnalysisbyAMPM:
                    return typeof(Processes.GroupAnalysisbyAMPMProcess);
                case ATWReportEnum.MissedCurriculum:
                    return typeof(MissedCurriculumProcess);
                case ATWReportEnum.PupilAnalysisByAttendanceCodeReport:
                    return typeof(Processes.PupilAnalysisByAttendanceCodeProcess);
                case ATWReportEnum.GroupAnalysisBySessionInWeek:
                    return typeof(Processes.GroupAnalysisBySessionInWeekProcess);
                case ATWReportEnum.ContinuousAbsence:
                    return typeof(ContinuousAbsenceProcess);
                case ATWReportEnum.GroupSessionSummaryReport:
                    return typeof(GroupSessionSummaryProcess);
                case ATWReportEnum.PupilsWithChosenCode:
                    return typeof(PupilsWithChosenCodeProcess);
                case ATWReportEnum.GroupAnalysisbySTARField:
                    return typeof(GroupAnalysisbySTARFieldProcess);
                case ATWReportEnum.LettersReport:
                    return typeof(LettersReportProcess);
                // Stacked case labels: ManualEntryRegister and ManualAbsenceSheet both return
                // ManualEntryProcess. Of the three lookups, only the parameter class and the
                // description differ between them.
                case ATWReportEnum.ManualEntryRegister:
                case ATWReportEnum.ManualAbsenceSheet:
                    return typeof(ManualEntryProcess);
                case ATWReportEnum.PersistentAbsenceReport:
                    return typeof(PersistentAbsenceReportProcess);
                // TakeRegisterMealsPrint, like TakeRegisterPrint, has no description case, so
                // GetEnumDescription returns its member name.
                case ATWReportEnum.TakeRegisterMealsPrint:
                    return typeof(TakeRegisterMealsPrintProcess);
                case ATWReportEnum.MealList:
                    return typeof(MealListProcess);
                case ATWReportEnum.GroupAnalysisbyVulnerability:
                    return typeof(GroupAnalysisbyVulnerabilityProcess);
                case ATWReportEnum.PersistentAbsenceReportThreshold:
                    return typeof(PersistentAbsenceThresholdReportProcess);
                // SchoolHolidayAndClosurePlanner appears only in this switch. The parameter lookup
                // gives it the default ATWReportParams, and the description lookup gives it the
                // text "SchoolHolidayAndClosurePlanner" from ToString.
                case ATWReportEnum.SchoolHolidayAndClosurePlanner:
                    return typeof(SchoolHolidayAndClosurePlannerProcess);
                case ATWReportEnum.AbsenceTierReport:
                    return typeof(AbsenceTierReportProcess);
                case ATWReportEnum.NoofUnauthorisedAbsencesspecifiedinAlerts:
                    return typeof(UnauthorisedAbsenceReportProcess);
                // Reached by any enum value not listed above, and by any out-of-range numeric
                // value. The null return is the signal that no process class exists for it.
                default:
                    return null;
            }
        }

        /// <summary>
        /// Return the System.Types.Type of the parameter class that is
        /// needed for the report.
        /// </summary>
        public static Type GetParameterClassTypeFromEnum(ATWReportEnum reportEnum)
        {
            // Unlike GetTypeFromEnum, this method never returns null, because the default hands
            // back ATWReportParams. Several reports share one parameter class, so editing any of
            // these classes affects every report mapped to it, not just the one being worked on.
            switch (reportEnum)
            {
                // IndividualRegister and FullRegisterReport both resolve to
                // IndividualStudentReportParams, although their process classes differ.
                case ATWReportEnum.IndividualRegister:
                    return typeof(IndividualStudentReportParams);
                case ATWReportEnum.FullRegisterReport:
                    return typeof(IndividualStudentReportParams);
                // LessonMarksbyCategoryParams is shared by three reports: LessonReportbyCategory,
                // LessonAttendancebySubjects and PupilAnalysisByAMPMReport.
                case ATWReportEnum.LessonReportbyCategory:
                    return typeof(LessonMarksbyCategoryParams);
                case ATWReportEnum.IndividualAttendanceSummary:
                    return typeof(IndividualAttendanceSummaryReportParams);
                case ATWReportEnum.ClassRegisterReport:
                    return typeof(ClassRegisterReportParams);
                case ATWReportEnum.TakeRegisterPrint:
                    return typeof(TakeRegisterPrintParams);
                case ATWReportEnum.LessonAttendancebySubjects:
                    return typeof(LessonMarksbyCategoryParams);
                case ATWReportEnum.LessonAbsences:
                    return typeof(LessonAbsencesReportParams);
                case ATWReportEnum.MinutesLateReport:
                    return typeof(MinutesLateReportParams);
                case ATWReportEnum.LessonAttendancebyClasses:
                    return typeof(LessonAttendancebyClassesParams);
                case ATWReportEnum.CommentsReport:
                    return typeof(CommentsReportParams);
                case ATWReportEnum.StatutoryExplanationReport:
                    return typeof(StatExplanationReportParams);
                case ATWReportEnum.PercentageAttendance:
                    return typeof(PercentageAttendanceParams);
                // An explicit mapping to the base class, which gives the same result the default
                // would give.
                case ATWReportEnum.PostRegistrationAbsence:
                    return typeof(ATWReportParams);
                case ATWReportEnum.HistoryOfChanges:
                    return typeof(HistoryOfChangesReportParams);
                case ATWReportEnum.GroupLessonReportByCategory:
                    return typeof(GroupLessonMarksByCategoryParams);
                // Group and student weekly lesson attendance both use
                // WeeklyLessonAttendanceReportParams, while their process classes differ.
                case ATWReportEnum.GroupWeeklyLessonAttendanceReport:
                    return typeof(WeeklyLessonAttendanceReportParams);
                case ATWReportEnum.StudentWeeklyLessonAttendance:
                    return typeof(WeeklyLessonAttendanceReportParams);
                case ATWReportEnum.CompareMarksbyColumnReport:
                    return typeof(CompareMarksbyColumnReportParams);
                case ATWReportEnum.PeriodswithChosenCodeReport:
                    return typeof(PeriodswithChosenCodeReportParams);
                // NewAbsenteesReport shares LessonAbsencesReportParams with LessonAbsences, whose
                // case appears just above MinutesLateReport.
                case ATWReportEnum.NewAbsenteesReport:
                    return typeof(LessonAbsencesReportParams);
                case ATWReportEnum.TodaysRegisterReport:
                    return typeof(TodaysRegisterReportParams);
                case ATWReportEnum.RegistersWithMissingMarks:
                    return typeof(RegisterswithMissingMarksReportParams);
                // JointAbsenceDetection and SiblingAbsenceDetection resolve to the same parameter
                // class, JointAbsenceDetectionReportParams.
                case ATWReportEnum.JointAbsenceDetection:
                    return typeof(JointAbsenceDetectionReportParams);
                case ATWReportEnum.SiblingAbsenceDetection:
                    return typeof(JointAbsenceDetectionReportParams);
                case ATWReportEnum.RegisterCertificateReport:
                    return typeof(RegistrationCertificateReportParams);
                // SchoolProspectusAnalysisParams is also returned for GroupSessionSummaryReport
                // further down this switch.
                case ATWReportEnum.SchoolProspectusAnalysis:
                    return typeof(SchoolProspectusAnalysisParams);
                // PupilsSchoolCareerAttendanceReportParams is also returned for
                // PupilsYearlyAttendanceReport.
                case ATWReportEnum.PupilsSchoolCareerAttendanceReport:
                    return typeof(PupilsSchoolCareerAttendanceReportParams);
                case ATWReportEnum.SessionMissingMarksReport:
                    return typeof(SessionMissingMarksParams);
                // IndividualSummary reuses RegistrationCertificateReportParams, the same parameter
                // class as RegisterCertificateReport two cases above.
                case ATWReportEnum.IndividualSummary:
                    return typeof(RegistrationCertificateReportParams);
                case ATWReportEnum.OfficialRegisterReport:
                    return typeof(OfficialRegisterReportParams);
                case ATWReportEnum.SessionAbsencesReport:
                    return typeof(SessionAbsencesReportParams);
                case ATWReportEnum.UnexplainedAbsencesReport:
                    return typeof(UnexplainedAbsencesReportParams);
                // FirstDayofAbsenceReport, BrokenWeekReport and ContinuousAbsence all share
                // SessionAbsencesReportParams with SessionAbsencesReport.
                case ATWReportEnum.FirstDayofAbsenceReport:
                    return typeof(SessionAbsencesReportParams);
                case ATWReportEnum.PupilAnalysisByAMPMReport:
                    return typeof(LessonMarksbyCategoryParams);
                case ATWReportEnum.BrokenWeekReport:
                    return typeof(SessionAbsencesReportParams);
                case ATWReportEnum.PupilsYearlyAttendanceReport:
                    return typeof(PupilsSchoolCareerAttendanceReportParams);
                // WelshSchoolPerformanceInformationReport is given the base ATWReportParams
                // explicitly, so it has no report-specific settings class.
                case ATWReportEnum.WelshSchoolPerformanceInformationReport:
                    return typeof(ATWReportParams);
                // GroupReportParams is shared by GroupAnalysisbyCodeReport,
                // GroupWeeklyAnalysisReport and GroupAnalysisbyAMPM.
                case ATWReportEnum.GroupAnalysisbyCodeReport:
                    return typeof(GroupReportParams);
                case ATWReportEnum.PupilAnalysisBySessionInWeek:
                    return typeof(PupilAnalysisBySessionInWeekParams);
                case ATWReportEnum.GroupWeeklyAnalysisReport:
                    return typeof(GroupReportParams);
                case ATWReportEnum.PupilAnalysisByAttendanceCodeReport:
                    return typeof(PupilAnalysisByAttendanceCodeParams);
                case ATWReportEnum.GroupAnalysisbyAMPM:
                    return typeof(GroupReportParams);
                // MissedCurriculum reuses SessionMissingMarksParams from
                // SessionMissingMarksReport.
                case ATWReportEnum.MissedCurriculum:
                    return typeof(SessionMissingMarksParams);
                case ATWReportEnum.GroupAnalysisBySessionInWeek:
                    return typeof(GroupAnalysisbySessioninWeekParams);
                case ATWReportEnum.ContinuousAbsence:
                    return typeof(SessionAbsencesReportParams);
                case ATWReportEnum.PupilsWithChosenCode:
                    return typeof(PupilsWithChosenCodeParams);
                case ATWReportEnum.GroupSessionSummaryReport:
                    return typeof(SchoolProspectusAnalysisParams);
                // GroupAnalysisByStarFieldReportParams serves both this report and
                // GroupAnalysisbyVulnerability.
                case ATWReportEnum.GroupAnalysisbySTARField:
                    return typeof(GroupAnalysisByStarFieldReportParams);
                case ATWReportEnum.LettersReport:
                    return typeof(LettersReportParams);
                // The two manual entry reports share a process class but each has its own
                // parameter class here, so this lookup can distinguish them when GetTypeFromEnum
                // cannot.
                case ATWReportEnum.ManualEntryRegister:
                    return typeof(ManualEntryRegisterParams);
                case ATWReportEnum.ManualAbsenceSheet:
                    return typeof(ManualEntryAbsenceSheetParams);
                case ATWReportEnum.PersistentAbsenceReport:
                    return typeof(PersistentAbsenceReportParams);
                case ATWReportEnum.PersistentAbsenceReportThreshold:
                    return typeof(PersistentAbsenceThresholdReportParams);
                case ATWReportEnum.TakeRegisterMealsPrint:
                    return typeof(TakeRegisterMealsPrintParams);
                case ATWReportEnum.MealList:
                    return typeof(MealListParams);
                case ATWReportEnum.GroupAnalysisbyVulnerability:
                    return typeof(GroupAnalysisByStarFieldReportParams);
                case ATWReportEnum.AbsenceTierReport:
                    return typeof(AbsenceTierReportParams);
                case ATWReportEnum.NoofUnauthorisedAbsencesspecifiedinAlerts:
                    return typeof(UnauthorisedAbsenceReportParams);
                // Catches SubcodeReport, SchoolHolidayAndClosurePlanner and any unlisted or
                // out-of-range value. Each gets the base parameter class, so this method always
                // returns a usable type.
                default:
                    return typeof(ATWReportParams);
            }
        }

        /// <summary>
        /// Get the description of the Report from its enum field.
        /// </summary>
        public static string GetEnumDescription(ATWReportEnum reportEnum)
        {
            // Returns one of the fixed strings declared above. Values with no case fall back to
            // reportEnum.ToString(), which gives the member name, so TakeRegisterPrint yields
            // "TakeRegisterPrint". For a number that matches no member, ToString gives its digits,
            // so the result is never null.
            switch (reportEnum)
            {
                // The order of cases does not matter to the result, because each enum value can
                // appear in a C# switch only once and matches exactly one label.
                case ATWReportEnum.IndividualRegister:
                    return STR_INDIVIDUAL_REGISTER;
                case ATWReportEnum.FullRegisterReport:
                    return STR_FULL_REGISTER;
                case ATWReportEnum.IndividualAttendanceSummary:
                    return STR_INDIVIDUAL_ATTENDANCE_SUMMARY;
                case ATWReportEnum.ClassRegisterReport:
                    return STR_CLASS_REGISTER;
                // LessonReportbyCategory shows as the pupil analysis by attendance category text,
                // not as a lesson report.
                case ATWReportEnum.LessonReportbyCategory:
                    return STR_LESSON_ATTENDANCE_BY_CATEGORY;
                case ATWReportEnum.LessonAttendancebySubjects:
                    return STR_LESSON_ATTENDANCE_BY_SUBJECTS;
                case ATWReportEnum.LessonAbsences:
                    return STR_LESSON_ABSENCES;
                case ATWReportEnum.MinutesLateReport:
                    return STR_MINUTES_LATE;
                case ATWReportEnum.SubcodeReport:
                    return STR_SUBCODE;
                case ATWReportEnum.LessonAttendancebyClasses:
                    return STR_LESSON_ATTENDANCE_BY_CLASSES;
                case ATWReportEnum.CommentsReport:
                    return STR_COMMENTS_REPORT;
                case ATWReportEnum.PercentageAttendance:
                    return STR_PERCENTAGE_LESSON_ATTENDANCE_REPORT;
                case ATWReportEnum.PostRegistrationAbsence:
                    return STR_POST_REGISTRATION_ABSENCE_REPORT;
                case ATWReportEnum.HistoryOfChanges:
                    return STR_HISTORY_OF_CHANGES_REPORT;
                case ATWReportEnum.GroupLessonReportByCategory:
                    return STR_GROUP_LESSON_ATTENDANCE_BY_CATEGORY;
                case ATWReportEnum.GroupWeeklyLessonAttendanceReport:
                    return STR_GROUP_WEEKLY_LESSON_ATTENDANCE_REPORT;
                case ATWReportEnum.StudentWeeklyLessonAttendance:
                    return STR_STUDENT_WEEKLY_LESSON_ATTENDANCE_REPORT;
                case ATWReportEnum.CompareMarksbyColumnReport:
                    return STR_COMPARE_MARKS_BY_COLUMN_REPORT;

                // The cases from here down cover the later reports. Some reports that have process
                // classes, such as the two take-register prints and the holiday planner, have no
                // case here at all.
                case ATWReportEnum.PeriodswithChosenCodeReport:
                    return STR_PERIODS_WITH_CHOSEN_CODE_REPORT;
                case ATWReportEnum.RegistersWithMissingMarks:
                    return STR_REGISTERS_WITH_MISSING_MARKS_REPORT;
                case ATWReportEnum.NewAbsenteesReport:
                    return STR_NEW_ABSENTEES_REPORT;
                case ATWReportEnum.JointAbsenceDetection:
                    return STR_JOINT_ABSENCE_DETECTION_REPORT;
                case ATWReportEnum.SiblingAbsenceDetection:
                    return STR_SIBLING_ABSENCE_DETECTION_REPORT;
                case ATWReportEnum.RegisterCertificateReport:
                    return STR_REGISTER_CERTIFICATE_REPORT;
                case ATWReportEnum.SchoolProspectusAnalysis:
                    return STR_SCHOOL_PROSPECTUS_ANALYSIS_REPORT;
                case ATWReportEnum.PupilsSchoolCareerAttendanceReport:
                    return STR_PUPILS_SCHOOL_CAREER_ATTENDANCE_REPORT;
                case ATWReportEnum.SessionMissingMarksReport:
                    return STR_MISSING_SESSION_MARKS_REPORT;
                // IndividualSummary is shown as "Individual Session Summary".
                case ATWReportEnum.IndividualSummary:
                    return STR_INDIVIDUAL_SUMMARY_REPORT;
                case ATWReportEnum.OfficialRegisterReport:
                    return STR_OFFICIAL_REGISTER_REPORT;
                case ATWReportEnum.SessionAbsencesReport:
                    return STR_SESSION_ABSENCES_REPORT;
                case ATWReportEnum.UnexplainedAbsencesReport:
                    return STR_UNEXPLAINED_ABSENCES_MARKS_REPORT;
                case ATWReportEnum.TodaysRegisterReport:
                    return STR_TODAYS_REGISTER_REPORT;
                case ATWReportEnum.FirstDayofAbsenceReport:
                    return STR_FIRST_DAY_OF_ABSENCE_REPORT;
                case ATWReportEnum.PupilAnalysisByAMPMReport:
                    return STR_PUP_ANA_BY_AM_PM_REPORT;
                // GroupSessionSummaryReport is listed here before PupilsYearlyAttendanceReport,
                // unlike its position in the other two switches. This has no effect on the
                // results.
                case ATWReportEnum.GroupSessionSummaryReport:
                    return STR_GRP_SESSION_SUMMARY_REPORT;
                case ATWReportEnum.PupilsYearlyAttendanceReport:
                    return STR_PUPILS_YEARLY_ATT_REPORT;
                case ATWReportEnum.GroupAnalysisbyCodeReport:
                    return STR_GROUP_ANALYSIS_BY_CODE_REPORT;
                case ATWReportEnum.BrokenWeekReport:
                    return STR_BROKEN_WEEK_REPORT;
                // The Welsh performance report is shown without the word "Welsh".
                case ATWReportEnum.WelshSchoolPerformanceInformationReport:
                    return STR_WELSH_SCHOOL_PER_INFO_REPORT;
                case ATWReportEnum.PupilAnalysisBySessionInWeek:
                    return STR_PUPIL_ANALYSIS_BY_SESSION_IN_WEEK;
                case ATWReportEnum.GroupWeeklyAnalysisReport:
                    return STR_GROUP_WEEKLY_ANALYSIS;
                case ATWReportEnum.PupilAnalysisByAttendanceCodeReport:
                    return STR_PUP_ANA_BY_ATT_CODE_REPORT;
                case ATWReportEnum.GroupAnalysisbyAMPM:
                    return STR_GROUP_ANALYSIS_BY_AM_PM_REPORT;
                case ATWReportEnum.MissedCurriculum:
                    return STR_MISSED_CURRICULUM_REPORT;
                case ATWReportEnum.GroupAnalysisBySessionInWeek:
                    return STR_GROUP_ANALYSIS_BY_SESSION_IN_WEEK;
                case ATWReportEnum.ContinuousAbsence:
                    return STR_CONTINUOUS_ABSENCE;
                case ATWReportEnum.PupilsWithChosenCode:
                    return STR_PUPILS_WITH_CHOSEN_CODE;
                case ATWReportEnum.GroupAnalysisbySTARField:
                    return STR_GRP_ANALYSIS_BY_STAR_FIELD_REPORT;
                case ATWReportEnum.LettersReport:
                    return STR_LETTERS_REPORT;
                // ManualEntryRegister and ManualAbsenceSheet have separate cases here even though
                // they share a single stacked case in GetTypeFromEnum.
                case ATWReportEnum.ManualEntryRegister:
                    return STR_MANUAL_ENTRY_REGISTER;
                case ATWReportEnum.ManualAbsenceSheet:
                    return STR_MANUAL_ABSENCE_SHEET;
                case ATWReportEnum.PersistentAbsenceReport:
                    return STR_PERSISTENT_ABSENCE_REPORT;
                case ATWReportEnum.MealList:
                    return STR_MEAL_LIST_REPORT;
                case ATWReportEnum.GroupAnalysisbyVulnerability:
                    return STR_GRP_ANALYSIS_BY_VULNERABILITY_REPORT;
                case ATWReportEnum.PersistentAbsenceReportThreshold:
                    return STR_PERSISTENT_ABSENCE_REPORT_THRESHOLD;
                case ATWReportEnum.AbsenceTierReport:
                    return STR_ABSENCE_TIER_REPORT;
                case ATWReportEnum.NoofUnauthorisedAbsencesspecifiedinAlerts:
                    return STR_UNAUTHABS_REPORT;
                // StatutoryExplanationReport comes last here, but since labels are unique its
                // position has no effect.
                case ATWReportEnum.StatutoryExplanationReport:
                    return STR_STAT_EXP_REPORT;
                // Reached by TakeRegisterPrint, TakeRegisterMealsPrint,
                // SchoolHolidayAndClosurePlanner and any unlisted value. The enum's own ToString
                // text stands in as the description.
                default:
                    return reportEnum.ToString();
            }
        }


    }
}
