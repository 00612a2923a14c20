namespace SYMETRO.Entities
{
	/// <summary>
	/// Members of this interface are those used by administration grid.
	/// Represents the main  entities that make up the Administration Grid.
	/// The concept. The grid is a list of attendees (usually students) on an 
	/// event. For each attendee there is a list of marks. The length
	/// of the mark list is determined by the number of events. In the most
	/// simple cases there will be just one (lesson or session).
	/// When we can view more than one event at a time the 0..many will be
	/// represented by many attendee-mark lists.
	/// </summary>
	public interface IRegisterData
	{
		/// <summary>
		/// Attendees that are in the selected groups on a date where
		/// the selected events occur.
		/// </summary>
		ATWAttendees Attendees { get; }
		/// <summary>
		/// Marks relating to Attendees AND Events from the given view
		/// </summary>
		/// <param name="view"></param>
		/// <returns></returns>
		IMarks GetMarks(RegisterView view);
		/// <summary>
		/// Marks relating to events in the given view. NOT necesserily all of the
		/// events for a given date.
		/// </summary>
		/// <param name="view"></param>
		/// <returns></returns>
		RegisterEventInstances GetEvents(RegisterView view);
		/// <summary>
		/// Teacher of the selected events
		/// </summary>
		EventTeacher Teacher { get; }
		/// <summary>
		/// The events on the date that take place in the selected periods
		/// Can be Null if ActiveEvent is not Null
		/// </summary>
		ATWPeriod TimelineEvent { get; }
		/// <summary>
		/// An event that occurs on the given date not necessserily within the
		/// selected periods. Mutually exclusive with TimelineEvent.
		/// <b>NOTE:</b> We currently have the history issue that is only resolved for TimelineEvent
		/// </summary>
		RegisterEventInstance ActiveEvent { get; }
		/// <summary>
		/// Have the underlying marks been changed.
		/// </summary>
		bool Changed { get;}
		/// <summary>
		/// Marks within the current view that have blank values.
		/// </summary>
		bool ContainsBlankMarks { get; }
		/// <summary>
		/// Marks within the selected view that are present (not Blank or Absent)
		/// </summary>
		int PresentMarks { get; }
		/// <summary>
		/// Re sync with database
		/// </summary>
		void UndoChanges();
		/// <summary>
		/// Blank marks in the database when the register has been made complete will
		/// need to be updated to reflect this change.
		/// </summary>
		void UpdateBlankMarks();
		/// <summary>
		/// Serialize changes as XmlDocuments, the database
		/// format for later batch updates
		/// </summary>
		/// <param name="lessonMarks"></param>
		/// <param name="sessionMarks"></param>
		bool SerializeChanges(SYMETROXmlDocument lessonMarks, SYMETROXmlDocument sessionMarks);
	}
}
