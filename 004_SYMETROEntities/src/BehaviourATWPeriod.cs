/*
 * Holds one timetabled event read from a DataRow and presents it as a timeline entry. The
 * constructor builds twelve typed attributes in the given information domain and then calls the
 * virtual Populate, which binds row columns into them, so a subclass can read differently named
 * columns by overriding Populate alone. Value properties read through to the attributes. EventType
 * turns the stored event code into a lesson or a session, and EventInformation and
 * EventActivityType use it and the other values to choose display text and a category. Clone is a
 * shallow MemberwiseClone, so a clone shares its attribute objects with the original.
 */
using System;
using System.Data;

namespace SYMETRO.Entities
{
	/// <summary>
	/// Represents the data needed to display an Accessable at
	/// Which periods the member of staff can see himself
	/// </summary>
	public class BehaviourATWPeriod: IIDCodeDescriptionEntity, ITimelineEvent, ICloneable
	{
        #region Atrributes

        StringAttribute eventType;
        IntegerAttribute baseGroupID;
        IntegerAttribute periodEventID;
        StringAttribute description;
        DateTimeAttribute startDateTime;
        DateTimeAttribute endDateTime;
        StringAttribute eventDescription;
        StringAttribute room;
        protected BoolAttribute multipleClasses;
        StringAttribute eventTypeCode;
        IntegerAttribute scheduledPersonID;
        StringAttribute subject;
        #endregion Atrributes
        #region Construction
        /// <summary>
		/// Create an instance of the class
		/// </summary>
		/// 
        public BehaviourATWPeriod(DataRow row, InformationDomainEnum informationDomain)
		{
			// The check runs before any attribute exists, so a null row fails with
			// ArgumentNullException rather than inside a binding call.
			if (row == null) 
				throw new ArgumentNullException("row");
            // Attributes are built here rather than at declaration because each one needs
            // informationDomain. All of them must exist before Populate runs, since Populate binds
            // into them.
            description = new StringAttribute(1,30,informationDomain);
            eventDescription = new StringAttribute(1, 30, informationDomain);
            startDateTime = new DateTimeAttribute(informationDomain);
            endDateTime = new DateTimeAttribute(informationDomain);
            baseGroupID = new IntegerAttribute(1, informationDomain);
            periodEventID = new IntegerAttribute(1, informationDomain);
            eventType = new StringAttribute(1, 10, informationDomain);
            room = new StringAttribute(1, 30, informationDomain);
            multipleClasses = new BoolAttribute(informationDomain);
            eventTypeCode = new StringAttribute(1, 10, informationDomain);
            scheduledPersonID = new IntegerAttribute(1, informationDomain);
            subject = new StringAttribute(1, 32, informationDomain);
            // This is a virtual call from the constructor. An override runs before a derived
            // constructor's body, so it must use only these base attributes and not fields that
            // the derived body sets.
            Populate(row);
		}
        /// <summary>
        /// Note that base_group_desc feeds Description, while event_code feeds the EventType source
        /// and event_type_code feeds EventTypeCode, which are two distinct values.
        /// </summary>
        protected virtual void Populate(DataRow row)
        {
            SqlBinding.BindAttribute(row, "event_instance_id", periodEventID);
            SqlBinding.BindAttribute(row, "event_desc", eventDescription);
            SqlBinding.BindAttribute(row, "base_group_id", baseGroupID);
            SqlBinding.BindAttribute(row, "base_group_desc", description);
            SqlBinding.BindAttribute(row, "event_start", startDateTime);
            SqlBinding.BindAttribute(row, "event_end", endDateTime);
            SqlBinding.BindAttribute(row, "event_code", eventType);	
            SqlBinding.BindAttribute(row, "room", room);
            SqlBinding.BindAttribute(row, "multiple_classes", multipleClasses);
            SqlBinding.BindAttribute(row, "event_type_code", eventTypeCode);
            SqlBinding.BindAttribute(row, "scheduled_person_id", scheduledPersonID);
            SqlBinding.BindAttribute(row, "subject", subject);
        }

		#endregion

        #region Properties
        /// <summary>
        /// Protected so that a subclass's Populate can bind its own column into the event type
        /// attribute.
        /// </summary>
        protected StringAttribute EventTypeAttribute
        {
            get { return eventType; }
        }

		/// <summary>
		/// Base Group ID Attribute
		/// </summary>
		public IntegerAttribute BaseGroupIDAttribute
		{			
			get {return baseGroupID;}			
		}
        /// <summary>
        /// Period Event ID Attribute
        /// </summary>
        public IntegerAttribute PeriodEventIDAttribute
        {
            get { return periodEventID; }
        }
        public StringAttribute DescriptionAttribute
        {

            get { return description; }
        }
        public DateTimeAttribute StartDateTimeAttribute
        {
            get { return startDateTime; }
        }
        public DateTimeAttribute EndDateTimeAttribute
        {
            get { return endDateTime; }
        }
        public StringAttribute EventDescriptionAttribute
        {
            get { return eventDescription; }
        }
        public StringAttribute RoomAttribute
        {
            get { return room; }
        }
        public IntegerAttribute ScheduledPersonIDAttribute
        {
            get { return scheduledPersonID; }

        }
        public StringAttribute SubjectAttribute
        {
            get { return subject; }

        }

