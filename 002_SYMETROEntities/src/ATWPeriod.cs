/*
 * Models one timetabled event, either a lesson or an attendance session, with each column of its
 * data row bound into an attribute field. A second constructor also reads a staff table and builds
 * a Staff label from the main teacher and assistants. EventType maps the event code text to
 * PeriodEventType, which EventInformation uses to pick its text lines, while EventActivityType and
 * its scheduler variant classify the event from the multiple-classes and merged-classes flags, the
 * event type code, the base group and the subject. IsForAttendance decides whether the event
 * belongs on an attendance register, and Clone returns a shallow copy.
 */
using System;
using System.Data;
using SYMETRO.Entities;


namespace SYMETRO.Entities
{
	/// <summary>
	/// Summary description for Period.
	/// </summary>
    public class ATWPeriod : IIDCodeDescriptionEntity, ITimelineEvent, ICloneable
	{
        private IntegerAttribute recordID;
        private IntegerAttribute baseGroupID;
        private IntegerAttribute periodEventID;
        private StringAttribute description;
        private DateTimeAttribute startDateTime;
        private DateTimeAttribute endDateTime;
        private StringAttribute eventDescription;
        /// <summary>
        /// Bound from event_code and read by EventType; distinct from eventTypeCode, which is bound
        /// from event_type_code and drives the timeline classification.
        /// </summary>
        private StringAttribute eventType;
        private StringAttribute room;
        protected BoolAttribute multipleClasses;
        private BoolAttribute mergedClasses;
        private StringAttribute eventTypeCode;
        private IntegerAttribute scheduledPersonID;
        private StringAttribute subject;

        /// <summary>
        /// Stays null unless the staff-table constructor ran and the record ID was present.
        /// </summary>
        public string Staff { get; private set; }

        public ATWPeriod(System.Data.DataRow row, InformationDomainEnum informationDomain)
		{
			if (row == null)
			{
				throw new System.ArgumentNullException("row");
			}
			createAttributes(informationDomain);
			Populate(row);
		}

        public ATWPeriod(System.Data.DataRow row, System.Data.DataTable staff, InformationDomainEnum informationDomain)
            : this(row, informationDomain)
        {
            if (staff == null)
            {
                throw new System.ArgumentNullException("staff");
            }

            populateStaff(staff);
        }

		private void createAttributes(InformationDomainEnum informationDomain)
		{
			description = new StringAttribute(1, 30, informationDomain);
			eventDescription = new StringAttribute(1, 30, informationDomain);
			startDateTime = new DateTimeAttribute(informationDomain);
			endDateTime = new DateTimeAttribute(informationDomain);
			recordID = new IntegerAttribute(1, informationDomain);
			baseGroupID = new IntegerAttribute(1, informationDomain);
			periodEventID = new IntegerAttribute(1, informationDomain);
			eventType = new StringAttribute(1, 10, informationDomain);
			room = new StringAttribute(1, 30, informationDomain);
            multipleClasses =new BoolAttribute(informationDomain);
            mergedClasses = new BoolAttribute(informationDomain);
            eventTypeCode = new StringAttribute(1, 10, informationDomain);
            scheduledPersonID = new IntegerAttribute(1, informationDomain);
            subject = new StringAttribute(1, 32, informationDomain);
		}

		/// <summary>
		/// Called from the constructor, so an override in a derived class runs before that class's
		/// own constructor body has set its fields.
		/// </summary>
		protected virtual void Populate(System.Data.DataRow row)
		{
			SqlBinding.BindAttribute(row, "record_id", recordID);
			SqlBinding.BindAttribute(row, "event_instance_id", periodEventID);
			SqlBinding.BindAttribute(row, "event_desc", eventDescription);
			SqlBinding.BindAttribute(row, "base_group_id", baseGroupID);
			SqlBinding.BindAttribute(row, "base_group_desc", description);
			SqlBinding.BindAttribute(row, "event_start", startDateTime);
			SqlBinding.BindAttribute(row, "event_end", endDateTime);
			SqlBinding.BindAttribute(row, "event_code", eventType);
			SqlBinding.BindAttribute(row, "room", room);
			SqlBinding.BindAttribute(row, "multiple_classes", multipleClasses);
            SqlBinding.BindAttribute(row, "merged_classes", mergedClasses);
            SqlBinding.BindAttribute(row, "event_type_code", eventTypeCode);
            SqlBinding.BindAttribute(row, "scheduled_person_id", scheduledPersonID);
            SqlBinding.BindAttribute(row, "subject", subject);
		}

