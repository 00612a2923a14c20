/*
 * Loads and holds the marks and events shown in a session register for one teacher and period.
 * Populate takes a dataset and picks a layout by its table count: eight or more tables is a full
 * load, and five to seven is a load of extra attendees. A full load with no attendees keeps the
 * dataset in eventData so that a later extra-attendee load can reuse its event tables. Both paths
 * end in PopulateData, which fills attendees, event lists and history, current and future marks.
 * It then applies exceptional circumstance descriptions to current marks and adds blank marks.
 */
namespace SYMETRO.Entities
{
	using System;
	using System.Data;

	public class SessionRegisterData : RegisterDataBase, IDisposable
	{
		/// <summary>
		/// Positions of each table within a full-load dataset; PopulateAll reads them by these
		/// indexes.
		/// </summary>
		private const int table_all_attendees = 0;
		private const int table_all_history_marks = 4;
		private const int table_all_history_events = 3;
		private const int table_all_current_session_marks = 1;
		private const int table_all_current_lesson_marks = 2;
		private const int table_all_current_events = 9;
		private const int table_all_future_marks = 6;
		private const int table_all_future_events = 5;
		private const int table_all_exceptional_circumstance = 7;
		private const int table_all_exceptional_circumstance_students = 8;
		
		/// <summary>
		/// Positions of each table within an extra-attendee dataset, which carries no event or
		/// exceptional circumstance tables.
		/// </summary>
		private const int table_extra_attendees = 0;
		private const int table_extra_history_marks = 3;
		private const int table_extra_current_session_marks = 1;
		private const int table_extra_current_lesson_marks = 2;
		private const int table_extra_future_marks = 4;

		/// <summary>
		/// History and future session marks are held here, while current marks come from the base
		/// class; both sets are recreated on a repopulate.
		/// </summary>
		private ATWSessionMarks futureMarks;
		private ATWSessionMarks historyMarks;
		/// <summary>
		/// Full-load dataset kept only when it had no attendees. It is cleared once its event
		/// tables are used, or when a full load with attendees arrives.
		/// </summary>
		private System.Data.DataSet eventData;

		public SessionRegisterData(EventTeacher teacher, ATWPeriod timelineEvent)
			: base(teacher, timelineEvent)
		{
			futureMarks = new ATWSessionMarks();
			historyMarks = new ATWSessionMarks();
		}

		#region Populate
		/// <summary>
		/// Fewer than five tables is rejected. With repopulate set, the collections and mark sets
		/// are recreated first and all change trackers are committed afterwards, so the loaded data
		/// becomes the new baseline. Otherwise listeners are notified of the change instead.
		/// </summary>
		public void Populate(System.Data.DataSet data, bool repopulate)
		{	// this method should only ever be called with a new dataset;
			if(data == null) 
			{
				throw new System.ArgumentNullException("data");
			}
			if(data.Tables.Count<5) 
			{
				throw new System.InvalidOperationException("Invalid table count returned from procedure.");
			}

			if(repopulate) 
			{
				// dump it all
				CreateCollections();
				futureMarks = new ATWSessionMarks();
				historyMarks = new ATWSessionMarks();
			}

			// Eight or more tables selects the full layout; five to seven selects the
			// extra-attendee layout.
			if(data.Tables.Count>=8) 
			{
				this.PopulateAll(data);
			}
			else if(data.Tables.Count>=5)
			{
				this.PopulateMarksAndAttendees(data);
			}

			if(repopulate)
			{
				futureMarks.Changes.Commit();
				historyMarks.Changes.Commit();
				this.CommitChanges();
			}
			else 
			{
				NotifyChanged();
			}
		}

