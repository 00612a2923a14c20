/*
 * Builds the statutory explanation report in two phases. Populate runs a stored procedure with the
 * serialised date range and scope, the chosen codes, the sessions flag and the teacher ID. It
 * loads the first result table into attendees and the second into explanation records. GenerateXml
 * then writes a Header with BaseGroup and StudentDetails elements, each holding its
 * Statutory_Explanations, followed by a Parameter element of criteria. GenerateXml reads fields
 * that only Populate sets, so Populate must run first, and PredefinedReports must run before
 * PredefinedReport, which needs the XSL name it stores.
 */
using System;
using System.Data;
using System.IO;
using System.Reflection;
using System.Xml;
using System.Xml.Xsl;
using SYMETRO.Entities;
using SYMETRO.XMLServices;

namespace SYMETRO.Processes
{
    internal class StatutoryExplanationReportProcess : ATWAbstractXMLReport
    {
        #region Constants
        /// <summary>
        /// Named by the DatabaseCommandAttribute on Populate, so the command built there targets
        /// this stored procedure.
        /// </summary>
        private const string COMMENTS_REPORT = "symetro.att_pix_statutory_explanations_report";
        private const string TEACHER_NAMES = "symetro.att_pix_CommentsReportParams_Teacher_Names";
        /// <summary>
        /// Positions of the result sets in the dataset Populate receives: attendees first,
        /// explanation records second.
        /// </summary>
        private const int TABLE_ATTENDEES = 0;
        private const int TABLE_COMMENTS = 1;
        private const string REPORT_NAME = "Statutory Explanation Report";
        private const string XSL_NAME = "StatutoryExplanationReport.xsl";
        #endregion

        #region Fields
        /// <summary>
        /// Set by Populate; read by writeData and GroupbyIndividualStudents to emit StudentDetails
        /// elements.
        /// </summary>
        private ATWReportAttendees atwReportAttendees;
        private ATWMinutesLates comments;
        /// <summary>
        /// Captured in Populate and reused by writeParameters for the start and end dates.
        /// </summary>
        private DateRangeAndScope dras;
        private StatExplanationReportParams _reportParams;
        private ChosenCodeMarks m_ChosenCodeMarks;
        #endregion
        #region Constructors
        public StatutoryExplanationReportProcess()
        {
            // Sets XmlReporter to write UTF-16 (Encoding.Unicode) as soon as an instance is
            // constructed.
            XmlReporter.XmlEncoding = System.Text.Encoding.Unicode;
        }
        #endregion

        #region PublicProperties

        public ChosenCodeMarks ChosenCodeSessions
        {
            get
            {
                return m_ChosenCodeMarks;
            }
        }
        #endregion PublicProperties

        #region Generate XML

        /// <summary>
        /// Populates the report data.
        /// </summary>
        [DatabaseCommandCreator.DatabaseCommandAttribute(COMMENTS_REPORT)]
        public override bool Populate()
        {
            // ReportParams must be a StatExplanationReportParams; otherwise the as-cast yields
            // null and the next line throws.
            _reportParams = this.ReportParams as StatExplanationReportParams;
            dras = _reportParams.DateRange;
            if (_reportParams.DateRange == null)
                throw new ArgumentNullException("Date range and scope is null");
            // Set before serialising, so the scope XML sent to the procedure carries the
            // sessions-only choice.
            dras.SessionsOnly = _reportParams.Sessions;
            string dateRangeAndScopeXml = _reportParams.DateRange.ToXML().OuterXml;

            using (IDbCommand command = this.createDatabaseCommandFromAttribute())
            {
                command.CommandType = CommandType.StoredProcedure;
                // CommandTimeout is in seconds, so the query may run for up to 500 seconds.
                command.CommandTimeout = 500;
                // command parameters
                DatabaseCommandCreator.addCommandParameter(command, "@scope_xml", dateRangeAndScopeXml);
                DatabaseCommandCreator.addCommandParameter(command, "@codes_xml", _reportParams.CodesXml);
                // The procedure takes the sessions flag as an integer, 1 for true and 0 for false.
                DatabaseCommandCreator.addCommandParameter(command, "@sessions", _reportParams.Sessions ? 1 : 0);
                DatabaseCommandCreator.addCommandParameter(command, "@teacher_id", _reportParams.TeacherID);

                using (DataSet dataset = Cache.CurrentDatabase.RetrieveDataSet(command))
                {
                    atwReportAttendees = new ATWReportAttendees();

                    // With no attendee rows a no-results message is shown, but the method still
                    // goes on to load the explanation table.
                    if (dataset.Tables[TABLE_ATTENDEES].Rows.Count > 0)
                    {
                        atwReportAttendees.Populate(dataset.Tables[TABLE_ATTENDEES], InformationDomainEnum.ApplicationServer);
                        Cache.StatusMessage(" ", UserMessageEventEnum.OK);
                    }
                    else
                    {
                        Cache.StatusMessage("No statutory explanations for any of the students in the selected scope.", UserMessageEventEnum.OK);
                    }


                    // Created even when the second table is empty, so WriteComments and
                    // GroupbyIndividualStudents can iterate it without a null check.
                    comments = new ATWMinutesLates();
                    if (dataset.Tables[TABLE_COMMENTS].Rows.Count > 0)
                    {
                        comments.Populate(dataset.Tables[TABLE_COMMENTS], InformationDomainEnum.ApplicationServer);
                    }

                }
            }

            // Only the attendee count decides the result; explanation rows alone never make the
            // report available.
            return (atwReportAttendees != null && atwReportAttendees.Count > 0);
        }

