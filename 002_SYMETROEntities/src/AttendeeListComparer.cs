/*
 * Orders ATWAttendee objects by ChosenListName using string.Compare, which is culture-sensitive
 * and sorts a null name before any non-null name.
 */
using System.Collections.Generic;

namespace SYMETRO.Entities
{
	public sealed class AttendeeListComparer: IComparer<ATWAttendee>
	{
		List<ATWAttendee> m_Attendees;
		public AttendeeListComparer(List<ATWAttendee> attendees)
		{
			m_Attendees = attendees;
		}

		#region IComparer<ATWAttendee> Members

		int IComparer<ATWAttendee>.Compare(ATWAttendee attendee1,  ATWAttendee attendee2)
		{
			return string.Compare(attendee1.ChosenListName,attendee2.ChosenListName);
		}

		#endregion
	}
	
}
