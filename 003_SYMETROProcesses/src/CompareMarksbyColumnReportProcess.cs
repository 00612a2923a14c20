/*
 * Builds a report that compares each student's marks in two chosen mark columns over a scope.
 * Populate runs one stored procedure with the scope XML, the two column choices and a filter, and
 * keeps three result sets: attendees, left-column marks and right-column marks. GenerateXml then
 * writes one BaseGroup per selected base group, or a single group with ID 0. It lists students in
 * name order or in the row order of either mark table, then appends a Parameters element.
 * PopulateAddtionalReportCriteria separately loads the timetabled periods for the start date and
 * records whether they still match those loaded by the previous call on the same instance.
 */
using System;
using System.Data;
using System.Xml;
using System.Xml.Xsl;
using System.Reflection;
using SYMETRO.Entities;

namespace SYMETRO.Processes
{
    /// <summary>
    /// Compare Marks by Column report process
    /// </summary>
    public class CompareMarksbyColumnReportProcess : ATWAbstractXMLReport
    {
        #region Fields
        
        //Summary entities
        private ATWReportAttendees atwReportAttendees;
        /// <summary>
        /// Marks from the second result set (the left column); the writers match them to students
        /// by PersonID and emit them as LeftMark elements.
        /// </summary>
        private StudentLessonMarks columnLeftTable;
        /// <summary>
        /// Marks from the third result set (the right column), emitted as RightMark elements.
        /// </summary>
        private StudentLessonMarks columnRightTable;
        //Report Parameter
        private CompareMarksbyColumnReportParams repParams;
        /// <summary>
        /// Periods from the previous PopulateAddtionalReportCriteria call on this instance;
        /// isTTPeriodsStateEqual compares against them, and they are reset to null when a load
        /// returns no periods.
        /// </summary>
        private TTPeriods previousTTPeriods = null;

        //Stored procs
        private const string STR_COMPARE_MARKS_BY_COLUMN = "symetro.att_pix_compare_marks_by_column_report";
        /// <summary>
        /// Procedure that lists timetabled periods for a start date, narrowed to a tier when one is
        /// current.
        /// </summary>
        private const string STR_TIMETABLED_PERIODS_FOR_THE_DAY =
           "symetro.att_pix_CompareMarksbyColumnParams_Period_Names";

        //Table indices
        private const int TABLE_ATTENDEES = 0;
        /// <summary>
        /// Position of the left-column marks in the returned DataSet, after the attendees.
        /// </summary>
        private const int TABLE_MARKS_LEFT = 1;
        /// <summary>
        /// Position of the right-column marks, the third result set.
        /// </summary>
        private const int TABLE_MARKS_RIGHT = 2;

        //Report info
        private const string REPORT_NAME = "Compare Marks by Column Report";
        /// <summary>
        /// Embedded stylesheet name, joined to the "SYMETRO.Processes.Reports." prefix in
        /// PredefinedReport.
        /// </summary>
        private const string XSL_NAME = "CompareMarksbyColumn.xsl";
        private string m_ReportNames;
        /// <summary>
        /// Stylesheet name set by PredefinedReports; PredefinedReport reads it, so
        /// PredefinedReports has to be called first.
        /// </summary>
        private string m_Reports;

        #endregion Fields

        #region Properties

        /// <summary>
        /// Gets the attributes of the ReportAttendee of collection type.
        /// </summary>
        public ATWReportAttendees ATWReportAttendees
        {
            get { return atwReportAttendees; }
        }

        /// <summary>
        /// Gets the attributes of the Column Left Marks of collection type.
        /// </summary>
        public StudentLessonMarks ColumnLeftTable
        {
            get { return columnLeftTable; }
        }

        /// <summary>
        /// Gets the attributes of the Column Right Marks of collection type.
        /// </summary>
        public StudentLessonMarks ColumnRightTable
        {
            get { return columnRightTable; }
        }

        #endregion Properties

        /// <summary>
        /// Initializes a new instance of CompareMarksbyColumnReportProcess
        /// </summary>
        public CompareMarksbyColumnReportProcess()
        { }

