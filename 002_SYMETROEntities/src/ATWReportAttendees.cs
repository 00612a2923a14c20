/*
 * Holds ATWReportAttendee objects built from a DataTable. It can filter them by group, find one by
 * person id, and re-order them with a caller-supplied comparer.
 */
using System;
using System.Collections;
using System.Data;

namespace SYMETRO.Entities
{
	public class ATWReportAttendees: AbstractCollection
	{
		public void Populate(DataTable data, InformationDomainEnum informationDomain = default(InformationDomainEnum))
		{
			// Throws on a null table, whereas ATWReportAttendeeDetailCollection.Populate quietly
			// does nothing.
			if(null == data)
			{
				throw new ArgumentNullException("data");
			}

			foreach(DataRow row in data.Rows)
			{
				this.Add(new ATWReportAttendee(row, informationDomain));
			}
		}

        public ATWReportAttendee this[int index]
        {
            get { return (ATWReportAttendee)base.InnerList[index]; } 
        }

        /// <summary>
        /// Builds a new collection with the attendees whose GroupID matches, in their current
        /// order. If none match, the result is empty, not null.
        /// </summary>
        public ATWReportAttendees GetAttendeesForGroup(int groupId)
        {
            ATWReportAttendees groupAttendees = new ATWReportAttendees();

            foreach (ATWReportAttendee attendee in this)
            {
                if (attendee.GroupID == groupId)
                {
                    groupAttendees.Add(attendee);
                }
            }
            return groupAttendees;
        }

        /// <summary>
        /// Compares against StudentIDAttribute.Value, returns the first match in list order, and
        /// returns null if there is no match.
        /// </summary>
        public ATWReportAttendee Attendee(int personID)
        {
            foreach (ATWReportAttendee attendee in base.InnerList)
            {
                if (attendee.StudentIDAttribute.Value == personID)
                {
                    return attendee;
                }
            }
            return null;
        }

		/// <summary>
		/// ArrayList.Sort is not a stable sort, so attendees the comparer treats as equal may swap
		/// places.
		/// </summary>
		public void Sort(IComparer studentOrderComparer)
		{
			base.InnerList.Sort(studentOrderComparer);
		}
	}
}
