/*
 * Adds an event start time, bound from the event_start column, to a group mark analysis. Callers
 * can read it or overwrite it through EventStart.
 */
using System;
using System.Data;

namespace SYMETRO.Entities
{
	public class EventStartGroupMarkAnalysis : GroupMarkAnalysis
	{
		DateTimeAttribute		eventStart;	

		public EventStartGroupMarkAnalysis(DataRow row, InformationDomainEnum informationDomain) : base(row,informationDomain)
		{
			if (row == null)
				throw new ArgumentNullException("row");		

			eventStart              = new DateTimeAttribute(informationDomain);
			SqlBinding.BindAttribute(row, "event_start", eventStart);
		}

		public DateTimeAttribute EventStartAttribute
		{
			get{return eventStart;}
		}
		public DateTime EventStart 
		{
			get{return eventStart.Value;}
			set{eventStart.Value = value;}
		}
	}
}
