/*
 * Represents one student's attendance mark for a session and serves it as a grid cell. A mark
 * comes from a data row, from a SessionEvent, or empty with only an information domain. The row
 * path binds each column into the attributes inherited from ATWSessionMark and the session
 * attributes declared here, and leaves the mark read-only. Attribute change notifications pass
 * through OnAttributeValueChanged, which can skip one notification and picks the base handler by
 * how the mark was built. ToXml adds the session's event ID and type to the element the base
 * builds.
 */
using System;
using System.Data;
using System.Xml;


namespace SYMETRO.Entities
{
    #region StudentSessionMark
    public class StudentSessionMark : ATWSessionMark, IGridCellAttributes
    {
        #region Attributes
        /// <summary>
        /// Session details kept beside the inherited mark attributes. The domain-only constructor
        /// and Populate create them with different bounds.
        /// </summary>
        private DateTimeAttribute sessionDate;
        private IntegerAttribute sessionMonth;
        private IntegerAttribute sessionYear;
        private StringAttribute amPM;
        private StringAttribute classDesc;
        private BoolAttribute sessionInUse;
        #endregion

        public bool UseEventInstanceIDAsColumnID = false;
        /// <summary>
        /// One-shot flag: while true, the next attribute change notification is dropped and the
        /// flag turns false, so later notifications go through.
        /// </summary>
        private bool suppressOnAttributeValueChanged;
        /// <summary>
        /// Set only by the SessionEvent constructor. It chooses the argument-less base handler in
        /// OnAttributeValueChanged.
        /// </summary>
        private bool isEWP = false;
        private InformationDomainEnum informationDomain;

        public StudentSessionMark(DataRow row, InformationDomainEnum informationDomain)
            : base(row, informationDomain)
        {
            if (row == null)
                throw new ArgumentNullException("row");

            this.informationDomain = informationDomain;
        }

        public StudentSessionMark(InformationDomainEnum informationDomain)
            : base(informationDomain)
        {
            this.informationDomain = informationDomain;

            sessionDate = new DateTimeAttribute(informationDomain);
            // These bounds (year 1 to 9999, AM/PM up to 2 characters, class up to 200) differ from
            // those Populate uses for row-loaded marks.
            sessionMonth = new IntegerAttribute(1, 12, informationDomain);
            sessionYear = new IntegerAttribute(1, 9999, informationDomain);
            amPM = new StringAttribute(0, 2, informationDomain);
            classDesc = new StringAttribute(0, 200, informationDomain);
            sessionInUse = new BoolAttribute(informationDomain);

            // The first attribute change after this construction is not passed on.
            suppressOnAttributeValueChanged = true;
        }

        /// <summary>
        /// Constructor used for the inbuilt Attendance for the events
        /// present in the SessionEvent schema. The data for these sessions
        /// is loaded from the SessionEvent object - which already has the
        /// required data.
        /// </summary>
        public StudentSessionMark(SessionEvent session, InformationDomainEnum informationDomain)
            : base(informationDomain)
        {
            this.informationDomain = informationDomain;

            SessionEventIDAttribute.Value = session.EventID;
            SessionTypeAttribute.Value = session.SessionType;
            // Takes the session's date attribute rather than creating a new one.
            sessionDate = session.SessionDateOfDayAttribute;
            // Marks built from a SessionEvent are editable, whereas Populate makes row-loaded
            // marks read-only.
            MarkAttribute.ReadOnly = false;

            isEWP = true;
            suppressOnAttributeValueChanged = true;
        }

        public StudentSessionMark(DataRow row, MarkChangedCallBack markChanged, InformationDomainEnum informationDomain)
            : this(row, informationDomain)
        {
            if (row == null)
                throw new ArgumentNullException("row");

            // Edits are reported through this callback, which is how StudentSessionMarks learns of
            // them.
            MarkChangedDelegate = markChanged;
        }

        protected override void OnAttributeValueChanged(AttributeValueChangedEventArgs args)
        {
            // Example: right after the SessionEvent constructor the flag is true, so the first
            // change is swallowed and clears it. A second change then reaches the base, through
            // the argument-less overload for a SessionEvent mark or with the event arguments
            // otherwise.
            if (suppressOnAttributeValueChanged == false)
            {
                if (!isEWP)
                    base.OnAttributeValueChanged(args);
                else
                    base.OnAttributeValueChanged();
            }
            else
                suppressOnAttributeValueChanged = false;
        }