        [DatabaseCommandCreator.DatabaseCommandAttribute(TEACHER_NAMES)]
        public override void PopulateAddtionalReportCriteria()
        {
            _reportParams = this.ReportParams as StatExplanationReportParams;
            DateRangeAndScope drasReportParams = _reportParams.DateRange;
            // Both dates are read from this object, so a missing date range is rejected before any
            // database call.
            if (drasReportParams == null)
                throw new ArgumentNullException("Date range and scope is null");
            using (IDbCommand command = this.createDatabaseCommandFromAttribute())
            {
                command.CommandType = CommandType.StoredProcedure;
                // command parameters
                DatabaseCommandCreator.addCommandParameter(command, "@start_date", drasReportParams.StartDate);
                DatabaseCommandCreator.addCommandParameter(command, "@end_date", drasReportParams.EndDate);

                using (DataSet dataset = Cache.CurrentDatabase.RetrieveDataSet(command))
                {
                    // Builds the teacher list from the first table, then inserts an "All Staff"
                    // entry at index 0 so it comes first in the list.
                    _reportParams.Teachers = new PersonSummaryCollection(dataset.Tables[0]);
                    PersonSummary teacher = new PersonSummary();
                    teacher.Surname = "All Staff";
                    _reportParams.Teachers.Insert(0,teacher);
                }
            } 
        }

        public ATWMinutesLates Comments
        {
            get
            {
                return comments;
            }

        }

        public ATWReportAttendees ATWReportAttendees
        {
            get
            {
                return atwReportAttendees;
            }
        }
        
        /// <summary>
        /// Writes the Header element, then a sibling Parameter element.
        /// </summary>
        public override void GenerateXml(System.Xml.XmlTextWriter writer)
        {
            writer.WriteStartElement("Header");

            // For any scope other than INDIVL, each selected browser item is treated as an
            // ATWBaseGroup and gets its own BaseGroup element with its ID. For INDIVL, one
            // BaseGroup with ID 0 and the scope description is written, and the items are read as
            // ATWAttendee in GroupbyIndividualStudents.
            if (_reportParams.DateRange.SelectedScope.Code != "INDIVL")
            {
                foreach (ATWBaseGroup abs in _reportParams.DateRange.SelectedBrowserGroups)
                {
                    int key = abs.BaseGroupID;
                    writer.WriteStartElement("BaseGroup");
                    writer.WriteAttributeString("BaseGroupID", key.ToString());
                    writer.WriteAttributeString("BaseGroupDescription", abs.Description);
                    writeData(key, writer);
                    writer.WriteEndElement();
                }
            }
            else
            {
                int key = 0;
                writer.WriteStartElement("BaseGroup");
                writer.WriteAttributeString("BaseGroupID", key.ToString());
                writer.WriteAttributeString("BaseGroupDescription", _reportParams.DateRange.SelectedScope.Description.ToString());
                GroupbyIndividualStudents(writer);
                writer.WriteEndElement();

            }
            // Closes Header before writeParameters, so Parameter becomes a sibling of Header
            // rather than a child.
            writer.WriteEndElement();

            writeParameters(writer);
        }

