/*
 * Produces the XML data for a missed-curriculum report. Populate runs a stored procedure with the
 * date range and scope (marked sessions only), a value-range mode and a count. It expects five
 * result tables: group memberships, the largest lesson count, missed sessions with their lessons
 * and tutors, attendee details and per-group missing-mark counts. It returns false with a status
 * message when no missed sessions come back; otherwise it returns whether any attendee was loaded,
 * posting a message when missing marks exist. GenerateXml writes a Columns block sized to the
 * lesson count, a Header of BaseGroup elements holding attendees and their missed sessions, and a
 * Parameter element.
 */
using System;
using System.Data;
using System.Reflection;
using System.Xml;
using System.Xml.Xsl;
using System.IO;


using SYMETRO.Entities;


namespace SYMETRO.Processes
{
    /// <summary>
    /// Report process listing the sessions and lessons missed by attendees.
    /// </summary>
    class MissedCurriculumProcess : ATWAbstractXMLReport
	{
		#region Constructor

        /// <summary>
        /// The constructor does no setup; parameters and data are read in Populate.
        /// </summary>
        public MissedCurriculumProcess()
        {
        }

        /// <summary>
        /// These properties return null until Populate has assigned the matching collection.
        /// </summary>
        public ATWReportAttendeeDetailCollection ATWReportAttendees
        {
            get
            {
                return m_ReportAttendees;
            }
        }

        public ATWReportGroups MissingMarks
        {
            get
            {
                return m_MissingMarks;
            }
        }

        public MissedCurriculumCollection MissedCurriculum
        {
            get
            {
                return m_MissedCurriculumCollection;
            }
        }

        public StudentSessionCountbyGroupCollection MembershipCollection
        {
            get
            {
                return m_membershipCollection;
            }
        }
        #endregion

        #region Public Methods

