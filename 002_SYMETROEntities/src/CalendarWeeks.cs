/*
 * Collection of CalendarWeek rows that also maps every day of each week to its week, for lookup by
 * date.
 */
using System;
using System.Collections;
using System.Data;

namespace SYMETRO.Entities
{
	public class CalendarWeeks : CollectionBase
	{
		private InformationDomainEnum informationDomain;
		
		private Hashtable hashTableWeekDays = new Hashtable();

		private int lastID = 0;

		public CalendarWeeks(InformationDomainEnum informationDomain)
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
				CalendarWeek cw = new CalendarWeek(row,this.lastID++, informationDomain);
				// Starts from the start date with its time dropped and steps one day at a time
				// through WeekEnd inclusive, so a week from the 3rd to the 9th adds seven keys;
				// overlapping weeks make Add throw on the repeated day.
				for (DateTime d = new DateTime(cw.WeekStart.Year,cw.WeekStart.Month,cw.WeekStart.Day); d <= cw.WeekEnd; d=d.AddDays(1))
				{
					this.hashTableWeekDays.Add(d,cw);
				}
				InnerList.Add(cw);
			}
		}

		public CalendarWeek this[int index]
		{
			get
			{
				return (CalendarWeek) InnerList[index];
			}
		}

		/// <summary>
		/// Returns null for a date outside every loaded week or one carrying a time part.
		/// </summary>
		public CalendarWeek this[DateTime findDate]
		{
			get
			{
				return (CalendarWeek) this.hashTableWeekDays[findDate];
			}
		}

	}
}
