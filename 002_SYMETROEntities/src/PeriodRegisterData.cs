/*
 * Loads and maintains one period's register from a DataSet of result tables: attendees, history,
 * current and future marks, the surrounding events and exceptional circumstance notes. Populate
 * tells a full table set from a shorter marks-and-attendees set. A full set with no attendees is
 * held back so that its event tables can complete the next short load. When a mark changes,
 * MarkChanged copies its code or StatComments onto qualifying later marks of the same person
 * before telling the base class.
 */
using System;
using System.Collections;
using System.Data;

namespace SYMETRO.Entities
{
	public class PeriodRegisterData : RegisterDataBase 
	{
		/// <summary>
		/// These are table positions, table_all_* within the full set and table_extra_* within the
		/// short set. The literal indexes in PopulateAll and PopulateMarksAndAttendees follow the
		/// same numbering, so a change to the table order must update both.
		/// </summary>
		private const int table_all_attendees = 0;
		private const int table_all_history_marks = 4;
		private const int table_all_history_events = 3;
		private const int table_all_current_session_marks = 1;
		private const int table_all_current_lesson_marks = 2;
		private const int table_all_current_events = 10;
		private const int table_all_future_marks = 6;
		private const int table_all_future_events = 5;
		private const int table_all_exceptional_circumstance = 7;
		private const int table_all_exceptional_circumstance_students = 8;
		private const int table_all_othermarks = 9;
		private const int table_extra_attendees = 0;
		private const int table_extra_history_marks = 3;
		private const int table_extra_current_session_marks = 1;
		private const int table_extra_current_lesson_marks = 2;
		private const int table_extra_future_marks = 4;

		private ATWLessonMarks futureMarks;
		private ATWLessonMarks historyMarks;
		/// <summary>
		/// Holds a full result set whose attendee table was empty, until the next short load takes
		/// its event tables; otherwise it is null.
		/// </summary>
		private DataSet eventData;

		public PeriodRegisterData(EventTeacher teacher, ATWPeriod timelineEvent) : base(teacher, timelineEvent) 
		{
			futureMarks = new ATWLessonMarks();
			historyMarks = new ATWLessonMarks();
		}

		/// <summary>
		/// Null data, or fewer than five tables, throws before anything is cleared. With
		/// repopulate, the base collections and both mark collections are rebuilt first and
		/// committed after loading. Without it, rows are added to the existing collections, left
		/// uncommitted, and NotifyChanged is called.
		/// </summary>
		public void Populate(DataSet data, bool repopulate) 
		{
			if (data == null) 
			{
				throw new ArgumentNullException("data");
			}
			if (data.Tables.Count < 5) 
			{
				throw new InvalidOperationException("Invalid table count returned from procedure.");
			}
			
			if (repopulate) 
			{
				// create empty collections
				CreateCollections();
				futureMarks = new ATWLessonMarks();
				historyMarks = new ATWLessonMarks();
			}
			
			// Eight or more tables are read as the full set, five to seven as the short set.
			if (data.Tables.Count >= 8) 
			{
				PopulateAll(data);
			} 
			else if (data.Tables.Count >= 5) 
			{
				PopulateMarksAndAttendees(data);
			}
			
			if (repopulate) 
			{
				futureMarks.Changes.Commit();
				historyMarks.Changes.Commit();
				CommitChanges();
			} 
			else 
			{
				NotifyChanged();
			}
		}

		private void PopulateAll(DataSet data) 
		{
			// An empty attendee table loads nothing now; the set is kept so that a following
			// PopulateMarksAndAttendees call can use its event tables.
			if (data.Tables[0].Rows.Count == 0) 
			{
				eventData = data;
				return;
			}
			PopulateData(data.Tables[0], data.Tables[4], data.Tables[3], data.Tables[1], 
				data.Tables[2], data.Tables[10], data.Tables[6], data.Tables[5], data.Tables[7], data.Tables[8], data.Tables[9], false);

			eventData = null;
		}

