/*
 * Grid row entity for one attendance week. It is read from a DataRow holding the week id, event
 * id, start, end and code, or made as a blank placeholder so column headers can show. In the grid,
 * only event start is listed as an attribute. The hidden week ID serves as IDAttribute.
 */
using System;
using System.Data;

namespace SYMETRO.Entities
{
	/// <summary>
	/// Summary description for WeekEventInstance.
	/// </summary>
	public class WeekEventInstance : IGridAttributes
	{
		private IntegerAttribute attWeekID;
		private IntegerAttribute eventID;
		private DateTimeAttribute eventStart;
		private DateTimeAttribute eventEnd;
		private StringAttribute code;
		/// <summary>
		/// Default Constructure with DataRow
		/// </summary>
		/// <param name="row"></param>
		/// <param name="informationDomain"></param>
		public WeekEventInstance(DataRow row, InformationDomainEnum informationDomain)
		{
			// A null row is rejected before any attribute is created.
			if ( row == null )
				throw new ArgumentNullException("row");

			attWeekID = new IntegerAttribute(0, informationDomain);
			eventID = new IntegerAttribute(0, informationDomain);
			eventStart = new DateTimeAttribute(informationDomain);
			eventEnd = new DateTimeAttribute(informationDomain);
			code = new StringAttribute(1, 32, informationDomain);
			//By default, we want attWeekID to be hidden
			SqlBinding.BindAttribute(row, "att_week_id", attWeekID);
			SqlBinding.BindAttribute(row, "event_id", eventID);
			SqlBinding.BindAttribute(row, "event_start", eventStart);
			SqlBinding.BindAttribute(row, "event_end", eventEnd);
			SqlBinding.BindAttribute(row, "code", code);

			attWeekID.Description = "ID";
			attWeekID.Visible = false;
			// The newline splits the event start header into "Week" and "Beginning" on two lines.
			eventStart.Description = "Week \nBeginning";
		}
		/// <summary>
		/// Constructure with default values
		/// </summary>
		/// <param name="informationDomain"></param>
		public WeekEventInstance(InformationDomainEnum informationDomain)
		{
			// The placeholder creates only the week ID and event start. eventID, eventEnd and code
			// stay null, so only AttWeekID, EventStart and the grid members are usable on this
			// instance.
			attWeekID = new IntegerAttribute(informationDomain);
			eventStart = new DateTimeAttribute(informationDomain);
			attWeekID.Value = 0;
			attWeekID.Description = "ID";
			attWeekID.Visible = false;
		}

		#region InformationDomain mechanism

		public IntegerAttribute AttWeekIDAttribute
		{
			get{return attWeekID;}
		}
		public IntegerAttribute EventIDAttribute
		{
			get{return eventID;}
		}
		public DateTimeAttribute EventStartAttribute
		{
			get{return eventStart;}
		}
		public DateTimeAttribute EventEndAttribute
		{
			get{return eventEnd;}
		}
		public StringAttribute CodeAttribute
		{
			get{return code;}
		}
		#endregion

		#region properties

		public int AttWeekID
		{ 
			get{return attWeekID.Value;}
		}
		public int EventID
		{
			get{return eventID.Value;}
		}
		public DateTime EventStart
		{
			get{return eventStart.Value;}
		}
		public DateTime EventEnd
		{
			get{return eventEnd.Value;}
		}
		public string Code
		{
			get{return code.Value;}
		}
		#endregion

		#region IGridAttributres members
		/// <summary>
		/// A new one-element array is built on every call.
		/// </summary>
		public AbstractAttribute[] Attributes
		{
			//the EventID column will be always blue,that is why we don't 
			//included EventIDAttribute.
			get{return new AbstractAttribute[]{EventStartAttribute};}
		}

		public AbstractAttribute[] CanChangeVisibilityAttributes
		{
			// Returns an empty array rather than null, so no column's visibility can be toggled.
			get{return new AbstractAttribute[0];}
		}
		public 	IntegerAttribute IDAttribute
		{
			get{return this.AttWeekIDAttribute;}
		}
		#endregion
	}
}
