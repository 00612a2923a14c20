/*
 * Lists the attendance reports that the processes layer can name, one member per report, with None
 * first as the empty choice. No member has an explicit value, so each takes its position in the
 * list counted from zero. For example, IndividualRegister is 1 and
 * WelshSchoolPerformanceInformationReport is 40.
 */
namespace SYMETRO.Processes
{
	public enum ATWReportEnum
	{
		/// <summary>
		/// None is 0, so it is also what an unassigned field of this enum type holds.
		/// </summary>
		None,
        IndividualRegister,
        FullRegisterReport,
        LessonReportbyCategory,
        LessonAbsences,
        IndividualAttendanceSummary,
        ClassRegisterReport,
        TakeRegisterPrint,
        LessonAttendancebySubjects,
        MinutesLateReport,
        LessonAttendancebyClasses,
        CommentsReport,
        StatutoryExplanationReport,
        SubcodeReport,
        PercentageAttendance,
        PostRegistrationAbsence,
        HistoryOfChanges,
        GroupLessonReportByCategory,
        StudentWeeklyLessonAttendance,
        PeriodswithChosenCodeReport,
        CompareMarksbyColumnReport,
        TodaysRegisterReport,
        RegistersWithMissingMarks,
        GroupWeeklyLessonAttendanceReport,
        NewAbsenteesReport,
        SiblingAbsenceDetection,
        RegisterCertificateReport,
        SchoolProspectusAnalysis,
        PupilsSchoolCareerAttendanceReport,
        SessionMissingMarksReport,
        IndividualSummary,
        OfficialRegisterReport,
        SessionAbsencesReport,
        PupilAnalysisByAttendanceCodeReport,
        PupilAnalysisByAMPMReport,
        GroupSessionSummaryReport,
        UnexplainedAbsencesReport,
        FirstDayofAbsenceReport,
        BrokenWeekReport,
        PupilsYearlyAttendanceReport,
        WelshSchoolPerformanceInformationReport,
        GroupAnalysisbyCodeReport,
        PupilAnalysisBySessionInWeek,
        GroupWeeklyAnalysisReport,
        GroupAnalysisbyAMPM,
        MissedCurriculum,
        ContinuousAbsence,
        GroupAnalysisBySessionInWeek,
        PupilsWithChosenCode,
        JointAbsenceDetection,
        GroupAnalysisbySTARField,
        LettersReport,
        ManualEntryRegister,
        ManualAbsenceSheet,
        PersistentAbsenceReport,
        TakeRegisterMealsPrint,
        MealList,
        GroupAnalysisbyVulnerability,
        PersistentAbsenceReportThreshold,
        SchoolHolidayAndClosurePlanner,
        AbsenceTierReport,
        /// <summary>
        /// Adding a member at the end leaves every earlier value unchanged. Inserting or reordering
        /// members shifts the numbers of all later ones, which matters wherever a value is kept as
        /// an integer.
        /// </summary>
        NoofUnauthorisedAbsencesspecifiedinAlerts
	}
}
