using System.Data;
using Database;

namespace SYMETRO.Entities
{
	/// <summary>
	/// Retention Attendance which describes the how one attendee behaved in detention
	/// </summary>
	public class DetentionAttendance : ExtendedDataLookup
	{
		/// <summary>
		/// Lookup entity for how a pupil attended a detention.
		/// </summary>
		public DetentionAttendance()
		{
		}
		//constructor
		// <param name="row">data row that is passed in to populate the entity</param>
		public DetentionAttendance(DataRow row) : base(row)
		{
		}
        /// <summary>
        /// method to determine whether an attendance value denotes attendance
        /// </summary>
		public static bool HasAttended( string attendanceValue )
		{
			bool bretVal = false;
			// The comparison is exact and case sensitive; null or any other code gives false, and
			// a value can be neither attended nor not attended.
			if(attendanceValue == "ATT")
			{
				bretVal = true;
			}
			return bretVal;
		}
        /// <summary>
        /// method to determine whether an attendance value denotes non-attendance
        /// </summary>
		public static bool HasNotAttended( string attendanceValue )
		{
			bool bretVal = false;
			if(attendanceValue == "NAT")
			{
				bretVal = true;
			}
			return bretVal;
		}
	}
}
