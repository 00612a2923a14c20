/*
 * Holds the dates, session bounds, scope and inclusion flags chosen for an attendance query, and
 * turns them into an XML parameter document. Most values are wrapped in attribute objects created
 * for one informationDomain, and each is exposed both as an attribute and as a plain value.
 * Callers must set the scope and browser groups before calling ToXML, because ToXML reads both
 * without checking for null. Clone starts from a shallow copy and then replaces most attribute
 * references with new ones. Attendance years are read from AttendanceCache.Instance. DayOfWeek
 * wraps a System.DayOfWeek with a running counter.
 */
using System;
using System.Xml;

namespace SYMETRO.Entities
{
	/// <summary>
	/// Summary description for DateRangeAndScope.
	/// </summary>
	public sealed class DateRangeAndScope : ICloneable
	{
		DRASScopeTypeEnum scopeType;
		/// <summary>
		/// Decides whether ToXML writes the start and end session type ids.
		/// </summary>
		DRASDateSelectionTypeEnum dateSelectionType;
		bool singleDate;
		DateTimeAttribute startDate;
		DateTimeAttribute endDate;
		StringAttribute session;
		ATWPeriod startPeriod;
		ATWPeriod endPeriod;
		EntityAttribute startSessionType;
		EntityAttribute endSessionType;
		Scope selectedScope;
		IATWBrowserGroups selectedBrowserGroups;
		BoolAttribute includeAcceptedApplicants;
		BoolAttribute includeGuestStudents;
		IntegerAttribute personID;
		IntegerAttribute userID;
		/// <summary>
		/// Refreshed from StartDate each time its property is read, so the stored text always
		/// matches the current start date.
		/// </summary>
		StringAttribute startDateToShortString;
		StringAttribute endDateToShortString;
		InformationDomainEnum infoDomain;
		BoolAttribute sessionsOnly;
        IntegerAttribute attendanceYearId;
        /// <summary>
        /// A plain reference with no attribute wrapper, so Clone leaves the copy pointing at the
        /// same year object.
        /// </summary>
        ATWAttendanceYear selectedAttendanceYear;

        public IntegerAttribute AttendanceYearIdAttribute
        {
            get
            {
                return attendanceYearId;
            }
        }

        public int AttendanceYearID
        {
            get
            {
                return attendanceYearId.Value;
            }
            set
            {
                attendanceYearId.Value = value;
            }
        }

        public ATWAttendanceYear SelectedAttendanceYear
        {
            get
            {
                return selectedAttendanceYear;
            }
            set
            {
                selectedAttendanceYear = value;
            }
        }

		/// <summary>
		/// Only the scope type and the attribute wrappers are set here. The date selection type
		/// keeps its enum default, and the scope, browser groups, periods and attendance year stay
		/// null until they are assigned.
		/// </summary>
		public DateRangeAndScope(InformationDomainEnum informationDomain, DRASScopeTypeEnum scopeType)
		{
			this.infoDomain = informationDomain;
			this.scopeType = scopeType;
			this.startDate = new DateTimeAttribute(informationDomain);
			this.endDate = new DateTimeAttribute(informationDomain);
			this.includeAcceptedApplicants = new BoolAttribute(informationDomain);
			this.includeGuestStudents = new BoolAttribute(informationDomain);
			this.personID = new IntegerAttribute(1, informationDomain);
			this.userID = new IntegerAttribute(1, informationDomain);
			this.session = new StringAttribute(informationDomain);
			this.startDateToShortString = new StringAttribute(informationDomain);
			this.endDateToShortString = new StringAttribute(informationDomain);
			// Each session type attribute takes its choices from AttendanceCache.GetSessionTypes
			// through a collection reference, not from a stored list.
			this.startSessionType = new EntityAttribute(informationDomain, new AbstractCollectionReference(AttendanceCache.GetSessionTypes));
            this.endSessionType = new EntityAttribute(informationDomain, new AbstractCollectionReference(AttendanceCache.GetSessionTypes));
			this.sessionsOnly = new BoolAttribute(informationDomain);
			this.sessionsOnly.Value = false;
            this.attendanceYearId = new IntegerAttribute(informationDomain);
		}

