/*
 * Wraps one event instance row as typed attributes for a grid. The constructor creates each
 * attribute, binds it from a named column of the DataRow and derives a banding label from the
 * start time. The Attribute properties return these objects and the plain properties return their
 * values. Through IGridAttributes, the grid sees the description as its only column and the
 * instance ID as the row key.
 */
using System;
using System.Data;
using SYMETRO.Entities;


namespace SYMETRO.Entities
{
	public class RegisterEventInstance : IGridColumnBandAttributes, IGridAttributes
	{
		private StringAttribute eventDescription;
        private StringAttribute sessionType;
		private IntegerAttribute eventInstanceID;
		private DateTimeAttribute eventInstanceStart;
		private DateTimeAttribute eventInstanceEnd;
		private StringAttribute eventInstanceType;
		private IntegerAttribute eventID;
		private IntegerAttribute displayOrder;
		// Used for grid banding
        private StringAttribute bandingAttribute;
		
		/// <summary>
		/// A null row throws; every attribute shares the given information domain.
		/// </summary>
		public RegisterEventInstance (DataRow row, InformationDomainEnum informationDomain)
		{
			if (row == null)
			{
				throw new ArgumentNullException("row");
			}

			eventDescription = new StringAttribute(1, 32, informationDomain);
			sessionType = new StringAttribute(1, 2, informationDomain);
			eventInstanceID = new IntegerAttribute(1, informationDomain);
			eventInstanceStart = new DateTimeAttribute(informationDomain);
			eventInstanceEnd = new DateTimeAttribute(informationDomain);
			eventInstanceType = new StringAttribute(1, 30, informationDomain);
			eventID = new IntegerAttribute(1, informationDomain);
			displayOrder = new IntegerAttribute(1, informationDomain);
			bandingAttribute = new StringAttribute(1, 50, informationDomain);

			// The column names must match the source query. The banding attribute has no column;
			// it is computed below, after the start time has been bound.
			SqlBinding.BindAttribute(row, "EventDescription", eventDescription);
			SqlBinding.BindAttribute(row, "SessionType", sessionType);
			SqlBinding.BindAttribute(row, "PeriodStart", eventInstanceStart);
			SqlBinding.BindAttribute(row, "PeriodEnd", eventInstanceEnd);
			SqlBinding.BindAttribute(row, "EventType", eventInstanceType);
			SqlBinding.BindAttribute(row, "EventInstanceId", eventInstanceID);
			SqlBinding.BindAttribute(row, "EventID", eventID);
			SqlBinding.BindAttribute(row, "DisplayOrder", displayOrder);
			
			// Custom format: abbreviated day name, a newline, then the two-digit day and month.
			// For example, a start on Tuesday 5 March gives "Tue", a line break and "05/03" under
			// an English culture; the day name follows the current culture.
			bandingAttribute.Value = eventInstanceStart.Value.ToString("ddd\ndd/MM");
		}


		public StringAttribute EventDescriptionAttribute
		{
			get
			{
				return eventDescription;
			}
		}
		
        public StringAttribute SessionTypeAttribute
        {
            get
            {
                return sessionType;
            }
        }		

		public IntegerAttribute EventInstanceIDAttribute
		{
			get
			{
				return eventInstanceID;
			}
		}


		public DateTimeAttribute EventInstanceStartAttribute
		{
			get
			{
				return eventInstanceStart;
			}
		}


		public DateTimeAttribute EventInstanceEndAttribute
		{
			get
			{
				return eventInstanceEnd;
			}
		}


		public StringAttribute EventInstanceTypeAttribute
		{
			get
			{
				return eventInstanceType;
			}
		}


		public IntegerAttribute EventIDAttribute
		{
			get
			{
				return eventID;
			}
		}


		public IntegerAttribute DisplayOrderAttribute
		{
			get
			{
				return displayOrder;
			}
		}


		public string EventDescription
		{
			get
			{
				return eventDescription.Value;
			}
		}
		
        public string SessionType
        {
            get
            {
                return sessionType.Value;
            }
        }		

		public int EventInstanceID
		{
			get
			{
				return eventInstanceID.Value;
			}
		}


		public DateTime EventInstanceStart
		{
			get
			{
				return eventInstanceStart.Value;
			}
		}


		public DateTime EventInstanceEnd
		{
			get
			{
				return eventInstanceEnd.Value;
			}
		}


		public string EventInstanceType
		{
			get
			{
				return eventInstanceType.Value;
			}
		}


		public int EventID
		{
			get
			{
				return eventID.Value;
			}
		}


		public int DisplayOrder 
		{
			get 
			{
				return displayOrder.Value;
			}
		}


		/// <summary>
		/// Only the description is offered as a grid column.
		/// </summary>
		AbstractAttribute[] IGridAttributes.Attributes
		{
			get
			{
                return (new AbstractAttribute[] {
					this.eventDescription });
			}
		}


		/// <summary>
		/// No column can have its visibility changed.
		/// </summary>
		public AbstractAttribute[] CanChangeVisibilityAttributes
		{
			get
			{
				return new AbstractAttribute[0];
			}
		}


		/// <summary>
		/// The instance ID identifies each grid row.
		/// </summary>
		IntegerAttribute IGridAttributes.IDAttribute
		{
			get
			{
				return this.eventInstanceID;
			}
		}


		public StringAttribute BandingAttribute
		{
			get
			{
				return bandingAttribute;
			}
		}
	}
}