        /// <summary>
        /// Retrieve Compare Marks by Column report.
        /// </summary>
        /// <returns>Returns true on success</returns>
        [DatabaseCommand(STR_COMPARE_MARKS_BY_COLUMN)]
        public override bool Populate()
        {
            // Stores the parameters in a field; GenerateXml later reads this field and throws if
            // it is still null.
            repParams = ReportParams as CompareMarksbyColumnReportParams;
            DateRangeAndScope scope = repParams.DateRange;
            if (scope == null)
                throw new ArgumentNullException("Date Range and Scope is NULL");

            string strScopeXml = scope.ToXML().OuterXml;

            using (IDbCommand command = createDatabaseCommandFromAttribute())
            {
                // ADO.NET CommandTimeout is in seconds, so this query may run for up to 500
                // seconds.
                command.CommandTimeout = 500;
                command.CommandType = CommandType.StoredProcedure;

                DatabaseCommandCreator.addCommandParameter(command, "@scope_xml", strScopeXml);
                DatabaseCommandCreator.addCommandParameter(command, "@column_left", repParams.ColumnLeft);
                DatabaseCommandCreator.addCommandParameter(command, "@column_right", repParams.ColumnRight);
                DatabaseCommandCreator.addCommandParameter(command, "@filter", repParams.Filter);

                // The procedure must return at least three tables; the indices below read
                // attendees, left marks and right marks by position.
                using (DataSet dataSet = Cache.CurrentDatabase.RetrieveDataSet(command))
                {
                    // A new collection on each call replaces earlier results; with no attendee
                    // rows it stays empty and Populate returns false.
                    atwReportAttendees = new ATWReportAttendees();
                    if (dataSet.Tables[TABLE_ATTENDEES].Rows.Count > 0)
                    {
                        atwReportAttendees.Populate(dataSet.Tables[TABLE_ATTENDEES],InformationDomainEnum.AttendanceInformation);
                        Cache.StatusMessage("");
                    }
                    else
                        Cache.StatusMessage("No records for any of the students in the selected scope.");

                    // Both mark collections are created even when their tables are empty, so the
                    // writers loop over empty collections; with an empty left table the "By Column
                    // 1" ordering writes no students at all.
                    columnLeftTable = new StudentLessonMarks(InformationDomainEnum.AttendanceInformation);
                    if (dataSet.Tables[TABLE_MARKS_LEFT].Rows.Count > 0)
                        columnLeftTable.Populate(dataSet.Tables[TABLE_MARKS_LEFT]);

                    columnRightTable = new StudentLessonMarks(InformationDomainEnum.AttendanceInformation);
                    if (dataSet.Tables[TABLE_MARKS_RIGHT].Rows.Count > 0)
                        columnRightTable.Populate(dataSet.Tables[TABLE_MARKS_RIGHT]);
                }
            }
            return (atwReportAttendees != null && atwReportAttendees.Count > 0);
        }

        /// <summary>
        /// To throw warning messages in the timeplanner for date without scheduled lessons
        /// </summary>
        [DatabaseCommand(STR_TIMETABLED_PERIODS_FOR_THE_DAY)]
        public override void PopulateAddtionalReportCriteria()
        {
            // Stores the parameters that receive the period list and the sync flag below.
            repParams = ReportParams as CompareMarksbyColumnReportParams;

            DateRangeAndScope scope = repParams.DateRange;

            if (scope == null)
                throw new ArgumentNullException("Date range and scope is null");

            using (IDbCommand command = createDatabaseCommandFromAttribute())
            {
                command.CommandType = CommandType.StoredProcedure;

                DatabaseCommandCreator.addCommandParameter(command, "@start_date", scope.StartDate);
                // The tier parameter is added only when a current tier exists; otherwise the
                // command carries only the start date.
                if (GroupCache.CurrentTier != null)
                {
                    DatabaseCommandCreator.addCommandParameter(command, "@tier_id", GroupCache.CurrentTier.BaseGroupID);
                }
                using (DataSet dataSet = Cache.CurrentDatabase.RetrieveDataSet(command))
                {
                    // A new TTPeriods object is made on each call while previousTTPeriods still
                    // refers to the earlier one, which is what lets isTTPeriodsStateEqual compare
                    // the two.
                    repParams.TTPeriods = new TTPeriods(InformationDomainEnum.AttendanceInformation);

                    if (dataSet.Tables[0].Rows.Count > 0)
                    {
                        repParams.TTPeriods.Populate(dataSet.Tables[0]);

                        // Sets IsPeriodsinSync on the parameters and makes this list the new
                        // previous one; callers read the flag from repParams, not from the return
                        // value.
                        isTTPeriodsStateEqual();
                        Cache.StatusMessage("");
                    }
                    else
                    {
                        // No periods: the flag is set to out of sync and the history is cleared,
                        // so the next load that does return periods also reports out of sync.
                        repParams.IsPeriodsinSync = false;
                        previousTTPeriods = null;
                        Cache.StatusMessage("There are no timetabled periods for the selected date");
                    }
                }
            }
        }

