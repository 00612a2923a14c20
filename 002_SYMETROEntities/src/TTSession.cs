/*
 * Holds one row linking a timetable period to a session, with both event ids, both descriptions
 * and an am/pm string, each bound from a DataRow column. It implements the grid interface but
 * exposes no columns. Its identity is the session event id, not the period event id.
 */
namespace SYMETRO.Entities
{
	using System.Data;

	public class TTSession : IGridAttributes
	{
		private IntegerAttribute period_event_id;
		public IntegerAttribute PeriodEventIDAttribute
		{
			get{return period_event_id;}
		}
		public int PeriodEventID
		{
			get{return period_event_id.Value;}
		}
		private StringAttribute period_description;
		public StringAttribute PeriodDescriptionAttribute
		{
			get{return period_description;}
		}
		public string PeriodDescription
		{
			get{return period_description.Value;}
		}
		private IntegerAttribute session_event_id;
		public IntegerAttribute SessionEventIDAttribute
		{
			get{return session_event_id;}
		}
		public int SessionEventID
		{
			get{return session_event_id.Value;}
		}
		private StringAttribute session_description;
		public StringAttribute SessionDescriptionAttribute
		{
			get{return session_description;}
		}
		public string SessionDescription
		{
			get{return session_description.Value;}
		}
		private StringAttribute am_pm;
		public StringAttribute AMPMAttribute
		{
			get{return am_pm;}
		}
		public string AMPM
		{
			get{return am_pm.Value;}
		}

		/// <summary>
		/// This constructor creates no attributes. On such an instance the value properties throw
		/// NullReferenceException when read, and IDAttribute returns null.
		/// </summary>
		public TTSession()
		{
		}//Ctor


		public TTSession(DataRow row, InformationDomainEnum informationDomainEnum)
		{
			period_event_id = new IntegerAttribute(1, informationDomainEnum);
			period_description = new StringAttribute(informationDomainEnum);
			session_event_id = new IntegerAttribute(1, informationDomainEnum);
			session_description = new StringAttribute(informationDomainEnum);
			am_pm = new StringAttribute(1, 2, informationDomainEnum);
			// The attributes must exist before binding, since BindAttribute fills these objects by
			// column name.
			SqlBinding.BindAttribute(row, "period_event_id", period_event_id);
			SqlBinding.BindAttribute(row, "period_description", period_description);
			SqlBinding.BindAttribute(row, "session_event_id", session_event_id);
			SqlBinding.BindAttribute(row, "session_description", session_description);
			SqlBinding.BindAttribute(row, "am_pm", am_pm);
		}//Ctor

		public AbstractAttribute[] Attributes
		{
			get{return new AbstractAttribute[0];}
		}
		public AbstractAttribute[] CanChangeVisibilityAttributes
		{
			get{return new AbstractAttribute[0];}
		}
		public IntegerAttribute IDAttribute
		{
			get{return session_event_id;}
		}
	}//Class
}//Namespace
