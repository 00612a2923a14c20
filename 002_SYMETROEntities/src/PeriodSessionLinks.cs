/*
 * Maps period event instances to their session events. Each PeriodSessionLink reads one row's
 * date, period event and instance IDs, AM/PM code, period description and session event ID into
 * attributes, and PeriodSessionLinks collects them. Lookups are linear: one returns the first link
 * for an instance ID, the other filters a supplied collection by period event ID.
 */
using System;
using System.Collections;
using System.Data;

namespace SYMETRO.Entities
{
	/// <summary>
	/// transient class to hold the period event to session event mappings.
	/// </summary>
	public class PeriodSessionLink
	{
		private DateAttribute calendarDate;
		private IntegerAttribute periodEventID;
		private IntegerAttribute periodEventInstanceID;
		private StringAttribute sessionAMPM;

		// decoded fields
		private StringAttribute periodDescription;
		private IntegerAttribute sessionEventID;

		public PeriodSessionLink(DataRow row, InformationDomainEnum informationDomain)
		{
			if (row == null) 
			{
				throw new ArgumentNullException("row");
			}

			calendarDate = new DateAttribute(informationDomain);
			periodEventID = new IntegerAttribute(1, informationDomain);
			periodEventInstanceID = new IntegerAttribute(1, informationDomain);
			sessionAMPM = new StringAttribute(0, 2, informationDomain);

			// Each column is bound by name into its attribute through SqlBinding.BindAttribute.
			SqlBinding.BindAttribute(row, "calendar_date", calendarDate);
			SqlBinding.BindAttribute(row, "period_event_id", periodEventID);
			SqlBinding.BindAttribute(row, "period_event_instance_id", periodEventInstanceID);
			SqlBinding.BindAttribute(row, "session_am_pm", sessionAMPM);

			// decoded fields
			periodDescription = new StringAttribute(informationDomain);
			sessionEventID = new IntegerAttribute(1, informationDomain);
			SqlBinding.BindAttribute(row, "period_description", periodDescription);
			SqlBinding.BindAttribute(row, "session_event_id", sessionEventID);
		}

		public DateAttribute CalendarDateAttribute
		{
			get {return calendarDate;}
		}

		public IntegerAttribute PeriodEventIDAttribute
		{
			get {return periodEventID;}
		}

		public IntegerAttribute PeriodEventInstanceIDAttribute
		{
			get {return periodEventInstanceID;}
		}

		public StringAttribute SessionAMPMAttribute
		{
			get {return sessionAMPM;}
		}

		public DateTime CalendarDate
		{
			get {return calendarDate.Value;}
		}
		
		public Int32 PeriodEventID
		{
			get {return periodEventID.Value;}
		}

		public int PeriodEventInstanceID
		{
			get {return periodEventInstanceID.Value;}
		}

		public string SessionAMPM
		{
			get {return sessionAMPM.Value;}
		}

		public StringAttribute PeriodDescriptionAttribute
		{
			get {return periodDescription;}
		}

		public string PeriodDescription
		{
			get {return periodDescription.Value;}
		}

		public IntegerAttribute SessionEventIDAttribute
		{
			get {return sessionEventID;}
		}

		public int SessionEventID
		{
			get {return sessionEventID.Value;}
		}
	}

	public class PeriodSessionLinks : ReadOnlyCollectionBase
	{
		/// <summary>
		/// Links built by Populate and collections returned by FindSessionByPeriodEventID share
		/// this domain.
		/// </summary>
		private InformationDomainEnum informationDomain;

		public PeriodSessionLinks(InformationDomainEnum informationDomain)
		{
			this.informationDomain = informationDomain;
		}

		/// <summary>
		/// Populate appends one link per row without clearing, so Clear must be called first for a
		/// reload.
		/// </summary>
		public void Populate(DataTable data)
		{
			if (data == null)
			{
				throw new ArgumentNullException("data");
			}
			
			foreach (DataRow row in data.Rows)
			{
				InnerList.Add( new PeriodSessionLink(row, informationDomain) );
			}
		}

		/// <summary>
		/// A linear scan returns the first link with that instance ID, or null when none matches,
		/// including on an empty collection.
		/// </summary>
		public PeriodSessionLink FindPeriodEventInstanceID(int eventInstanceID)
		{
			foreach (PeriodSessionLink periodSessionLink in InnerList) 
			{
				if (periodSessionLink.PeriodEventInstanceID == eventInstanceID)
				{
					return periodSessionLink;
				}
			}
			
			return null;
		}

		/// <summary>
		/// The search runs over the periodSessionLinks argument, not this collection. It returns a
		/// new collection holding the same link objects whose PeriodEventID matches, and a null
		/// argument throws NullReferenceException from the foreach.
		/// </summary>
		public PeriodSessionLinks FindSessionByPeriodEventID(int periodEventID, PeriodSessionLinks periodSessionLinks)
		{
			PeriodSessionLinks sessionLinks = new PeriodSessionLinks(this.informationDomain);

			foreach (PeriodSessionLink periodSessionLink in periodSessionLinks) 
			{
				if (periodSessionLink.PeriodEventID == periodEventID)
				{	
					sessionLinks.Add(periodSessionLink);
				}
			}
			
			return sessionLinks;
		}

		/// <summary>
		/// Add and Clear allow changes to the read-only base collection through InnerList.
		/// </summary>
		public void Add(PeriodSessionLink periodSessionLink) 
		{
			InnerList.Add(periodSessionLink);
		}

		public void Clear() 
		{
			InnerList.Clear();
		}

		public PeriodSessionLink this[int index]
		{
			get {return (PeriodSessionLink) this.InnerList[index];}
		}
	}
}
