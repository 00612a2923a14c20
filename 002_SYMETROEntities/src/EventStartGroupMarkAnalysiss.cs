/*
 * Collects group mark analyses keyed by event start, one per table row appended in order, and
 * finds an entry by start time and base group.
 */
using System;
using System.Data;
using System.Collections;

namespace SYMETRO.Entities
{
	public class EventStartGroupMarkAnalysiss : CollectionBase
	{ 

		public EventStartGroupMarkAnalysiss(InformationDomainEnum informationDomain = default(InformationDomainEnum))
		{
		}

		public void Populate(DataTable data, InformationDomainEnum informationDomain = default(InformationDomainEnum))
		{
			if (data == null)
				throw new ArgumentNullException("dataset is null");

			foreach (DataRow row in data.Rows)
			{
				EventStartGroupMarkAnalysis instance = new EventStartGroupMarkAnalysis(row,informationDomain);
				InnerList.Add(instance);
			}
		}

		/// <summary>
		/// Matches on exact DateTime equality plus the inherited BaseGroupID. The first hit is
		/// returned, or null if none matches.
		/// </summary>
		public EventStartGroupMarkAnalysis FilterbyEventStartBaseGroup(DateTime eventStart, int baseGroupId)
		{
			foreach(EventStartGroupMarkAnalysis mark in this)
			{
				if(mark.EventStart==eventStart && mark.BaseGroupID==baseGroupId)
					return mark;
			}
			return null;
		}

		public EventStartGroupMarkAnalysis this[int index]
		{
			get
			{
				return (EventStartGroupMarkAnalysis)InnerList[index];
			}	
		}
	}
}
