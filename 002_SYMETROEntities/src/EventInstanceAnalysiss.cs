/*
 * Collects one EventInstanceAnalysis per table row, in row order, appending to what the collection
 * already holds; the indexer casts entries back to that type.
 */
using System;
using System.Data;
using System.Collections;

namespace SYMETRO.Entities
{

	public class EventInstanceAnalysiss : CollectionBase
	{ 

		public EventInstanceAnalysiss()
		{
		}
	
		public void Populate(DataTable data, InformationDomainEnum informationDomain)
		{
			if (data == null)
				throw new ArgumentNullException("data");

			foreach (DataRow row in data.Rows)
			{
				EventInstanceAnalysis instance = new EventInstanceAnalysis(row, informationDomain);
				InnerList.Add(instance);
			}
		}
	
	
		public EventInstanceAnalysis this[int index]
		{
			get
			{
				return (EventInstanceAnalysis)InnerList[index];
			}	
		}

	}

}
