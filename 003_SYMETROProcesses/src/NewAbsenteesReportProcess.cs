/*
 * Produces the New Absentees Report as XML for an XSL stylesheet. Populate reads the date range,
 * scope and flags from the report parameters and passes them to a stored procedure. It loads the
 * three result tables into attendee, absence-mark and missing-mark collections, and returns false
 * when no attendees came back. GenerateXml then writes a Header holding one BaseGroup per selected
 * group, with StudentDetails and Absences nested inside, followed by a Parameters element.
 * Populate must run before GenerateXml, and PredefinedReports before PredefinedReport, because
 * each sets state the later call reads.
 */
using System;
using System.Data;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Xml;
using System.Xml.Xsl;

using SYMETRO.Entities;

namespace SYMETRO.Processes
{
    internal class NewAbsenteesReportProcess : ATWAbstractXMLReport
    {
        /// <summary>
        /// Filled from result table TABLE_ATTENDEES; WriteStudentDetails walks it once per base
        /// group.
        /// </summary>
        private ATWReportAttendees reportAttendees;
        /// <summary>
        /// Filled from result table TABLE_ABSENCE_MARKS; WriteAbsences walks it once per written
        /// student.
        /// </summary>
        private LessonAbsences absenceMarks;
        /// <summary>
        /// Per-group missing-mark counts from TABLE_MISSING_MARKS, matched to base groups by ID in
        /// GenerateXml.
        /// </summary>
        private ATWReportGroups missingMarks;

        /// <summary>
        /// Set in Populate and read by GenerateXml and its helpers, so those need Populate to have
        /// run.
        /// </summary>
        private LessonAbsencesReportParams _reportParams = null;

        private const string NEW_ABSENTEES = "symetro.att_pix_new_absentees_report";
        /// <summary>
        /// Result-set indexes into the returned DataSet; they must follow the order in which the
        /// procedure returns its tables.
        /// </summary>
        private const int TABLE_ATTENDEES = 0;
        private const int TABLE_ABSENCE_MARKS = 1;
        private const int TABLE_MISSING_MARKS = 2;
        private const string REPORT_NAME = "New Absentees Report";
        private const string XSL_NAME = "NewAbsentees.xsl";
        /// <summary>
        /// Only under this scope code does WriteAbsences also filter absences by base group.
        /// </summary>
        private const string SELECTED_SCOPE_CODE = "CLASSES";

        /// <summary>
        /// Both are set by PredefinedReports; only m_Reports is read later, by PredefinedReport.
        /// </summary>
        private string m_ReportNames;
        private string m_Reports;

        public NewAbsenteesReportProcess()
        {
        }

        /// <summary>
        /// Tags Populate with the NEW_ABSENTEES procedure name; the command below is built by
        /// createDatabaseCommandFromAttribute.
        /// </summary>
        [DatabaseCommandCreator.DatabaseCommand(NEW_ABSENTEES)]

