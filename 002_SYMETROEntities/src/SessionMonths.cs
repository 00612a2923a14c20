/*
 * Read-only list of SessionMonth entries whose IDs Populate assigns in row order. Months are found
 * either by that ID or by month number and year.
 */
using System;
using System.Data;
using System.Collections;

namespace SYMETRO.Entities
{
	public class SessionMonths : ReadOnlyCollectionBase
	{
		private InformationDomainEnum informationDomain;

		/// <summary>
		/// Starts at 0 and is never reset, so a second Populate continues numbering after the
		/// first.
		/// </summary>
		private int nextID;

		public SessionMonths( InformationDomainEnum informationDomain)
		{
			this.informationDomain = informationDomain;
		}

		public void Populate ( DataTable data )
		{
			if( data == null )
			{
				throw new ArgumentNullException ( "data" );
			}

			foreach( DataRow row in data.Rows )
			{
				InnerList.Add( new SessionMonth ( row, nextID++, informationDomain  ) );
			}
		}
		/// <summary>
		/// The int argument is a month ID, not a position. The scan returns null when no month has
		/// it.
		/// </summary>
		public SessionMonth this [ int monthID ]
		{
			get
			{
				foreach(SessionMonth month in InnerList)
				{
					if (month.MonthID == monthID)
					{
						return month;
					}
				}
				return null;
			}
		}
		/// <summary>
		/// Returns the first month with this month number and year, or null when none matches.
		/// </summary>
		public SessionMonth this [ int month, int year ]
		{
			get
			{
				foreach(SessionMonth sessionMonth in InnerList)
				{
					if (sessionMonth.MonthNumber == month && sessionMonth.Year == year)
					{
						return sessionMonth;
					}
				}
				return null;
			}
		}
	}
}