		/// <summary>
		/// Children are appended in a fixed order: start_date, end_date, the optional session type
		/// ids, include_accepted_applicants, scope_code, include_guest_students, user_id and
		/// sessionsOnly, followed by whatever the browser groups append. personID is not written.
		/// </summary>
		public XmlDocument ToXML() 
		{
			XmlDocument xml = new XmlDocument();
			XmlElement root = xml.CreateElement(@"root");

			// start date
			XmlElement startDateNode = xml.CreateElement(@"start_date");
			// The HH pattern uses a 24-hour clock, so half past two in the afternoon is written as
			// 14:30:00.
			startDateNode.InnerText = startDate.Value.ToString("yyyy-MM-dd HH:mm:ss");
			root.AppendChild(startDateNode);

			// end date
			XmlElement endDateNode = xml.CreateElement(@"end_date");
			endDateNode.InnerText = endDate.Value.ToString("yyyy-MM-dd HH:mm:ss");
			root.AppendChild(endDateNode);

			// The session type elements are written only for the Sessions and WeeksAndSessions
			// selection types, and each one only when its value is set. In every other case both
			// elements are absent.
			if ((dateSelectionType == DRASDateSelectionTypeEnum.Sessions) || (dateSelectionType == DRASDateSelectionTypeEnum.WeeksAndSessions))
			{
				// start session type
				if (startSessionType.Value != null)
				{
					XmlElement startSessionTypeNode = xml.CreateElement("start_session_type_id");
					// Writes the session type's numeric ID, not its code or description.
					startSessionTypeNode.InnerText = startSessionType.Value.ID.ToString();
					root.AppendChild(startSessionTypeNode);
				}

				// end session type
				if (endSessionType.Value != null)
				{
					XmlElement endSessionTypeNode = xml.CreateElement("end_session_type_id");
					endSessionTypeNode.InnerText = endSessionType.Value.ID.ToString();
					root.AppendChild(endSessionTypeNode);
				}
			}

			// include pending registrations
			XmlElement pendingRegistrationsNode = xml.CreateElement(@"include_accepted_applicants");
			// Booleans are written as "1" or "0", never as true or false.
			pendingRegistrationsNode.InnerText = (includeAcceptedApplicants.Value) ? "1" : "0";
			root.AppendChild(pendingRegistrationsNode);

			// scope code
			XmlElement scopeCodeNode = xml.CreateElement(@"scope_code");
			scopeCodeNode.InnerText = selectedScope.Code;
			root.AppendChild(scopeCodeNode);

			// include guest students
			XmlElement guestStudentsNode = xml.CreateElement(@"include_guest_students");
			guestStudentsNode.InnerText = (includeGuestStudents.Value) ? "1" : "0";
			root.AppendChild(guestStudentsNode);

			XmlElement userIdElement = xml.CreateElement(@"user_id");
			userIdElement.InnerText = userID.Value.ToString();
			root.AppendChild(userIdElement);

			// Sessions only
			XmlElement sessionsOnlyElement = xml.CreateElement(@"sessionsOnly");
			sessionsOnlyElement.InnerText = (sessionsOnly.Value) ? "1" : "0";
			root.AppendChild(sessionsOnlyElement);

			// browser groups
			selectedBrowserGroups.ToXML(xml, root);

			xml.AppendChild(root);
			return xml;
		}

		public int PersonID
		{
			get { return personID.Value;}
			set {personID.Value = value;}
		}

		public int UserID
		{
			get { return userID.Value;}
			set {userID.Value = value;}
		}

		#region Attribute Getters
		public IntegerAttribute PersonIDAttribute {get {return personID;} }
		#endregion Attribute Getters

		public DateTime StartDate
		{
			get { return startDate.Value;}
			set {startDate.Value = value;}
		}

		public DateTimeAttribute StartDateTimeAttribute
		{
			get { return startDate;}
		}

