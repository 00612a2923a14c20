/*
 * Holds the loaded attendance marks of a register and builds them from data tables. Every mark
 * goes through Add, which also hands it to the optional delegate. After loading, the list is
 * sorted by person and then event start time. The richer populate overloads also fill history and
 * future mark collections and return the distinct event instance IDs they saw. Manually added
 * blank marks of the active event are turned into "/" marks and flagged as extra-name marks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using SYMETRO.Entities;

namespace SYMETRO.Entities
{
	public class Marks : ReadOnlyCollectionBase, IMarks
	{
	
		/// <summary>
		/// Tracks changes made to the inner list of this collection.
		/// </summary>
		private CollectionChanges changes;

		/// <summary>
		/// Must be set before a populate call if it is to receive every mark; marks added earlier
		/// are not replayed.
		/// </summary>
		private DelegateAddMarksToHashTable delegateAddMarks ;
		public Marks()
		{
			changes = new CollectionChanges(InnerList);
		}
		public CollectionChanges Changes 
		{ 
			get {return changes;}
		}

		public MarkBase this[int index]
		{
			get{return (MarkBase)InnerList[index];}
		}
		public int IndexOf(MarkBase mark)
		{
			return InnerList.IndexOf(mark);
		}

		/// <summary>
		/// Every row becomes an ATWSessionMark in the current view. When readOnly is false, each
		/// mark goes into both history and future collections and its event ID is recorded; when
		/// readOnly is true, the returned array is empty.
		/// </summary>
		public int[] PopulateSessionMarks(DataTable data, InformationDomainEnum informationDomain, MarkChangedCallBack markChanged, ATWSessionMarks historyMarks, ATWSessionMarks futureMarks, ATWPeriod activeEvent, bool readOnly,bool manuallyAdded)
		{
			if (data == null) throw new ArgumentNullException("data");
			
			ArrayList allEvents = new ArrayList();

			foreach (DataRow row in data.Rows)
			{
				ATWSessionMark mark = new ATWSessionMark(row, informationDomain, markChanged, RegisterView.Current, activeEvent, readOnly, manuallyAdded);
					Add(mark);

				// extramark ends up as the same object as mark, so any flag set through it changes
				// the added mark itself.
				ATWSessionMark extramark = new ATWSessionMark(row, informationDomain, markChanged, RegisterView.Current, activeEvent, readOnly, manuallyAdded);
				extramark = mark;
					 
				//add extra name mark
				if ((manuallyAdded) && ((activeEvent !=null) 
					&& ( activeEvent.ID == mark.EventInstanceID) && ( mark.IsActive)
					&& (mark.Mark =="-")
					))
				{
					// Reached only for a manually added, active, blank "-" mark of the active
					// event; for example, such a mark becomes "/" with no statutory comments.
					mark.Mark="/";
					mark.StatComments="";
					mark.isExtranameMark=true;
					
				}
				else 
				{
					extramark = mark;
					
					// Manually added marks are flagged as extra-name marks even when they keep
					// their loaded value.
					if(manuallyAdded)
					extramark.isExtranameMark=true;
					
				}
				
				if (!readOnly)
				{
					if (historyMarks != null)
						historyMarks.Add(mark);
					if (futureMarks != null)
						futureMarks.Add(mark);
					// Duplicates are skipped, so each event ID appears once, in first-seen order.
					if (!allEvents.Contains(mark.EventInstanceID))
						allEvents.Add(mark.EventInstanceID); 
				}
			}	
			// Sorting happens after all Add calls, so the delegate saw the marks in row order.
			InnerList.Sort(new MarkComparer());
			return (int[])allEvents.ToArray(typeof(int));
		}
		
		/// <summary>
		/// Loads lesson marks; the other-marks rows are first converted to external lesson codes
		/// and the same list is then given to every mark.
		/// </summary>
		public int[] PopulateLessonMarks(DataTable data, InformationDomainEnum informationDomain, MarkChangedCallBack markChanged,ATWLessonMarks historyMarks,ATWLessonMarks futureMarks, DataTable OtherMarksdata, ATWPeriod activeEvent, bool manuallyAdded)
		{
			if (data == null) throw new ArgumentNullException("data");
			
			ArrayList allEvents = new ArrayList();
			
			List<ATWLessonMark.OtherMark> otherMarks = new List<ATWLessonMark.OtherMark>();

			if(OtherMarksdata != null)
			{
				foreach (DataRow row in OtherMarksdata.Rows)
				{
					ATWLessonMark.OtherMark otherMark = new ATWLessonMark.OtherMark(row);
					//change to external code
					LessonCode lMark = (LessonCode)AttendanceCache.Instance.AllLessonCodes.ItemByCode( otherMark.Mark);
					// A code not found in the lesson-code cache is kept as stored.
					if(lMark != null)
					{
						otherMark.Mark = lMark.ExternalCode.ToString();
					}
					otherMarks.Add(otherMark);
				}
			}

			ATWLessonMark mark;
			foreach (DataRow row in data.Rows)
			{
                mark = new ATWLessonMark(row, informationDomain, markChanged, RegisterView.Current, activeEvent, manuallyAdded);
                mark.PopulateOtherMarks(otherMarks);
				Add(mark);
				
				ATWLessonMark extramark = new ATWLessonMark(row, informationDomain, markChanged, RegisterView.Current, activeEvent, manuallyAdded);
				extramark = mark;
				
				// Unlike the session version, no active-event match is required here, only a
				// manually added, active, blank "-" mark.
				if ((manuallyAdded) && (mark.IsActive)
					&& (mark.Mark =="-")
					)
				{
					mark.Mark="/";
					mark.StatComments="";
					mark.isExtranameMark=true;
					
				}
				else 
				{
					extramark = mark;
					
					if(manuallyAdded)
					extramark.isExtranameMark=true;
					
				}
				
				// A mark starting exactly at the active event's start goes into both lists; an
				// earlier one goes only to history and a later one only to future. With no active
				// event, nothing is added and the result is empty.
				if ((activeEvent != null) && !mark.ReadOnly)
				{
					if ((historyMarks != null) && (mark.EventStart <= activeEvent.StartDateTime))
						historyMarks.Add(mark);
					if ((futureMarks != null) && (mark.EventStart >= activeEvent.StartDateTime))
						futureMarks.Add(mark);
					if (!allEvents.Contains(mark.EventInstanceID))
						allEvents.Add(mark.EventInstanceID); 
				}
			}

			InnerList.Sort(new MarkComparer());
			return (int[])allEvents.ToArray(typeof(int));
        }

        //Version of the populate that does not rely on other cache objects.
        public void PopulateLessonMarks(DataTable data, InformationDomainEnum informationDomain, MarkChangedCallBack markChanged, bool manuallyAdded)
        {
            // Loads lesson marks with no timeline event, no other marks and no history or future
            // lists, so every mark can be blank.
            if (data == null) throw new ArgumentNullException("data");
            foreach (DataRow row in data.Rows)
            {
                ATWLessonMark mark = new ATWLessonMark(row, informationDomain, markChanged, RegisterView.Current, null, manuallyAdded);
                this.Add(mark);
                ATWLessonMark extramark = new ATWLessonMark(row, informationDomain, markChanged, RegisterView.Current, null, manuallyAdded);
                extramark = mark;
                if ((manuallyAdded) && (mark.IsActive)
                    && (mark.Mark == "-")
                    )
                {
                    mark.Mark = "/";
                    mark.StatComments = "";
                    mark.isExtranameMark = true;                   
                }
                else
                {                    
                    extramark = mark;
                    if (manuallyAdded)
                        extramark.isExtranameMark = true;                   
                }
            }

            this.InnerList.Sort(new MarkComparer());
        }

        /// <summary>
        /// Session marks here are never read-only on load and get no extra-name handling.
        /// </summary>
        public void PopulateSessionMarks(DataTable data, InformationDomainEnum informationDomain, MarkChangedCallBack markChanged, bool manuallyAdded)
        {
            if (data == null) throw new ArgumentNullException("data");
            foreach (DataRow row in data.Rows)
            {
                ATWSessionMark mark = new ATWSessionMark(row, informationDomain, markChanged, RegisterView.Current, null, false, manuallyAdded);
                this.Add(mark);
            }

            this.InnerList.Sort(new MarkComparer());

        }

        //need this as a delegate to amarks
        public DelegateAddMarksToHashTable DelegateAddMarks
        {
            set { this.delegateAddMarks=value;}
        }
		/// <summary>
		/// The mark is in the list before the delegate sees it.
		/// </summary>
		public void Add(MarkBase mark)
		{
			
			InnerList.Add(mark);
			if (delegateAddMarks != null)
				delegateAddMarks(mark);
		}
		/// <summary>
		/// Restores every mark; each one recomputes its own saved state.
		/// </summary>
		public void UndoChanges()
		{
			foreach(MarkBase mark in InnerList)
				mark.UndoChanges();
		}

		/// <summary>
		/// Linear scan returning the attendee's marks in list order, which after a populate call is
		/// event start order.
		/// </summary>
		public ArrayList ForAttendee(ATWAttendee attendee)
		{
            ArrayList marks = new ArrayList();
			
			foreach(MarkBase mark in InnerList)
				if (mark.PersonID == attendee.ID) marks.Add(mark);
			return marks;
		}

		/// <summary>
		/// Returns the first mark matching both the attendee and the event instance, or null when
		/// there is none.
		/// </summary>
		public MarkBase ForAttendeeSession (ATWAttendee attendee, RegisterEventInstance eventInstance)
		{
			foreach(MarkBase mark in InnerList)
				if ((mark.PersonID == attendee.ID) && (mark.EventInstanceID == eventInstance.EventInstanceID)) return mark;
			return null;
		}
	}
}
