/*
 * Turns one result row into a detailed attendee record for reports. The base ATWReportAttendee
 * constructor reads the same row first. This constructor then creates typed attribute objects for
 * the extra fields, each with its own bounds, copies the named columns into them through
 * SqlBinding, and builds an address object from the same row. Each field can be reached in two
 * ways: a plain property that reads or writes the attribute's Value, and a matching *Attribute
 * property that returns the attribute object itself.
 */
namespace SYMETRO.Entities
{
	#region using
	using System;
	using System.Data;
	#endregion

	public class ATWReportAttendeeDetail : ATWReportAttendee
	{
		/// <summary>
		/// Created in createAttributes with the range 0 to int.MaxValue, and filled from the
		/// "person_id" column.
		/// </summary>
		private IntegerAttribute	m_PersonId;

		private StringAttribute	    m_MiddleName;
		private StringAttribute	    m_FullName;
		private StringAttribute	    m_Travel;
		private StringAttribute	    m_Route;
		private StringAttribute	    m_AgencyName;
		private StringAttribute	    m_AgencyTelephone;
        private StringAttribute	    m_Tutor;
		private StringAttribute	    m_Parent;
        private StringAttribute	    m_PriorityContact;

		/// <summary>
		/// Not an attribute type: it is built from the whole row at the end of the constructor,
		/// after all the column bindings.
		/// </summary>
		private ATWReportAddress    m_Address;

		private StringAttribute	    m_StudentTelephone;

		private DateAttribute		m_DateOfLeave;
		private DateAttribute		m_DateOfAdmission;

        /// <summary>
        /// Unlike m_PersonId, this accepts the full Int32 range, including negative values.
        /// </summary>
        private IntegerAttribute m_SessionCount;
        /// <summary>
        /// Created with the constructor that takes only the information domain, so no numeric
        /// bounds are passed for it.
        /// </summary>
        private StringAttribute m_SessionCodes;
        
        #region properties

        /// <summary>
        /// Like every value property below, this forwards to an attribute field. The field is null
        /// until createAttributes has run in the constructor.
        /// </summary>
        public int PersonID
		{
			get{return m_PersonId.Value;}	
			set{m_PersonId.Value = value;}	
		}

        public string MiddleName
		{
			get{return m_MiddleName.Value;}	
			set{m_MiddleName.Value = value;}	
		}

		public string FullName
		{
			get{return m_FullName.Value;}	
			set{m_FullName.Value = value;}	
		}

		public string Travel
		{
			get{return m_Travel.Value;}	
			set{m_Travel.Value = value;}	
		}

		public string Route
		{
			get{return m_Route.Value;}	
			set{m_Route.Value = value;}	
		}

		public string AgencyName
		{
			get{return m_AgencyName.Value;}	
			set{m_AgencyName.Value = value;}	
		}

		public string AgencyTelephone
		{
			get{return m_AgencyTelephone.Value;}	
			set{m_AgencyTelephone.Value = value;}	
		}

		public string Tutor
		{
			get{return m_Tutor.Value;}	
			set{m_Tutor.Value = value;}	
		}

		public string Parent
		{
			get{return m_Parent.Value;}	
			set{m_Parent.Value = value;}	
		}

        public string PriorityContact
		{
			get{return m_PriorityContact.Value;}	
			set{m_PriorityContact.Value = value;}	
		}

		public string StudentTelephone
		{
			get{return m_StudentTelephone.Value;}	
			set{m_StudentTelephone.Value = value;}	
		}

		/// <summary>
		/// Filled from the "doa" column.
		/// </summary>
		public DateTime DateOfAdmission
		{
			get{return m_DateOfAdmission.Value;}	
			set{m_DateOfAdmission.Value = value;}	
		}

		/// <summary>
		/// Filled from the "dol" column.
		/// </summary>
		public DateTime DateOfLeave
		{
			get{return m_DateOfLeave.Value;}	
			set{m_DateOfLeave.Value = value;}	
		}

        public Int32 SessionCount
        {
            get { return m_SessionCount.Value; }
            set { m_SessionCount.Value = value; }
        }

        public String SessionCodes
        {
            get { return m_SessionCodes.Value; }
            set { m_SessionCodes.Value = value; }
        }

        #endregion

        #region Attributes
        /// <summary>
        /// These accessors return the live attribute objects rather than copies, so callers can use
        /// attribute members beyond Value.
        /// </summary>
        public IntegerAttribute PersonIDAttribute
		{
			get { return m_PersonId; }
		}

        public StringAttribute MiddleNameAttribute
		{
			get { return m_MiddleName;}
		}

		public StringAttribute FullNameAttribute
		{
			get { return m_FullName;}
		}

