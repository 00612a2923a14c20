/*
 * Builds the Comments Report. One stored procedure returns attendee rows and comment rows for a
 * date range and scope, and GenerateXml turns them into XML that the embedded CommentsReport.xsl
 * stylesheet renders. PopulateAddtionalReportCriteria separately loads the teacher list used as a
 * filter, with an "All Staff" entry placed first. Populate must run before GenerateXml, because
 * GenerateXml reads the parameters, the date range and the two collections that Populate stores in
 * fields. PredefinedReports must run before PredefinedReport, since it sets the stylesheet name
 * that PredefinedReport loads.
 */
using System;
using System.Data;
using System.Reflection;
using System.Xml;
using System.Xml.Xsl;
using SYMETRO.Entities;
using SYMETRO.XMLServices;

namespace SYMETRO.Processes
{
    /// <summary>
    /// Report process for per-student lesson comments, grouped by base group or, when the scope
    /// code is "INDIVL", by each selected student.
    /// </summary>
    internal class CommentsReportProcess : ATWAbstractXMLReport
    {
        #region Fields

        //Stored procs
        private const string COMMENTS_REPORT = "symetro.att_pix_comments_report";
        /// <summary>
        /// Procedure that lists teachers for the start and end dates of the range;
        /// PopulateAddtionalReportCriteria runs it.
        /// </summary>
        private const string TEACHER_NAMES = "symetro.att_pix_CommentsReportParams_Teacher_Names";

        //Table indices
        private const int TABLE_ATTENDEES = 0;
        /// <summary>
        /// Positions of the result sets returned by the report procedure: attendees come first and
        /// comments second.
        /// </summary>
        private const int TABLE_COMMENTS = 1;

        //Report info
        private const string REPORT_NAME = "Comments Report";
        /// <summary>
        /// Name of the embedded stylesheet; PredefinedReport adds the "SYMETRO.Processes.Reports."
        /// prefix to it to form the manifest resource name.
        /// </summary>
        private const string XSL_NAME = "CommentsReport.xsl";

        //Summary entities
        private ATWReportAttendees atwReportAttendees;
        /// <summary>
        /// Comment rows from the second result set; Populate fills it and the XML writers filter it
        /// per student.
        /// </summary>
        private ATWMinutesLates comments;
        /// <summary>
        /// Date range captured by Populate; writeParameters reads its start and end dates from
        /// here.
        /// </summary>
        DateRangeAndScope dras = null;
        /// <summary>
        /// Parameters cast from ReportParams; both Populate and PopulateAddtionalReportCriteria set
        /// it, and every XML writer reads it.
        /// </summary>
        private Entities.CommentsReportParams _reportParams;
        private string m_ReportNames;
        /// <summary>
        /// Stylesheet name, set only in PredefinedReports; PredefinedReport builds the resource
        /// name from it.
        /// </summary>
        private string m_Reports;
        #endregion Fields

        public CommentsReportProcess()
        {
            // Sets the encoding of the reporter's XML output to UTF-16 (Encoding.Unicode) for each
            // new instance.
            XmlReporter.XmlEncoding = System.Text.Encoding.Unicode;
        }