        public override bool Populate()
        {
            // ReportParams must be a LessonAbsencesReportParams; for any other type the as cast
            // gives null and the DateRange access on the next line fails.
            _reportParams = ReportParams as LessonAbsencesReportParams;
            DateRangeAndScope dateRange = _reportParams.DateRange;
            if (dateRange == null)
                throw new ArgumentNullException("Date Range and scope is null");

            // The date range and scope go to the procedure as one XML string in @scope_xml.
            string scopeXml = dateRange.ToXML().OuterXml;

            using (IDbCommand cmd = createDatabaseCommandFromAttribute())
            {
                cmd.CommandType = CommandType.StoredProcedure;
                // ADO.NET counts CommandTimeout in seconds, so the procedure gets 500 seconds.
                cmd.CommandTimeout = 500;

                DatabaseCommandCreator.addCommandParameter(cmd,
                    "@scope_xml", scopeXml);

                // The four flags are passed as the Value of their attribute objects;
                // WriteParametersToXML later prints the matching plain properties.
                DatabaseCommandCreator.addCommandParameter(cmd,
                    "@count_aea_as_present", _reportParams.CountAEAAsPresentAttribute.Value);

                DatabaseCommandCreator.addCommandParameter(cmd,
                    "@post_registration_absence", _reportParams.ShowPostRegAbsenceAttribute.Value);

                DatabaseCommandCreator.addCommandParameter(cmd,
                    "@include_authorised_absence", _reportParams.IncludeAuthorisedAbsenceAttribute.Value);

                DatabaseCommandCreator.addCommandParameter(cmd,
                    "@include_unauthorised_absence", _reportParams.IncludeUnauthorisedAbsenceAttribute.Value);

                // The DataSet is disposed when this block ends, so every table is copied into the
                // collections inside it.
                using (System.Data.DataSet dataset =
                    Cache.CurrentDatabase.RetrieveDataSet(cmd))
                {
                    reportAttendees = new ATWReportAttendees();
                    // reportAttendees is always replaced by a new collection, so an empty table
                    // leaves it empty and the check below sees a count of 0.
                    if (dataset.Tables[TABLE_ATTENDEES].Rows.Count > 0)
                    {
                        reportAttendees.Populate(dataset.Tables[TABLE_ATTENDEES], InformationDomainEnum.ATTENDANCE);
                        // A single space replaces any earlier status text while the status stays
                        // busy.
                        Cache.StatusMessage(" ", UserMessageEventEnum.BUSY);
                    }
                    else
                    {
                        Cache.StatusMessage("No records for any of the students in the selected scope.", UserMessageEventEnum.BUSY);
                    }

                    absenceMarks = new LessonAbsences();
                    // Empty tables leave empty collections, so the loops in GenerateXml and
                    // WriteAbsences simply run zero times.
                    if (dataset.Tables[TABLE_ABSENCE_MARKS].Rows.Count > 0)
                        absenceMarks.Populate(dataset.Tables[TABLE_ABSENCE_MARKS], InformationDomainEnum.ATTENDANCE);

                    missingMarks = new ATWReportGroups();
                    if (dataset.Tables[TABLE_MISSING_MARKS].Rows.Count > 0)
                        missingMarks.Populate(dataset.Tables[TABLE_MISSING_MARKS], InformationDomainEnum.ATTENDANCE);
                }
            }

            // Returning false tells the caller there is nothing to report when no attendee rows
            // were loaded.
            if (reportAttendees == null || reportAttendees.Count <= 0)
                return false;

            return true;
        }

        public ATWReportAttendees ATWReportAttendees
        {
            get
            {
                return reportAttendees;
            }
        }

        public LessonAbsences AbsenceMarks
        {
            get
            {
                return absenceMarks;
            }
        }

        public ATWReportGroups ATWReportGroups
        {
            get
            {
                return missingMarks;
            }
        }

