namespace SYMETRO.Entities
{
	/// <summary>
	/// use to select LessonLevel or SessionLevel or both .
	/// </summary>
	public enum ViewTypeEnum
	{
		/// <summary>
		/// The Session Level 
		/// </summary>
		viewSessions,

		/// <summary>
		/// the Lesson Level
		/// </summary>
		viewLessons,

		/// <summary>
		/// The Combind Session AND Lesson levels
		/// </summary>
		viewSessionsLessons,

		Sessions = viewSessions,
		Session = viewSessions,
		Lessons = viewLessons,
		Lesson = viewLessons,
		PerLesson = viewLessons
	}
}