        protected override void Populate(DataRow row)
        {
            if (row == null)
                throw new ArgumentNullException("row");

            // Session attributes are rebuilt on every call, discarding any previous values.
            sessionDate = new DateTimeAttribute(informationDomain);
            sessionMonth = new IntegerAttribute(1, 12, informationDomain);
            sessionYear = new IntegerAttribute(1800, informationDomain);
            amPM = new StringAttribute(2, 2, informationDomain);
            classDesc = new StringAttribute(0, 30, informationDomain);
            sessionInUse = new BoolAttribute(informationDomain);

            SqlBinding.BindAttribute(row, "session_event_id", SessionEventIDAttribute);
            SqlBinding.BindAttribute(row, "att_week_id", AttWeekIDAttribute);
            SqlBinding.BindAttribute(row, "person_id", PersonIDAttribute);
            SqlBinding.BindAttribute(row, "event_instance_id", EventInstanceIDAttribute);
            SqlBinding.BindAttribute(row, "mark", MarkAttribute);
            SqlBinding.BindAttribute(row, "comment", CommentsAttribute);
            SqlBinding.BindAttribute(row, "stat_comment", StatCommentsAttribute);
            SqlBinding.BindAttribute(row, "minutes_late", MinutesLateAttribute);
            SqlBinding.BindAttribute(row, "Sub_Code", SubCodeAttribute);
            SqlBinding.BindAttribute(row, "Sub_Code_Desc", SubCodeDescAttribute);
            SqlBinding.BindAttribute(row, "event_start", EventStartAttribute);
            SqlBinding.BindAttribute(row, "event_end", EventEndAttribute);
            SqlBinding.BindAttribute(row, "session_date", SessionDateAttribute);
            SqlBinding.BindAttribute(row, "session_month", SessionMonthAttribute);
            SqlBinding.BindAttribute(row, "session_year", SessionYearAttribute);
            SqlBinding.BindAttribute(row, "am_pm", AMPMAttribute);
            // The am_pm column feeds both the AMPM attribute and the session type. The class_desc
            // column below likewise feeds both the class description and the base group name.
            SqlBinding.BindAttribute(row, "am_pm", SessionTypeAttribute);
            SqlBinding.BindAttribute(row, "teacher_name", TeacherNameAttribute);
            SqlBinding.BindAttribute(row, "class_desc", ClassDescAttribute);
            SqlBinding.BindAttribute(row, "class_desc", BaseGroupNameAttribute);
            SqlBinding.BindAttribute(row, "session_in_use", sessionInUse);

            // Row-loaded marks start read-only, and ConfigureAttributes runs last, after every
            // column is bound.
            MarkAttribute.ReadOnly = true;
            ConfigureAttributes();
        }

        #region ToXML
        public override XmlElement ToXml(SYMETROXmlDocument doc)
        {
            // Appends Session_Event_ID and Session_Type as XML attributes to the element the base
            // class builds.
            XmlElement result = base.ToXml(doc);

            result.Attributes.Append(CreateAttribute(doc, "Session_Event_ID", this.SessionEventID.ToString()));
            result.Attributes.Append(CreateAttribute(doc, "Session_Type", this.SessionType));

            return result;
        }
        #endregion

        #region Properties
        #region Attributes
        public BoolAttribute SessionInUseAttribute { get { return this.sessionInUse; } }
        public DateTimeAttribute SessionDateAttribute { get { return this.sessionDate; } }
        public IntegerAttribute SessionMonthAttribute { get { return this.sessionMonth; } }
        public IntegerAttribute SessionYearAttribute { get { return this.sessionYear; } }
        public StringAttribute AMPMAttribute { get { return this.amPM; } }
        public StringAttribute ClassDescAttribute { get { return this.classDesc; } }
        #endregion

        #region Values
        public bool SessionInUse { get { return this.sessionInUse.Value; } }
        public DateTime SessionDate { get { return this.sessionDate.Value; } }
        public int SessionMonth { get { return this.sessionMonth.Value; } }
        public int SessionYear { get { return this.sessionYear.Value; } }
        public string AMPM { get { return this.amPM.Value; } }
        public string ClassDesc { get { return this.classDesc.Value; } }
        #endregion

        /// <summary>
        /// As a grid cell, the row is the attendance week, the column is the session event, and the
        /// cell ID is the event instance.
        /// </summary>
        public virtual IntegerAttribute RowIDAttribute { get { return this.AttWeekIDAttribute; } }

        public virtual IntegerAttribute ColumnIDAttribute { get { return this.SessionEventIDAttribute; } }

        public virtual AbstractAttribute[] Attributes
        {
            // Only the mark attribute is handed to the grid.
            get { return new AbstractAttribute[] { MarkAttribute }; }
        }

        public AbstractAttribute[] CanChangeVisibilityAttributes
        {
            get { return new AbstractAttribute[] { }; }
        }

        public virtual IntegerAttribute IDAttribute
        {
            get { return EventInstanceIDAttribute; }
        }

        public virtual bool isReadOnly
        {
            get 
            {
                // Follows the mark's ReadOnly flag, so row-loaded marks report true until
                // something clears it.
                return MarkAttribute.ReadOnly;
            }
        }

        #endregion
    }
    #endregion
}