		private void PopulateMarksAndAttendees(DataSet data) 
		{
			// After a held full set, the marks come from this data and the history, current and
			// future event tables (3, 10 and 5) come from eventData. eventData is then cleared, so
			// it is used once. Without a held set, the event and circumstance steps are skipped
			// and PopulateLessonMarks gets a null other-marks table.
			if (eventData != null) 
			{
				PopulateData(data.Tables[0], data.Tables[3], eventData.Tables[3], data.Tables[1],
					data.Tables[2], eventData.Tables[10], data.Tables[4], eventData.Tables[5], null, null, null, true);

				eventData = null;
				return;
			}

			PopulateData(data.Tables[0], data.Tables[3], null, data.Tables[1], data.Tables[2], null,
						 data.Tables[4], null, null, null, null, true);
		}

		private void PopulateData(DataTable attendeesTable, DataTable historyMarksTable, DataTable historyEventsTable,
								  DataTable currentSessionMarksTable, DataTable currentLessonMarksTable, DataTable currentEventsTable,
								  DataTable futureMarksTable, DataTable futureEventsTable, DataTable exceptionalCircumstanceTable,
								  DataTable exceptionalCircumstanceStudents, DataTable otherMarksTable, bool manuallyAdded) 
		{
			// The event collections come from the base class, so the same instances are filled
			// here and handed to CurrentEvents.Populate.
			RegisterEventInstances historyEvents = GetEvents(RegisterDataKind.History);
			RegisterEventInstances futureEvents = GetEvents(RegisterDataKind.Future);

			// attendees, never change (since repopulate will create new objects)
			Attendees.Populate(attendeesTable, InformationDomainEnum.DataServices);

			// history events, never change (since repopulate will create new objects)
			if (historyEventsTable != null) 
			{
				historyEvents.Populate(historyEventsTable, InformationDomainEnum.DataServices);
			}

			// history marks
			historyMarks.Populate(historyMarksTable, InformationDomainEnum.DataServices, 
				  new MarkChangedCallBack(MarkChanged), RegisterView.History, false);
		
			// current session marks
			CurrentMarks.PopulateSessionMarks(currentSessionMarksTable, InformationDomainEnum.DataServices, 
				new MarkChangedCallBack(MarkChanged), null, null, TimelineEvent, true, manuallyAdded);

			// current lesson marks
			int[] othermarks = CurrentMarks.PopulateLessonMarks(currentLessonMarksTable, InformationDomainEnum.DataServices, 
						new MarkChangedCallBack(MarkChanged), historyMarks, 
						futureMarks, otherMarksTable, TimelineEvent, manuallyAdded);

			// current events
			if (currentEventsTable != null) 
			{
				// CurrentEvents.Populate receives the int array returned by PopulateLessonMarks,
				// and what it returns becomes the active event. The lesson marks were loaded after
				// historyMarks but before futureMarks.
				SetActiveEvent(CurrentEvents.Populate(currentEventsTable, InformationDomainEnum.DataServices,
					historyEvents, futureEvents, TimelineEvent, othermarks, false));
			}
		
			// future events, never change (since repopulate will create new objects)
			if (futureEventsTable != null) 
			{
				futureEvents.Populate(futureEventsTable, InformationDomainEnum.DataServices);
			}
	
			// future marks
			futureMarks.Populate(futureMarksTable, InformationDomainEnum.DataServices, 
				new MarkChangedCallBack(MarkChanged), RegisterView.Future, false);

			// Both collections are created even when their tables are null. The null guard in
			// updateExceptionalCircumstance then passes, and with empty collections no description
			// changes.
			ExceptionalCircumstances circumstances = new ExceptionalCircumstances(InformationDomainEnum.DataServices);
			ExceptionalCircumstanceByStudents students = new ExceptionalCircumstanceByStudents(InformationDomainEnum.DataServices);
			if(exceptionalCircumstanceTable != null)
				circumstances.Populate(exceptionalCircumstanceTable);

			if(exceptionalCircumstanceStudents != null)
				students.Populate(exceptionalCircumstanceStudents);

			// update exceptional circumstance description
			updateExceptionalCircumstance(this.CurrentMarks, circumstances, students);

			// add blank marks
			AddBlankMarks(historyMarks);
			// Blank marks are added only after every table is loaded.
			AddBlankMarks(futureMarks);
			AddBlankMarks(CurrentMarks);
		}

