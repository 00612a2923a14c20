/*
 * Keeps an ordered list of ATWLessonMark objects that callers read by position, either as the
 * concrete type or through IMarks as MarkBase. Populate turns each table row into a mark and Add
 * inserts a single mark, and both re-sort with MarkComparer, while AddMark appends without
 * sorting. Removals and lookups scan the same inner list that is handed to the CollectionChanges
 * instance at construction.
 */
using System;
using System.Collections;
using System.Data;

namespace SYMETRO.Entities
{
	/// <summary>
	/// Summary description for ATWLessonMarks.
	/// </summary>
	public class ATWLessonMarks: ReadOnlyCollectionBase, IMarks 
	{
        private CollectionChanges changes;

        /// <summary>
        /// Initializes a new instance of the <see cref="ATWLessonMarks"/> class.
        /// </summary>
        public ATWLessonMarks()
        {
            // The tracker is given this collection's own inner list, so it sees every add and
            // remove made by the methods below.
            changes = new CollectionChanges(InnerList);
        }

        public CollectionChanges Changes
        {
            get { return changes; }
        }

		public void Populate(DataTable data, InformationDomainEnum informationDomain, 
            MarkChangedCallBack markChanged, RegisterView registerView, bool manuallyAdded)
		{
			if (data == null)
			{
				throw new ArgumentNullException("data");
			}

            foreach (DataRow row in data.Rows)
			{
                InnerList.Add(new ATWLessonMark(row, informationDomain, markChanged, registerView, null, manuallyAdded));
			}

			// Sorting once after the loop puts the whole table in comparer order; an empty table
			// adds nothing.
			InnerList.Sort(new MarkComparer());
		}

		public ATWLessonMark this[int index]
		{
			get
			{
				return (ATWLessonMark)InnerList[index];
			}
		}

		/// <summary>
		/// adds the given ATWLessonMark to the Collection
		/// </summary>
		/// <param name="mark"></param>
		/// <returns></returns>
		public void Add(ATWLessonMark mark)
		{
			if (mark == null)
			{
				throw new ArgumentNullException("mark");
			}
			InnerList.Add(mark);
			InnerList.Sort(new MarkComparer());
		}

        public void AddMark(ATWLessonMark mark)
        {
            if (mark == null)
            {
                throw new ArgumentNullException("mark");
            }

            // No sort here, so the mark stays at the end until a later Add or Populate re-sorts
            // the list.
            InnerList.Add(mark);
        }

		public void RemoveMarkByStudentId(int personId)
		{
			// Walking backwards means each RemoveAt only shifts items already checked, so every
			// mark for the person is removed, and none if no mark matches.
			for (int i = (InnerList.Count - 1); i >= 0; i--)
			{
                ATWLessonMark mark = (ATWLessonMark)InnerList[i];
				if (mark.PersonID.Equals(personId))
				{
					InnerList.RemoveAt(i);
				}
			}
		}

		public void RemoveMarkAt(int index)
		{
			InnerList.RemoveAt(index);
		}

		public ArrayList getMarksByAttendee(ATWAttendee attendee)
		{
			ArrayList newList = new ArrayList();
            foreach (MarkBase mark in InnerList)
			{
				if (mark.PersonID == attendee.ID)
				{
					newList.Add(mark);
				}
			}
			return newList;
		}

        MarkBase IMarks.this[int index]
        {
            get { return (ATWLessonMark)InnerList[index]; }
        }

        public int IndexOf(MarkBase mark)
        {
            return InnerList.IndexOf(mark);
        }

    }
}
