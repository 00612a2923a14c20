/*
 * Builds the school performance information report in three steps. Populate runs one stored
 * procedure with the date scope as XML. It reads a school-level row into a summary object and
 * per-pupil rows into an attendee collection and a mark-analysis collection. PredefinedReports
 * offers a single report name and records the stylesheet name, which PredefinedReport then loads
 * from the assembly's embedded resources, so it must be called first. GenerateXml writes the
 * header, the school totals and each pupil's absences for that stylesheet, using the fields that a
 * successful Populate has set.
 */
using System.Data;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Xml;
using System.Xml.Xsl;

using SYMETRO.Entities;

namespace SYMETRO.Processes
{
	/// <summary>
	/// This class extracts information from the database and outputs it as Class objects
	/// </summary>
    class WelshSchoolPerformanceInformationProcess : ATWAbstractXMLReport
    {
        #region Stored Procedure and Table Names
        /// <summary>
        /// The procedure name reaches the command only through the DatabaseCommand attribute on
        /// Populate; nothing else in this class reads it.
        /// </summary>
        const string WELSH_SCH_PER_INFO_REPORT = "symetro.att_pix_Welsh_School_Performance_Information_Report";
        #endregion

        #region Other Constants
        const string REPORT_NAME = "School Performance Information";
        const string XSL_NAME = "WelshSchoolPerformanceInformation.xsl";
        const string NO_RECORDS_EXIST = "No records found for the selected scope.";
        /// <summary>
        /// Index into the returned DataSet of the school-level table; only its first row is used.
        /// </summary>
        const int TABLE_WELSH_SCHOOL_INFO = 0;
        /// <summary>
        /// Index of the per-pupil table. It feeds both the attendee details and the mark analysis,
        /// so these indexes must match the order in which the procedure returns its result sets.
        /// </summary>
        const int TABLE_ATTENDEE_INFO = 1;
        #endregion

        #region Private Fields
        /// <summary>
        /// Stays null until Populate reads a school row, and Populate's return value is whether it
        /// is set.
        /// </summary>
        WelshSchoolPerformanceInformation m_WelshSchoolPerformanceInformation = null;
        ATWReportParams m_ReportParams;
        AttendeeGroupMarkAnalysiss m_AttendeeGroupMarkAnalysiss; 
        ATWReportAttendeeDetailCollection m_ATWAttendees;

        /// <summary>
        /// Both strings are set only by PredefinedReports; m_Reports holds the stylesheet file name
        /// that PredefinedReport appends to the resource prefix.
        /// </summary>
        private string m_ReportNames;
        private string m_Reports;
        #endregion

        #region Public Properties
        /// <summary>
        /// School performance information item
        /// </summary>
        public WelshSchoolPerformanceInformation WelshSchoolPerformanceInformation
        {
            get { return m_WelshSchoolPerformanceInformation; }
        }

        public AttendeeGroupMarkAnalysiss AttendeeGroupMarkAnalysiss
        {
            get { return m_AttendeeGroupMarkAnalysiss; }
        }
        public ATWReportAttendeeDetailCollection ATWReportAttendeeDetailCollection
        {
            get { return m_ATWAttendees; }
        }
        #endregion

        #region Public Methods

        [MethodImpl(MethodImplOptions.NoInlining)]
        [DatabaseCommandCreator.DatabaseCommand(WELSH_SCH_PER_INFO_REPORT)]
        public override bool Populate()
        {
            // Stays null when the parameters carry no date range, and is then passed to the
            // procedure as it is.
            string scopeXML = null;
            m_ReportParams = ReportParams;

            // Get date range, restricted to sessions
            DateRangeAndScope scope = m_ReportParams.DateRange;
            // SessionsOnly is set before ToXML below so that the serialised scope carries the
            // sessions-only restriction.
            if (scope != null)
                scope.SessionsOnly = true;

            if (scope != null)
            {
                // Get DateRange and Scope params
                scopeXML = scope.ToXML().OuterXml;
            }

            using (IDbCommand cmd = this.createDatabaseCommandFromAttribute())
	        {
                cmd.CommandType = CommandType.StoredProcedure;
		        // ADO.NET measures CommandTimeout in seconds, so the procedure may run for up to
		        // 500 seconds.
		        cmd.CommandTimeout = 500;
                DatabaseCommandCreator.addCommandParameter(cmd, "@scope_xml", scopeXML);

                using (DataSet results = Cache.CurrentDatabase.RetrieveDataSet(cmd))
                {
                   // With no tables, Populate returns before the collections are replaced and
                   // without setting a status message.
                   if (results.Tables.Count == 0)
                        return false;

                    // Fresh collections on each call keep pupils from an earlier Populate out of
                    // this report.
                    m_ATWAttendees = new ATWReportAttendeeDetailCollection();
                    m_AttendeeGroupMarkAnalysiss = new AttendeeGroupMarkAnalysiss();

                    // Only the first school row is read; any further rows are ignored.
                    if (results.Tables[TABLE_WELSH_SCHOOL_INFO].Rows.Count > 0)
                    {
                        // Populate main result
                        m_WelshSchoolPerformanceInformation =
                            new WelshSchoolPerformanceInformation(results.Tables[TABLE_WELSH_SCHOOL_INFO].Rows[0], InformationDomainEnum.WelshSchoolPerformanceInformationReport);
                        
                        // With an empty pupil table the collections stay empty, and the report
                        // still succeeds with school totals only.
                        if (results.Tables[TABLE_ATTENDEE_INFO].Rows.Count > 0)
                        {
                            m_ATWAttendees.Populate(results.Tables[TABLE_ATTENDEE_INFO],InformationDomainEnum.WelshSchoolPerformanceInformationReport);
                            // Populate Attendee Mark Group Analysis
                            m_AttendeeGroupMarkAnalysiss.Populate(results.Tables[TABLE_ATTENDEE_INFO], InformationDomainEnum.WelshSchoolPerformanceInformationReport);
                        }
                        // Clears any earlier status message once school data has been found.
                        Cache.StatusMessage(string.Empty);
                    }
                    else
                    {
                        Cache.StatusMessage(NO_RECORDS_EXIST);
                        return false;
                    }
                }
            }
            return (m_WelshSchoolPerformanceInformation != null);
        }