		private void PopulateAll(System.Data.DataSet data)
		{
			// With no attendees nothing is populated. The whole dataset is kept so its history,
			// current and future event tables can serve the next extra-attendee load.
			if(data.Tables[table_all_attendees].Rows.Count == 0)
			{	// record no attendees - special case
				eventData = data;
				return;
			}

			// manuallyAdded is false because these attendees come from the initial load.
			PopulateData(data.Tables[table_all_attendees],	// attendees
				data.Tables[table_all_history_marks],	// historyMarks
				data.Tables[table_all_history_events],	// historyEvents
				data.Tables[table_all_current_session_marks],	// currentSessionMarks
				data.Tables[table_all_current_lesson_marks],	// currentLessonMarks
				data.Tables[table_all_current_events],	// currentEvents
				data.Tables[table_all_future_marks],	// futureMarks
				data.Tables[table_all_future_events],	// futureEvents
				data.Tables[table_all_exceptional_circumstance],   // extenuating circumstances
				data.Tables[table_all_exceptional_circumstance_students],   // extenuating circumstances for students
				false);

			// Cleared so that a later extra-attendee load does not reuse event tables from an
			// older dataset.
			eventData = null;
		}

		/// <summary>
		/// Loads attendees added later. When a stored dataset exists, its event tables are combined
		/// with the new student marks.
		/// </summary>
		private void PopulateMarksAndAttendees(System.Data.DataSet data)
		{
			if(eventData!=null) 
			{
				// Event tables come from the stored full-load dataset, while attendees and marks
				// come from the new one; no exceptional circumstance tables are passed.
				PopulateData(data.Tables[table_extra_attendees],	// attendees
					data.Tables[table_extra_history_marks],	// student history marks
					eventData.Tables[table_all_history_events],	// all history events
					data.Tables[table_extra_current_session_marks],	// student current session marks
					data.Tables[table_extra_current_lesson_marks],	// student current lesson marks
					eventData.Tables[table_all_current_events],// all current events
					data.Tables[table_extra_future_marks],	// student future marks
					eventData.Tables[table_all_future_events],	// all future events
					null,   // extenuating circumstance
					null,   // extenuating circumstance students
					true);

				// Cleared so the stored event tables serve only one extra load.
				eventData = null;
			}
			else
			{
				// Without a stored dataset only attendees and marks are loaded, with no event
				// tables.
				PopulateData(data.Tables[table_extra_attendees],	// attendees
					data.Tables[table_extra_history_marks],	// student history marks
					null,	// all history events
					data.Tables[table_extra_current_session_marks],	// student current session marks
					data.Tables[table_extra_current_lesson_marks],	// student current lesson marks
					null,// all current events
					data.Tables[table_extra_future_marks],	// student future marks
					null,	// all future events
					null,   // extenuating circumstance
					null,   // extenuating circumstance students
					true);
			}
		}