        private void populateStaff(System.Data.DataTable staff)
        {
            // Without a record ID no staff row can be matched, so Staff is left null.
            if (recordID.IsNull)
            {
                return;
            }

            string assisstants = string.Empty;
            string mainTeacher = string.Empty;
            // Picks the staff rows whose record_id equals this period's record ID.
            DataRow[] rows = staff.Select("record_id = " + recordID.ToString());

            foreach (DataRow row in rows)
            {
                string stafffInitials = row["initials"].ToString().Trim();
                // If several rows are flagged as main teacher, the last one wins; a DBNull flag
                // makes Convert.ToBoolean throw InvalidCastException.
                if (Convert.ToBoolean(row["main_teacher"]))
                {
                    mainTeacher = stafffInitials;
                }
                else
                {
                    assisstants = assisstants + stafffInitials + "/";
                }
            }

            if (assisstants.Length > 0)
            {
                // Drops the trailing slash: main teacher AB with assistants CD and EF gives
                // "CD/EF/", then "CD/EF", and Staff becomes "AB[CD/EF]"; with no assistants Staff
                // is just "AB", and with assistants but no main teacher it starts with the
                // bracket, as in "[CD]".
                assisstants = assisstants.Substring(0, assisstants.Length - 1);
                this.Staff = string.Format("{0}[{1}]", mainTeacher, assisstants);
            }
            else
            {
                this.Staff = mainTeacher;
            }
        }

		protected StringAttribute EventTypeAttribute { get {return eventType;}}
        public IntegerAttribute BaseGroupIDAttribute { get { return baseGroupID; } }
        public IntegerAttribute PeriodEventIDAttribute { get { return periodEventID; } }
        public StringAttribute DescriptionAttribute { get { return description; } }
        public DateTimeAttribute StartDateTimeAttribute { get { return startDateTime; } }
        public DateTimeAttribute EndDateTimeAttribute { get { return endDateTime; } }
        public StringAttribute EventDescriptionAttribute { get { return eventDescription; } }
        public StringAttribute RoomAttribute { get { return room; } }
        public IntegerAttribute ScheduledPersonIDAttribute { get { return scheduledPersonID; } }
        public StringAttribute SubjectAttribute { get { return subject; } }

		public int BaseGroupID { get { return baseGroupID.Value; } }
        public string Room { get { return room.Value; } }
		public int ID { get { return periodEventID.Value; } }
		/// <summary>
		/// Code is the same event ID as ID, as text.
		/// </summary>
		public string Code { get { return periodEventID.Value.ToString(); } }
        public string Description { get { return description.Value; } set { } }

        public System.DateTime StartDateTime { get { return startDateTime.Value; } }
        public System.DateTime EndDateTime { get { return endDateTime.Value; } }
        public string EventDescription { get { return eventDescription.Value; } }
        public bool MultipleClasses { get { return multipleClasses.Value; } }
        public bool MergedClasses { get { return mergedClasses.Value; } }
        public int ScheduledPersonID { get { return scheduledPersonID.Value; } set { scheduledPersonID.Value = value; } }
        public string Subject { get { return subject.Value; } set { subject.Value = value; } }

        public virtual PeriodEventType EventType
        {
            get
            {
                // The match is exact and case-sensitive; any other text, including null, reaches
                // the default and throws.
                switch (eventType.Value)
                {
                    case "TTPeriod":
                        return PeriodEventType.Lesson;
                    case "AttSession":
                        return PeriodEventType.Session;
                    default:
                        throw new System.InvalidOperationException("Unrecognized event type.");
                }
            }
        }

