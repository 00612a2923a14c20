/*
 * Builds an individual attendance summary report as XML for an embedded XSL stylesheet. Populate
 * runs a stored procedure with the date range scope XML and three flag values, loads the attendee,
 * lesson and optional session result tables into collections, and records whether any marks are
 * missing. GenerateXml then writes one StudentDetail element per attendee, nests that person's
 * lesson and session rows matched by person ID, and finishes with a Parameter element. Populate
 * must run before GenerateXml, because the writers read the collections and the date range it
 * stores. PredefinedReports must run before PredefinedReport, because it sets the stylesheet name
 * that PredefinedReport loads.
 */
using System;
using System.Linq;
using System.Data;
using System.Xml;
using System.Reflection;
using System.IO;
using System.Xml.Xsl;
using SYMETRO.Entities;
using SYMETRO.Processes;
using System.Xml.XPath;

namespace SYMETRO.Processes
{
    [ThirdPartyPublicationAttribute(ThirdPartyPublicationAttribute.enumType.OpenSource)]
    internal sealed class IndividualAttendanceSummaryProcess : ATWAbstractXMLReport
    {
        #region Constants
        /// <summary>
        /// Name of the database command bound to Populate through DatabaseCommandAttribute and
        /// created by createDatabaseCommandFromAttribute.
        /// </summary>
        private const string INDIVIDUAL_ATTENDANCE_SUMMARY = "symetro.att_pix_Individual_Subject_Attendance_Summary_Report";
        private const string REPORT_NAME = "Summary Report";
        private const string XSL_NAME = "IndividualAttendanceSumary.xsl";
        /// <summary>
        /// Result table positions: Populate expects the procedure to return at least four tables in
        /// this order, the fourth with a row holding a missing_mark column.
        /// </summary>
        private const int TABLE_ATTENDEES = 0;
        private const int TABLE_LESSON_ATTENDANCE = 1;
        private const int TABLE_SESSION_ATTENDANCE = 2;
        private const int TABLE_MISSING_MARKS_COUNT = 3;
        private const string MISSING_MARKS_IGNORED = "Missing marks have been ignored";
        #endregion//Constants

        #region Local Variables
        /// <summary>
        /// Filled by Populate and read by the XML writers; sessionMarkAnalysiss stays null unless
        /// sessions are requested and session rows come back.
        /// </summary>
        ATWAttendees atwAttendees;
        LessonMarkAnalysiss lessonMarkAnalysiss;
        SessionMarkAnalysiss sessionMarkAnalysiss;
        /// <summary>
        /// Set by Populate and read again by writeParameters for the start and end dates.
        /// </summary>
        DateRangeAndScope _dras = null;
        IndividualAttendanceSummaryReportParams _reportParams = null; 
        /// <summary>
        /// Both set by PredefinedReports; m_Reports holds the stylesheet resource file name that
        /// PredefinedReport appends to the resource prefix.
        /// </summary>
        string m_ReportNames;
        string m_Reports;
        #endregion//Local Variables