        [DatabaseCommand("symetro.att_pix_Missed_Curriculum_Report")]
		public override bool Populate()
		{
			string scopeXML = null;

			
			// The parameters are read with "as", so GenerateXml relies on this call having
			// assigned m_ReportParams first.
			m_ReportParams = ReportParams as SessionMissingMarksParams;
            
            DateRangeAndScope scopedate;
            scopedate = m_ReportParams.DateRange;
			// SessionsOnly is set on the DateRange before ToXML builds the scope XML sent to the
			// procedure.
			scopedate.SessionsOnly = true;
            if(scopedate != null)
            {
                scopeXML = scopedate.ToXML().OuterXml;
            }

            using(IDbCommand command = createDatabaseCommandFromAttribute())
			{	
				command.CommandType = CommandType.StoredProcedure;
				// CommandTimeout is measured in seconds, so this query is allowed 500 seconds.
				command.CommandTimeout = 500;
                addCommandParameter(command, "@scope_xml", scopeXML);
                // The value-range mode and count are sent as they are; GenerateXml later turns the
                // same pair into the ScopeSelected text.
                addCommandParameter(command, "@valuerange", m_ReportParams.ValueRange);
                addCommandParameter(command, "@value", m_ReportParams.Count);
                using(DataSet retrievedDataSet = Cache.CurrentDatabase.RetrieveDataSet(command))
				{
                    // Any other table count aborts here, before the fixed TABLE_ indexes below are
                    // used.
                    if (retrievedDataSet.Tables.Count != EXPECTED_TABLE_COUNT)
                    {
                        throw new InvalidOperationException(INVALID_TABLES_MESSAGE);
                    }
                    m_membershipCollection = new StudentSessionCountbyGroupCollection();
                    if (retrievedDataSet.Tables[TABLE_MEMBERSHIP].Rows.Count > 0)
                    {
                        m_membershipCollection.Populate(retrievedDataSet.Tables[TABLE_MEMBERSHIP], InformationDomainEnum.Database);
                    }

                    // The lesson count comes from the first cell of the first row. If that table
                    // is empty or the cell is DBNull, m_MaxLessons keeps its previous value (0 on
                    // a new instance), and then no Period columns are produced.
                    if (retrievedDataSet.Tables[TABLE_MAXLESSONTUTOR].Rows.Count > 0)
                    {
                        if (!retrievedDataSet.Tables[TABLE_MAXLESSONTUTOR].Rows[0].IsNull(0))
                        {
                            m_MaxLessons = Convert.ToInt32(retrievedDataSet.Tables[TABLE_MAXLESSONTUTOR].Rows[0][0].ToString());
                        }
                    }
                    // When there are no missed-curriculum rows, the call returns false before
                    // attendees and missing marks are loaded. Those fields keep the values from
                    // any earlier call, which is null on a fresh instance.
                    m_MissedCurriculumCollection = new MissedCurriculumCollection();
                    if (retrievedDataSet.Tables[TABLE_LESSONSTUTORS].Rows.Count > 0)
                    {
                        m_MissedCurriculumCollection.Populate(retrievedDataSet.Tables[TABLE_LESSONSTUTORS], InformationDomainEnum.Database);
                    }
                    else
                    {
                        Cache.StatusMessage(NO_RECORDS_EXIST);
                        return false;
                    }


                    m_ReportAttendees = new ATWReportAttendeeDetailCollection();
                    if (retrievedDataSet.Tables[TABLE_ATTENDEE].Rows.Count > 0)
                    {
                        m_ReportAttendees.Populate(retrievedDataSet.Tables[TABLE_ATTENDEE], InformationDomainEnum.Database);
                    }

                    // Each group's MissingMarkCount is added into m_MissingMarksCount so the
                    // status message below can choose its wording.
                    m_MissingMarks = new ATWReportGroups();
                    if (retrievedDataSet.Tables[TABLE_MISSING_MARKS].Rows.Count > 0)
                    {
                            m_MissingMarks.Populate(retrievedDataSet.Tables[TABLE_MISSING_MARKS], InformationDomainEnum.Database);
                        foreach (ATWReportGroup group in m_MissingMarks)
                        {
                            m_MissingMarksCount += group.MissingMarkCount;
                        }
                    }
                    // The message is chosen from the total, and only when attendees and groups
                    // exist. For example, a total of 3 gives the plural message, 1 gives the
                    // singular one and 0 gives none.
                    if (m_ReportAttendees != null && m_ReportAttendees.Count > 0 && m_MissingMarks.Count > 0)
                    {
                        if (m_MissingMarksCount > 1)
                        {
                                Cache.StatusMessage(MISSING_MARKS_MESSAGE);
                        }
                        else if (m_MissingMarksCount == 1)
                        {
                            Cache.StatusMessage(MISSING_MARK_MESSAGE);
                        }   
                    }

                    // Returns true when at least one attendee detail row was loaded.
                    return m_ReportAttendees != null && m_ReportAttendees.Count > 0 ? true : false;
				}
			}
			
		}
		#endregion //ATWAbstractXMLReport

        #region Internal Data
        private SessionMissingMarksParams m_ReportParams;
        #endregion

        #region private members

        private string m_ReportNames;
        private string m_Reports;
        private ATWReportAttendeeDetailCollection m_ReportAttendees;
        private MissedCurriculumCollection m_MissedCurriculumCollection;
        private ATWReportGroups m_MissingMarks;
        private StudentSessionCountbyGroupCollection m_membershipCollection;
        #endregion

		#region Report Xml Generation
        /// <summary>
        /// Built by GenerateXml before writeParameters writes it as ScopeSelected.
        /// </summary>
        private string displayRange = string.Empty; 
        private const string MISSED_CURRICULUM_LOAD = "symetro.att_pix_Missed_Curriculum_Report";
        private const string REPORT_NAME = "Missed Curriculum";
        private const string XSL_NAME = "MissedCurriculum.xsl";
        private const string NO_RECORDS_EXIST = "No records found for the selected scope.";
		private const string MISSING_MARKS_MESSAGE = "Missing marks have been found.";
        private const string MISSING_MARK_MESSAGE = "Missing mark has been found.";

        private const string INVALID_TABLES_MESSAGE = "Invalid number of tables returned from database.";

