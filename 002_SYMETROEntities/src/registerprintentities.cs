/*
 * Holds the data used to print registers: site closure periods, a teacher's timeline of period
 * events, and the day's timetable periods. Each row-based class creates its attributes first and
 * then fills them from named columns through SqlBinding.BindAttribute. TimeTablePeriods keeps the
 * periods in load order and also indexes them by start time and by event instance ID. IsContinuous
 * and GetIndex combine these to work out positions in the list.
 */
using System;
using System.Data;

namespace SYMETRO.Entities
{
	/// <summary>
	/// Site holiday.
	///	Added for DA01, DA02
	/// </summary>
	public class SchoolClosureDetail
	{
		private IntegerAttribute id;
		private DateAttribute eventStart;
		private DateAttribute eventEnd;
		private StringAttribute description;

		/// <summary>
		/// The constructor
		/// </summary>
		/// <param name="row"></param>
		public SchoolClosureDetail(DataRow row)	
		{
			// A null row is rejected here, before any attribute is built.
			if(row == null)
				throw new ArgumentNullException("row");

			this.id = new IntegerAttribute(InformationDomainEnum.AttendanceMarking); 
			this.eventStart = new DateAttribute(InformationDomainEnum.AttendanceMarking); 
			this.eventEnd = new DateAttribute(InformationDomainEnum.AttendanceMarking); 
			this.description = new StringAttribute(InformationDomainEnum.AttendanceMarking);

			// Populate runs last because BindAttribute writes into attributes that must already
			// exist; it can be called again to refill them from another row.
			this.Populate(row);
		}

		/// <summary>
		/// Puts the values from the row into the entity
		/// </summary>
		/// <param name="dataRow"></param>
		public void Populate(DataRow dataRow)
		{
			SqlBinding.BindAttribute(dataRow,"id",this.id);
			SqlBinding.BindAttribute(dataRow,"event_start",this.eventStart);
			SqlBinding.BindAttribute(dataRow,"event_end",this.eventEnd);
			SqlBinding.BindAttribute(dataRow,"description",this.description);
		}

		public int Id
		{
			get { return id.Value; }
		}
		public System.DateTime EventStart
		{
			get { return eventStart.Value; }
		}
		public System.DateTime EventEnd
		{
			get { return eventEnd.Value; }
		}
		public string Description
		{
			get { return description.Value; }
		}
	}

	/// <summary>
	/// Site holidays
	/// </summary>
	public class SchoolClosureDetails: ListAttribute
	{
		/// <summary>
		/// Default Constructor
		/// </summary>
		public SchoolClosureDetails() : base(default(InformationDomainEnum))
		{
		}

		/// <summary>
		/// Override the default list with an ArrayList
		/// </summary>
		/// <returns></returns>
		protected override System.Collections.IList createEmptyList()
		{
			// Gives the base ListAttribute an ArrayList, so Add below can call Value.Add.
			return new System.Collections.ArrayList();
		}

		/// <summary>
		/// Called when this carrier is to be populated and added to the Attribute framework.
		/// This object must populate our dataTableValues object which is of the correct type.
		/// </summary>
		/// <param name="dataTableValues"></param>
		public void Populate(DataTable dataTableValues)
		{
			// The table must not be null; rows are appended after any existing entries.
			foreach (DataRow row in dataTableValues.Rows)
			{
                this.Add(new SchoolClosureDetail(row));
			}
		}

		/// <summary>
		/// Add a site holiday
		/// </summary>
		/// <param name="days"></param>
		public void Add(SchoolClosureDetail days)
		{
			this.Value.Add(days);
		}

	}

	public class TimelineData
	{
		private EventTeacher teacher;
		private ATWPeriods events;

		public TimelineData(EventTeacher teacher, ATWPeriods events)
		{
			// Only events is required; teacher may be null.
			if(events == null)
				throw new ArgumentNullException("events");
 
			this.teacher = teacher;
			this.events = events;
		}