        /// <summary>
        /// Writes the parameters.
        /// </summary>
        /// <param name="writer">The writer.</param>
        private void writeParameters(XmlTextWriter writer)
        {
            // Stays empty when no teacher in the list has an ID equal to TeacherID.
            string supervisor = string.Empty;
            writer.WriteStartElement("Parameter");
            // In a .NET format string "/" becomes the current culture's date separator.
            writer.WriteAttributeString("StartDate", dras.StartDate.ToString("dd/MM/yyyy"));
            writer.WriteAttributeString("EndDate", dras.EndDate.ToString("dd/MM/yyyy"));
            writer.WriteAttributeString("Title", _reportParams.ReportTitle.ToString());
            writer.WriteAttributeString("ScopeType", _reportParams.DateRange.SelectedScope.ToString());
            writer.WriteAttributeString("SessionsandLessons", _reportParams.SessionsandLessonsAttribute.Value.ToString());
            // The escaped t is literal and "a" is not a format specifier, so the output is the
            // date, the word "at", then 24-hour time.
            writer.WriteAttributeString("Report_Run_date", System.DateTime.Now.ToString("dd/MM/yyyy a\\t HH:mm"));
            writer.WriteAttributeString("Report_Run_By", Cache.CurrentUser.Login.ToString());
            PersonSummaryCollection teachers = _reportParams.Teachers;
            // Linear search that stops at the first teacher whose ID equals TeacherID.
            foreach (PersonSummary person in teachers)
            {
                if (person.ID == _reportParams.TeacherID)
                {
                    supervisor = person.ChosenAbbreviatedName;
                    break;
                }
            }
            writer.WriteAttributeString("SupervisorName", supervisor.ToString());
            // The Codes element is written inside Parameter, before Parameter is closed.
            writeSelectedCodes(writer);
            writer.WriteEndElement();

        }
        
        /// <summary>
        /// Writes the data.
        /// </summary>
        /// <param name="baseGroupId">The base group id.</param>
        /// <param name="writer">The writer.</param>
        private void writeData(int baseGroupId, XmlTextWriter writer)
        {
            int personID;

            // Scans every attendee for each group, writing a StudentDetails element only for rows
            // whose GroupID equals the group being written.
            for (int i = 0; i < atwReportAttendees.Count; i++)
            {
                if (atwReportAttendees[i].GroupID == baseGroupId)
                {
                    personID = atwReportAttendees[i].StudentIDAttribute.Value;
                    writer.WriteStartElement("StudentDetails");
                    writer.WriteAttributeString("PersonIDAttribute", atwReportAttendees[i].StudentIDAttribute.Value.ToString());
                    writer.WriteAttributeString("ChosenNameAttribute", atwReportAttendees[i].DisplayName);
                    writer.WriteAttributeString("Forename", atwReportAttendees[i].LegalForename);
                    writer.WriteAttributeString("Surname", atwReportAttendees[i].Surname);
                    writer.WriteAttributeString("LegalSurnameAttribute", atwReportAttendees[i].LegalSurname);
                    writer.WriteAttributeString("RegGroup", atwReportAttendees[i].CurrentRegistrationGroup);
             
                    // Explanations are nested inside the StudentDetails element, which is closed
                    // only after they are written.
                    WriteComments(personID, baseGroupId, writer);
                    writer.WriteEndElement();
                }
            }
        }
        
        /// <summary>
        /// Writes the comments.
        /// </summary>
        /// <param name="personId">The person id.</param>
        /// <param name="baseGroupId">The base group id.</param>
        /// <param name="writer">The writer.</param>
        private void WriteComments(int personId, int baseGroupId, System.Xml.XmlTextWriter writer)
        {
            foreach(ATWMinutesLate itr in comments)
            {
                // Matching on both group and person means a student listed under two groups shows,
                // in each group, only the explanations recorded against that group.
                if (itr.BaseGroupID == baseGroupId && itr.PersonID == personId)
                {
                    writer.WriteStartElement("Statutory_Explanations");
                    writer.WriteAttributeString("ClassName", itr.EventDesc.ToString());
                    writer.WriteAttributeString("TeacherName", itr.TeacherName.ToString());
                    writer.WriteAttributeString("EventStart", itr.EventStart.ToString("dd/MM/yyyy"));
                    writer.WriteAttributeString("PeriodNumber", itr.LessonSession.ToString());
                    writer.WriteAttributeString("Code", itr.Mark.ToString());
                    writer.WriteAttributeString("Statutory_Explanation", itr.Comments.ToString());
                    writer.WriteEndElement();
                }
            }
        }