        /// <summary>
        /// Checks whether the timetabled periods match the previously loaded ones
        /// </summary>
        /// <returns>Returns true when the periods are in sync</returns>
        private bool isTTPeriodsStateEqual()
        {
            // The sync flag is true only if every previous period's description appears among
            // the new periods. For example, with previous
            // periods A and B and new periods A and C, the result is false because B is missing.
            if (previousTTPeriods != null)
            {
                // The flag starts true and turns false at the first previous description missing
                // from the new list; extra new periods do not matter, so previous A with new A and
                // C gives true.
                repParams.IsPeriodsinSync = true;
                foreach (TTPeriod periodItem in previousTTPeriods)
                {
                    bool found = false;
                    foreach (TTPeriod timetableItem in repParams.TTPeriods)
                    {
                        // Periods are matched on their Description strings only; string == is
                        // ordinal and case-sensitive, so "Period 1" and "period 1" count as
                        // different.
                        if (periodItem.Description == timetableItem.Description)
                        {
                            found = true;
                            break;
                        }
                    }
                    if (!found)
                    {
                        repParams.IsPeriodsinSync = false;
                        break;
                    }
                }
            }
            else
                repParams.IsPeriodsinSync = false;
            // Stored even when out of sync, so each call compares against the load just before it.
            previousTTPeriods = repParams.TTPeriods;

            return repParams.IsPeriodsinSync;
        }

        public override void GenerateXml(XmlTextWriter writer)
        {
            int id = 0;
            string description = string.Empty;
            // Throws when neither Populate nor PopulateAddtionalReportCriteria has set repParams
            // on this instance.
            if (repParams == null)
                throw new ArgumentNullException("Date range and scope is null");

            writer.WriteStartElement("Header");
            // The type test decides the grouping: an ATWBaseGroups selection gives one BaseGroup
            // per group; anything else gives one BaseGroup with ID 0 and the scope's description.
            if (repParams.DateRange.SelectedBrowserGroups is ATWBaseGroups)
            {
                foreach (ATWBaseGroup abg in (ATWBaseGroups)repParams.DateRange.SelectedBrowserGroups)
                {
                    id = abg.BaseGroupID;
                    description = abg.Description;
                    writer.WriteStartElement("BaseGroup");
                    writer.WriteAttributeString("Id", id.ToString());
                    writer.WriteAttributeString("Description", description);
                    //Check for order by
                    if (repParams.OrderBy == "Name")
                    {
                        WriteStudentsFirstToXML(writer, id);
                    }
                    if (repParams.OrderBy == "By Column 1")
                    {
                        WriteLeftMarksFirstToXML(id, writer);
                    }
                    if (repParams.OrderBy == "By Column 2")
                    {
                        WriteRightMarksFirstToXML(writer, id);
                    }
                    writer.WriteEndElement();
                }
            }
            else
            {
                // With ID 0 the writers keep only attendee rows whose GroupID is 0.
                id = 0;
                description = repParams.DateRange.SelectedScope.Description;
                writer.WriteStartElement("BaseGroup");
                writer.WriteAttributeString("Id", id.ToString());
                writer.WriteAttributeString("Description", description);

                //Check for order by
                if (repParams.OrderBy == "Name")
                {
                    WriteStudentsFirstToXML(writer, id);
                }
                if (repParams.OrderBy == "By Column 1")
                {
                    WriteLeftMarksFirstToXML(id, writer);
                }
                if (repParams.OrderBy == "By Column 2")
                {
                    WriteRightMarksFirstToXML(writer, id);
                }
                writer.WriteEndElement();
            }

            // Closes Header; the Parameters element then follows as its sibling.
            writer.WriteEndElement();
            WriteParametersToXML(writer);
        }

