namespace SYMETRO.Entities
{
    using System;
    using System.Collections;
    using System.Data;

    /// <summary>
    /// contains all of the students with their academic year
    /// </summary>
    public class AcadAttendeeCollection : CollectionBase
    {
        /// <summary>
        /// Default constructor
        /// </summary>
        public AcadAttendeeCollection()
	    {
	    }

        /// <summary>
        /// Populate
        /// </summary>
        /// <param name="data">
        /// data table containing the attendees absence session data for a 
        /// period of time. This is retrieved by the 
        /// Attendance.GetAbsenceSessions method
        /// </param>
        /// <param name="informationDomain">information domain of the data</param>
        public void Populate(DataTable data, InformationDomainEnum informationDomain)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }

            // One AcadAttendee is made per row and appended in table order. An empty table adds
            // nothing, and repeated calls duplicate rows.
            foreach (DataRow row in data.Rows)
            {
                AcadAttendee attendee = new AcadAttendee(row, informationDomain);
                this.InnerList.Add(attendee);
            }
        }
    }

    /// <summary>
    /// Attendee with attendance information built from an IDataReader obtained by
    /// calling ATW_SP_GetAbsenceSessionsForPeriodAndPeriodPlusAttends sp
    /// </summary>
    public class AcadAttendee : ATWReportAttendee
    {
        private StringAttribute m_AcademicYear;

        /// <summary>
        /// The Attribute of the Academic year the user would liek to have reported
        /// </summary>
        public StringAttribute AcademicYearAttribute
        {
            get
            {
                return this.m_AcademicYear;
            }
        }

        /// <summary>
        /// The Academic year the user would liek to have reported
        /// </summary>
        public string AcademicYear
        {
            get
            {
                return this.m_AcademicYear.Value;
            }
        }

        /// <summary>
        /// Default constructor to populate attendee properties from 
        /// information in row 
        /// </summary>
        /// <param name="row">data retrieved from database</param>
        /// <param name="informationDomain">information domain of the data</param>
        public AcadAttendee(DataRow row, InformationDomainEnum informationDomain)
            : base(row, informationDomain)
        {
            // The base constructor has already used the row by this point, so this check only
            // guards the binding below.
            if (row == null)
            {
                throw new ArgumentNullException("row");
            }

            // Created before binding, because BindAttribute fills an existing attribute. The value
            // comes from the "AcadYear" column.
            this.m_AcademicYear = new StringAttribute(0, 30, informationDomain);

            SqlBinding.BindAttribute(row, "AcadYear", this.m_AcademicYear);
        }
    }
}
