/*
 * Tracks one register's attendance data for a single timeline period and the edits made to it.
 * Besides attendees, current marks and three event lists, it keeps a set of changed marks and a
 * set of blank marks for each view, plus the people who hold a present mark on the timeline
 * period. MarkChanged and AddBlankMarks keep these sets in step. CommitChanges and UndoChanges
 * work through the changed sets and then through the collections' change logs. SerializeChanges
 * writes the changed marks into a lesson XML document and a session XML document.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Xml;
using SYMETRO.Entities;


namespace SYMETRO.Entities
{
	public abstract class RegisterDataBase : IRegisterData, IDisposable
	{
		private ATWAttendees attendees;
		private Marks currentMarks;
		private RegisterEventInstances currentEvents;
		private RegisterEventInstances futureEvents;
		private RegisterEventInstances historyEvents;
		private EventTeacher teacher;
		private ATWPeriod timelineEvent;
		private RegisterEventInstance activeEvent;
		/// <summary>
		/// Indexed by RegisterView cast to int. Each dictionary serves as a set: the keys are marks
		/// and the values are null. A mark stays in the set while its Changed flag was true at its
		/// last notification.
		/// </summary>
		private IDictionary[] changedMarks = new IDictionary[3];
		/// <summary>
		/// Same layout as changedMarks; holds the marks that IsBlankMark judged blank.
		/// </summary>
		private IDictionary[] blankMarks = new IDictionary[3];
		// Only the number of present pupils is needed, so the present marks are kept by person id.
		private IDictionary presentMarks = new HybridDictionary();
		/// <summary>
		/// Set by NotifyChanged; CommitChanges and UndoChanges clear it.
		/// </summary>
		private bool changed;

		/// <summary>
		/// Called on every GetMarks request for the Future or History view; the Current view uses
		/// currentMarks instead.
		/// </summary>
		protected abstract IMarks GetFutureMarks();
		protected abstract IMarks GetHistoryMarks();

		
		public RegisterDataBase(EventTeacher teacher, ATWPeriod timelineEvent) 
		{
            // The period is required because mark event IDs are compared with its ID; the teacher
            // may be null.
            if (timelineEvent == null) 
			{
				throw new ArgumentNullException("timelineEvent");
			}
            this.teacher = teacher;
            this.timelineEvent = timelineEvent;

	        changedMarks[(int)RegisterView.History] = new HybridDictionary();
	        changedMarks[(int)RegisterView.Current] = new HybridDictionary();
	        changedMarks[(int)RegisterView.Future] = new HybridDictionary();

	        blankMarks[(int)RegisterView.History] = new HybridDictionary();
	        blankMarks[(int)RegisterView.Current] = new HybridDictionary();
	        blankMarks[(int)RegisterView.Future] = new HybridDictionary();

            CreateCollections();
		}


		/// <summary>
		/// Replaces the data collections with new empty ones but clears the tracking dictionaries
		/// in place. References handed out earlier by Attendees, CurrentMarks or CurrentEvents keep
		/// pointing at the old collections, and the changed flag is left as it is.
		/// </summary>
		protected void CreateCollections()
		{
			attendees = new ATWAttendees();
			currentMarks = new Marks();
			currentEvents = new RegisterEventInstances();
			futureEvents = new RegisterEventInstances();
			historyEvents = new RegisterEventInstances();

			changedMarks[(int)RegisterView.History].Clear();
			changedMarks[(int)RegisterView.Current].Clear();
			changedMarks[(int)RegisterView.Future].Clear();

			blankMarks[(int)RegisterView.History].Clear();
			blankMarks[(int)RegisterView.Current].Clear();
			blankMarks[(int)RegisterView.Future].Clear();

			presentMarks.Clear();			
		}


		public ATWAttendees Attendees
		{
			get
			{
				return attendees;
			}
		}


		public Marks CurrentMarks
		{
			get
			{
				return currentMarks;
			}
		}


		public int PresentMarks
		{
			get
			{
				return presentMarks.Count;
			}
		}
		

		protected virtual void MarkChanged(MarkBase mark)
		{
			NotifyChange(mark);
			NotifyBlank(mark);
			NotifyPresent(mark);
		}


		/// <summary>
		/// Adds a mark once when its Changed flag is true and drops it when the flag is false, so
		/// repeated calls for the same state do nothing.
		/// </summary>
		private void NotifyChange(MarkBase mark)
		{
			IDictionary map = changedMarks[(int)mark.RegisterView];
			bool changed = mark.Changed;

			if (changed && !map.Contains(mark))
			{
				map.Add(mark, null);
			}
			else if (!changed && map.Contains(mark))
			{
				map.Remove(mark);
			}
		}


		private void NotifyBlank(MarkBase mark)
		{
			IDictionary map = blankMarks[(int)mark.RegisterView];

			if (IsBlankMark(mark) && !map.Contains(mark))
			{
				map.Add(mark, null);
			}
			else if (!IsBlankMark(mark) && map.Contains(mark))
			{
				map.Remove(mark);
			}
		}
		

		/// <summary>
		/// For example, a mark with Blank true and CanBeBlank true gives false, so that mark is
		/// never tracked as blank.
		/// </summary>
		protected virtual bool IsBlankMark(MarkBase mark)
		{
            return (!mark.CanBeBlank && mark.Blank);
		}
		

		protected void NotifyChanged()
		{
			changed = true;
		}


		/// <summary>
		/// For marks just loaded: a blank mark not yet tracked joins its view's blank set, and
		/// every other mark goes through NotifyPresent instead. This never removes a mark from the
		/// blank set and never touches the changed sets.
		/// </summary>
		protected void AddBlankMarks(ICollection marks)
		{
			foreach (MarkBase mark in marks)
			{
				IDictionary map = blankMarks[(int)mark.RegisterView];
				if (IsBlankMark(mark) && !map.Contains(mark))
				{
					map.Add(mark, null);
				}
				else
				{
					NotifyPresent(mark);
				}
			}
		}


		/// <summary>
		/// Only marks on the timeline period count. The code is looked up among the session codes
		/// or the lesson codes according to the mark's type; an unknown code or any other mark type
		/// counts as not present. The set is keyed by person, so person 7 with two present marks
		/// counts once, and changing either mark to a non-present code removes person 7.
		/// </summary>
		private void NotifyPresent(MarkBase mark)
		{
			if (mark.EventInstanceID == timelineEvent.ID)
			{
				SessionCode code = null;

				if (mark is ATWSessionMark)
				{
					code = (SessionCode) AttendanceCache.Instance.SessionCodes.ItemByCode(mark.Mark);	
				}
				else if (mark is ATWLessonMark)
				{
					code = (SessionCode) AttendanceCache.Instance.LessonCodes.ItemByCode(mark.Mark);
				}
				
				bool present = (code != null && code.StatisticalDescription == "Present");

				if (present && !presentMarks.Contains(mark.PersonID))
				{
					presentMarks.Add(mark.PersonID, null);
				}
				else if (!present && presentMarks.Contains(mark.PersonID))
				{
					presentMarks.Remove(mark.PersonID);							
				}
			}
		}


		protected void SetActiveEvent(RegisterEventInstance activeEvent)
		{
			this.activeEvent = activeEvent;
		}


		public RegisterEventInstances CurrentEvents
		{
			get
			{
				return currentEvents;
			}
		}


		/// <summary>
		/// Casts a defined RegisterDataKind to RegisterView by its number; the explicit GetEvents
		/// then throws if that number is not one of its three views.
		/// </summary>
		public RegisterEventInstances GetEvents(RegisterDataKind dataKind)
		{
            if (!Enum.IsDefined(typeof(RegisterDataKind), dataKind))
			{
				throw new ArgumentException(string.Format("{0} is not a valid data kind.", dataKind.ToString()));
			}

            return ((IRegisterData)this).GetEvents((RegisterView)dataKind);
		}


		/// <summary>
		/// Commits and empties the changed sets before committing the change logs; the blank and
		/// present sets are left as they are.
		/// </summary>
		protected void CommitChanges()
		{
			CommitChangedMarks(changedMarks[(int)RegisterView.History]);
			CommitChangedMarks(changedMarks[(int)RegisterView.Current]);
			CommitChangedMarks(changedMarks[(int)RegisterView.Future]);

			attendees.Changes.Commit();
			currentMarks.Changes.Commit();
			currentEvents.Changes.Commit();
			futureEvents.Changes.Commit();
			historyEvents.Changes.Commit();

			changed = false;
		}


		private void CommitChangedMarks(IDictionary marks)
		{
			foreach (MarkBase mark in marks.Keys)
			{
				mark.CommitChanges();
			}

			marks.Clear();
		}


		public EventTeacher Teacher
		{
			get
			{
				return teacher;
			}
		}


		public ATWPeriod TimelineEvent
		{
			get
			{
				return timelineEvent;
			}
		}

		/// <summary>
		/// Any view other than the three throws ArgumentException.
		/// </summary>
		IMarks IRegisterData.GetMarks(RegisterView view)
		{
			IMarks marks;

			switch (view)
			{
				case RegisterView.Future:
					marks = GetFutureMarks();
					break;
				case RegisterView.History:
					marks = GetHistoryMarks();
					break;
				case RegisterView.Current:
					marks = currentMarks;
					break;
				default:
					throw new ArgumentException(string.Format("View {0} is not valid.", view.ToString()), "view");
			}

			return marks;
		}


		RegisterEventInstances IRegisterData.GetEvents(RegisterView view)
		{
			RegisterEventInstances events;

			switch (view)
			{
				case RegisterView.Future:
					events = futureEvents;
					break;
				case RegisterView.History:
					events = historyEvents;
					break;
				case RegisterView.Current:
					events = currentEvents;
					break;
				default:
					throw new ArgumentException(string.Format("View {0} is not valid.", view.ToString()), "view");
			}
			return events;
		}


		/// <summary>
		/// An edited mark makes this true even if NotifyChanged was never called.
		/// </summary>
		public bool Changed
		{
			get
			{
				return changed || 
					changedMarks[(int)RegisterView.History].Count > 0 ||
					changedMarks[(int)RegisterView.Future].Count > 0 ||
					changedMarks[(int)RegisterView.Current].Count > 0;                   
			}
		}


		/// <summary>
		/// After the undo, a manually added mark is taken out of the blank set, and its person is
		/// taken out of the present set if the mark is on the timeline period. Any other mark is
		/// judged again from its restored value.
		/// </summary>
		private void UndoChangedMarks(IDictionary marks)
		{
			foreach (MarkBase mark in marks.Keys)
			{
				mark.UndoChanges();

				if (mark.ManuallyAdded)
				{
					if (mark.EventInstanceID == timelineEvent.ID)
					{
						presentMarks.Remove(mark.PersonID);
					}
					blankMarks[(int)mark.RegisterView].Remove(mark);
				}
				else
				{
					NotifyBlank(mark);
					NotifyPresent(mark);
				}
			}

			marks.Clear();
		}


		public virtual void UndoChanges()
		{
			UndoChangedMarks(changedMarks[(int)RegisterView.History]);
			UndoChangedMarks(changedMarks[(int)RegisterView.Current]);
			UndoChangedMarks(changedMarks[(int)RegisterView.Future]);

			attendees.Changes.Undo();
			currentMarks.Changes.Undo();
			currentEvents.Changes.Undo();
			futureEvents.Changes.Undo();
			historyEvents.Changes.Undo();

			changed = false;
		}


		/// <summary>
		/// Blank future marks never count; blank history marks count only through
		/// CheckHistoryBlankMarks.
		/// </summary>
		public bool ContainsBlankMarks
		{
			get
			{
				bool result = (blankMarks[(int)RegisterView.Current].Count > 0
                    || CheckHistoryBlankMarks());

				return result;
			}
		}


		/// <summary>
		/// Matches changed history marks with blank history marks by event instance ID and stops at
		/// the first match. Example: a changed mark on instance 12 and a blank mark on instance 12
		/// give true; if the only blank mark is on instance 13, the result is false.
		/// </summary>
		private bool CheckHistoryBlankMarks()
		{
			bool result = false;

			if (changedMarks[(int)RegisterView.History].Count > 0)
			{
				foreach (MarkBase cmark in changedMarks[(int)RegisterView.History].Keys)
				{
					foreach (MarkBase bmark in blankMarks[(int)RegisterView.History].Keys)
					{
						if (cmark.EventInstanceID == bmark.EventInstanceID)
						{
							result = true;
							break;
						}
					}

					if (result)
					{
						break;
					}
				}
			}

			return result;
		}

        #region IDisposable Members

		/// <summary>
		/// Only suppresses finalization; nothing is released.
		/// </summary>
		public void Dispose()
		{
			GC.SuppressFinalize(this);
		}

		#endregion

        /// <summary>
        /// Sets "N" on the still-blank history marks that are paired as in CheckHistoryBlankMarks,
        /// then on every still-blank current mark. The keys are copied first so the live
        /// dictionaries are not enumerated while marks change.
        /// </summary>
        public void UpdateBlankMarks()
        {
            ArrayList ca = new ArrayList(changedMarks[(int)RegisterView.History].Keys);
            ArrayList ba = new ArrayList(blankMarks[(int)RegisterView.History].Keys);

            foreach (MarkBase cm in ca)
            {
                foreach (MarkBase bm in ba)
                {
                    if (cm.EventInstanceID == bm.EventInstanceID && bm.Blank)
                    {
                        bm.Mark = "N";
                    }
                }
            }
            UpdateBlanks(blankMarks[(int)RegisterView.Current]);               
        }

        private void UpdateBlanks(IDictionary blanks)
        {

            // Loop - if mark is blank set to 'N'
            ArrayList marks = new ArrayList(blanks.Keys);

            foreach (MarkBase m in marks)
            {
                if (m.Blank)
                {
                    m.Mark = "N";
                }

            }
        } 
        
		/// <summary>
		/// Adds a "data" root element to each document, so neither document may already have a
		/// root. Then serializes the history, current and future sets in that order and stops at
		/// the first failure.
		/// </summary>
		public bool SerializeChanges(SYMETROXmlDocument lessonMarks, SYMETROXmlDocument sessionMarks)
		{
            bool result = true;
			
			XmlNode lessonData = lessonMarks.CreateElement("data");
			XmlNode sessionData = sessionMarks.CreateElement("data");

			lessonMarks.AppendChild(lessonData);
			sessionMarks.AppendChild(sessionData);
			
			result = SerializeChangedMarks(lessonMarks, sessionMarks, changedMarks[(int)RegisterView.History]);
			if (!result)
			{
				return (false);
			}
			result = SerializeChangedMarks(lessonMarks, sessionMarks, changedMarks[(int)RegisterView.Current]);
			if (!result)
			{
				return (false);
			}
			result = SerializeChangedMarks(lessonMarks, sessionMarks, changedMarks[(int)RegisterView.Future]);
			if (!result)
			{
				return (false);
			}
			return (true);
		}

		/// <summary>
		/// Only marks whose exact type is ATWLessonMark or ATWSessionMark are written, each into
		/// its own document. An invalid mark empties both roots, including marks written from
		/// earlier views, and returns false, leaving only the empty "data" elements.
		/// </summary>
		private bool SerializeChangedMarks(SYMETROXmlDocument lessonMarks, SYMETROXmlDocument sessionMarks, IDictionary marks)
		{
			foreach (MarkBase mark in marks.Keys)
			{
				if (mark.GetType() == typeof(ATWLessonMark))
				{
					if (((ATWLessonMark) mark).Valid())
					{
						lessonMarks.DocumentElement.AppendChild(mark.ToXml((IRegisterData) this, lessonMarks));
					}
					else
					{
						lessonMarks.DocumentElement.RemoveAll();
                        sessionMarks.DocumentElement.RemoveAll();
                        return (false);
					}
				}
				else if (mark.GetType() == typeof(ATWSessionMark))
				{
					if (((ATWSessionMark) mark).Valid())
					{
						sessionMarks.DocumentElement.AppendChild(mark.ToXml((IRegisterData) this, sessionMarks));
					}
					else
					{
						lessonMarks.DocumentElement.RemoveAll();
                        sessionMarks.DocumentElement.RemoveAll();
                        return (false);
					}
				}
			}

			return true;
		}
	
		#region Properties
		public RegisterEventInstance ActiveEvent
		{
			get { return this.activeEvent; }
		}
		#endregion

	}
}