        /// <summary>
        /// Writes the Students first  XML data
        /// </summary>
        /// <param name="writer">XML writer</param>
        private void WriteStudentsFirstToXML(XmlWriter writer, int Id)
        {
            int personId = 0;
            // Students appear in attendee-table order, limited to the given group, and each gets
            // at most one LeftMark and one RightMark.
            foreach (ATWReportAttendee attnd in atwReportAttendees)
            {
                if (attnd.GroupID == Id)
                {
                    personId = attnd.StudentIDAttribute.Value;
                    writer.WriteStartElement("StudentDetails");
                    writer.WriteAttributeString("PersonIDAttribute", personId.ToString());
                    writer.WriteAttributeString("ChosenNameAttribute", attnd.DisplayName);
                    writer.WriteAttributeString("ForenameAttribute", attnd.Forename);
                    writer.WriteAttributeString("SurnameAttribute", attnd.Surname);
                    writer.WriteAttributeString("LegalSurnameAttribute", attnd.LegalSurname);
                    writer.WriteAttributeString("RegGroup", attnd.CurrentRegistrationGroup);

                    // Only the first left mark with the student's PersonID is used, because of the
                    // break; when none exists, no LeftMark element is written.
                    foreach (StudentLessonMark sLessonMark in columnLeftTable)
                    {
                        if (sLessonMark.PersonID == personId)
                        {
                            writer.WriteStartElement("LeftMark");
                            writer.WriteAttributeString("Mark", sLessonMark.Mark.ToString());
                            writer.WriteEndElement();
                            break;
                        }
                    }
                    // The right column follows the same rule: the first match is written, and no
                    // RightMark appears when the student has none.
                    foreach (StudentLessonMark sLessonMark in ColumnRightTable)
                    {
                        if (sLessonMark.PersonID == personId)
                        {
                            writer.WriteStartElement("RightMark");
                            writer.WriteAttributeString("Mark", sLessonMark.Mark.ToString());
                            writer.WriteEndElement();
                            break;
                        }
                    }
                    writer.WriteEndElement();
                }
            }
        }

        /// <summary>
        /// Writes the Left Marks first then Right marks XML data
        /// </summary>
        /// <param name="writer">XML writer</param>
        private void WriteLeftMarksFirstToXML(int basegroupID, XmlWriter writer)
        {
            int personId = 0;
            // Output order follows the left mark table, and students with no left mark are left
            // out. For example, left rows for persons 7 and then 3 give StudentDetails for 7 then
            // 3, provided each has an attendee row in this group.
            foreach (StudentLessonMark sLeftLessonMark in columnLeftTable)
            {
                personId = sLeftLessonMark.PersonID;
                // Each left mark row is checked against every attendee, so two left rows for one
                // student produce two StudentDetails elements.
                foreach (ATWReportAttendee attnd in atwReportAttendees)
                {
                    if (attnd.StudentIDAttribute.Value == personId && attnd.GroupID == basegroupID)
                    {
                        writer.WriteStartElement("StudentDetails");
                        writer.WriteAttributeString("PersonIDAttribute", personId.ToString());
                        writer.WriteAttributeString("ChosenNameAttribute", attnd.DisplayName);
                        writer.WriteAttributeString("ForenameAttribute", attnd.Forename);
                        writer.WriteAttributeString("SurnameAttribute", attnd.Surname);
                        writer.WriteAttributeString("LegalSurnameAttribute", attnd.LegalSurname);
                        writer.WriteAttributeString("RegGroup", attnd.CurrentRegistrationGroup);
                        writer.WriteStartElement("LeftMark");
                        writer.WriteAttributeString("Mark", sLeftLessonMark.Mark.ToString());
                        writer.WriteEndElement();

                        // Only the first right mark for the student is written; a student without
                        // one gets a LeftMark but no RightMark.
                        foreach (StudentLessonMark sRightLessonMark in ColumnRightTable)
                        {
                            if (sRightLessonMark.PersonID == personId)
                            {
                                writer.WriteStartElement("RightMark");
                                writer.WriteAttributeString("Mark", sRightLessonMark.Mark.ToString());
                                writer.WriteEndElement();
                                break;
                            }
                        }
                        writer.WriteEndElement();
                    }
                }
            }
        }