        #region SYMETRO.Processes.IIndividualAttendanceSummaryProcess Members
        /// <summary>
        /// Create the DataSet by executing the correct queries
        /// </summary>
        /// Using the Repository Loader it ensures that the Individual Attendance Summary  is only executed by the correct sql statement and parameter combos
        [DatabaseCommandAttribute(INDIVIDUAL_ATTENDANCE_SUMMARY)]
        public override bool Populate()
        {
            // The as cast gives null when ReportParams is another type, and the next line then
            // throws NullReferenceException rather than ArgumentNullException.
            _reportParams =
                ReportParams as IndividualAttendanceSummaryReportParams;

            _dras = _reportParams.DateRange;
            if (_dras == null)
            {
                throw new ArgumentNullException("Date range and scope is null");
            }
            
            // The whole date range and scope is passed as one XML string in @scope_xml.
            string scope = _dras.ToXML().OuterXml;
            using (IDbCommand comm = createDatabaseCommandFromAttribute())
            {
                comm.CommandType = CommandType.StoredProcedure;
                // ADO.NET counts CommandTimeout in seconds, so the procedure may run for up to 500
                // seconds.
                comm.CommandTimeout = 500;
                addCommandParameter(comm, "@scope_xml", scope);
                // The procedure receives the Value of each flag attribute, while the XML writers
                // later test the plain ShowLates and ShowSession properties.
                addCommandParameter(comm, "@show_lates", _reportParams.ShowLateAttribute.Value);
                addCommandParameter(comm, "@show_sessions", _reportParams.ShowSessionAttribute.Value);
                addCommandParameter(comm, "@count_AEA_as", _reportParams.CountAEAAttribute.Value);
                // The DataSet is disposed when this block ends, so every value needed later is
                // copied into the collections first.
                using(DataSet set = SYMETRO.Entities.Cache.CurrentDatabase.RetrieveDataSet(comm))
                {
                    //Populate the lesson mark analysis objects
                    atwAttendees = new ATWAttendees();
                    // An empty table leaves an empty collection instead of calling Populate on it.
                    if (set.Tables[TABLE_ATTENDEES].Rows.Count > 0)
                    {
                        atwAttendees.Populate(set.Tables[TABLE_ATTENDEES], (InformationDomainEnum)211400);
                    }
                    lessonMarkAnalysiss = new LessonMarkAnalysiss();
                    if (set.Tables[TABLE_LESSON_ATTENDANCE].Rows.Count > 0)
                    {
                        lessonMarkAnalysiss.Populate(set.Tables[TABLE_LESSON_ATTENDANCE], (InformationDomainEnum)211400);
                    }
                    // Session results are only rebuilt here, so when ShowSession is false or no
                    // session rows return, the field keeps its earlier value, which is null on a
                    // first call.
                    if (_reportParams.ShowSession)
                    {
                        if (set.Tables[TABLE_SESSION_ATTENDANCE].Rows.Count > 0)
                        {
                            sessionMarkAnalysiss = new SessionMarkAnalysiss();
                            sessionMarkAnalysiss.Populate(set.Tables[TABLE_SESSION_ATTENDANCE], (InformationDomainEnum)211400);
                        }
                    }
                    // Reads the first row of the fourth table, so that table must have at least
                    // one row; a count of 3 sets the flag to true and a count of 0 sets it to
                    // false.
                    _reportParams.Missing_Marks_Exists = Convert.ToInt32(set.Tables[TABLE_MISSING_MARKS_COUNT].Rows[0]["missing_mark"]) > 0;
                }
            }

            //There must be data
            if (atwAttendees == null || atwAttendees.Count == 0)
                return false;
            return true;
        }