        public EventTeacher Teacher
		{
			get { return this.teacher; }
		}

		public ATWPeriods Events
		{
			get { return this.events; }
		}

		public bool HasEventForDate(DateTime effectiveDate)
		{
			foreach(ATWPeriod period in this.Events)
			{
				// Matches only when effectiveDate has no time of day: 14:00 on a date never equals
				// that date's midnight, so pass a value such as DateTime.Date.
				if(effectiveDate == period.StartDateTime.Date)
					return true;
			}

			// An empty Events collection returns false.
			return false;
		}
	}

	/// <summary>
	/// A single period event of the current day
	/// </summary>
	public class TimeTablePeriod
	{
		private IntegerAttribute _eventInstanceId;
		private DateTimeAttribute _eventStart;
		private DateTimeAttribute _eventEnd;
		private IntegerAttribute _period;
		private StringAttribute _periodName;
		private IntegerAttribute _eventId;
		private StringAttribute _sessionType;
		private BoolAttribute _sessionExists;
		private IntegerAttribute _segmentId;

		/// <summary>
		/// Creates the period
		/// </summary>
		public TimeTablePeriod(DataRow row, InformationDomainEnum informationDomain)
		{
			// All nine attributes are created before binding, because BindAttribute fills existing
			// objects.
			this._eventInstanceId = new IntegerAttribute( informationDomain );
			this._eventStart = new DateTimeAttribute( informationDomain );
			this._eventEnd = new DateTimeAttribute( informationDomain );
			this._period = new IntegerAttribute( informationDomain );
			this._periodName = new StringAttribute( informationDomain );
			this._eventId  = new IntegerAttribute( informationDomain );
			this._sessionType = new StringAttribute( informationDomain );
			this._sessionExists = new BoolAttribute( informationDomain );
			this._segmentId = new IntegerAttribute( informationDomain );

			SqlBinding.BindAttribute(row, "event_instance_id", this._eventInstanceId);		
			// event_start later serves as a hashtable key in TimeTablePeriods, so its exact time
			// value matters for lookups.
			SqlBinding.BindAttribute(row, "event_start", this._eventStart );
			SqlBinding.BindAttribute(row, "event_end", this._eventEnd );	
			SqlBinding.BindAttribute(row, "period", this._period );
			SqlBinding.BindAttribute(row, "periodName", this._periodName );
			SqlBinding.BindAttribute(row, "event_id", this._eventId);
			SqlBinding.BindAttribute(row, "session_type", this._sessionType);
			SqlBinding.BindAttribute(row, "session_exists", this._sessionExists);
			SqlBinding.BindAttribute(row, "segment_id", this._segmentId);			
		}

		/// <summary>
		/// EventInstanceId Attribute
		/// </summary>
		public IntegerAttribute EventInstanceId
		{
			get { return this._eventInstanceId; }
		}

		public IntegerAttribute EventId
		{
			get { return this._eventId; }
		}

		public IntegerAttribute Period
		{
			get { return this._period; }
		}

		public StringAttribute PeriodName
		{
			get { return this._periodName; }
		}

		public DateTimeAttribute EventStartAttribute
		{
			get { return this._eventStart; }
		}

		public DateTime EventStart
		{
			get { return this._eventStart.Value; }
		}

		public DateTimeAttribute EventEndAttribute
		{
			get { return this._eventEnd; }
		}
		
		public DateTime EventEnd
		{
			get { return this._eventEnd.Value; }
		}

		public IntegerAttribute SegmentIdAttribute
		{
			get { return this._segmentId; }
		}

		public int SegmentId
		{
			get { return this._segmentId.Value; }
		}

		public BoolAttribute SessionExists
		{
			get { return this._sessionExists; }
		}

		public StringAttribute SessionType
		{
			get { return this._sessionType; }
		}
	}