		/// <summary>
		/// History events and history marks are loaded before the current marks. The current event
		/// load takes the history and future event lists together with the mark slots returned from
		/// the session mark load. Null event and circumstance tables are skipped.
		/// </summary>
		private void PopulateData(System.Data.DataTable attendeesTable, 
			System.Data.DataTable historyMarksTable,
			System.Data.DataTable historyEventsTable, 
			System.Data.DataTable currentSessionMarksTable,
			System.Data.DataTable currentLessonMarksTable, 
			System.Data.DataTable currentEventsTable,
			System.Data.DataTable futureMarksTable, 
			System.Data.DataTable futureEventsTable,
			System.Data.DataTable exceptionalCircumstanceTable,
            System.Data.DataTable exceptionalCircumstanceStudents,
			bool manuallyAdded /* manually added to the UI as opposed to populated at the start */ )
		{
			// The event lists are fetched from the base class and filled in place.
			RegisterEventInstances regEventsHistory = GetEvents(RegisterDataKind.History);
			RegisterEventInstances regEventsFuture = GetEvents(RegisterDataKind.Future);

			Attendees.Populate(attendeesTable, DataAccessLevel.CoalSchoolsAndLocalAuthority);
			if(historyEventsTable!=null) 
			{
				regEventsHistory.Populate(historyEventsTable, DataAccessLevel.CoalSchoolsAndLocalAuthority);
			}
			historyMarks.Populate(historyMarksTable, DataAccessLevel.CoalSchoolsAndLocalAuthority, new MarkChangedCallBack(MarkChanged), RegisterView.History, false);
			// The slot array returned here is passed to CurrentEvents.Populate below.
			int [] markSlots = CurrentMarks.PopulateSessionMarks(currentSessionMarksTable, DataAccessLevel.CoalSchoolsAndLocalAuthority, new MarkChangedCallBack(MarkChanged), historyMarks, futureMarks, TimelineEvent, false, manuallyAdded);
			CurrentMarks.PopulateLessonMarks(currentLessonMarksTable, DataAccessLevel.CoalSchoolsAndLocalAuthority, new MarkChangedCallBack(MarkChanged), (ATWLessonMarks)null, (ATWLessonMarks)null, (System.Data.DataTable)null, TimelineEvent, manuallyAdded);
			if(currentEventsTable!=null) 
			{
				// The event returned by CurrentEvents.Populate becomes the active event.
				SetActiveEvent(CurrentEvents.Populate(currentEventsTable, DataAccessLevel.CoalSchoolsAndLocalAuthority, regEventsHistory, regEventsFuture, TimelineEvent, markSlots, true));
			}
			if(futureEventsTable!=null) 
			{
				regEventsFuture.Populate(futureEventsTable, DataAccessLevel.CoalSchoolsAndLocalAuthority);
			}
			futureMarks.Populate(futureMarksTable, DataAccessLevel.CoalSchoolsAndLocalAuthority, new MarkChangedCallBack(MarkChanged), RegisterView.Future, false);
            // New circumstance collections are built on every call. When their tables are null
            // they stay empty, and then no descriptions are applied to the marks.
            ExceptionalCircumstances regExceptionalCircumstances = new ExceptionalCircumstances(DataAccessLevel.CoalSchoolsAndLocalAuthority);
            ExceptionalCircumstanceByStudents studentExceptionalCircumstances = new ExceptionalCircumstanceByStudents(DataAccessLevel.CoalSchoolsAndLocalAuthority);
            if (exceptionalCircumstanceTable != null)
            {
                regExceptionalCircumstances.Populate(exceptionalCircumstanceTable);
            }
            if (exceptionalCircumstanceStudents != null)
            {
                studentExceptionalCircumstances.Populate(exceptionalCircumstanceStudents);
            }
            updateExceptionalCircumstance(CurrentMarks, regExceptionalCircumstances, studentExceptionalCircumstances);

			// Blank marks are added last, after every table is loaded, for all three mark sets.
			AddBlankMarks(historyMarks);
			AddBlankMarks(futureMarks);
			AddBlankMarks(CurrentMarks);
		}
		#endregion Populate

		/// <summary>
		/// Throws ArgumentException for a value outside RegisterDataKind. Otherwise it converts the
		/// value to RegisterView by its numeric value, calls the interface GetMarks, and casts the
		/// result to ATWSessionMarks.
		/// </summary>
		public ATWSessionMarks GetMarks(RegisterDataKind dataKind)
		{
			if(!Enum.IsDefined(typeof(RegisterDataKind), dataKind)) 
			{
				throw new ArgumentException(String.Format("{0} is not a valid data kind.", dataKind.ToString()));
			}
			return (ATWSessionMarks) ((IRegisterData) this).GetMarks((RegisterView) dataKind);
		}

		/// <summary>
		/// Supplies the base class with the future marks; this instance is replaced when Populate
		/// repopulates.
		/// </summary>
		protected override IMarks GetFutureMarks()
		{
			return futureMarks;
		}

		/// <summary>
		/// Supplies the base class with the history marks; this instance is replaced when Populate
		/// repopulates.
		/// </summary>
		protected override IMarks GetHistoryMarks()
		{
			return historyMarks;
		}

		/// <summary>
		/// Undoes the base class changes and the history and future mark changes. It then adds
		/// blank marks to all three sets again, as Populate does after a load.
		/// </summary>
		public override void UndoChanges()
		{
			base.UndoChanges();
			historyMarks.Changes.Undo();
			futureMarks.Changes.Undo();
			AddBlankMarks(historyMarks);
			AddBlankMarks(futureMarks);
			AddBlankMarks(CurrentMarks);
		}

		#region IDisposable Members

		/// <summary>
		/// Suppresses finalization for this object and does nothing else.
		/// </summary>
		public void Dispose()
		{
			GC.SuppressFinalize(this);
		}