        /// <summary>
        /// Explanations here are matched on person alone, not group. A StudentDetails element is
        /// written for every attendee row with the selected student's ID. For example, a student
        /// with two attendee rows and three explanation records gets two StudentDetails elements,
        /// each holding all three explanations.
        /// </summary>
        public void GroupbyIndividualStudents(XmlTextWriter writer)
        {
            // This foreach casts each selected item to ATWAttendee, so it depends on the INDIVL
            // branch of GenerateXml passing individual students.
            foreach (ATWAttendee attendee in _reportParams.DateRange.SelectedBrowserGroups)
            {
                int personID = attendee.StudentIDAttribute.Value;

                for (int i = 0; i < atwReportAttendees.Count; i++)
                {
                    if (atwReportAttendees[i].StudentIDAttribute.Value == personID)
                    {
                        writer.WriteStartElement("StudentDetails");
                        writer.WriteAttributeString("PersonIDAttribute", atwReportAttendees[i].StudentIDAttribute.Value.ToString());
                        writer.WriteAttributeString("ChosenNameAttribute", atwReportAttendees[i].DisplayName);
                        writer.WriteAttributeString("Forename", atwReportAttendees[i].LegalForename);
                        writer.WriteAttributeString("Surname", atwReportAttendees[i].Surname);
                        writer.WriteAttributeString("LegalSurnameAttribute", atwReportAttendees[i].LegalSurname);
                        writer.WriteAttributeString("RegGroup", atwReportAttendees[i].CurrentRegistrationGroup);
                        foreach (ATWMinutesLate itr in comments)
                        {
                            if (itr.PersonID == personID)
                            {
                                writer.WriteStartElement("Statutory_Explanations");
                                writer.WriteAttributeString("ClassName", itr.EventDesc.ToString());
                                writer.WriteAttributeString("TeacherName", itr.TeacherName.ToString());
                                writer.WriteAttributeString("EventStart", itr.EventStart.ToString("dd/MM/yyyy"));
                                writer.WriteAttributeString("PeriodNumber", itr.LessonSession.ToString());
                                writer.WriteAttributeString("Code", itr.Mark.ToString());
                                writer.WriteAttributeString("Statutory_Explanation", itr.Comments.ToString());
                                writer.WriteEndElement();
                            }
                        }
                        
                        writer.WriteEndElement();
                    }
                }
               
            }    
        }
        
        private void writeSelectedCodes(XmlWriter writer)
        {
            // Parses CodesXml as an XML document and copies every element named "row", at any
            // depth, into Code elements.
            XmlDocument xDoc = new XmlDocument();
            xDoc.LoadXml(_reportParams.CodesXml.ToString());
            writer.WriteStartElement("Codes"); 
            System.Xml.XmlNodeList nodes = xDoc.GetElementsByTagName("row");
            foreach (System.Xml.XmlNode node in nodes)
            {
                writer.WriteStartElement("Code");
                // Each row must carry both code and CodeDescription attributes; a missing one
                // makes the indexer return null and reading Value throws.
                writer.WriteAttributeString("Code", node.Attributes["code"].Value.ToString());
                writer.WriteAttributeString("CodeDescription", node.Attributes["CodeDescription"].Value.ToString());
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }

        #endregion

        #region IReportable
        private String m_ReportNames;
        /// <summary>
        /// Filled by PredefinedReports and read by PredefinedReport to build the resource name.
        /// </summary>
        private String m_Reports;

        #region PublicMethods

        /// <summary>
        /// Resets both fields and then sets them to the constants, so the result is always a
        /// single-element array naming this report.
        /// </summary>
        public override string[] PredefinedReports()
        {
            string[] reportNames = null;
            m_ReportNames = null;
            m_Reports = null;

            // Use inital values.
            m_ReportNames = REPORT_NAME;
            m_Reports = XSL_NAME;

            reportNames = new string[] { m_ReportNames };

            return reportNames;
        }

        /// <summary>
        /// Builds the resource name from m_Reports, e.g.
        /// "SYMETRO.Processes.Reports.StatutoryExplanationReport.xsl", so PredefinedReports must
        /// have run first.
        /// </summary>
        public override System.Xml.Xsl.XslTransform PredefinedReport(int iIndex)
        {
            Assembly a = this.GetType().Assembly;
            Stream file = a.GetManifestResourceStream("SYMETRO.Processes.Reports." + m_Reports);
            
            XslTransform xt = new XslTransform();

            // Loads the embedded stylesheet with a null resolver and the assembly's Evidence.
            xt.Load(new XmlTextReader(file), null, a.Evidence);
            return xt;
        }


        #endregion
        #endregion IReportable
    }
}