		/// <summary>
		/// Code propagation runs on the current, future and history collections, StatComments
		/// propagation on current marks only. The base class is notified last.
		/// </summary>
		protected override void MarkChanged(MarkBase mark) 
		{
			UpdateAdjacentMarks(mark, CurrentMarks);
			UpdateAdjacentMarks(mark, GetFutureMarks());
			UpdateAdjacentMarks(mark, GetHistoryMarks());
			UpdateAdjacentMarksStatComments(mark, CurrentMarks);

			base.MarkChanged(mark);
		}

		private void UpdateAdjacentMarks(MarkBase mark, IMarks marks) 
		{
			if(AttendanceCache.Instance.AtwSetup.ToggleMarks)
				return; // Do not make changes, if it's AEA/Toggle Marks

			if(mark.IsActive && !mark.Blank)
			{
				ArrayList adjacentMarks = new ArrayList();
				
				bool adjacent = true;
				// If the mark is not in this collection and IndexOf returns -1, the backward loop
				// does not run and the forward scan starts at index 0.
				int markIndex = marks.IndexOf(mark);

				// add the marks 'before or perfect match' until a blank is detected
				adjacentMarks.Add(mark);
				
				// The backward scan only acts as a gate. Non-lesson marks are skipped, and any
				// adjacent lesson mark found before the mark raises the count above one, which
				// ends the method with nothing changed.
				for(int c = markIndex - 1; c >= 0; c--)
				{
					MarkBase m = marks[c];
					if(m is ATWLessonMark)
					{
						if(IsAdjacentMark(mark, m))
						{
							adjacentMarks.Insert(0, m);
							
							// break out if it's not a blank
							if(!m.Blank)
								break;		
						}
						else
							break;
					}
				}

				if(adjacentMarks.Count <= 1)
				{
					// check the marks 'after or perfect match' until a blank is detected
					for(int c = markIndex + 1; c < marks.Count; c++)
					{
						MarkBase m = marks[c];
						if(m is ATWLessonMark)
						{
							if(IsAdjacentMark(mark, m))
							{
								adjacentMarks.Add(m);

								// break out if it's not a blank
								if(!m.Blank)
								{
									// A non-blank neighbour lets the scan continue only when its
									// code is a proper prefix of the mark's multi-character code
									// (mark AB, neighbour A) and the mark's code passes both
									// validity checks. Anything else clears adjacent and stops the
									// scan, so nothing is copied.
									if(mark.Mark != m.Mark && mark.Mark.Length > 1 && mark.Mark.Length >= m.Mark.Length  && m.Mark.StartsWith(mark.Mark.Substring(0, m.Mark.Length)) &&
										mark.IsValidValue(mark.Mark) && mark.lengthofValidExternalCode(mark.Mark, true))
										adjacent = true;
									else
									{
										adjacent = false;
										break;
									}
								}
								else
								{
									// A blank neighbour is accepted while the mark's own code is
									// valid; otherwise the scan stops with adjacent false.
									if(mark.IsValidValue(mark.Mark) && mark.lengthofValidExternalCode(mark.Mark, true))
										adjacent = true;
									else
									{
										adjacent = false;
										break;
									}
								}
							}
							else
								break;
						}
					}
					
					// Check if there are 'more than 1' adjacent marks (because will at least include the original mark)
					if (adjacent && adjacentMarks.Count > 1)
					{
						// The list starts with the mark itself, so for these three codes setMark
						// becomes "/" before any neighbour is reached. For example, mark L
						// followed by two blank lesson marks keeps L and sets both neighbours to
						// /.
						if(Array.IndexOf(new string[]{"L","@","U"}, mark.Mark) > -1)  // U-Unable to Attend, @ - No attendance expected, L - Late.
						{
							string setMark = mark.Mark;
							
							foreach(MarkBase m in adjacentMarks)
								if(m == mark) // leave the original mark as is
									setMark = "/"; // all preceding mark should be '/'
								else
									m.Mark = setMark;
						}
						else
						{ 
							// Any other code is copied onto each gathered neighbour; mark N
							// followed by two blanks gives N, N, N.
							foreach(MarkBase m in adjacentMarks)
								if(m != mark) // don't overwrite original mark
									m.Mark = mark.Mark;
						}
					}
				}
			}
		}