		/// <summary>
		/// The Base Group ID
		/// </summary>
		public int BaseGroupID
		{
			get {return baseGroupID.Value;}			
		}
        /// <summary>
        /// The Room
        /// </summary>
        public string Room
        {
            get { return this.room.Value; }
        }
        /// <summary>
        /// The ID of the timetable Period
        /// </summary>
        public int ID
        {
            get { return periodEventID.Value; }
        }
        /// <summary>
        /// The Code
        /// </summary>
        public string Code
        {
            // The period event ID as text, so ID 42 gives Code "42".
            get { return periodEventID.Value.ToString(); }
        }
		/// <summary>
		/// The description
		/// </summary>
		public string Description
		{
			get { return description.Value; }
            // Assignments are discarded. The description changes only through
            // DescriptionAttribute, as BehaviourATWPeriods does with Assign.
            set { }
		}
       
        public DateTime StartDateTime
        {
            get { return startDateTime.Value; }
        }
        public DateTime EndDateTime
        {
            get { return endDateTime.Value; }
        }
        public string EventDescription
        {
            get { return eventDescription.Value; }
        }
        public bool MultipleClasses
        {
            get { return multipleClasses.Value; }
        }
        public int ScheduledPersonID
        {
            get { return scheduledPersonID.Value; }
            // Writes through to the attribute, so anything holding ScheduledPersonIDAttribute sees
            // the change.
            set { scheduledPersonID.Value = value; }
        }
        public string Subject
        {
            get { return subject.Value; }
            set { subject.Value = value; }
        }
        #endregion Properties
        #region Methods
        /// <summary>
        /// Only "TTPeriod" and "AttSession" are recognised; any other value, null included, throws
        /// InvalidOperationException. The property is virtual so that a subclass can map its own
        /// code strings.
        /// </summary>
        public virtual BehaviourPeriodEventType EventType
        {
            get
            {
                switch (eventType.Value)
                {
                    case "TTPeriod":
                        return BehaviourPeriodEventType.Lesson;
                    case "AttSession":
                        return BehaviourPeriodEventType.Session;
                    default:
                        throw new InvalidOperationException("Unrecognized event type.");
                }
            }
        }

        string[] ITimelineEvent.EventInformation
        {
            get
            {
                // Reads EventType, so an unrecognised code throws here too. For either kind, a
                // multi-class event gives two lines: the event description and a marker ([REG] for
                // a session, [CLASH] for a lesson). Otherwise it gives three lines: event
                // description, group description and room.
                switch (this.EventType)
                {
                    case BehaviourPeriodEventType.Session:
                        return this.MultipleClasses
                            ? new string[] { this.EventDescription, "[REG]" }
                            : new string[] { this.EventDescription, this.Description, this.Room }
                            ;
                    case BehaviourPeriodEventType.Lesson:
                        return this.MultipleClasses
                            ? new string[] { this.EventDescription, "[CLASH]" }
                            : new string[] { this.EventDescription, this.Description, this.Room }
                            ;
                    default:
                        return new string[] { string.Empty };
                }
            }
        }
        protected StringAttribute EventTypeCodeAttribute
        {
            get { return eventTypeCode; }
        }
        public string EventTypeCode
        {
            get { return eventTypeCode.Value; }
        }

        public TimeLineEventTypeEnum EventActivityType
        {
            get
            {
                // A multi-class event is double booked whatever its type code, so this test must
                // stay first.
                if (this.MultipleClasses) return TimeLineEventTypeEnum.DOUBLEBOOKED;
                
                switch (this.EventTypeCode)
                {
                    // "SCH" with base group 0 and subject "[NCC]" is NOTINLESSONS. Any other SCH
                    // row leaves the switch and falls through to the ROTA test below.
                    case "SCH":
                        if (this.BaseGroupID == 0 && this.Subject == "[NCC]")
                            return TimeLineEventTypeEnum.NOTINLESSONS;
                        // This is the only path out of the switch, so the ROTA test below is
                        // reached only for SCH rows. For example, SCH with group 0 and subject
                        // "[ROTA]" gives ROTABLANK, while ADD with the same values still gives
                        // ADDITIONAL.
                        break;

                    case "ADD":
                        return TimeLineEventTypeEnum.ADDITIONAL;

                    case "COV":
                        return TimeLineEventTypeEnum.COVERING;

                    default:
                        return TimeLineEventTypeEnum.NORMAL;
                }
                
                if (this.BaseGroupID == 0 && this.Subject == "[ROTA]") return TimeLineEventTypeEnum.ROTABLANK;

                return TimeLineEventTypeEnum.NORMAL;
            }
        }

        #endregion Methods

		#region ICloneable Members

		/// <summary>
		/// Shallow copy: the clone shares attribute objects, so setting ScheduledPersonID or
		/// Subject on one also changes the other.
		/// </summary>
		public object Clone()
		{
			return this.MemberwiseClone();
		}

		#endregion
	}
}
