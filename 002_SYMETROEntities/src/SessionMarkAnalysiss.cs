/*
 * Collects SessionMarkAnalysis entries in table order, gives typed access by position, and finds
 * the first entry for a person.
 */
using System;
using System.Data;
using System.Collections;

namespace SYMETRO.Entities
{
	public class SessionMarkAnalysiss: CollectionBase
	{
		
		public SessionMarkAnalysiss ()
		{

		}
        public void Populate(DataTable data, InformationDomainEnum informationDomain)
		{
			if( data == null )
			{
				throw new ArgumentNullException ( "data" );
			}

			foreach( DataRow row in data.Rows )
			{
                SessionMarkAnalysis markAnalysis = new SessionMarkAnalysis(row, informationDomain);
				InnerList.Add ( markAnalysis );
			}
		}
		new public SessionMarkAnalysis this [ int index ]
		{
			get
			{
				return ( SessionMarkAnalysis ) InnerList[ index ];
			}
		}
		/// <summary>
		/// Returns the first entry whose PersonID matches, or null. Later entries for the same
		/// person are not reachable through this method.
		/// </summary>
		public SessionMarkAnalysis SessionMarkAnalysisByPersonID ( int personID )
		{
			foreach(SessionMarkAnalysis sessionMarkAnalysis in InnerList)
			{
				if (sessionMarkAnalysis.PersonID == personID)
				{
					return sessionMarkAnalysis;
				}
				
			}
			return null;
		}

	}
}
