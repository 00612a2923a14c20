/*
 * Collection of CalendarDate rows kept both in load order and in a hashtable keyed by date for
 * direct lookup.
 */
using System;
using System.Collections;
using System.Data;

namespace SYMETRO.Entities
{
	public class CalendarDates : CollectionBase
	{
		private InformationDomainEnum informationDomain;
		
		Hashtable hashTableCalendarDates = new Hashtable();

		/// <summary>
		/// Next ID to hand out; it keeps counting across Populate calls, so IDs stay unique within
		/// the collection.
		/// </summary>
		private int lastID = 0;

		public CalendarDates(InformationDomainEnum informationDomain)
		{
			this.informationDomain = informationDomain;
		}

		public void Populate(DataTable data)
		{
			if (data == null)
			{
				throw new ArgumentNullException("data");
			}
			foreach (DataRow row in data.Rows)
			{
				CalendarDate cd = new CalendarDate(row,this.lastID++,this.informationDomain);
				InnerList.Add(cd);
				// Hashtable.Add throws ArgumentException if two rows carry the same date.
				this.hashTableCalendarDates.Add(cd.Date,cd);
			}
		}

		public CalendarDate this[int index]
		{
			get
			{
				return (CalendarDate) InnerList[index];
			}
		}

		/// <summary>
		/// Needs the exact DateTime that was stored, time part included; a date that is not present
		/// returns null.
		/// </summary>
		public CalendarDate this[DateTime findDate]
		{
			get
			{
				CalendarDate cd = null;
				cd = (CalendarDate) this.hashTableCalendarDates[findDate];
				return cd;
			}
		}

		public int IndexOf(CalendarDate calendarDate)
		{
			return this.InnerList.IndexOf(calendarDate);
		}

	}
}
