/*
 * Collects attendance years, filled from a table or one at a time, and answers whether a date
 * range fits an academic year. IsRangeWithinSingleYear finds the years that contain each end of
 * the range. It accepts a range inside one year, or a range that crosses into the next year only
 * within the week where one year meets the other. IsRangeSelectedAcadYear picks a year by its
 * description text and checks the range against that year's bounds, letting the start fall back to
 * the week beginning of the year start. Week beginnings use the start day held in the shared
 * attendance cache.
 */
using System;
using System.Collections.Generic;

namespace SYMETRO.Entities
{
	#region Using Statements
	using System;
	using System.Data;
	using System.Collections;
    using System.Linq;
	#endregion

	/// <summary>
	/// All clone methods have been removed from the collection.
	/// </summary>
	public class ATWAttendanceYears : ReadOnlyCollectionBase
	{
		/// <summary>
		/// Appends a year for each row without clearing earlier entries, and a null table throws.
		/// </summary>
		public void Populate(DataTable data, InformationDomainEnum informationDomain)
		{
			if (data == null)
			{
				throw new ArgumentNullException("data");
			}
			foreach (DataRow row in data.Rows)
			{
				ATWAttendanceYear attendanceYear = new ATWAttendanceYear(row, informationDomain);
				InnerList.Add(attendanceYear);
			}
		}

		/// <summary>
		/// The stored item is cast on read, and an index out of range throws as ArrayList does.
		/// </summary>
		public ATWAttendanceYear this[int index] 
		{
			get {return (ATWAttendanceYear)InnerList[index];}
		}

		public void Add(ATWAttendanceYear attYear)
		{
			InnerList.Add(attYear);
		}

		public void Remove(ATWAttendanceYear attYear)
		{
			InnerList.Remove(attYear);
		}

		public void Clear()
		{
			InnerList.Clear();
		}

		public bool IsRangeWithinSingleYear(DateTime startDate, DateTime endDate)
		{
			ATWAttendanceYear attYearStart = null;
			ATWAttendanceYear attYearEnd = null;
			// find start year
			foreach (ATWAttendanceYear attYear in InnerList)
			{
				// The loop does not stop at a match, so where years overlap the last matching year
				// wins for each end.
				if ((startDate >= attYear.AttYearStart) && (startDate <= attYear.AttYearEnd))
				{
					attYearStart = attYear;
				}
				if ((endDate >= attYear.AttYearStart) && (endDate <= attYear.AttYearEnd))
				{
					attYearEnd = attYear;
				}
			}
			// If either end lies outside every year, the range is rejected.
			if ((attYearStart == null) || (attYearEnd == null))
			{
				return false;
			}
			if (!(attYearStart == attYearEnd))
			{
				// A range that starts in one year and ends in the next passes if the start is in
				// the week the later year begins, or the end is in the week the earlier year
				// finishes.
				if (GetWeekBeginningDate(startDate) == GetWeekBeginningDate(attYearEnd.AttYearStart)) return true;
				if (GetWeekBeginningDate(endDate) == GetWeekBeginningDate(attYearStart.AttYearEnd)) return true;
				return false;
			}
			return true;
		}

		public DateTime GetWeekBeginningDate(DateTime dDate) 
		{
			int itemp;
			DateTime dReturnDate = dDate; 
			if (dDate.DayOfWeek != AttendanceCache.Instance.StartDayOfWeek) 
			{
				itemp = (int)dDate.DayOfWeek - (int)AttendanceCache.Instance.StartDayOfWeek;
				dReturnDate = dDate.AddDays((itemp + 7) % 7 *(-1));
			}
			return dReturnDate;
		}

		#region for Schedule SOA

		public bool IsRangeSelectedAcadYear(DateTime startDate, DateTime endDate, string AcadYear)
		{
			ATWAttendanceYear attYearStart = null;
			ATWAttendanceYear attYearEnd = null;

			// find start year
			foreach (ATWAttendanceYear attYear in InnerList)
			{
				// Compares by the description text, so a null AcadYear throws here on its ToString
				// call.
				if (attYear.ToString() == AcadYear.ToString())
				{
					attYearStart = attYear;
					attYearEnd = attYear;
					
				}
			}
			if ((attYearStart == null) || (attYearEnd == null))
			{
				return false;
			}
			if (!(attYearStart == attYearEnd))
			{
				return true;
			}
				//check start and end dates is not greater than acadyear start/end date selected start
			else if (Convert.ToDateTime(startDate) <=  Convert.ToDateTime(attYearEnd.AttYearEnd.Date))
			{
				// day wont be -ve, as the sstart of week will always be less
				if (Convert.ToDateTime(startDate) >= GetWeekBeginningDate(attYearStart.AttYearStart.Date))
				{
					// Example: with Monday as the week start and a year starting on a Wednesday, a
					// range starting that Monday passes the start check, and its end must lie
					// between that week beginning and the year end.
					if (Convert.ToDateTime(endDate) <= Convert.ToDateTime(attYearStart.AttYearEnd.Date))
					{
						// day wont be -ve, as the sstart of week will always be less
						if (Convert.ToDateTime(endDate) >= GetWeekBeginningDate(attYearEnd.AttYearStart.Date))
						{
							return true;
						}
					}
				}
			}

			// Reached when no year has the given description's bounds containing the range as
			// checked above.
			return false;
		}

		#endregion
	}
}
