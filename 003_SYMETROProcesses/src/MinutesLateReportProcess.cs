/*
 * Builds the XML data for a minutes-late report. The constructor sets the reporter's encoding to
 * Unicode, checks that the attendance cache process exists and fills its cache. Populate runs a
 * stored procedure with the date range and scope, the session and lesson flags and the subjects.
 * It loads the first result table as attendees and the second as minutes-late rows, and returns
 * whether any attendee came back. GenerateXml then writes a Header of BaseGroup elements, each
 * holding matching StudentDetail elements and their MinutesLate entries, followed by a Parameter
 * element. PredefinedReports must run before PredefinedReport, because it sets the stylesheet name
 * that PredefinedReport loads.
 */
using System;
using System.Data;
using System.Reflection;
using System.Xml;
using System.Xml.Xsl;
using System.IO;
using System.Text;


using SYMETRO.Entities;
using SYMETRO.XMLServices;

namespace SYMETRO.Processes
{
	/// <summary>
	/// Report process listing the minutes late recorded for each attendee.
	/// </summary>
	class MinutesLateReportProcess : ATWAbstractXMLReport
	{
        #region Constants

        /// <summary>
        /// Stored procedure names given to the DatabaseCommand attributes on Populate and
        /// PopulateAddtionalReportCriteria.
        /// </summary>
        private const string MINUTES_LATE_REPORT = "symetro.att_pix_minutes_late_report";
        private const string CLASS_SUBJECTS = "symetro.att_pix_MinutesLateReportParams_Class_Subjects";

        /// <summary>
        /// Positions of the result sets returned by the minutes-late procedure: attendees come
        /// first, then the minutes-late rows.
        /// </summary>
        private const int TABLE_ATTENDEES = 0;
        private const int TABLE_MINUTES_LATE = 1;
        #endregion

		#region Constructor
		
		public MinutesLateReportProcess()
        {
            // The encoding is set before anything else. ReportParams is converted with a hard
            // cast, so a parameters object of another type throws InvalidCastException while the
            // process is being constructed.
            XmlReporter.XmlEncoding = Encoding.Unicode;
            _reportParams = (MinutesLateReportParams)ReportParams;

            //Populate the AttendanceCache...
            // Instance could be NULL if Population of cache fails and the exception is ignored...
            if (AttendanceCacheProcess.Instance == null)
            {
                // Construction stops here when there is no cache process to populate.
                throw new ArgumentNullException("Attendance Cache Process is null");
            }
            AttendanceCacheProcess.Instance.PopulateAttendanceCache();
        }

        #endregion

        #region Public Methods

        [DatabaseCommand(MINUTES_LATE_REPORT)]
		public override bool Populate()
		{
            // The parameters are fetched again, so this call uses whatever ReportParams holds now
            // rather than the object captured in the constructor.
            _reportParams = ReportParams as MinutesLateReportParams;
           
            DateRangeAndScope scopedate;
            scopedate = _reportParams.DateRange;
            if (scopedate == null)
            {
                throw new ArgumentNullException("Date range and scope is null");
            }

            // The whole date range and scope go to the procedure as one XML string.
            string scopeXML = scopedate.ToXML().OuterXml;

			using(IDbCommand command = createDatabaseCommandFromAttribute())
			{	
				command.CommandType = CommandType.StoredProcedure;
				addCommandParameter(command, "@scope_xml", scopeXML);
                // The two flags are sent as the strings "1" or "0" rather than as boolean
                // parameters.
                addCommandParameter(command, "@sessions", _reportParams.Sessions ? "1" : "0");
                addCommandParameter(command, "@lessons", _reportParams.Lessons ? "1" : "0");
                addCommandParameter(command, "@subjects_xml", _reportParams.Subjects);
                using(DataSet retrievedDataSet = Cache.CurrentDatabase.RetrieveDataSet(command))
				{   
                    // Both collections are replaced on every call, so results from an earlier
                    // Populate are dropped. An empty table leaves an empty collection rather than
                    // null, which GenerateXml can then iterate safely.
                    reportAttendees = new ATWReportAttendees();
                    if(retrievedDataSet.Tables[TABLE_ATTENDEES].Rows.Count > 0)
                    {
                        reportAttendees.Populate(retrievedDataSet.Tables[TABLE_ATTENDEES], InformationDomainEnum.Database);
                        // A single space is posted as the status message once attendees have been
                        // loaded.
                        Cache.StatusMessage(" ");
                    }

                    // Populate the ATWMinuteLate collection
                    atwMinutesLates = new ATWMinutesLates();
                    if (retrievedDataSet.Tables[TABLE_MINUTES_LATE].Rows.Count > 0)
                    {
                        atwMinutesLates.Populate(retrievedDataSet.Tables[TABLE_MINUTES_LATE], InformationDomainEnum.Database);
                    }
                }
			}

            // Returns true only when at least one attendee row was loaded; minutes-late rows on
            // their own do not make the report non-empty.
            return reportAttendees != null && reportAttendees.Count > 0 ? true : false;
		}

