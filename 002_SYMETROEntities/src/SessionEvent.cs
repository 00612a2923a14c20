/*
 * Wraps one session event row as typed attributes for a banded grid. The constructor creates each
 * attribute and binds it from its named column. The IGridColumnBandAttributes members make session
 * type the only column, band rows by day name and key them by event ID.
 */
using System;
using System.Data;

namespace SYMETRO.Entities
{
	public class SessionEvent: IGridColumnBandAttributes
	{
		private IntegerAttribute		eventID;
		private StringAttribute			sessionType;
		private StringAttribute			dayName;
		private IntegerAttribute		dow;
		private IntegerAttribute		sortOrder;
		private BoolAttribute			sessionInUse;
		private DateTimeAttribute		sessionDateOfDay;

		public SessionEvent ( DataRow row, InformationDomainEnum informationDomain  )
		{
			if( row == null )
			{
				throw new ArgumentNullException ( "row" );
			}

			// The ID attribute is bound but hidden, so the grid can key on it without showing it.
			eventID = new IntegerAttribute ( 1, informationDomain  );
			eventID.Description = "ID";
			eventID.Visible = false;
			sessionType = new StringAttribute ( 1, 2, informationDomain  );
			dayName = new StringAttribute ( 1, 3, informationDomain  );
			dow = new IntegerAttribute ( informationDomain  );
			sortOrder = new IntegerAttribute ( informationDomain );
			sessionInUse = new BoolAttribute ( informationDomain );
			sessionDateOfDay = new DateTimeAttribute ( informationDomain );

			// Each bind fills an attribute created just above, so creation must come first.
			SqlBinding.BindAttribute ( row, "event_id", eventID );
			SqlBinding.BindAttribute ( row, "session_type", sessionType );
			SqlBinding.BindAttribute ( row, "dayname", dayName );
			SqlBinding.BindAttribute ( row, "dow", dow );
			SqlBinding.BindAttribute ( row, "sort_order", sortOrder );
			SqlBinding.BindAttribute ( row, "session_in_use", sessionInUse );
			SqlBinding.BindAttribute ( row, "date_of_day", sessionDateOfDay );

		}

		public IntegerAttribute EventIDAttribute
		{
			get
			{
				return eventID;
			}
		}
		public StringAttribute DayNameAttribute
		{
			get
			{
				return dayName;
			}
		}
		public IntegerAttribute DowAttribute
		{
			get
			{
				return dow;
			}
		}
		public StringAttribute SessionTypeAttribute
		{
			get
			{
				return sessionType;
			}
		}
		public IntegerAttribute SortOrderAttribute
		{
			get
			{
				return sortOrder;
			}
		}
		public BoolAttribute SessionInUseAttribute
		{
			get
			{
				return sessionInUse;
			}
		}
		public DateTimeAttribute SessionDateOfDayAttribute
		{
			get
			{
				return sessionDateOfDay;
			}
		}
		public int EventID
		{
			get
			{
				return eventID.Value;
			}
		}
		public string DayName
		{
			get
			{
				return dayName.Value;
			}
		}
		public string SessionType
		{
			get
			{
				return sessionType.Value;
			}
		}
		public int SortOrder
		{
			get
			{
				return sortOrder.Value;
			}
		}
		public int Dow
		{
			get
			{
				return dow.Value;
			}
		}
        /// <summary>
        /// Casts the stored number straight to DayOfWeek, where 0 is Sunday and 6 is Saturday. No
        /// range check is made, so a value outside 0 to 6 gives an unnamed enum value.
        /// </summary>
        public System.DayOfWeek SysDow
        {
            get { return (System.DayOfWeek)dow.Value; }
        }
		public bool SessionInUse
		{
			get
			{
				return sessionInUse.Value;
			}
		}

		public DateTime SessionDateOfDay
		{
			get
			{
				return sessionDateOfDay.Value;
			}
		}
		/// <summary>
		/// A new array is built on each call, so callers can change it without affecting the event.
		/// </summary>
		public AbstractAttribute[] Attributes
		{
			get
			{
				return new AbstractAttribute[]{SessionTypeAttribute};
			}
		}

		public AbstractAttribute[] CanChangeVisibilityAttributes
		{
			get
			{
				return new AbstractAttribute[0];
			}
		}

		public IntegerAttribute IDAttribute
		{
			get
			{
				return EventIDAttribute;
			}
		}

		public StringAttribute BandingAttribute
		{
			get
			{
				return DayNameAttribute;
			}
		}
	}
}
