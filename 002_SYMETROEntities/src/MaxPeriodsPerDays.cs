/*
 * Keeps a read-only list of MaxPeriodsPerDay objects built from a data table, one per row, all
 * using the information domain given to the constructor. Populate appends, so a second call keeps
 * the earlier rows.
 */
using System;
using System.Collections;
using System.Data;
using SYMETRO.Entities;

namespace SYMETRO.Entities
{
	public class MaxPeriodsPerDays : ReadOnlyCollectionBase
	{
	    private InformationDomainEnum informationDomain;

		public MaxPeriodsPerDays(InformationDomainEnum informationDomain)
		{
			this.informationDomain = informationDomain;
		}

		public void Populate(DataTable data)
		{
			if (data == null) throw new ArgumentNullException("data");
			
			foreach (DataRow row in data.Rows)
				this.InnerList.Add(new MaxPeriodsPerDay(row, this.informationDomain));
		}

		public MaxPeriodsPerDay this[int index] 
		{ 
			get { return (MaxPeriodsPerDay)InnerList[index]; } 
		}
	}
}
