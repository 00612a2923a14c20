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
		DayAbsence
	}
}