        /*
        * Used when generating the List of marks, this method will set 
        * the ExceptionalCircumstanceDescription to the value that is present 
        * in the Exceptional circumstance List.
        * Normally this will match on the StartDateSessionType.
        * @param IMarks and ExceptionalCircumstances
        */
             public void updateExceptionalCircumstance(IMarks marks, ExceptionalCircumstances circumstances, ExceptionalCircumstanceByStudents students)
             { 
                 // Returns without changing anything if any argument is null.
                 if (marks == null || circumstances == null || students == null)
                 {
                     return;
                 }
    
            // Only marks carrying the exceptional circumstance code are changed. For each, every
            // student link with the mark's person ID is looked up by circumstance ID. The
            // circumstance description is appended when the mark's event date falls between the
            // circumstance start and end dates inclusive and the session types fit.
            foreach (MarkBase aMark in marks)
            {
                if (aMark.Mark == AttendanceCache.STR_EXCEPTIONAL_CIRCUMSTANCE_CODE)
                {
                    int currentStudent = aMark.PersonID;
                    foreach (ExceptionalCircumstanceByStudent aExceptionalCircumstanceByStudent in students)
                    {
                        if (aExceptionalCircumstanceByStudent.PersonID == currentStudent)
                        {
                            ExceptionalCircumstance anEE = circumstances.getCircumstancesById(aExceptionalCircumstanceByStudent.ExceptionalCircumstanceID);
                            if (anEE != null)
                            {
                                if (aMark.EventStart.Date >= anEE.StartDate.Date) // Lesson/Session falls on/after the start date
                                {
                                    if (aMark.EventStart.Date <= anEE.EndDate.Date) // Lesson/Session falls on/before the end date
                                    {
                                        // Session type codes at the start and end of the
                                        // circumstance decide which half days it covers.
                                        string startSessionType = anEE.StartSessionTypeAttribute.Value.Code;
                                        string endSessionType = anEE.EndSessionTypeAttribute.Value.Code;
                                        // If it falls in a Morning first half day then a Lesson starting in the Morning will be impacted by EE's
                                        if (aMark is ATWSessionMark)
                                        {
                                            // A circumstance from AM to PM or from PM to AM covers
                                            // both sessions. AM to AM covers only AM session
                                            // marks, and PM to PM covers only PM ones. For
                                            // example, an AM to AM circumstance leaves a PM mark
                                            // on the same day untouched.
                                            if ((startSessionType == "AM" && endSessionType == "PM") ||
                                                (startSessionType == "PM" && endSessionType == "AM") ||
                                                (startSessionType == "AM" && endSessionType == "AM" && ((ATWSessionMark)aMark).SessionType == "AM") ||
                                                (startSessionType == "PM" && endSessionType == "PM" && ((ATWSessionMark)aMark).SessionType == "PM")
                                                )
                                            {
                                                // Add what ever was in the Description back into the students own mark.
                                                if (!string.IsNullOrEmpty(aMark.ExceptionalCircumstanceDescription.Value))
                                                {
                                                    // A newline separates descriptions when a mark
                                                    // already had text or matches more than one
                                                    // circumstance.
                                                    aMark.ExceptionalCircumstanceDescription.Value += "\n";
                                                }
                                                aMark.ExceptionalCircumstanceDescription.Value += anEE.Description;
                                            }
                                        }
                                        else if( aMark is ATWLessonMark ) 
                                        {
                                            // Lesson marks follow the same rules, using the
                                            // session type the lesson is linked to.
                                            if ((startSessionType == "AM" && endSessionType == "PM") ||
                                                (startSessionType == "PM" && endSessionType == "AM") ||
                                                (startSessionType == "AM" && endSessionType == "AM" && ((ATWLessonMark)aMark).LinkedSessionType == "AM") ||
                                                (startSessionType == "PM" && endSessionType == "PM" && ((ATWLessonMark)aMark).LinkedSessionType == "PM")
                                                )
                                            {
                                                // Add what ever was in the Description back into the students own mark.
                                                if (!string.IsNullOrEmpty(aMark.ExceptionalCircumstanceDescription.Value))
                                                {
                                                    aMark.ExceptionalCircumstanceDescription.Value += "\n";
                                                }
                                                aMark.ExceptionalCircumstanceDescription.Value += anEE.Description;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

		#endregion
	}
}