        /// <summary>
        /// Writes the Right Marks first then Left marks XML data
        /// </summary>
        /// <param name="writer">XML writer</param>
        private void WriteRightMarksFirstToXML(XmlWriter writer, int baseGroupId)
        {
            int personId = 0;
            // The mirror of the left ordering: output follows the right mark table, and students
            // without a right mark are left out.
            foreach (StudentLessonMark sRightLessonMark in ColumnRightTable)
            {
                personId = sRightLessonMark.PersonID;
                foreach (ATWReportAttendee attnd in atwReportAttendees)
                {
                    if (attnd.StudentIDAttribute.Value == personId && attnd.GroupID == baseGroupId)
                    {
                        writer.WriteStartElement("StudentDetails");
                        writer.WriteAttributeString("PersonIDAttribute", personId.ToString());
                        writer.WriteAttributeString("ChosenNameAttribute", attnd.DisplayName);
                        writer.WriteAttributeString("ForenameAttribute", attnd.Forename);
                        writer.WriteAttributeString("SurnameAttribute", attnd.Surname);
                        writer.WriteAttributeString("LegalSurnameAttribute", attnd.LegalSurname);
                        writer.WriteAttributeString("RegGroup", attnd.CurrentRegistrationGroup);

                        // LeftMark is still written before RightMark, so the child order inside
                        // StudentDetails is the same in all three orderings.
                        foreach (StudentLessonMark sLessonMark in ColumnLeftTable)
                        {
                            if (sLessonMark.PersonID == personId)
                            {
                                writer.WriteStartElement("LeftMark");
                                writer.WriteAttributeString("Mark", sLessonMark.Mark.ToString());
                                writer.WriteEndElement();
                                break;
                            }
                        }
                        writer.WriteStartElement("RightMark");
                        writer.WriteAttributeString("Mark", sRightLessonMark.Mark.ToString());
                        writer.WriteEndElement();
                        writer.WriteEndElement();
                    }
                }
            }
        }

        /// <summary>
        /// Writes the Parameters to XML
        /// </summary>
        /// <param name="writer">XML writer</param>
        private void WriteParametersToXML(XmlWriter writer)
        {
            // Writes the Parameters element; only the start date of the range is included.
            writer.WriteStartElement("Parameters");
            writer.WriteAttributeString("Title", repParams.ReportTitle.ToString());
            writer.WriteAttributeString("StartDate", repParams.DateRange.StartDate.ToString("dd/MM/yyyy"));
            writer.WriteAttributeString("ScopeType", repParams.DateRange.SelectedScope.ToString());
            // The filter is written as its display name from getFilterBYName, and the columns as
            // their attribute descriptions, not the values sent to the procedure.
            writer.WriteAttributeString("Filter", repParams.getFilterBYName(repParams.Filter));
            writer.WriteAttributeString("ColumnLeft", repParams.ColumnLeftAttribute.Description);
            writer.WriteAttributeString("ColumnRight", repParams.ColumnRightAttribute.Description);
            writer.WriteEndElement();
        }

        /// <summary>
        /// Fetch the description list of predefined reports
        /// </summary>
        /// <returns>Report description list</returns>
        public override string[] PredefinedReports()
        {
            string[] rtnval = null;

            m_ReportNames = null;
            m_Reports = null;

            m_ReportNames = REPORT_NAME;
            // Sets the stylesheet name that PredefinedReport reads; the returned array holds the
            // single display name.
            m_Reports = XSL_NAME;

            rtnval = new string[] { m_ReportNames };

            return rtnval;
        }

        /// <summary>
        /// Fetch the XslTransform of a predefined report
        /// </summary>
        /// <param name="iIndex">Report index</param>
        /// <returns>Report XslTransform</returns>
        public override XslTransform PredefinedReport(int iIndex)
        {
            Assembly s_assembly = this.GetType().Assembly;

            // Once PredefinedReports has run, the resource name is
            // "SYMETRO.Processes.Reports.CompareMarksbyColumn.xsl", read from the assembly of this
            // instance's runtime type.
            System.IO.Stream s_stream = s_assembly.GetManifestResourceStream("SYMETRO.Processes.Reports." + m_Reports);
            XslTransform s_xsltReport = new XslTransform();
            // No resolver is given, and the assembly's Evidence is passed to XslTransform.Load to
            // set what the stylesheet is permitted to do.
            s_xsltReport.Load(new XmlTextReader(s_stream), null, s_assembly.Evidence);

            return s_xsltReport;
        }
    }
}