		/// <summary>
		/// The gate is the same as in UpdateAdjacentMarks. Going forward, each adjacent lesson mark
		/// must be non-blank, carry the same code with different StatComments, and both codes must
		/// need a stat comment. Otherwise the scan stops with adjacent false and nothing is copied.
		/// </summary>
		private void UpdateAdjacentMarksStatComments(MarkBase mark, IMarks marks) 
		{
			if(AttendanceCache.Instance.AtwSetup.ToggleMarks)
				return; // Do not make changes, if it's AEA/Toggle Marks

			if(mark.IsActive && !mark.Blank)
			{
				ArrayList adjacentMarks = new ArrayList();
				
				bool adjacent = true;
				int markIndex = marks.IndexOf(mark);

				// add the marks 'before' until a blank is detected
				adjacentMarks.Add(mark);
				for(int c = markIndex - 1; c >= 0; c--)
				{
					MarkBase m = marks[c];
					if(m is ATWLessonMark)
					{
						if(IsAdjacentMark(mark, m))
						{
							adjacentMarks.Insert(0, m);
							
							// break out if it's not a blank
							if(!m.Blank)
								break;		
						}
						else
							break;
					}
				}

				if(adjacentMarks.Count <= 1)
				{
					// check the marks 'after' until a blank is detecte
					for(int c = markIndex + 1; c < marks.Count; c++)
					{
						MarkBase m = marks[c];
						if(m is ATWLessonMark)
						{
							if(IsAdjacentMark(mark, m))
							{
								adjacentMarks.Add(m);

								// break out if it's not a blank
								if(!m.Blank && mark.Mark == m.Mark && mark.StatComments != m.StatComments && mark.IsStatCommentRequired(mark.Mark) && m.IsStatCommentRequired(m.Mark))
									adjacent = true;
								else
								{
									adjacent = false;
									break;
								}
							}
							else
								break;
						}
					}
					
					// Check if there are 'more than 1' adjacent marks (because will at least include the original mark)
					if (adjacent && adjacentMarks.Count > 1)
					{
						// Here adjacent is always true, so each gathered neighbour receives the
						// mark's StatComments when both codes need one, and an empty string
						// otherwise. For example, mark X with comment c followed by X with comment
						// d leaves both with c.
						foreach(MarkBase m in adjacentMarks)
							if(m != mark) // don't overwrite original mark
							{
								if(mark.IsStatCommentRequired(mark.Mark) && m.IsStatCommentRequired(m.Mark) && adjacent)
									m.StatComments = mark.StatComments;
								else
									m.StatComments = string.Empty;
							}
					}
				}
			}
		}

		/// <summary>
		/// A neighbour must be editable, active and belong to the same person; the callers make the
		/// lesson-mark type check.
		/// </summary>
		private bool IsAdjacentMark(MarkBase mark, MarkBase adjacentMark) 
			{ return (!adjacentMark.ReadOnly && adjacentMark.IsActive && mark.PersonID == adjacentMark.PersonID); }

