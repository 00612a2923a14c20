/*
 * Collection of mark summaries filled from a DataTable, with a filter by calendar day.
 */
using System;
using System.Data;
using System.Collections;
using SYMETRO.Entities;
namespace SYMETRO.Entities
{
	public class RegistrationMarkSummaryCollection : CollectionBase
	{
		public RegistrationMarkSummaryCollection() 
		{}
		public void Populate(DataTable data, InformationDomainEnum informationDomain)
		{
			if (data != null ) {
				foreach(DataRow row in data.Rows)
				{
					RegistrationMarkSummary temp = new RegistrationMarkSummary(row, informationDomain);
					InnerList.Add(temp);
				}
			}
		}
        
		public RegistrationMarkSummary this[int index]
		{
			get
			{
                return (RegistrationMarkSummary)InnerList[index];
			}
		}
		/// <summary>
		/// Compares the two dates by formatting both as dd/MM/yyyy, so the time of day is ignored:
		/// a summary recorded at 14:30 matches a date at midnight on the same day. The results are
		/// the same objects, not copies.
		/// </summary>
		public RegistrationMarkSummaryCollection GetRecordsForDate(DateTime date)
		{
			RegistrationMarkSummaryCollection results = new RegistrationMarkSummaryCollection();
			foreach(RegistrationMarkSummary summary in this)
			{
				if (summary.DateRecorded.ToString("dd/MM/yyyy")  == date.ToString("dd/MM/yyyy") )
				{
					results.InnerList.Add(summary);
				}
			}
			return results;
		}
	}
}