		public StringAttribute TravelAttribute
		{
			get { return m_Travel;}
		}

		public StringAttribute RouteAttribute
		{
			get { return m_Route;}
		}

		public StringAttribute AgencyNameAttribute
		{
			get { return m_AgencyName;}
		}

		public StringAttribute AgencyTelephoneAttribute
		{
			get { return m_AgencyTelephone;}
		}

		public StringAttribute TutorAttribute
		{
			get { return m_Tutor;}
		}

		public StringAttribute ParentAttribute
		{
			get { return m_Parent;}
		}

		public StringAttribute PriorityContactAttribute
		{
			get { return m_PriorityContact;}
		}

		/// <summary>
		/// Returns the ATWReportAddress built from the row, not an attribute object, despite the
		/// Attribute suffix.
		/// </summary>
		public ATWReportAddress AddressAttribute
		{
			get { return m_Address; }
		}

		public StringAttribute StudentTelephoneAttribute
		{
			get { return m_StudentTelephone;}
		}

		public DateAttribute DateOfAdmissionAttribute
		{
			get {return m_DateOfAdmission;}
		}

		public DateAttribute DateOfLeaveAttribute
		{
			get {return m_DateOfLeave;}
		}
        public IntegerAttribute SessionCountAttribute
        {
            get { return m_SessionCount; }
        }

        public StringAttribute SessionCodesAttribute
        {
            get { return m_SessionCodes; }
        }
		#endregion

        /// <summary>
        /// The base constructor runs with the same row before the null check below, so that check
        /// only guards the code in this constructor.
        /// </summary>
        public ATWReportAttendeeDetail(DataRow row, InformationDomainEnum informationDomain ) :base(row, informationDomain)
        {
            if (row == null)
                throw new ArgumentNullException("row");

            // Must come before the bindings, because each BindAttribute call is handed one of the
            // fields that this method assigns.
            createAttributes(informationDomain);

            // The column names differ from the field names: "midname" goes to MiddleName,
            // "parent_name" to Parent, "doa" and "dol" to the two dates.
            SqlBinding.BindAttribute(row, "person_id", m_PersonId);

            SqlBinding.BindAttribute(row, "midname", m_MiddleName);
            SqlBinding.BindAttribute(row, "fullname", m_FullName);
            SqlBinding.BindAttribute(row, "agency_name", m_AgencyName);
            SqlBinding.BindAttribute(row, "agency_telephone", m_AgencyTelephone);
            SqlBinding.BindAttribute(row, "parent_name", m_Parent);
            SqlBinding.BindAttribute(row, "priority_contact", m_PriorityContact);
            SqlBinding.BindAttribute(row, "travel", m_Travel);
            SqlBinding.BindAttribute(row, "route", m_Route);
            SqlBinding.BindAttribute(row, "tutor", m_Tutor);
            SqlBinding.BindAttribute(row, "student_telephone", m_StudentTelephone);
            SqlBinding.BindAttribute(row, "doa", m_DateOfAdmission);
            SqlBinding.BindAttribute(row, "dol", m_DateOfLeave);

            SqlBinding.BindAttribute(row, "session_count", m_SessionCount);
            SqlBinding.BindAttribute(row, "session_codes", m_SessionCodes);

            m_Address = new ATWReportAddress(row, informationDomain);
        }

        /// <summary>
        /// Each string field gets its own numeric pair, for example 0 and 60 for the middle name,
        /// 180 for the full name and 200 for the priority contact. The two dates get no bounds.
        /// </summary>
        private void createAttributes(InformationDomainEnum informationDomain)
        {
            m_MiddleName = new StringAttribute(0, 60, informationDomain);
            m_Travel = new StringAttribute(0, 32, informationDomain);
            m_Route = new StringAttribute(0, 32, informationDomain);
            m_AgencyName = new StringAttribute(0, 50, informationDomain);
            m_AgencyTelephone = new StringAttribute(0, 20, informationDomain);
            m_Tutor = new StringAttribute(0, 50, informationDomain);
            m_Parent = new StringAttribute(0, 50, informationDomain);
            m_PriorityContact = new StringAttribute(0, 200, informationDomain);
            m_StudentTelephone = new StringAttribute(0, 20, informationDomain);

            m_DateOfAdmission = new DateAttribute(informationDomain); 
            m_DateOfLeave = new DateAttribute(informationDomain);

            m_PersonId = new IntegerAttribute(0, int.MaxValue, informationDomain);
            m_FullName = new StringAttribute(0, 180, informationDomain);

            m_SessionCount = new IntegerAttribute(Int32.MinValue, Int32.MaxValue, informationDomain);
            m_SessionCodes = new StringAttribute(informationDomain); 
        }
	}
}