        /// <summary>
        /// Reporting process to Retrieve Comments report
        /// </summary>
        [DatabaseCommand(COMMENTS_REPORT)]
        public override bool Populate()
        {
            _reportParams = ReportParams as Entities.CommentsReportParams;
            dras = _reportParams.DateRange;
            if (_reportParams.DateRange == null)
            throw new ArgumentNullException("Date range and scope is null");
       
            // Copies the sessions choice onto the date range object before ToXML is called on it
            // below.
            dras.SessionsOnly = _reportParams.Sessions;

            string scopeXml = _reportParams.DateRange.ToXML().OuterXml;

            using (IDbCommand command = createDatabaseCommandFromAttribute())
            {
                command.CommandType = CommandType.StoredProcedure;
                // ADO.NET CommandTimeout is in seconds, so this query may run for up to 500
                // seconds.
                command.CommandTimeout = 500;

                DatabaseCommandCreator.addCommandParameter(command, "@scope_xml", scopeXml);

                // The boolean sessions choice is sent as the integer 1 or 0.
                DatabaseCommandCreator.addCommandParameter(command, "@sessions", (_reportParams.Sessions) ? 1 : 0);
                DatabaseCommandCreator.addCommandParameter(command, "@teacher_id", _reportParams.TeacherID);

                // One call returns both result sets; the DataSet is disposed when the block ends,
                // after each collection's Populate has read its table.
                using (DataSet dataSet = Cache.CurrentDatabase.RetrieveDataSet(command))
                {
                    // A new collection is made on every call, so a second run replaces earlier
                    // results; when the attendee table is empty the collection stays empty and
                    // Populate returns false.
                    atwReportAttendees = new ATWReportAttendees();
                    if (dataSet.Tables[TABLE_ATTENDEES].Rows.Count > 0)
                    {
                        atwReportAttendees.Populate(dataSet.Tables[TABLE_ATTENDEES], InformationDomainEnum.AttendanceInformation);
                        // A blank status is posted when attendee rows exist; the "no comments"
                        // text is posted when none do.
                        Cache.StatusMessage(" ");
                    }
                    else
                        Cache.StatusMessage("No comments for any of the students in the selected scope.");

                    // Created even when no comment rows come back, so the loops in the XML writers
                    // run over an empty collection and not a null one.
                    comments = new ATWMinutesLates();
                    if (dataSet.Tables[TABLE_COMMENTS].Rows.Count > 0)
                        comments.Populate(dataSet.Tables[TABLE_COMMENTS], InformationDomainEnum.AttendanceInformation);
                }
            }

            // True only when at least one attendee row came back; comment rows alone do not make
            // the report non-empty.
            return (atwReportAttendees != null && atwReportAttendees.Count > 0);
        }

        /// <summary>
        /// Loads the teachers available for the selected date range
        /// </summary>
        [DatabaseCommand(TEACHER_NAMES)]
        public override void PopulateAddtionalReportCriteria()
        {
            // Stores the parameters in the field as well, so writeParameters can later find the
            // Teachers list set below on the same object.
            _reportParams = ReportParams as Entities.CommentsReportParams;

            DateRangeAndScope scope = _reportParams.DateRange;
            if (scope == null)
                throw new ArgumentNullException("Date range and scope is null");

            using (IDbCommand command = createDatabaseCommandFromAttribute())
            {
                command.CommandType = CommandType.StoredProcedure;

                DatabaseCommandCreator.addCommandParameter(command, "@start_date", scope.StartDate);
                DatabaseCommandCreator.addCommandParameter(command, "@end_date", scope.EndDate);

                using (DataSet dataSet = Cache.CurrentDatabase.RetrieveDataSet(command))
                {
                    // Replaces any earlier teacher list on the parameters; the first result table
                    // becomes the collection.
                    _reportParams.Teachers = new PersonSummaryCollection(dataSet.Tables[0]);
                    PersonSummary allStaff = new PersonSummary();
                    allStaff.Surname = "All Staff";
                    // Inserting at index 0 puts "All Staff" ahead of the teachers from the
                    // database; its ID is whatever a new PersonSummary holds by default.
                    _reportParams.Teachers.Insert(0, allStaff);
                }
            }
        }

        /// <summary>
        /// Gets the ATWMinutesLates containing the comment details
        /// </summary>
        public ATWMinutesLates Comments
        {
            get
            {
                return comments;
            }
        }

        /// <summary>
        /// Gets the collection of attendees
        /// </summary>
        public ATWReportAttendees ATWReportAttendees
        {
            get
            {
                return atwReportAttendees;
            }
        }