        #region Report Framework Support
        /// <summary>
        /// Must run before PredefinedReport, because it sets m_Reports, from which the resource
        /// name is built.
        /// </summary>
        public override string[] PredefinedReports()
        {
            // Names for each report used in drop-down menu
            string[] reports = null;

            m_ReportNames = null;
            m_Reports = null;

            m_ReportNames = REPORT_NAME;
            m_Reports = XSL_NAME;
            
            reports = new string[] { m_ReportNames };
            return reports;
        }

        /// <summary>
        /// iIndex is not read, since only one report is offered. The resource looked up is
        /// "SYMETRO.Processes.Reports.WelshSchoolPerformanceInformation.xsl".
        /// </summary>
        public override XslTransform PredefinedReport(int iIndex)
        {
            Assembly me = this.GetType().Assembly;
            Stream xslStream = me.GetManifestResourceStream("SYMETRO.Processes.Reports." + m_Reports);
            XslTransform transform = new XslTransform();
            // With a null XmlResolver, xsl:import, xsl:include and document() references in the
            // stylesheet are not resolved.
            transform.Load(new XmlTextReader(xslStream), null, me.Evidence);
            return transform;
        }

        /// <summary>
        /// Header is opened first and closed by the last WriteEndElement, so Period,
        /// SchoolInformation and Pupils are all children of Header. The element names written here
        /// are those the stylesheet reads.
        /// </summary>
        public override void GenerateXml(XmlTextWriter writer)
        {
            // Output the information retrieved from the database in Xml format
            // in preparation for transformation by Xlst stylesheet

            // Header
            writer.WriteStartElement("Header");

            // Report Title
            writer.WriteStartElement("ReportTitle");
            writer.WriteString(m_ReportParams.ReportTitle);
            writer.WriteEndElement();

            // Period
            writer.WriteStartElement("Period");

            // Start
            writer.WriteStartElement("Start");
            // ToShortDateString uses the current culture, so the date format follows the machine's
            // regional settings.
            writer.WriteString(m_ReportParams.DateRange.StartDate.ToShortDateString());
            writer.WriteEndElement();

            // End
            writer.WriteStartElement("End");
            writer.WriteString(m_ReportParams.DateRange.EndDate.ToShortDateString());
            writer.WriteEndElement();

            writer.WriteEndElement();

            // School Information
            writer.WriteStartElement("SchoolInformation");

            writer.WriteStartElement("SchoolNumber");
            // All school figures are written as plain integer or number text through ToString.
            writer.WriteString(m_WelshSchoolPerformanceInformation.SchoolNumber.ToString());
            writer.WriteEndElement();

            writer.WriteStartElement("LEANumber");
            writer.WriteString(m_WelshSchoolPerformanceInformation.LEANumber.ToString());
            writer.WriteEndElement();

            // Possible Sessions 
            writer.WriteStartElement("PossibleSessions");
            writer.WriteString(m_WelshSchoolPerformanceInformation.PossibleAttendance.ToString());
            writer.WriteEndElement();

            // Authorised Absences   
            writer.WriteStartElement("AuthorisedAbsences");
            writer.WriteString(m_WelshSchoolPerformanceInformation.Authorised.ToString());
            writer.WriteEndElement();

            // Unauthorised Absences  
            writer.WriteStartElement("UnauthorisedAbsences");
            writer.WriteString(m_WelshSchoolPerformanceInformation.Unauthorised.ToString());
            
            writer.WriteEndElement();
 
            // Closes SchoolInformation; the preceding WriteEndElement closed UnauthorisedAbsences.
            writer.WriteEndElement();

            // Pupils
            writer.WriteStartElement("Pupils");

            // Pupils appear in the order of the attendee collection, which is the row order of the
            // pupil table.
            foreach (ATWReportAttendeeDetail pupil in m_ATWAttendees)
            {
                int personID = pupil.PersonID;

                //Pupil Information
                writer.WriteStartElement("PupilInformation");

                writer.WriteStartElement("FullName");
                writer.WriteString(pupil.DisplayName);
                writer.WriteEndElement();

                writer.WriteStartElement("RegGroup");
                writer.WriteString(pupil.CurrentRegistrationGroup);
                writer.WriteEndElement();

                //Pupil absence figures
                foreach (AttendeeGroupMarkAnalysis attendeeGroupMarkAnalysis in m_AttendeeGroupMarkAnalysiss)
                {
                    if(attendeeGroupMarkAnalysis.PersonID == personID)
                    {
                        // Authorised Absences   
                        writer.WriteStartElement("Authorised");
                        writer.WriteString(attendeeGroupMarkAnalysis.Authorised.ToString());
                        writer.WriteEndElement();

                        // Unauthorised Absences  
                        writer.WriteStartElement("Unauthorised");
                        writer.WriteString(attendeeGroupMarkAnalysis.Unauthorised.ToString());
                        writer.WriteEndElement();

                        break;
                    }
                }

                // Closes PupilInformation for this pupil.
                writer.WriteEndElement();
            }
            // Closes Pupils; the next WriteEndElement closes Header.
            writer.WriteEndElement();
            
            writer.WriteEndElement();
        }
		#endregion
		#endregion
	}
}