        /// <summary>
        /// Result-set positions expected from the procedure; they must agree with
        /// EXPECTED_TABLE_COUNT.
        /// </summary>
        private const int TABLE_MEMBERSHIP = 0;
        private const int TABLE_MAXLESSONTUTOR = 1;
        private const int TABLE_LESSONSTUTORS = 2;
        private const int TABLE_ATTENDEE = 3;
        private const int TABLE_MISSING_MARKS = 4;

        private const int EXPECTED_TABLE_COUNT = 5;
        
        /// <summary>
        /// The number of Period columns; it also sizes the lesson and tutor arrays in
        /// writeLessonsTutorInfo.
        /// </summary>
        private int m_MaxLessons;
        /// <summary>
        /// Running total of missing marks over all groups, used to choose the status message in
        /// Populate.
        /// </summary>
        private int m_MissingMarksCount;
        	/// <summary>
		/// Returns an String array of predefined report names.
		/// </summary>
		/// <returns>string array of predefined report names.</returns>
		public override string[] PredefinedReports()
		{
            string[] predefineds = null;

                // Sets the one report name and stylesheet; PredefinedReport loads its stylesheet
                // from m_Reports.
                m_ReportNames = null;
                m_Reports = null;

                m_ReportNames = REPORT_NAME;
                m_Reports = XSL_NAME;

                predefineds = new string[]{ m_ReportNames };
            
			return predefineds;
		}

        
        /// <summary>
        /// Returns an Xslt transform object of the report stylesheet.
        /// </summary>
        /// <param name="iIndex">index of the predefined report.</param>
        /// <returns>Xslt transform object of the required stylesheet.</returns>
        public override XslTransform PredefinedReport(int iIndex)
        {
            Assembly executingAssemblyInfo  = this.GetType().Assembly;
            // The resource name is the namespace prefix plus XSL_NAME, for example
            // SYMETRO.Processes.Reports.MissedCurriculum.xsl.
            Stream XMLStream                = executingAssemblyInfo.GetManifestResourceStream("SYMETRO.Processes.Reports." + m_Reports);

	        XslTransform XSLTransform       = new XslTransform();
	        XSLTransform.Load(new XmlTextReader(XMLStream), null, executingAssemblyInfo.Evidence);
			
	        return XSLTransform;
        }

		/// <summary>
		/// Generates the XML data used by the missed curriculum report stylesheet.
		/// </summary>
		/// <param name="writer"></param>
		public override void GenerateXml(XmlTextWriter writer)
		{

            // The column skeleton is written before Header so that it uses the same m_MaxLessons
            // value as every Periods row.
            generateColumns(writer);

            int id = 0;
            displayRange = string.Empty;
            // Builds the range text from the mode and count. For example, AtLeast with Count 3
            // gives "At least 3 sessions", and with Count 1 gives "At least 1 session". A Count of
            // 0 or less leaves just "At least ", and a mode outside these four leaves the text
            // empty.
            if (m_ReportParams.ValueRange == ReportValueRangeEnum.Any)
            {
                displayRange = "Any sessions";
            }
            else if (m_ReportParams.ValueRange == ReportValueRangeEnum.AtLeast)
            {
                displayRange = string.Empty;
                displayRange = "At least ";
                if (m_ReportParams.Count > 1)
                {
                    displayRange += m_ReportParams.Count + " sessions";
                }
                else if (m_ReportParams.Count == 1)
                {
                    displayRange += m_ReportParams.Count + " session";                  
                }
            }
            else if (m_ReportParams.ValueRange == ReportValueRangeEnum.Exactly)
            {
                displayRange = string.Empty;
                displayRange = "Exactly ";
                if (m_ReportParams.Count > 1)
                {
                    displayRange += m_ReportParams.Count + " sessions";
                }
                else if (m_ReportParams.Count == 1)
                {
                    displayRange += m_ReportParams.Count + " session";
                }

            }
            else if (m_ReportParams.ValueRange == ReportValueRangeEnum.LessThan)
            {
                displayRange = string.Empty;
                displayRange = "Less than ";
                if (m_ReportParams.Count > 1)
                {
                    displayRange += m_ReportParams.Count + " sessions";
                }
                else if (m_ReportParams.Count == 1)
                {
                    displayRange += m_ReportParams.Count + " session";
                }
            }

            writer.WriteStartElement("Header");
            // For each selected base group, ShortName is written as the description, but the full
            // Description is passed to writeAttendeeReport. Otherwise one BaseGroup with ID 0,
            // labelled "Individual Students", is written.
            if (m_ReportParams.DateRange.SelectedBrowserGroups is ATWBaseGroups)
            {
                
                foreach (ATWBaseGroup attGrp in m_ReportParams.DateRange.SelectedBrowserGroups)
                {
                    id = attGrp.BaseGroupID;
                    string description = attGrp.Description;
                    writer.WriteStartElement("BaseGroup");
                    writer.WriteAttributeString("BaseGroupDescription", attGrp.ShortName);
                    writeMissingMarks(writer,id);
                    writer.WriteStartElement("Attendees");
                    writeAttendeeReport(writer, id, description);
                    writer.WriteEndElement();
                    writer.WriteEndElement();
                 }
            }
            else
            {
                writer.WriteStartElement("BaseGroup");
                
                // writeAttendeeReport recognises this exact text and then lists memberships
                // without filtering by group.
                writer.WriteAttributeString("BaseGroupDescription", "Individual Students");
                writeMissingMarks(writer, 0);
                writer.WriteStartElement("Attendees");
                writeAttendeeReport(writer,0, "Individual Students");
                writer.WriteEndElement();
                writer.WriteEndElement();
            }
            
			writer.WriteEndElement();

            writeParameters(writer);
		}