        /// <summary>
        /// Writes a Header element that holds BaseGroup elements, each with StudentDetails and
        /// nested Comments, and then a Parameter element as Header's sibling. For example, two
        /// selected base groups give two BaseGroup elements, and each lists only the attendees
        /// whose GroupID equals that group's ID.
        /// </summary>
        public override void GenerateXml(XmlTextWriter writer)
        {
            writer.WriteStartElement("Header");
            // Any scope code other than "INDIVL" treats SelectedBrowserGroups as base groups;
            // "INDIVL" treats the items as individual students, handled by
            // GroupbyIndividualStudents.
            if (_reportParams.DateRange.SelectedScope.Code != "INDIVL")
            {
                foreach (ATWBaseGroup abg in _reportParams.DateRange.SelectedBrowserGroups)
                {
                    int id = abg.BaseGroupID;

                    writer.WriteStartElement("BaseGroup");
                    writer.WriteAttributeString("BaseGroupID", id.ToString());
                    writer.WriteAttributeString("BaseGroupDescription", abg.Description);
                    writeData(id, writer);
                    writer.WriteEndElement();
                }
            }
            else
            {
                // The individual-student case has no real group, so a single BaseGroup is written
                // with ID 0 and the scope's description.
                int Id = 0;
                writer.WriteStartElement("BaseGroup");
                writer.WriteAttributeString("BaseGroupID", Id.ToString());
                writer.WriteAttributeString("BaseGroupDescription", _reportParams.DateRange.SelectedScope.Description.ToString());
                GroupbyIndividualStudents(writer);
                writer.WriteEndElement();
            }

            writer.WriteEndElement();

            writeParameters(writer);
        }

        /// <summary>
        /// Writes the Parameter element: dates, title, scope, the sessions/lessons choice and the
        /// chosen teacher's name.
        /// </summary>
        private void writeParameters(XmlTextWriter writer)
        {
            string supervisorName = string.Empty;

            writer.WriteStartElement("Parameter");
            // The format dd/MM/yyyy gives a two-digit day and month and a four-digit year; in .NET
            // custom formats "/" is replaced by the current culture's date separator.
            writer.WriteAttributeString("StartDate", dras.StartDate.ToString("dd/MM/yyyy"));
            writer.WriteAttributeString("EndDate", dras.EndDate.ToString("dd/MM/yyyy"));
            writer.WriteAttributeString("Title", _reportParams.ReportTitle.ToString());
            writer.WriteAttributeString("ScopeType", _reportParams.DateRange.SelectedScope.ToString());
            writer.WriteAttributeString("SessionsandLessons", _reportParams.SessionsandLessonsAttribute.Value.ToString());

            PersonSummaryCollection teachers = _reportParams.Teachers;

            // Takes the first teacher whose ID equals TeacherID, from the list that
            // PopulateAddtionalReportCriteria stored; with no match, SupervisorName is written as
            // an empty string.
            foreach (PersonSummary teacher in teachers)
            {
                if (teacher.ID == _reportParams.TeacherID)
                {
                    supervisorName = teacher.ChosenAbbreviatedName;
                    break;
                }
            }
            writer.WriteAttributeString("SupervisorName", supervisorName.ToString());
            writer.WriteEndElement();

        }

        /// <summary>
        /// Writes the report data
        /// </summary>
        /// <param name="writer">XML writer</param>
        /// <param name="baseGroupId">Base group identifier</param>
        private void writeData(int baseGroupId, XmlTextWriter writer)
        {
            // Scans every attendee for each base group, so the work grows with the number of
            // groups times the number of attendees.
            for (int i = 0; i < atwReportAttendees.Count; i++)
            {
                if (atwReportAttendees[i].GroupID == baseGroupId)
                {
                    int personId = atwReportAttendees[i].StudentIDAttribute.Value;
                    writer.WriteStartElement("StudentDetails");
                    writer.WriteAttributeString("PersonIDAttribute", atwReportAttendees[i].StudentIDAttribute.Value.ToString());
                    writer.WriteAttributeString("ChosenNameAttribute", atwReportAttendees[i].DisplayName);
                    writer.WriteAttributeString("Forename", atwReportAttendees[i].LegalForename);
                    writer.WriteAttributeString("Surname", atwReportAttendees[i].Surname);
                    writer.WriteAttributeString("LegalSurnameAttribute", atwReportAttendees[i].LegalSurname);
                    writer.WriteAttributeString("RegGroup", atwReportAttendees[i].CurrentRegistrationGroup);
                    // Comments are written before StudentDetails is closed, so they nest inside
                    // it.
                    WriteComments(personId, baseGroupId, writer);
                    writer.WriteEndElement();
                }
            }
        }