        public IndividualAttendanceSummaryProcess()
        {
            // Unlike Populate this is a direct cast, so a value of the wrong type throws
            // InvalidCastException while null passes through; Populate reads the parameters again
            // anyway.
            _reportParams =
                (IndividualAttendanceSummaryReportParams)this.ReportParams;
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// SessionMarkAnalysiss that contains the session attendance for the selected people
        /// </summary>
        public SessionMarkAnalysiss SessionMarkAnalysiss
        {
            get { return sessionMarkAnalysiss; }
        }
        /// <summary>
        /// LessonMarkAnalysiss that contains the lesson attendance for the selected people
        /// </summary>
        public LessonMarkAnalysiss LessonMarkAnalysiss
        {
            get { return lessonMarkAnalysiss; }
        }
        /// <summary>
        /// ATWAttendees that contains the attendance basic information for the selected people
        /// </summary>
        public ATWAttendees ATWAttendees
        {
            get {return atwAttendees; }
        }
        #endregion

        #region XMLReportProcess Override Members
        /// <summary>
        /// Retrieve the report names to be printed
        /// </summary>
        /// <returns>A string array of report names</returns>
        public override string[] PredefinedReports()
        {
            string[] names;

            // Only one report is offered, so the returned array is always { "Summary Report" } and
            // m_Reports names its stylesheet.
            m_ReportNames = null;
            m_Reports = null;
            m_ReportNames = REPORT_NAME;
            m_Reports = XSL_NAME;
            names = new string[] { m_ReportNames };
            return names;
        }

        /// <summary>
        /// Retrieves the specified report we wish to print within our chosen report group we have created
        /// </summary>
        /// <param name="iIndex">The report to be printed</param>
        /// <returns>XslTransform</returns>
        public override XslTransform PredefinedReport(int iIndex)
        {
            // With the current stylesheet name the resource name becomes
            // "SYMETRO.Processes.Reports.IndividualAttendanceSumary.xsl", which must match the
            // embedded resource exactly.
            Assembly myAssembly = this.GetType().Assembly;

            // extract from the given assembly the given resource name
            // by prefixing the "[RootNamespace].Reports." we can access the required reports
            Stream s = myAssembly.GetManifestResourceStream("SYMETRO.Processes.Reports." + m_Reports);

            // create the instance of the transform object 
            XslTransform x = new XslTransform();

            // load the transform object with the loaded assembly stream
            x.Load(new XmlTextReader(s), null, myAssembly.Evidence);

            // return the completed XSL transform
            return x;
        }

        /// <summary>
        /// Data comes first and the Parameter element last, both written into whatever element the
        /// caller has open, because this method writes no root element of its own.
        /// </summary>
        public override void GenerateXml(XmlTextWriter writer)
        {
            writeDataToXml(writer);
            writeParameters(writer);
        }

        /// <summary>
        /// Attendees are written in the order the result table returned them. Each StudentDetail
        /// always gets a Lessons element, which may be empty, and gets a Sessions element only when
        /// ShowSession is true.
        /// </summary>
        private void writeDataToXml(XmlTextWriter writer)
        {
            writer.WriteStartElement("StudentDetails");
            for (int i = 0; i < atwAttendees.Count; i++)
            {
                writer.WriteStartElement("StudentDetail");
                int personId = atwAttendees[i].ID;
                writer.WriteAttributeString("PersonID", personId.ToString());
                writer.WriteAttributeString("ChosenNameAttribute", atwAttendees[i].DisplayName);
                writer.WriteAttributeString("FullNameAttribute", atwAttendees[i].FullName);
                writer.WriteAttributeString("LegalForename", atwAttendees[i].LegalForename);
                writer.WriteAttributeString("ChosenForename", atwAttendees[i].Forename);
                writer.WriteAttributeString("Surname", atwAttendees[i].Surname);
                writer.WriteAttributeString("LegalSurnameAttribute", atwAttendees[i].LegalSurname);
                writer.WriteAttributeString("RegGroup", atwAttendees[i].CurrentRegistrationGroup);
                writeLesson(writer, personId);
                if (_reportParams.ShowSession)
                {
                    writeSession(writer, personId);
                }
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Each call scans every lesson row for the given person, so 3 attendees and 40 rows take
        /// 120 comparisons.
        /// </summary>
        private void writeLesson(XmlTextWriter writer, int personID)
        {
            writer.WriteStartElement("Lessons");
            if (lessonMarkAnalysiss != null)
            {
                for (int i = 0; i < lessonMarkAnalysiss.Count; i++)
                {
                    if (lessonMarkAnalysiss[i].PersonID == personID)
                    {
                        writer.WriteStartElement("Row");
                        writer.WriteAttributeString("Subject", lessonMarkAnalysiss[i].Subject.ToString());
                        writer.WriteAttributeString("Possible", lessonMarkAnalysiss[i].PossibleAttendance.ToString());
                        writer.WriteAttributeString("Present", lessonMarkAnalysiss[i].Present.ToString());
                        // The "0.00" format always gives two decimals, so 87.5 becomes "87.50" and
                        // 100 becomes "100.00".
                        writer.WriteAttributeString("Percentage", lessonMarkAnalysiss[i].AttendancePercent.ToString("0.00"));
                        // The Lates attribute is left out entirely when lates are not shown, so
                        // the stylesheet must allow for it being absent.
                        if (_reportParams.ShowLates)
                        {
                            writer.WriteAttributeString("Lates", lessonMarkAnalysiss[i].Lates.ToString());
                        }
                        writer.WriteEndElement();
                    }
                }
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Works like writeLesson, but writes an empty Sessions element when no session results
        /// were loaded.
        /// </summary>
        private void writeSession(XmlTextWriter writer, int personID)
        {
            writer.WriteStartElement("Sessions");
            if (sessionMarkAnalysiss != null)
            {
                for (int i = 0; i < sessionMarkAnalysiss.Count; i++)
                {
                    if (sessionMarkAnalysiss[i].PersonID == personID)
                    {
                        writer.WriteStartElement("Row");
                        writer.WriteAttributeString("SessionType", sessionMarkAnalysiss[i].SessionType);
                        writer.WriteAttributeString("Possible", sessionMarkAnalysiss[i].PossibleAttendance.ToString());
                        writer.WriteAttributeString("Present", sessionMarkAnalysiss[i].Present.ToString());
                        writer.WriteAttributeString("Percentage", sessionMarkAnalysiss[i].AttendancePercent.ToString("0.00"));
                        if (_reportParams.ShowLates)
                        {
                            writer.WriteAttributeString("Lates", sessionMarkAnalysiss[i].Lates.ToString());
                        }
                        writer.WriteEndElement();
                    }
                }
            }
            writer.WriteEndElement();
        }

        private void writeParameters(XmlTextWriter writer)
        {
            writer.WriteStartElement("Parameter");
            // In a .NET custom format "/" is replaced by the current culture's date separator, so
            // the output depends on the thread culture.
            writer.WriteAttributeString("StartDate", _dras.StartDate.ToString("dd/MM/yyyy"));
            writer.WriteAttributeString("EndDate", _dras.EndDate.ToString("dd/MM/yyyy"));
            // Boolean.ToString writes "True" or "False", which is the form the stylesheet
            // receives.
            writer.WriteAttributeString("ShowLates", _reportParams.ShowLates.ToString());
            writer.WriteAttributeString("ShowSession", _reportParams.ShowSession.ToString());
            writer.WriteAttributeString("CountAEA", _reportParams.CountAEA.ToString());
            writer.WriteAttributeString("Title", _reportParams.ReportTitle);
            writer.WriteEndElement();
        }
        #endregion//XMLReportProcess Members
    }
}