        /// <summary>
        /// Writes one Attendee for each membership whose person has missed-curriculum rows,
        /// following the membership collection's order. In group mode, only memberships whose
        /// GroupId equals id are included.
        /// </summary>
        private void writeAttendeeReport(XmlTextWriter writer, int id, string description)
        {
            string strAllBaseGroups = string.Empty;
            if (description == "Individual Students")
            {
                foreach (StudentSessionCountbyGroup studentMembership in m_membershipCollection)
                {
                    if (m_MissedCurriculumCollection.ExistsPerson(studentMembership.PersonId))
                    {
                        writeAttendeeInfo(writer, studentMembership.PersonId);
                    }
                }
            }
            else
            {
                foreach (StudentSessionCountbyGroup studentMembership in m_membershipCollection)
                {
                    if (studentMembership.GroupId == id && m_MissedCurriculumCollection.ExistsPerson(studentMembership.PersonId))
                    {
                        writeAttendeeInfo(writer, studentMembership.PersonId);
                    }
                }
            }

        }

        /// <summary>
        /// Uses the first attendee detail whose PersonID matches and stops there. A person without
        /// a detail row writes nothing.
        /// </summary>
        private void writeAttendeeInfo(XmlTextWriter writer, int personId)
        {
            foreach (ATWReportAttendeeDetail atwAttwndee in m_ReportAttendees)
            {
                if (atwAttwndee.PersonID == personId)
                {
                    writer.WriteStartElement("Attendee");
                        writer.WriteAttributeString("DisplayName", atwAttwndee.DisplayName);
                        writer.WriteAttributeString("RegGroup", atwAttwndee.CurrentRegistrationGroupAttribute.Value);
                        writer.WriteAttributeString("House", atwAttwndee.HouseAttribute.Value);
                        writeLessonsTutorInfo(writer, personId);
                    writer.WriteEndElement();
                    break;
                }
            }   
        }