        /// <summary>
        /// Writes the xml containing the comments info for a given base group and student
        /// </summary>
        /// <param name="personId">Person identifier</param>
        /// <param name="baseGroupId">Base group identifier</param>
        /// <param name="writer">XML writer</param>
        private void WriteComments(int personId, int baseGroupId, XmlTextWriter writer)
        {
            foreach (ATWMinutesLate minLate in comments)
            {
                // A comment must match both the base group and the student; a student in two
                // selected groups gets each group's comments only under that group.
                if (minLate.BaseGroupID == baseGroupId && minLate.PersonID == personId)
                {
                    writer.WriteStartElement("Comments");
                    writer.WriteAttributeString("ClassName", minLate.EventDesc.ToString());
                    writer.WriteAttributeString("TeacherName", minLate.TeacherName.ToString());
                    writer.WriteAttributeString("EventStart", minLate.EventStart.ToString("dd/MM/yyyy"));
                    writer.WriteAttributeString("PeriodNumber", minLate.LessonSession.ToString());
                    writer.WriteAttributeString("Comment", minLate.Comments.ToString());
                    writer.WriteEndElement();
                }
            }
        }

        /// <summary>
        /// Group by individual students
        /// </summary>
        /// <param name="writer">writer object</param>
        public void GroupbyIndividualStudents(XmlTextWriter writer)
        {
            // In the individual scope each selected item is cast to ATWAttendee by the foreach; an
            // item of another type throws InvalidCastException.
            foreach (ATWAttendee attendees in _reportParams.DateRange.SelectedBrowserGroups)
            {
                int studentID = attendees.StudentIDAttribute.Value;

                for (int i = 0; i < atwReportAttendees.Count; i++)
                {
                    // Every attendee row for the student gets its own StudentDetails, so a student
                    // returned in two groups is written twice.
                    if ((atwReportAttendees[i].StudentIDAttribute.Value == studentID))
                    {
                        writer.WriteStartElement("StudentDetails");
                        writer.WriteAttributeString("PersonIDAttribute", atwReportAttendees[i].StudentIDAttribute.Value.ToString());
                        writer.WriteAttributeString("ChosenNameAttribute", atwReportAttendees[i].DisplayName);
                        writer.WriteAttributeString("Forename", atwReportAttendees[i].LegalForename);
                        writer.WriteAttributeString("Surname", atwReportAttendees[i].Surname);
                        writer.WriteAttributeString("LegalSurnameAttribute", atwReportAttendees[i].LegalSurname);
                        writer.WriteAttributeString("RegGroup", atwReportAttendees[i].CurrentRegistrationGroup);

                        foreach (ATWMinutesLate minLate in comments)
                        {
                            // Unlike WriteComments, comments here are matched on the person only,
                            // so each StudentDetails for a student carries all of that student's
                            // comments whatever their group.
                            if (minLate.PersonID == studentID)
                            {
                                writer.WriteStartElement("Comments");
                                writer.WriteAttributeString("ClassName", minLate.EventDesc.ToString());
                                writer.WriteAttributeString("TeacherName", minLate.TeacherName.ToString());
                                writer.WriteAttributeString("EventStart", minLate.EventStart.ToString("dd/MM/yyyy"));
                                writer.WriteAttributeString("PeriodNumber", minLate.LessonSession.ToString());
                                writer.WriteAttributeString("Comment", minLate.Comments.ToString());
                                writer.WriteEndElement();
                            }
                        }
                        writer.WriteEndElement();
                    }
                }
            }
        }

        public override string[] PredefinedReports()
        {
            string[] rtnval = null;

            m_ReportNames = null;
            m_Reports = null;

            // Sets the stylesheet name that PredefinedReport reads; the returned array holds a
            // single entry, the display name.
            m_ReportNames = REPORT_NAME;
            m_Reports = XSL_NAME;

            rtnval = new string[] { m_ReportNames };

            return rtnval;
        }

        public override XslTransform PredefinedReport(int iIndex)
        {
            // Resources are read from the assembly that defines the runtime type of this instance.
            Assembly s_assembly = this.GetType().Assembly;

            // Once PredefinedReports has run, the resource name is
            // "SYMETRO.Processes.Reports.CommentsReport.xsl".
            System.IO.Stream s_stream = s_assembly.GetManifestResourceStream("SYMETRO.Processes.Reports." + m_Reports);
            XslTransform s_xsltReport = new XslTransform();
            // No resolver is given, and the assembly's Evidence is passed to XslTransform.Load to
            // set what the stylesheet is permitted to do.
            s_xsltReport.Load(new XmlTextReader(s_stream), null, s_assembly.Evidence);

            return s_xsltReport;
        }
    }
}