        [DatabaseCommand(CLASS_SUBJECTS)]
        public override void PopulateAddtionalReportCriteria()
        {
            _reportParams = ReportParams as MinutesLateReportParams;

            // Fetches the class subjects for the chosen dates and stores them on the parameters,
            // together with an extra "All" entry that has ID 0 and Cache.WildcardAny as its code.
            DateRangeAndScope scopedate = _reportParams.DateRange;
            if (scopedate == null)
            {
                throw new ArgumentNullException("Date range and scope is null");
            }

            using (IDbCommand command = createDatabaseCommandFromAttribute())
            {
                command.CommandType = CommandType.StoredProcedure;

                // Only the start and end dates go to this procedure, not the scope XML used by
                // Populate.
                addCommandParameter(command, "@start_date", scopedate.StartDate);
                addCommandParameter(command, "@end_date", scopedate.EndDate);

                using (DataSet retrievedDataSet = Cache.CurrentDatabase.RetrieveDataSet(command))
                {
                    // Each report will have a bank of Class Subjects items
                    ClassSubject nonStandardClassSubject = new ClassSubject();
                    nonStandardClassSubject.ID = 0;
                    nonStandardClassSubject.Description = "All";
                    nonStandardClassSubject.Code = Cache.WildcardAny;
                    // Only the first result table is read, and its rows are handed to the
                    // ClassSubjects collection.
                    _reportParams.ClassSubjects = new ClassSubjects(nonStandardClassSubject, retrievedDataSet.Tables[0].Rows);
                }
            }
        }

        #endregion

        #region Report Xml Generation

        /// <summary>
		/// Returns an String array of predefined report names.
		/// </summary>
		/// <returns>string array of predefined report names.</returns>
        public override string[] PredefinedReports()
        {
            string[] predefineds = null;

            // Sets the single report name and stylesheet file. PredefinedReport reads m_Reports,
            // so it depends on this method having run first.
            m_ReportNames = null;
            m_Reports = null;

            m_ReportNames = "Report";
            m_Reports = "MinutesLateReport.xsl";

            // Only one name is returned, and PredefinedReport does not consult its iIndex
            // argument.
            predefineds = new string[] { m_ReportNames };

            return predefineds;
        }

        /// <summary>
        /// Returns an Xslt transform object of the report stylesheet.
        /// </summary>
        /// <param name="iIndex">index of the predefined report.</param>
        /// <returns>Xslt transform object of the required stylesheet.</returns>
        public override XslTransform PredefinedReport(int iIndex)
        {
            Assembly executingAssemblyInfo = this.GetType().Assembly;
            // The stylesheet is an embedded resource named by this prefix plus m_Reports, for
            // example SYMETRO.Processes.Reports.MinutesLateReport.xsl.
            Stream XMLStream = executingAssemblyInfo.GetManifestResourceStream("SYMETRO.Processes.Reports." + m_Reports);

            XslTransform XSLTransform = new XslTransform();
            // The stylesheet is loaded with no XmlResolver and with the executing assembly's
            // evidence.
            XSLTransform.Load(new XmlTextReader(XMLStream), null, executingAssemblyInfo.Evidence);

            return XSLTransform;
        }

        /// <summary>
		/// Generates the XML data used by the minutes late report stylesheet.
		/// </summary>
		/// <param name="writer"></param>
		public override void GenerateXml(XmlTextWriter writer)
		{
            // Relies on Populate having filled reportAttendees and atwMinutesLates. Header wraps
            // all group output and is closed before Parameter is written as its sibling.
            writer.WriteStartElement("Header");
                // When base groups are selected, each one gets its own BaseGroup filtered by its
                // ID. Otherwise a single BaseGroup with ID 0 and the scope's description is
                // written, and only attendees whose GroupID is 0 appear in it.
                if (_reportParams.DateRange.SelectedBrowserGroups is ATWBaseGroups)
                {
                    foreach (ATWBaseGroup attGrp in _reportParams.DateRange.SelectedBrowserGroups)
                    {
                        int BaseGroupID = attGrp.BaseGroupID;
                        writer.WriteStartElement("BaseGroup");
                        writer.WriteAttributeString("BaseGroupID", BaseGroupID.ToString());
                        writer.WriteAttributeString("BaseGroupDescription", attGrp.Description);
                        writeDataToXml(writer, BaseGroupID);
                        writer.WriteEndElement();
                    }
                }
                else
                {
                    int BaseGroupID = 0;
                    writer.WriteStartElement("BaseGroup");
                    writer.WriteAttributeString("BaseGroupID", BaseGroupID.ToString());
                    writer.WriteAttributeString("BaseGroupDescription", _reportParams.DateRange.SelectedScope.Description.ToString());
                    writeDataToXml(writer, 0);
                    writer.WriteEndElement();
                }
			writer.WriteEndElement();
            
            writeParameter(writer);
		}

