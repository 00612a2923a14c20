/*
 * Builds one EventInstanceGroupMarkAnalysis per row of a table, appending in row order on every
 * call, and returns them typed through its indexer; a null table throws.
 */
using System;
using System.Data;
using System.Collections;

namespace SYMETRO.Entities
{
	public class EventInstanceGroupMarkAnalysiss : CollectionBase
	{ 
 
		public EventInstanceGroupMarkAnalysiss()
		{
		}

		public void Populate(DataTable data, InformationDomainEnum informationDomainEnum)
		{
			if (data == null)
				throw new ArgumentNullException("data");

			foreach (DataRow row in data.Rows)
			{
				EventInstanceGroupMarkAnalysis instance = new EventInstanceGroupMarkAnalysis(row, informationDomainEnum);
				InnerList.Add(instance);
			}
		}

		public EventInstanceGroupMarkAnalysis this[int index]
		{
			get
			{
				return (EventInstanceGroupMarkAnalysis)InnerList[index];
			}	
		}
	}
}