        private void writeLessonsTutorInfo(XmlTextWriter writer, int personId)
        {
            // dateTime starts at DateTime's default value, so a person's first missed session
            // always differs from it and gets written.
            DateTimeAttribute dateTimeAttribute = new DateTimeAttribute(InformationDomainEnum.Currently);
            DateTime dateTime = new DateTime();
            // This array is replaced by the collection's result for each session that is written.
            string[] strLessonTutor = new string[m_MaxLessons];

            writer.WriteStartElement("MissedCurriculum");

            foreach (MissedCurriculum missedCurriculum in m_MissedCurriculumCollection)
            {
                // Only a repeat of the session most recently written for this person is skipped. A
                // run of rows sharing one session therefore becomes a single MissedSessions
                // element.
                if (missedCurriculum.PersonId == personId && missedCurriculum.Session != dateTime)
                {
                    writer.WriteStartElement("MissedSessions");
                    dateTime = missedCurriculum.Session;

                    writer.WriteStartElement("Session");
                        // The day is shortened to the first two letters of its English DayOfWeek
                        // name, so Monday becomes "Mo". It is followed by the date and the
                        // culture's AM/PM designator from "tt".
                        writer.WriteString(missedCurriculum.Session.DayOfWeek.ToString().Substring(0,2) + " " + missedCurriculum.SessionAttribute.Value.ToString("dd/MM/yyyy tt"));
                    writer.WriteEndElement();
                    // Fetches this person's lessons and tutors for the session, one entry per
                    // column.
                    strLessonTutor = m_MissedCurriculumCollection.returnLessonAndTutorForSession(personId, dateTime,m_MaxLessons);
                    int counter = 0;
                    writer.WriteStartElement("Periods");
                    // Writes exactly m_MaxLessons Period elements, so every row lines up with the
                    // Columns header.
                    for (; counter < m_MaxLessons; counter++)
                    {
                        writer.WriteStartElement("Period");
                        writer.WriteString(strLessonTutor[counter].ToString());
                        
                        writer.WriteEndElement();
                    }
                    writer.WriteEndElement();
                    writer.WriteEndElement();
                }
            }
            writer.WriteEndElement();
        }

        private void writeParameters(XmlTextWriter writer)
        {
            writer.WriteStartElement("Parameter");
            writer.WriteAttributeString("StartDate", m_ReportParams.DateRange.StartDate.ToString("dd/MM/yyyy"));
            writer.WriteAttributeString("EndDate", m_ReportParams.DateRange.EndDate.ToString("dd/MM/yyyy"));
            writer.WriteAttributeString("Title", m_ReportParams.ReportTitle.ToString());
            // ShowHouse is taken from the attendance cache's setup attribute, converted with
            // ToString.
            writer.WriteAttributeString("ShowHouse", AttendanceCache.Instance.AtwSetup.ShowHouseAfterNameAttribute.ToString());
            writer.WriteAttributeString("Scope", m_ReportParams.DateRange.SelectedScope.Description.ToString());
            writer.WriteAttributeString("ScopeSelected", displayRange);
            // MaxColumns equals the number of Period elements written in Columns and in each
            // session.
            writer.WriteAttributeString("MaxColumns", m_MaxLessons.ToString());

            writer.WriteEndElement();
        }

        /// <summary>
        /// For ID 0, the counts of all groups are summed into one MissingMark attribute. Otherwise
        /// the attribute is written from the group with the matching ID, and it is omitted if no
        /// group matches.
        /// </summary>
        private void writeMissingMarks(XmlTextWriter writer, int id)
        {
            int count = 0;
            if (id == 0)
            {
                foreach (ATWReportGroup mgroup in m_MissingMarks)
                {

                    count += mgroup.MissingMarkCount;
                }

                writer.WriteAttributeString("MissingMark", count.ToString());
            }
            else
            {
                foreach (ATWReportGroup mgroup in m_MissingMarks)
                {
                    if (mgroup.ID == id)
                    {
                        writer.WriteAttributeString("MissingMark", mgroup.MissingMarkCount.ToString());
                    }
                }
            }

        }

        /// <summary>
        /// Writes one empty Period element per lesson column, so an m_MaxLessons of 6 gives six
        /// Period elements.
        /// </summary>
        private void generateColumns(XmlTextWriter writer)
        {
            writer.WriteStartElement("Columns");

            writer.WriteStartElement("Periods");
            for (int columns = 0; columns < m_MaxLessons; columns++)
            {
                writer.WriteStartElement("Period");
                writer.WriteEndElement();
            }
            writer.WriteEndElement();

            writer.WriteEndElement();
        }

        #endregion
    }
}
