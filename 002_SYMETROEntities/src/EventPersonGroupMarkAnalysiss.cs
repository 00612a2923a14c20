/*
 * Holds per-person, per-event group mark analyses built from a table and offers lookups by person
 * and by event start. Neither the constructor nor Populate needs a domain. When the domain is left
 * out, the enum's default value is passed to each record.
 */
using System;
using System.Data;
using System.Collections;
using System.Collections.Generic;

namespace SYMETRO.Entities
{
	public class EventPersonGroupMarkAnalysiss : CollectionBase
	{ 

		public EventPersonGroupMarkAnalysiss(InformationDomainEnum informationDomain = default(InformationDomainEnum))
		{
		}

		public void Populate(DataTable data, InformationDomainEnum informationDomain = default(InformationDomainEnum))
		{
			if (data == null)
				throw new ArgumentNullException("data");

			foreach (DataRow row in data.Rows)
			{
				EventPersonGroupMarkAnalysis instance = new EventPersonGroupMarkAnalysis(row, informationDomain);
				InnerList.Add(instance);
			}
		}

		/// <summary>
		/// Requires exact DateTime equality, time included, and returns the first match or null.
		/// </summary>
		public EventPersonGroupMarkAnalysis FilterByEventStartandPersonID(DateTime eventStart,int personID)
		{
			foreach(EventPersonGroupMarkAnalysis mark in this)
			{
				if(mark.EventStart == eventStart && mark.PersonID == personID)
					return mark;
			}
			return null;
		}

		public EventPersonGroupMarkAnalysis this[int index]
		{
			get
			{
				return (EventPersonGroupMarkAnalysis)InnerList[index];
			}	
		}

		/// <summary>
		/// Returns the matches in collection order, or an empty list when the person has none.
		/// </summary>
		public List<EventPersonGroupMarkAnalysis> GetEventPersonGroupMarkAnalysis(int personID)
		{
			List<EventPersonGroupMarkAnalysis> eventPersonList = new List<EventPersonGroupMarkAnalysis>();

			foreach (EventPersonGroupMarkAnalysis eventPersonGroupMarkAnalysis in this)
			{
				if(eventPersonGroupMarkAnalysis.PersonID == personID)
				{
					eventPersonList.Add(eventPersonGroupMarkAnalysis);
				}
			}

			return eventPersonList;
		}
	}
}