        private void writeDataToXml(XmlTextWriter writer, int baseGroupID)
        {
            // Every attendee is scanned for each group, so output follows the collection's order.
            // An attendee whose GroupID matches no written group does not appear anywhere.
            foreach (ATWReportAttendee reportAttendee in reportAttendees)
            {
                if (reportAttendee.GroupID == baseGroupID)
                {
                    writer.WriteStartElement("StudentDetail");
                    // This ID is the key used to pick the attendee's rows out of atwMinutesLates.
                    int PersonID = reportAttendee.StudentIDAttribute.Value;
                    
                    writer.WriteAttributeString("PersonIDAttribute", PersonID.ToString());
                    writer.WriteAttributeString("ChosenNameAttribute", reportAttendee.DisplayName);
                    writer.WriteAttributeString("ForenameAttribute", reportAttendee.Forename);
                    writer.WriteAttributeString("SurnameAttribute", reportAttendee.Surname);
                    writer.WriteAttributeString("LegalSurnameAttribute", reportAttendee.LegalSurname);
                    writer.WriteAttributeString("RegGroup", reportAttendee.CurrentRegistrationGroup);

                    writeLates(writer, PersonID);
                    writer.WriteEndElement();
                }
               
            }
        }

        private void writeLates(XmlTextWriter writer, int personID)
        {
            // All minutes-late rows are scanned for each attendee, and matching rows are written
            // in collection order.
            foreach (ATWMinutesLate lates in atwMinutesLates)
            {
                if (lates.PersonID == personID)
                {
                    writer.WriteStartElement("MinutesLate");
                    // In the format string, "/" is replaced by the current culture's date
                    // separator, so the exact text can vary by locale.
                    writer.WriteAttributeString("EventStart", lates.EventStartAttribute.Value.ToString("dd/MM/yyyy"));
                    writer.WriteAttributeString("Period", lates.LessonSessionAttribute.Value.ToString());
                    writer.WriteAttributeString("EventDescription", lates.EventDescAttribute.Value.ToString());
                    writer.WriteAttributeString("MinutesLate", lates.MinutesLateAttribute.Value.ToString());
                    writer.WriteEndElement();
                }
            }
        }

        private void writeParameter(XmlTextWriter writer)
        {
            writer.WriteStartElement("Parameter");
            writer.WriteAttributeString("StartDate", _reportParams.DateRange.StartDate.ToString("dd/MM/yyyy"));
            writer.WriteAttributeString("EndDate", _reportParams.DateRange.EndDate.ToString("dd/MM/yyyy"));
            writer.WriteAttributeString("Scope", _reportParams.DateRange.SelectedScope.Description);
            // bool.ToString gives "True" or "False"; upper-casing turns this into "TRUE" or
            // "FALSE" for the stylesheet.
            writer.WriteAttributeString("Sessions", _reportParams.Sessions.ToString().ToUpper());
            writer.WriteAttributeString("Lessons", _reportParams.Lessons.ToString().ToUpper());
            writer.WriteAttributeString("Title", _reportParams.ReportTitle.ToString());

            writeSubject(writer);

            writer.WriteEndElement();
        }

        private void writeSubject(XmlTextWriter writer)
        {
            XmlDocument subjectsXmlDoc = new XmlDocument();
            // Subjects must parse as an XML document. Each "row" element at any depth becomes a
            // Subject carrying its subject_code and description attributes.
            subjectsXmlDoc.LoadXml(_reportParams.Subjects.ToString());
            writer.WriteStartElement("Subjects");

            XmlNodeList nodeList = subjectsXmlDoc.GetElementsByTagName("row");

            foreach (XmlNode subjectNode in nodeList)
            {
                writer.WriteStartElement("Subject");
                writer.WriteAttributeString("SubjectCode", subjectNode.Attributes["subject_code"].Value.ToString());
                writer.WriteAttributeString("Description", subjectNode.Attributes["description"].Value.ToString());
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }



        #endregion

        #region Internal Data
        /// <summary>
        /// Set in the constructor and refreshed by Populate and PopulateAddtionalReportCriteria;
        /// GenerateXml and its helpers read it.
        /// </summary>
        private MinutesLateReportParams _reportParams;

		#endregion

		#region private members

        private string m_ReportNames;
        private string m_Reports;
        #endregion

        #region Public Properties

        /// <summary>
        /// These properties return null until Populate has run.
        /// </summary>
        public ATWReportAttendees ATWReportAttendees
        {
            get
            {
                return reportAttendees;
            }
        }

        public ATWMinutesLates ATWMinutesLates
        {
            get
            {
                return atwMinutesLates;
            }
        }
        #endregion

        #region Public Members

        ATWReportAttendees reportAttendees;
        ATWMinutesLates atwMinutesLates;

        #endregion
    }
}
