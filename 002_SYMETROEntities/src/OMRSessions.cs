/*
 * Holds a list of OMRSession entities, one per DataTable row, on the ArrayList store that
 * createEmptyList supplies. A typed read-only indexer gives access to them.
 */
using System;
using System.Collections;
using System.Data;

namespace SYMETRO.Entities
{
	public class OMRSessions : ListAttribute
	{
		public OMRSessions(InformationDomainEnum informationDomain) : base(informationDomain)
		{	
		}

		public void Populate(DataTable data, InformationDomainEnum informationDomain)
		{
			if (data == null)
			{
				throw new ArgumentNullException("data");
			}
			
			foreach (DataRow row in data.Rows)
			{
				OMRSession omrSession = new OMRSession(row, informationDomain);
				// Populate appends, so a second call adds its rows to those already held.
				Value.Add(omrSession);
			}
		}

		public OMRSession this[int index]
		{
			get {return (OMRSession) this.Value[index];}
		}

		protected override IList createEmptyList()
		{
			return new ArrayList();
		}
	}
}