		public DateTime EndDate
		{
			get { return endDate.Value;}
			set {endDate.Value = value;}
		}

		public DateTimeAttribute EndDateTimeAttribute
		{
			get { return endDate;}
		}

		public ATWPeriod StartPeriod
		{
			get { return startPeriod;}
			set {startPeriod = value;}
		}

		public ATWPeriod EndPeriod
		{
			get { return endPeriod;}
			set {endPeriod = value;}
		}

		public Scope SelectedScope
		{
			get { return selectedScope;}
			set { selectedScope = value;}
		}

		public IATWBrowserGroups SelectedBrowserGroups
		{
			get { return selectedBrowserGroups;}
			set { selectedBrowserGroups = value;}
		}
		public bool IncludeAcceptedApplicants
		{
			get { return includeAcceptedApplicants.Value;}
			set { includeAcceptedApplicants.Value = value;}
		}

		public BoolAttribute IncludeAcceptedApplicantsAttribute
		{
			get { return includeAcceptedApplicants;}
		}

		public bool IncludeGuestStudents 
		{ 
			get { return includeGuestStudents.Value;}
			set { includeGuestStudents.Value = value;}
		}

		public BoolAttribute IncludeGuestStudentsAttribute
		{
			get { return includeGuestStudents;}
		}

		public DRASScopeTypeEnum ScopeType
		{
			get {return this.scopeType;}
			set{this.scopeType = value;}
		}

		public DRASDateSelectionTypeEnum DateSelectionType
		{
			get { return dateSelectionType;}
			set { dateSelectionType = value;}
		}

		public bool SingleDate
		{
			get { return singleDate;}
			set { singleDate = value;}
		}

		public EntityAttribute StartSessionTypeAttribute 
		{ 
			get{return startSessionType;}
		}
		public EntityAttribute EndSessionTypeAttribute
		{
            get{return endSessionType;}
		}

		/// <summary>
		/// Returns the same attribute instance on every read, after overwriting its value with the
		/// short date string for the current culture.
		/// </summary>
		public StringAttribute StartDateToShortString
		{
			get 
			{
				startDateToShortString.Value = StartDate.ToShortDateString();
				return startDateToShortString;
			}
		}

		public StringAttribute EndDateToShortString
		{
			get 
			{
				endDateToShortString.Value = EndDate.ToShortDateString();
				return endDateToShortString;
			}
		}
		public BoolAttribute SessionsOnlyAttribute
		{
			get { return sessionsOnly; }
		}
		public bool SessionsOnly
		{
			get { return sessionsOnly.Value; }
			set { sessionsOnly.Value = value; }
		}
		public string Session
		{
			get { return session.Value;}
			set { session.Value = value; }
		}
		public StringAttribute SessionAttribute
		{
			get {return session; }
		}

        /// <summary>
        /// Builds a new attribute on each call, in the ID_Unknown domain. Its choices come from
        /// getAttendanceYears, and it preselects the year returned by getCurrentYear, which may be
        /// null.
        /// </summary>
        public EntityAttribute PopulateAttendanceYearAttribute()
        {
            EntityAttribute attendanceYearAttribute = new EntityAttribute(InformationDomainEnum.ID_Unknown, 
                                            new AbstractCollectionReference(getAttendanceYears));
            attendanceYearAttribute.Value = getCurrentYear();            
            return attendanceYearAttribute;
        }

        /// <summary>
        /// Keeps every cached year whose start is not later than the start of the current year, in
        /// cache order. The current year itself is kept because an equal start is not greater. This
        /// needs a non-null CurrentAttendanceYear.
        /// </summary>
        private AbstractCollection getAttendanceYears()
        {
            ATWAttendanceYear currentYear = AttendanceCache.Instance.CurrentAttendanceYear;
            AbstractCollection years = new AbstractCollection();

            foreach (ATWAttendanceYear attendanceYear in AttendanceCache.Instance.AttendanceYears)
            {
                if (!(attendanceYear.AttYearStart > currentYear.AttYearStart))
                {
                    ((IIDCodeDescriptionEntityCollection)years).Add(attendanceYear);
                }
            }
            return years;
        }