        public override void GenerateXml(XmlTextWriter writer) 
        {
            // Stays 0 on the individual-scope path, so there the missing-mark row and attendees
            // with ID 0 are the ones matched.
            int baseGroupID = 0;
            writer.WriteStartElement("Header");

            // Scope "INDIVL" writes a single BaseGroup described by the scope itself; every other
            // scope writes one BaseGroup per selected browser group.
            if (_reportParams.DateRange.SelectedScope.Code != "INDIVL")
            {
                foreach (ATWBaseGroup baseGroup
                    in _reportParams.DateRange.SelectedBrowserGroups)
                {
                    baseGroupID = baseGroup.BaseGroupID;

                    writer.WriteStartElement("BaseGroup");
                    writer.WriteAttributeString("BaseGroupID", 
                        baseGroup.BaseGroupID.ToString());
                    writer.WriteAttributeString("Description",
                        baseGroup.Description);

                    // Only the first report group with a matching ID gives the count; if none
                    // match, the MissingMarks attribute is left out. Attributes must be written
                    // before WriteStudentDetails opens child elements.
                    foreach (ATWReportGroup reportGroup in this.missingMarks)
                    {
                        if (reportGroup.ID == baseGroupID)
                        {
                            writer.WriteAttributeString("MissingMarks",
                                reportGroup.MissingMarkCount.ToString());
                            break;
                        }
                    }

                    WriteStudentDetails(baseGroupID, writer);

                    writer.WriteEndElement();
                }
            }
            else
            {
                // Same layout as a browser group, but with ID 0 and the scope's description.
                writer.WriteStartElement("BaseGroup");
                writer.WriteAttributeString("BaseGroupID",
                        baseGroupID.ToString());
                writer.WriteAttributeString("Description",
                    _reportParams.DateRange.SelectedScope.Description);

                foreach (ATWReportGroup reportGroup in this.missingMarks)
                {
                    if (reportGroup.ID == baseGroupID)
                    {
                        writer.WriteAttributeString("MissingMarks",
                            reportGroup.MissingMarkCount.ToString());
                        break;
                    }
                }

                WriteStudentDetails(baseGroupID, writer);

                writer.WriteEndElement();
            }

            // Closes Header, so Parameters becomes its sibling rather than its child.
            writer.WriteEndElement();

            WriteParametersToXML(writer);
        }

        /// <summary>
        /// Writes a StudentDetails element for each attendee whose GroupID equals baseGroupId. An
        /// attendee listed under two selected groups appears under each, with that group's
        /// absences.
        /// </summary>
        private void WriteStudentDetails(int baseGroupId, XmlWriter writer) 
        {
            int personId = 0;

            foreach (ATWReportAttendee attendee in this.reportAttendees)
            {
                if (attendee.GroupID == baseGroupId)
                {
                    // The student ID becomes both the PersonIDAttribute value and the key
                    // WriteAbsences uses to pick this student's marks.
                    personId = attendee.StudentIDAttribute.Value;

                    writer.WriteStartElement("StudentDetails");
                    writer.WriteAttributeString("PersonIDAttribute", personId.ToString());
                    writer.WriteAttributeString("ChosenNameAttribute", attendee.DisplayName);

                    writer.WriteAttributeString("ForenameAttribute", attendee.Forename);
                    writer.WriteAttributeString("SurnameAttribute", attendee.Surname);
                    writer.WriteAttributeString("LegalSurnameAttribute", attendee.LegalSurname);
                    writer.WriteAttributeString("RegGroup", attendee.CurrentRegistrationGroup);
                    writer.WriteAttributeString("AdNo", attendee.AdmissionNumber);

                    WriteAbsences(personId, baseGroupId, writer);
                    writer.WriteEndElement();
                }
            }
        }

        /// <summary>
        /// countPage restarts at 0 for each student and rises once per written absence. For
        /// example, three matching marks get Column values 0, 1 and 2.
        /// </summary>
        private void WriteAbsences(int personId, int baseGroupId, XmlWriter writer) 
        {
            int countPage = 0;

            foreach (LessonAbsence absence in this.absenceMarks) 
            {
                // The scope test runs for every mark. Under CLASSES a mark must match both person
                // and base group; otherwise every mark for the person is written whatever its
                // group.
                if (_reportParams.DateRange.SelectedScope.Code == SELECTED_SCOPE_CODE)
                {
                    if (absence.PersonID == personId && absence.BaseGroupID == baseGroupId)
                    {
                        writer.WriteStartElement("Absences");
                        writer.WriteAttributeString("Column",
                            countPage.ToString());
                        // In a custom format, "/" is replaced by the current culture's date
                        // separator, so the output is not always slash-separated.
                        writer.WriteAttributeString("StartofAbsence",
                            absence.AbsenceDate.ToString("dd/MM/yyyy"));
                        writer.WriteAttributeString("PeriodNumber",
                            absence.AbsencePeriod.ToString());
                        writer.WriteAttributeString("PeriodName",
                            absence.AbsencePeriodName);
                        writer.WriteAttributeString("Class",
                            absence.GroupName.ToString());
                        writer.WriteAttributeString("Mark",
                            absence.Mark);

                        countPage += 1;

                        writer.WriteEndElement();
                    }
                }
                else
                {
                    if (absence.PersonID == personId)
                    {
                        writer.WriteStartElement("Absences");
                        writer.WriteAttributeString("Column",
                            countPage.ToString());
                        writer.WriteAttributeString("StartofAbsence",
                            absence.AbsenceDate.ToString("dd/MM/yyyy"));
                        writer.WriteAttributeString("PeriodNumber",
                            absence.AbsencePeriod.ToString());
                        writer.WriteAttributeString("PeriodName",
                            absence.AbsencePeriodName);
                        writer.WriteAttributeString("Class",
                            absence.GroupName.ToString());
                        writer.WriteAttributeString("Mark",
                            absence.Mark);

                        countPage += 1;

                        writer.WriteEndElement();
                    }
                }
            } 
        }

