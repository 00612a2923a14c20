namespace SYMETRO.Entities
{
	/// <summary>
	/// Summary description for PeriodEventType.
	/// </summary>
	public enum PeriodEventType
	{
		/// <summary>
		/// UnexplainedAbsenceMark treats every value other than Session as a lesson.
		/// </summary>
		Session,
		Lesson,
		SESSION = Session,
		LESSON = Lesson,
		SESSION_MARK = Session,
		LESSON_MARK = Lesson,
		DayAbsence
	}
}