		public ATWLessonMarks GetMarks(RegisterDataKind dataKind) 
		{
			// Undefined values are rejected before the cast to RegisterView, which relies on the
			// two enums sharing numeric values. A result that is not ATWLessonMarks throws
			// InvalidCastException.
			if (!Enum.IsDefined(typeof(RegisterDataKind), dataKind))
			{
				throw new ArgumentException(string.Format("{0} is not a valid data kind.", dataKind.ToString()));
			}

			return (ATWLessonMarks)((IRegisterData)this).GetMarks((RegisterView)dataKind);
		}

		protected override IMarks GetFutureMarks() 
			{ return futureMarks; }

		protected override IMarks GetHistoryMarks() 
			{ return historyMarks; }

		/// <summary>
		/// Base collections are undone first, then the history and future marks. Blank marks are
		/// then re-added to all three collections, as after a load.
		/// </summary>
		public override void UndoChanges() 
		{
			base.UndoChanges();
			historyMarks.Changes.Undo();
			futureMarks.Changes.Undo();
			// add blank marks
			AddBlankMarks(historyMarks);
			AddBlankMarks(futureMarks);
			AddBlankMarks(CurrentMarks);
		}

	    /// <summary>
	    /// For each mark carrying the exceptional circumstance code, every student link with the
	    /// same PersonID leads to its circumstance. The circumstance's Description is appended when
	    /// the mark's event date falls within its start and end dates, comparing dates only and
	    /// inclusive at both ends.
	    /// </summary>
	    public void updateExceptionalCircumstance(IMarks marks, ExceptionalCircumstances circumstances, ExceptionalCircumstanceByStudents students)
		{
			if(marks == null || circumstances == null || students == null)
				return;

			foreach (MarkBase mark in marks){
				if(mark.Mark == AttendanceCache.STR_EXCEPTIONAL_CIRCUMSTANCE_CODE){
					int personId =  mark.PersonID;
					foreach (ExceptionalCircumstanceByStudent student in students)
					{
						if(student.PersonID == personId)
						{
							ExceptionalCircumstance circumstance = circumstances.getCircumstancesById(student.ExceptionalCircumstanceID);
							if(circumstance != null && mark.EventStart.Date >= circumstance.StartDate.Date && mark.EventStart.Date <= circumstance.EndDate.Date){
								string startSessionType = circumstance.StartSessionTypeAttribute.Value.Code;
								string endSessionType = circumstance.EndSessionTypeAttribute.Value.Code;
								if(mark is ATWSessionMark){
									// An AM–PM or PM–AM span covers either session, while AM–AM or
									// PM–PM covers only marks of that session. Session marks use
									// SessionType and lesson marks use LinkedSessionType. Any
									// other pair of codes adds nothing.
									if((startSessionType == "AM" && endSessionType == "PM") || (startSessionType == "PM" && endSessionType == "AM") ||
										(startSessionType == "AM" && endSessionType == "AM" && ((ATWSessionMark)mark).SessionType == "AM") ||
										(startSessionType == "PM" && endSessionType == "PM" && ((ATWSessionMark)mark).SessionType == "PM"))
									{
										// Several matching circumstances accumulate in one
										// description, each after a newline.
										if(!string.IsNullOrEmpty(mark.ExceptionalCircumstanceDescription.Value))
											mark.ExceptionalCircumstanceDescription.Value += '\n';
										mark.ExceptionalCircumstanceDescription.Value += circumstance.Description;
									}
								}
								else if(mark is ATWLessonMark){
									if((startSessionType == "AM" && endSessionType == "PM") || (startSessionType == "PM" && endSessionType == "AM") ||
										(startSessionType == "AM" && endSessionType == "AM" && ((ATWLessonMark)mark).LinkedSessionType == "AM") ||
										(startSessionType == "PM" && endSessionType == "PM" && ((ATWLessonMark)mark).LinkedSessionType == "PM"))
									{
										if(!string.IsNullOrEmpty(mark.ExceptionalCircumstanceDescription.Value))
											mark.ExceptionalCircumstanceDescription.Value += '\n';
										mark.ExceptionalCircumstanceDescription.Value += circumstance.Description;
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
