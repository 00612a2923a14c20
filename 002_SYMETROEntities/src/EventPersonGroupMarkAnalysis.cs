/*
 * Adds an event start time and a description to an attendee group mark analysis, with setters that
 * write through to the attributes.
 */
using System;
using System.Data;

namespace SYMETRO.Entities
{
	public class EventPersonGroupMarkAnalysis : AttendeeGroupMarkAnalysis
	{
		DateTimeAttribute		eventStart;	
		StringAttribute         m_EventDescription;	
		public EventPersonGroupMarkAnalysis(DataRow row, InformationDomainEnum informationDomain) : base(row, informationDomain)
		{
			if (row == null)
				throw new ArgumentNullException("row");		

			eventStart              = new DateTimeAttribute(informationDomain);
			m_EventDescription = new StringAttribute(informationDomain);
			SqlBinding.BindAttribute(row, "event_start", eventStart);
			// The description is read from the AcadYear column, so EventDescription holds whatever
			// that column returns.
			SqlBinding.BindAttribute(row, "AcadYear", m_EventDescription);
		}

		public DateTimeAttribute EventStartAttribute
		{
			get{return eventStart;}
		}
		public StringAttribute EventDescriptionAttribute
		{
			get{return m_EventDescription;}
		}
		public DateTime EventStart 
		{
			get{return eventStart.Value;}
			set{eventStart.Value = value;}
		}
		public string EventDescription 
		{
			get{return m_EventDescription.Value;}
			set{m_EventDescription.Value = value;}
		}
	}
}
