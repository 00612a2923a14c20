/*
 * Gathers archive years loaded row by row from a table and writes them inside a "years" XML
 * element, either every year or only changed ones. Change tracking is answered by asking each year
 * in turn. GetArchiveYearsForDateRange copies the years that overlap a date range into an
 * attendance-year collection. GetWeekBeginningDate rolls a date back to the start day of the week
 * held in the shared attendance cache.
 */
using System;
using System.Collections.Generic;

namespace SYMETRO.Entities
{
	#region Using Statements
	using System;
	using System.Data;
	using System.Collections;
	using System.Xml;
	#endregion

	public class ATWArchiveYears : CollectionBase
	{
		#region Constructor / destructor
		public ATWArchiveYears()
		{
		}

		public ATWArchiveYears(DataTable table, InformationDomainEnum informationDomain)
		{
			Populate(table, informationDomain);
		}

		#endregion

		#region Public methods
		/// <summary>
		/// Rows are appended to any existing entries, and a null table throws before anything is
		/// added.
		/// </summary>
		public void Populate(DataTable table, InformationDomainEnum informationDomain)
		{
			if (table == null)
			{
				throw new ArgumentNullException("table");
			}
			foreach (DataRow row in table.Rows)
			{
				this.Add(new ATWArchiveYear(row, informationDomain));
			}
		}

		public void Add(ATWArchiveYear year)
		{
			InnerList.Add(year);
		}

		public void Remove(ATWArchiveYear year)
		{
			InnerList.Remove(year);
		}
		#endregion

		#region Xml writing methods
		public void ToXml(XmlTextWriter xmlWriter)
		{
			xmlWriter.WriteStartElement("years");
			foreach (ATWArchiveYear yearObj in this.InnerList)
			{
				yearObj.ToXml(xmlWriter);
			}
			xmlWriter.WriteEndElement();
		}

		/// <summary>
		/// The "years" element is written even when no year has changed, so a reader gets an empty
		/// element rather than nothing.
		/// </summary>
		public void ChangesToXml(XmlTextWriter xmlWriter)
		{
			xmlWriter.WriteStartElement("years");

			foreach (ATWArchiveYear yearObj in this.InnerList)
			{
				if (yearObj.Changed()) 
				{
					yearObj.ToXml(xmlWriter);
				}
			}
			xmlWriter.WriteEndElement();
		}
		
		public void ClearChangeFlags()
		{
			foreach (ATWArchiveYear year in InnerList)
			{
				year.ClearChangeFlags();
			}
		}

		public bool Changed()
		{
			foreach (ATWArchiveYear obj in this.InnerList)
			{
				// Returns on the first changed year, and an empty collection gives false.
				if (obj.Changed()) return true;
			}
			return false;
		}

		#endregion

		#region Helpers
		public ATWAttendanceYears GetArchiveYearsForDateRange(DateTime startDate, DateTime endDate)
		{
			ATWAttendanceYears yearsForRange = new ATWAttendanceYears();
			foreach (ATWAttendanceYear attYear in this.InnerList)
			{
				// Inclusive overlap test: a range that touches only the year's last day, or only
				// its first day, is still included.
				if ((startDate <= attYear.AttYearEnd) 
					&& (endDate >= attYear.AttYearStart)) 
				{
					yearsForRange.Add(attYear);
				}
			}
			return yearsForRange;
		}
		public DateTime GetWeekBeginningDate(DateTime dDate) 
		{
			int itemp;
			DateTime dReturnDate = dDate; 
			if (dDate.DayOfWeek != AttendanceCache.Instance.StartDayOfWeek) 
			{
				// With weeks starting Monday (1), a Thursday (4) gives 3 and steps back 3 days; a
				// Monday with a Saturday (6) start gives -5, and (-5+7)%7 = 2 steps back 2 days.
				itemp = (int)dDate.DayOfWeek - (int)AttendanceCache.Instance.StartDayOfWeek;
				dReturnDate = dDate.AddDays((itemp + 7) % 7 *(-1));
			}
			return dReturnDate;
		}
		#endregion
	}
}