	/// <summary>
	/// A collection of TimeTablePeriods
	/// </summary>
	public class TimeTablePeriods : System.Collections.CollectionBase
	{
		private InformationDomainEnum informationDomain;

		/// <summary>
		/// Maps EventStart to the period; when two rows share a start time, the first one loaded is
		/// kept.
		/// </summary>
		private System.Collections.Hashtable hashTablePeriod = new System.Collections.Hashtable();

		/// <summary>
		/// Maps the EventInstanceId value to the period, again keeping the first of any duplicates.
		/// </summary>
		private System.Collections.Hashtable hashTablePeriodByEventInstanceId = new System.Collections.Hashtable();

		/// <summary>
		/// Timetable period collection
		/// </summary>
		/// <param name="informationDomain"></param>
		public TimeTablePeriods(InformationDomainEnum informationDomain)
		{
			this.informationDomain = informationDomain;
		}
	
		public void Populate(DataTable data)
		{
			if(data == null)
				throw new ArgumentNullException("data");

			foreach( DataRow row in data.Rows )
			{
				// Appends to the list in table order; this order is what IndexOf, ItemAtIndex,
				// IsContinuous and GetIndex report.
				TimeTablePeriod periods = new TimeTablePeriod(row, informationDomain);					
				this.InnerList.Add( periods );
				// The ContainsKey guards keep Hashtable.Add from throwing on a duplicate key.
				if (!hashTablePeriod.ContainsKey(periods.EventStart))
					hashTablePeriod.Add(periods.EventStart, periods);
				if (!hashTablePeriodByEventInstanceId.ContainsKey(periods.EventInstanceId.Value))
					hashTablePeriodByEventInstanceId.Add(periods.EventInstanceId.Value,periods);
			}
		}

		public int IndexOf(TimeTablePeriod instance)
		{
			return this.InnerList.IndexOf( instance );
		}

		public TimeTablePeriod ItemAtIndex(int index)
		{
			// Out-of-range indexes return null instead of throwing.
			if ( index >= this.Count || index < 0 )
				return null;

			return (TimeTablePeriod)this.InnerList[index];
		}

		/// <summary>
		/// Indexer to return a TimeTablePeriod by date
		/// </summary>
		public TimeTablePeriod this[DateTime eventStart]
		{
			// Needs the exact start DateTime, time included; any other value returns null.
			get { return (TimeTablePeriod)this.hashTablePeriod[ eventStart ]; }
		}

		/// <summary>
		/// Although the parameter is an int, this indexer keys by event instance ID, not by
		/// position; use ItemAtIndex for positions.
		/// </summary>
		public TimeTablePeriod this[int eventInstanceId]
		{
			get { return (TimeTablePeriod)this.hashTablePeriodByEventInstanceId[ eventInstanceId ]; }
		}
		

		public bool IsContinuous(DateTime eventStart, DateTime eventEnd)
		{
			TimeTablePeriod periodStart = (TimeTablePeriod)this.hashTablePeriod[ eventStart ];				
			TimeTablePeriod periodEnd = (TimeTablePeriod)this.hashTablePeriod[ eventEnd ];
			// Both arguments are looked up by start time, so eventEnd must be the start of a
			// period; the result is true when that period directly follows the first in load
			// order. Example: periods starting at 09:00 (index 2) and 10:00 (index 3) give true.
			return this.InnerList.IndexOf(periodStart) + 1 == this.InnerList.IndexOf(periodEnd) ? true : false;
		}
		
		public void GetIndex(DateTime eventStart, DateTime eventEnd, out int x, out int y)
		{
			TimeTablePeriod periodStart = (TimeTablePeriod)this.hashTablePeriod[ eventStart ];				
			TimeTablePeriod periodEnd = (TimeTablePeriod)this.hashTablePeriod[ eventEnd ];
			// A time at which no period starts gives -1, as IndexOf returns for a null entry.
			x = this.InnerList.IndexOf( periodStart );
			y = this.InnerList.IndexOf( periodEnd );
		}
	}
}