        string[] ITimelineEvent.EventInformation
        {
            get
            {
                // Reads EventType, so an unrecognised event code makes this getter throw too.
                PeriodEventType eventType = EventType;
                switch (eventType)
                {
                    case PeriodEventType.Session:
                        {
                            // Several classes in one session collapse to the description plus a
                            // [REG] marker instead of group and room.
                            if (multipleClasses.Value)
                            {
                                return new string[] { EventDescription, "[REG]" };
                            }
                            else
                            {
                                return new string[] { EventDescription, Description, Room };
                            }
                        }

                    case PeriodEventType.Lesson:
                        {
                            // For lessons the same case shows [CLASH].
                            if (multipleClasses.Value)
                            {
                                return new string[] { EventDescription, "[CLASH]" };
                            }
                            else
                            {
                                return new string[] { EventDescription, Description, Room };
                            }
                        }
                }
                // Reached only for a PeriodEventType value other than Session and Lesson.
                return new string[] { string.Empty };
            }
        }

        protected StringAttribute EventTypeCodeAttribute { get { return eventTypeCode; } }

        public string EventTypeCode
        {
            get { return eventTypeCode.Value; }
            set { eventTypeCode.Value = value; }
        }

        public TimeLineEventTypeEnum EventActivityType
        {
            get
            {
                // Any multiple-classes event counts as a clash here, merged or not.
                if (this.MultipleClasses)
                {
                    return TimeLineEventTypeEnum.Clash;
                }

                return getNonClashEventType();
            }
        }

        public TimeLineEventTypeEnum EventActivityTypeForSchedulerTimeline
        {
            get
            {
                // Merged classes are not a clash for the scheduler: with both flags true this
                // returns the non-clash type, while EventActivityType returns Clash.
                if (this.MultipleClasses && !this.MergedClasses)
                {
                    return TimeLineEventTypeEnum.Clash;
                }

                return getNonClashEventType();
            }
        }

        public bool IsForAttendance
        {
            get
            {
                // Compares upper-cased text, so "[ncc]" is excluded like "[NCC]". Example: base
                // group 12, subject "Maths", code "SCH" gives true; the same with code "exm" or
                // base group 0 gives false. A null Subject or EventTypeCode throws.
                return (BaseGroupID > 0 &&
                    Subject.ToUpper() != "[NCC]" &&
                    Subject.ToUpper() != "[ROTA]" &&
                    EventTypeCode.ToUpper() != "EXM");
            }
        }

        private TimeLineEventTypeEnum getNonClashEventType()
        {
            // Unlike IsForAttendance, these comparisons are case-sensitive.
            switch (EventTypeCode)
            {
                case "SCH":
                    if (BaseGroupID == 0 && Subject == "[NCC]")
                    {
                        return TimeLineEventTypeEnum.NCC;
                    }

                    // Only SCH falls through to the ROTA check below, since every other case
                    // returns directly.
                    break;

                case "ADD":
                    return TimeLineEventTypeEnum.Cover;

                case "COV":
                    return TimeLineEventTypeEnum.Covered;

                case "EXM":
                    return TimeLineEventTypeEnum.Exam;

                case "CVR":
                    return TimeLineEventTypeEnum.Missing;

                default:
                    return TimeLineEventTypeEnum.Normal;
            }

            // Example: code SCH, base group 0, subject [ROTA] gives ROTA; the same with base group
            // 5 gives Normal.
            if (BaseGroupID == 0 && Subject == "[ROTA]")
            {
                return TimeLineEventTypeEnum.ROTA;
            }

            return TimeLineEventTypeEnum.Normal;
        }

        #region ICloneable Members

        public object Clone()
        {
            // MemberwiseClone copies field references, so the clone shares its attribute objects
            // with the original: setting Subject on the clone also changes the original's Subject.
            return this.MemberwiseClone();
        }

        #endregion
    }
}