        /// <summary>
        /// Returns the entry from the cached list whose start equals the current year's start, so
        /// the preselected value is an object from the same list the lookup offers. Returns null if
        /// there is no current year, the list is null or empty, or no start matches; the first
        /// match wins.
        /// </summary>
        private ATWAttendanceYear getCurrentYear()
        {
            ATWAttendanceYear currentYear = AttendanceCache.Instance.CurrentAttendanceYear;

            if (   currentYear == null 
                || AttendanceCache.Instance.AttendanceYears == null
                || AttendanceCache.Instance.AttendanceYears.Count <= 0) return null;

            foreach(ATWAttendanceYear attendanceYear in AttendanceCache.Instance.AttendanceYears)
            {
                if (attendanceYear.AttYearStart == currentYear.AttYearStart)
                {
                    return attendanceYear;
                }
            }

            return null;
        }

		#region ICloneable Members

		/// <summary>
		/// After the shallow copy, the session, the two short-string attributes, attendanceYearId,
		/// the browser groups and the attendance year are still shared with the original.
		/// </summary>
		public object Clone()
		{
			DateRangeAndScope cloned = (DateRangeAndScope)this.MemberwiseClone();
			cloned.userID = userID.MemberwiseClone();
			cloned.personID = personID.MemberwiseClone();
			cloned.includeAcceptedApplicants = includeAcceptedApplicants.MemberwiseClone();
			cloned.includeGuestStudents = includeGuestStudents.MemberwiseClone();
			// selectedScope must be non-null here, or Clone throws.
			cloned.selectedScope = (Scope)selectedScope.Clone();
			cloned.startDate = startDate.MemberwiseClone(); 
			cloned.endDate = endDate.MemberwiseClone(); 

			// A null period needs no extra step, because the shallow copy already left it null.
			if (startPeriod != null) 
				cloned.startPeriod = (ATWPeriod)startPeriod.Clone();
			if (endPeriod != null) 
				cloned.endPeriod = (ATWPeriod)endPeriod.Clone();
			// The session type attributes are rebuilt against the same lookup, and the value is
			// carried over by reference. The cast requires the value to be a SessionType or null.
			cloned.startSessionType = new EntityAttribute(infoDomain, new AbstractCollectionReference(AttendanceCache.GetSessionTypes));
			cloned.startSessionType.Value = (SessionType) startSessionType.Value;
            cloned.endSessionType = new EntityAttribute(infoDomain, new AbstractCollectionReference(AttendanceCache.GetSessionTypes));
            cloned.endSessionType.Value = (SessionType)endSessionType.Value;
            cloned.sessionsOnly = sessionsOnly.MemberwiseClone();
			return cloned;
		}

		#endregion
	}

	/// <summary>
	/// Container object for DayOfWeek, corresponds to FK on dow_setup
	/// </summary>
	public class DayOfWeek
	{
		/// <summary>
		/// Inside SYMETRO.Entities the bare name DayOfWeek means this class, so the system enum is
		/// always written as System.DayOfWeek.
		/// </summary>
		private System.DayOfWeek systemDOW;
		/// <summary>
		/// Starts at zero; changed only by IncCount and reset by ResetCount.
		/// </summary>
		private int count;
		public int CurrIndex;
		/// <summary>
		/// informationDomain is accepted but not stored.
		/// </summary>
		public DayOfWeek(System.DayOfWeek systemDOW, InformationDomainEnum informationDomain)
		{
			this.systemDOW=systemDOW;
		}
		public System.DayOfWeek SystemDOW
		{
			get { return systemDOW; }
		}
		/// <summary>
		/// Increments before returning, so the first call after a reset returns 1.
		/// </summary>
		public int IncCount() 
		{
			return (this.count += 1);
		}
		public int Count { get { return count; } }
		public void ResetCount() 
		{
			count=0;
		}
	}
}