        // Takes the report parameters and adds them to the XML for the report.
        private void WriteParametersToXML(XmlWriter writer)
        {
            // Records the report options in the XML so the stylesheet can print the title, dates,
            // scope and the four flags.
            writer.WriteStartElement("Parameters");
            writer.WriteAttributeString("Title",
                _reportParams.ReportTitle.ToString());
            writer.WriteAttributeString("StartDate",
                _reportParams.DateRange.StartDate.ToString("dd/MM/yyyy"));
            writer.WriteAttributeString("EndDate",
                _reportParams.DateRange.EndDate.ToString("dd/MM/yyyy"));
            // ScopeType uses the scope object's ToString, unlike the Code and Description used
            // elsewhere.
            writer.WriteAttributeString("ScopeType",
                _reportParams.DateRange.SelectedScope.ToString());
            writer.WriteAttributeString("CountAEAas",
                _reportParams.CountAEAAsPresent.ToString());
            writer.WriteAttributeString("IncludeAuthorised",
                _reportParams.IncludeAuthorisedAbsence.ToString());
            writer.WriteAttributeString("IncludeUnauthorised",
                _reportParams.IncludeUnauthorisedAbsence.ToString());
            writer.WriteAttributeString("IncludePostRegAbsence",
                _reportParams.ShowPostRegAbsence.ToString());

            writer.WriteEndElement();
        }

        /// <summary>
        /// Returns a one-element array, so index 0 is the only report name offered. It also stores
        /// XSL_NAME in m_Reports for PredefinedReport.
        /// </summary>
        public override string[] PredefinedReports()
        {
            string[] values = null;

            m_ReportNames = null;
            m_Reports = null;

            m_ReportNames = REPORT_NAME;
            m_Reports = XSL_NAME;

            values = new string[] { m_ReportNames };

            return values;
        }

        /// <summary>
        /// iIndex is not read; the stylesheet name always comes from m_Reports, which
        /// PredefinedReports must have set.
        /// </summary>
        public override System.Xml.Xsl.XslTransform PredefinedReport(int iIndex)
        {
            Assembly current = GetType().Assembly;
            // The resource name is the namespace path plus the file name, for example
            // "SYMETRO.Processes.Reports.NewAbsentees.xsl". Renaming the file or its folder
            // changes this name.
            Stream resource = current.GetManifestResourceStream(
                "SYMETRO.Processes.Reports." + m_Reports);
            // XslTransform is the older XSLT API, marked obsolete in favour of
            // XslCompiledTransform.
            XslTransform xslTransform = new XslTransform();
            // With a null XmlResolver, the stylesheet cannot resolve xsl:import or xsl:include;
            // the assembly's Evidence is passed as the evidence for the loaded stylesheet.
            xslTransform.Load(new XmlTextReader(resource), null, current.Evidence);

            return xslTransform;
        }
    }
}
