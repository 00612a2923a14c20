using System;
using System.Data;


namespace SYMETRO.Entities
{
	/// <summary>
	/// A list of lookups for the ATW Period for sessions
	/// </summary>
	public class PeriodsForSessionLookups : AbstractCollection
	{
		#region Fields
		private InformationDomainEnum m_InformationDomain;
		#endregion

		#region Constructors
		/// <summary>
		/// Default Constructor
		/// </summary>
		public PeriodsForSessionLookups(InformationDomainEnum informationDomain)
		{
			m_InformationDomain = informationDomain;
		}
		#endregion

		#region Public Methods

		/// <summary>
		/// Converts a DataTable into a collection of ATW Period for sessions Lookup
		/// </summary>
		/// <param name="data">A System.data.DataTable containing the collection data.</param>
		public void Populate(DataTable data)
		{
			// Check valid value passed in
			if (data == null)
			{
				throw new ArgumentNullException("data");
			}
			// One lookup is added per row, in table order, and the first-match searches below
			// follow that order.
			foreach(DataRow row in data.Rows)
			{
				PeriodsForSessionLookup instance = new PeriodsForSessionLookup(row, m_InformationDomain);
				InnerList.Add(instance);
			}
		}

		/// <summary>
		/// Adds an instance to the collection
		/// </summary>
		/// <param name="instance">instance to be added to the collection</param>
		public void Add(PeriodsForSessionLookup instance)
		{
			InnerList.Add(instance);
		}

		/// <summary>
		/// Accesses the attribute at a given index.
		/// </summary>
		/// <param name="index">The index of the instance to access.</param>
		/// <returns>The attribute at the specified index.</returns>
		public new PeriodsForSessionLookup this[int index]
		{
			get { return (PeriodsForSessionLookup) InnerList[index]; }
		}

		/// <summary>
		/// returns Periods for session Lookups that match the passed in date
		/// </summary>
		/// <param name="periodDate">periodDate</param>
		public AbstractCollection GetPeriods(DateAttribute periodDate)
		{
			// Returns a new collection holding the same lookup objects, not copies. It is empty if
			// nothing matches.
			AbstractCollection periods = new AbstractCollection();
			foreach( PeriodsForSessionLookup lookUp in InnerList)
			{
				// Only the date parts are compared, so any period starting on that day matches,
				// whatever its time.
				if( lookUp.PeriodStartAttribute.Value.Date == periodDate.Value.Date )
				{
					((IIDCodeDescriptionEntityCollection) periods).Add( lookUp );
				}
			}
			return periods;
		}


		/// <summary>
		/// Returns an ATW PeriodsforSessionLookup from the list of Lookups, corresponding to the passed in ID , ttDay and Period Info 
		/// </summary>
		/// <param name="Id">ID</param>
		/// <param name="ttDay">Timetable Day</param>
		/// <param name="periodStart">Period Start</param>
		/// <param name="periodEnd">Period End</param>
		/// <returns>ATW PeriodsForSessionLookup</returns>
		public PeriodsForSessionLookup GetPeriodsForSessionLookupByIdDayDate(int Id, string ttDay, DateTime periodStart, DateTime periodEnd)
		{
			// Id is compared with the session event instance ID, not the period ID. Times are
			// compared as short time strings, so seconds are ignored. The first match wins, and
			// null is returned if none matches.
			foreach( PeriodsForSessionLookup periodDetails in InnerList )
			{
				if( periodDetails.SessionEventInstanceIDAttribute.Value == Id && periodDetails.TTDayAttribute.Value.Equals( ttDay ) )
				{
					if( periodDetails.PeriodStartAttribute.Value.Date.Equals( periodStart.Date ) )
					{
						if( periodDetails.PeriodEndAttribute.Value.Date.Equals( periodEnd.Date ) )
						{
							if( periodDetails.PeriodStartAttribute.Value.ToShortTimeString().Equals(periodStart.ToShortTimeString()) )
							{
								if( periodDetails.PeriodEndAttribute.Value.ToShortTimeString().Equals(periodEnd.ToShortTimeString()) )
								{
									return periodDetails;
								}
							}
						}
					}
				}
			}
			return null;
		}


		/// <summary>
		/// Returns an ATW PeriodsforSessionLookup from the list of Lookups, corresponding to the passed in ID and description
		/// </summary>
		/// <param name="attEventInstanceId">ID</param>
		/// <param name="description">description</param>
		/// <returns>ATW PeriodsForSessionLookup</returns>
		public PeriodsForSessionLookup GetPeriodsForSessionLookupByIdDescription(int attEventInstanceId, string description)
		{
			foreach( PeriodsForSessionLookup periodDetails in InnerList )
			{
				// description must hold the start time at positions 0 to 4 and the end time at 8
				// to 12, as Code builds it. A string shorter than 13 characters makes Substring
				// throw ArgumentOutOfRangeException.
				if( periodDetails.SessionEventInstanceIDAttribute.Value == attEventInstanceId )
				{
					if( periodDetails.PeriodStartAttribute.Value.ToShortTimeString().Equals(description.Substring( 0,5)) )	// 0 & 5 are start position & length in the String
					{
						if( periodDetails.PeriodEndAttribute.Value.ToShortTimeString().Equals(description.Substring( 8,5)) )	// 8 & 5 are start position & length in the String
						{
							return periodDetails;
						}
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Returns an ATW PeriodsforSessionLookup from the list of Lookups, corresponding to the passed in date and description
		/// </summary>
		/// <param name="sessionDate">date</param>
		/// <param name="description">description</param>
		/// <returns>ATW PeriodsForSessionLookup</returns>
		public PeriodsForSessionLookup GetPeriodsForSessionLookupByDateDescription(DateAttribute sessionDate, string description)
		{
			// An empty description returns null before Substring is reached. A null description is
			// not caught by this check.
			if( description == string.Empty )
			{
				return null;
			}

			foreach( PeriodsForSessionLookup periodDetails in InnerList )
			{
				// Matches on the start date plus the two times read from description. The lookup's
				// own description text is not compared.
				if( periodDetails.PeriodStartAttribute.Value.Date == sessionDate.Value.Date )
				{
					if( periodDetails.PeriodStartAttribute.Value.ToShortTimeString().Equals(description.Substring( 0,5)) )	// 0 & 5 are start position & length in the String
					{
						if( periodDetails.PeriodEndAttribute.Value.ToShortTimeString().Equals(description.Substring( 8,5)) )	// 8 & 5 are start position & length in the String
						{
							return periodDetails;
						}
					}
				}
			}
			return null;
		}
		#endregion
	}
}
