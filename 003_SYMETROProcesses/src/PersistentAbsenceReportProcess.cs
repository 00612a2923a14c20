/*
 * Builds a persistent absence report for one academic year, in summary or detailed form, as XML
 * for an XSL stylesheet loaded from the assembly's embedded resources. Populate loads the year's
 * full terms and half terms and splits each full term around its half terms into aligned date
 * ranges. It may pull the end date back to the last completed range, then sends the ranges as XML
 * to a summary or detailed stored procedure whose result tables fill the term, school, absence and
 * attendee fields. GenerateXml reads that shared state: for each selected base group it adds up
 * absences over growing prefixes of terms (term 1, terms 1-2, and so on) and counts the students
 * whose absences reach a percentage of their possible sessions. TypeOfReport must be set before
 * Populate, PredefinedReports and GenerateXml, and PredefinedReports must run before
 * PredefinedReport because it picks the stylesheet file.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Xml.Xsl;
using SYMETRO.Entities;
using System.Xml;
using System.IO;

namespace SYMETRO.Processes
{
    #region PersistentAbsenceReportProcess

    /// <summary>
    ///		Summary description for PersistentAbsenceReportProcess.
    /// </summary>
    public sealed class PersistentAbsenceReportProcess : ATWAbstractXMLReport
    {
        private const string ARCHIVED_MARKS_MESSAGE = "The date you have selected falls within an archived attendance year.";

        /// <summary>
        /// The year-terms procedure must return exactly two tables, with full terms at index 0 and
        /// half terms at index 1; GetTermsForTheYear throws on any other count.
        /// </summary>
        private const int EXPECTED_TABLE_COUNT_TERMS = 2;
        private const int TABLE_ACAD_FULL_TERMS = 0;
        private const int TABLE_ACAD_HALF_TERMS = 1;

        /// <summary>
        /// Both report procedures must return five tables and indexes 0 to 3 mean the same in each.
        /// TABLE_ATTENDEES and TABLE_ABSENCES_FOR_STUDENTS_FOR_WHOLE_YEAR share the value 4, so in
        /// the detailed result that one table is read both as whole-year absences and as attendees.
        /// </summary>
        private const int EXPECTED_TABLE_COUNT_DETAIL = 5;
        private const int EXPECTED_TABLE_COUNT_SUMMARY = 5;
        private const int TABLE_TERMS = 0;
        private const int TABLE_HOME_SCHOOL = 1;
        private const int TABLE_ABSENCES_FOR_STUDENTS = 2;
        private const int TABLE_ABSENCES_FOR_STUDENTS_FOR_FIRST_FIVE_TERMS = 3;
        private const int TABLE_ATTENDEES = 4;
        private const int TABLE_ABSENCES_FOR_STUDENTS_FOR_WHOLE_YEAR = 4;

        /// <summary>
        /// End of the reporting period after any adjustment in Populate; summary columns for ranges
        /// ending after this date show 0 instead of a count.
        /// </summary>
        private DateTime endDateThreshold = DateTime.MinValue;

        private ATWAttendanceYears attendanceYears;
        private EventInstances acadFullTerms;
        private EventInstances acadHalfTerms;
        /// <summary>
        /// Ranges made by splitting each full term at its half terms. Used for the scope XML, the
        /// start checks in Populate, the year in the report header and the MaxCols layout value.
        /// </summary>
        private EventInstances alignedTerms;
        private PersistentAbsenceReportParams reportParams;
        private PersistentAbsentees attendees;
        /// <summary>
        /// Percentage thresholds: the first drives both report types, the second appears only in
        /// the summary.
        /// </summary>
        private int m_Threshold1 = 20;
        private int m_Threshold2 = 15;

        /// <summary>
        /// Left unset this holds Summary, the enum's zero value.
        /// </summary>
        private PersistentAbsenceReportProcess.PersistentAbsenceReportEnum typeOfReport;
        private PersistentAbsenceForStudents persistentAbsencesForStudents;
        private PersistentAbsenceForStudents persistentAbsencesForStudentsForFirstFiveTerms;
        private PersistentAbsenceForStudents persistentAbsencesForStudentsForWholeYear;
        /// <summary>
        /// Terms as returned by the report procedure; every writer walks them in order to build
        /// cumulative ranges.
        /// </summary>
        private ATWTerms atwTerms;
        private ATWHomeSchool school;
        private string m_ReportNames;
        private string m_Reports;

        #region Properties
        /// <summary>
        /// Percentage for the main count in both reports, 20 unless changed.
        /// </summary>
        public int Threshold1
        {
            get { return m_Threshold1; }
            set { m_Threshold1 = value; }
        }

        /// <summary>
        /// Second percentage, written only in the summary output, 15 unless changed.
        /// </summary>
        public int Threshold2
        {
            get { return m_Threshold2; }
            set { m_Threshold2 = value; }
        }
        #endregion

        #region Constructor
        /// <summary>
        /// Fills the attendance cache only when a current database is set; without one,
        /// attendanceYears stays null.
        /// </summary>
        public PersistentAbsenceReportProcess()
        {
            if (Cache.CurrentDatabase != null)
            {
                AttendanceCacheProcess.Instance.PopulateAttendanceCache();
                this.attendanceYears = AttendanceCache.Instance.AttendanceYears;
            }
        }
        #endregion

        #region CheckPermissions
        public override void CheckPermissions()
        {

        }
        #endregion

        #region Populate
        /// <summary>
        /// Returns false with an information message when there are no ranges, when the first range
        /// has not ended yet, or when the procedure returns no rows for the scope. A true result
        /// means every field GenerateXml reads has been filled.
        /// </summary>
        public override bool Populate()
        {
            reportParams = ReportParams as PersistentAbsenceReportParams;
            DateRangeAndScope dateRange = reportParams.DateRange;

            if (dateRange == null)
            {
                throw new ArgumentNullException("Date Range and scope is null");
            }

            // Set before the scope XML is produced further down.
            dateRange.SessionsOnly = true;

            // GetAlignedTerms consumes the half terms loaded here, so this load has to come first
            // on every run.
            this.GetTermsForTheYear();
            this.alignedTerms = this.GetAlignedTerms();

            if (this.alignedTerms == null || this.alignedTerms.Count <= 0)
            {
                Cache.StatusMessage("No terms defined", UserMessageEventEnum.Information);
                return false;
            }

            EventInstance firstTerm = this.alignedTerms[0];
            // Compares against the first range's end including its time part, which after
            // splitting can be 23:59 on the day before a half term.
            if (DateTime.Now.Date < firstTerm.EndDate)
            {
                Cache.StatusMessage("No persistent absence details can be displayed as the first date range has not ended", UserMessageEventEnum.Information);
                return false;
            }

            // Only an end date equal to today is adjusted. It moves back to the end of the last
            // range that finished before the range holding today, so a partly elapsed range is not
            // counted; a chosen past end date is kept as it is.
            if (dateRange.EndDate.Date == DateTime.Now.Date)
            {
                DateTime endDate = this.setEndDate(dateRange.EndDate, this.alignedTerms);
                if (endDate != DateTime.MinValue)
                {
                    dateRange.EndDate = endDate;
                }
            }

            // Captured after the adjustment, so the zeroing of later ranges in CreateSummaryData
            // uses the moved date.
            endDateThreshold = dateRange.EndDate;
            System.Xml.XmlDocument doc = dateRange.ToXML();
            // Adds the aligned ranges under the scope document's root; the procedures receive the
            // whole document as @scope_xml.
            BuildXML(this.alignedTerms, doc);
            string scopeXml = doc.OuterXml;

            if (this.TypeOfReport == PersistentAbsenceReportEnum.Summary)
            {
                PopulateSummary(dateRange, scopeXml);

                // The summary needs at least one absence row for the scope.
                if (persistentAbsencesForStudents == null || !(persistentAbsencesForStudents.Count > 0))
                {
                    Cache.StatusMessage("No records found for the selected scope.", UserMessageEventEnum.Information);
                    return false;
                }
            }
            else if (this.TypeOfReport == PersistentAbsenceReportEnum.Detailed)
            {
                PopulateDetailed(dateRange, scopeXml);

                // The detailed report also needs at least one attendee, since it lists students by
                // name.
                if ((persistentAbsencesForStudents == null || !(persistentAbsencesForStudents.Count > 0)) || (attendees == null || !(attendees.Count > 0)))
                {
                    Cache.StatusMessage("No records found for the selected scope.", UserMessageEventEnum.Information);
                    return false;
                }
            }
            
            return true;
        }

        /// <summary>
        /// Returns the end of the last range that finishes before the range containing endDate.
        /// Example: with ranges ending 27 Oct, 20 Dec and 14 Feb and endDate 5 Jan, the result is
        /// 20 Dec. If no range contains endDate, the end of the last range finishing before it is
        /// returned.
        /// </summary>
        private System.DateTime setEndDate(System.DateTime endDate, EventInstances terms) 
        {
            EventInstance newEndDate = new EventInstance();
            // Relies on the ranges being in date order: it walks forward, remembering each range
            // that ended before endDate, and stops at the first range that contains endDate or
            // starts after it.
            foreach (EventInstance term in terms)
            {
                if (term.StartDate.Date <= endDate.Date)
                {
                    if (term.EndDate.Date >= endDate.Date)
                    {
                        break;
                    }
                }
                else
                {
                    break;
                }
                newEndDate = term;
            }

            // newEndDate starts as a new EventInstance, so when the very first range already
            // contains endDate the result is that fresh instance's EndDate.
            if (newEndDate != null)
            {
                return newEndDate.EndDate;
            }

            return DateTime.MinValue;
        }
        
        /// <summary>
        /// Appends one Terms element under the document root, with one Term per range in collection
        /// order. Dates use the pattern yyyy-MM-dd HH:mm:ss, so a first part of a split term keeps
        /// its 23:59 end time.
        /// </summary>
        private void BuildXML(EventInstances collection, XmlDocument doc)
        {
            XmlElement terms = doc.CreateElement("Terms");
            doc.DocumentElement.AppendChild(terms);

            // Ids start at 1, so the first range is id 1, the second id 2, and so on.
            int i = 1;
            foreach (EventInstance oAtt in collection)
            {
                XmlElement term = doc.CreateElement("Term");
                terms.AppendChild(term);

                XmlAttribute id = doc.CreateAttribute("id");
                id.Value = i.ToString();
                term.Attributes.Append(id);

                XmlAttribute startDate = doc.CreateAttribute("startDate");
                startDate.Value = oAtt.StartDate.ToString("yyyy-MM-dd HH:mm:ss");
                term.Attributes.Append(startDate);

                XmlAttribute endDate = doc.CreateAttribute("endDate");
                endDate.Value = oAtt.EndDate.ToString("yyyy-MM-dd HH:mm:ss");
                term.Attributes.Append(endDate);

                i++;
            }
        }

        /// <summary>
        /// Runs the summary procedure with the scope XML and loads its five tables into atwTerms,
        /// school and the three absence collections. Throws InvalidOperationException when the
        /// table count differs.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining), DatabaseCommand("symetro.att_pix_PersistentAbsenceReport_Summary")]
        public void PopulateSummary(DateRangeAndScope dras, string scope_xml)
        {
            using (IDbCommand cmd = this.createDatabaseCommandFromAttribute())
            {
                cmd.CommandType = CommandType.StoredProcedure;
                // Allows the procedure 120 seconds.
                cmd.CommandTimeout = 120;

                addCommandParameter(cmd, "@scope_xml", scope_xml);

                using (DataSet populateSummaryDataSet = Cache.CurrentDatabase.RetrieveDataSet(cmd))
                {
                    if (populateSummaryDataSet.Tables.Count != EXPECTED_TABLE_COUNT_SUMMARY)
                    {
                        throw new InvalidOperationException("Invalid number of tables returned from database.");
                    }

                    this.atwTerms = new ATWTerms(InformationDomainEnum.Attendance);
                    atwTerms.Populate(populateSummaryDataSet.Tables[TABLE_TERMS]);

                    // The home school is read from the first row only, so that table must have at
                    // least one row.
                    school = new ATWHomeSchool(populateSummaryDataSet.Tables[TABLE_HOME_SCHOOL].Rows[0],
                        InformationDomainEnum.Attendance);

                    persistentAbsencesForStudents = new PersistentAbsenceForStudents(
                        InformationDomainEnum.Attendance);
                    persistentAbsencesForStudents.Populate(
                        populateSummaryDataSet.Tables[TABLE_ABSENCES_FOR_STUDENTS]);

                    persistentAbsencesForStudentsForFirstFiveTerms = new PersistentAbsenceForStudents(
                           InformationDomainEnum.Attendance);
                    persistentAbsencesForStudentsForFirstFiveTerms.Populate(
                        populateSummaryDataSet.Tables[TABLE_ABSENCES_FOR_STUDENTS_FOR_FIRST_FIVE_TERMS]);

                    persistentAbsencesForStudentsForWholeYear = new PersistentAbsenceForStudents(
                           InformationDomainEnum.Attendance);
                    persistentAbsencesForStudentsForWholeYear.Populate(
                        populateSummaryDataSet.Tables[TABLE_ABSENCES_FOR_STUDENTS_FOR_WHOLE_YEAR]);
                }
            }
        }

        /// <summary>
        /// Runs the detailed procedure and loads the same five tables as PopulateSummary, then
        /// reads attendees from table 4 and, for a REGGRP scope, sorts them.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining), DatabaseCommand("symetro.att_pix_PersistentAbsenceReport_Detailed")]
        public void PopulateDetailed(DateRangeAndScope dras, string scope_xml)
        {
            using (IDbCommand cmd = this.createDatabaseCommandFromAttribute())
            {
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandTimeout = 120;

                addCommandParameter(cmd, "@scope_xml", scope_xml);

                using (DataSet populateDetailedDataSet = Cache.CurrentDatabase.RetrieveDataSet(cmd))
                {
                    if (populateDetailedDataSet.Tables.Count != EXPECTED_TABLE_COUNT_DETAIL)
                    {
                        throw new InvalidOperationException("Invalid number of tables returned from database.");
                    }

                    atwTerms = new ATWTerms(InformationDomainEnum.Attendance);
                    atwTerms.Populate(populateDetailedDataSet.Tables[TABLE_TERMS]);

                    school = new ATWHomeSchool(populateDetailedDataSet.Tables[TABLE_HOME_SCHOOL].Rows[0],
                       InformationDomainEnum.Attendance);

                    persistentAbsencesForStudents = new PersistentAbsenceForStudents(
                        InformationDomainEnum.Attendance);
                    persistentAbsencesForStudents.Populate(
                        populateDetailedDataSet.Tables[TABLE_ABSENCES_FOR_STUDENTS]);

                    persistentAbsencesForStudentsForFirstFiveTerms = new PersistentAbsenceForStudents(
                      InformationDomainEnum.Attendance);
                    persistentAbsencesForStudentsForFirstFiveTerms.Populate(
                        populateDetailedDataSet.Tables[TABLE_ABSENCES_FOR_STUDENTS_FOR_FIRST_FIVE_TERMS]);

                    persistentAbsencesForStudentsForWholeYear = new PersistentAbsenceForStudents(
                         InformationDomainEnum.Attendance);
                    persistentAbsencesForStudentsForWholeYear.Populate(
                        populateDetailedDataSet.Tables[TABLE_ABSENCES_FOR_STUDENTS_FOR_WHOLE_YEAR]);

                    attendees = new PersistentAbsentees(InformationDomainEnum.Attendance);
                    attendees.Populate(populateDetailedDataSet.Tables[TABLE_ATTENDEES]);
                    if (dras.SelectedScope.Code == "REGGRP")
                    { // need to sort by ClassList when it's the RegGroup
                        ArrayList orderByList = new ArrayList(); // order by
                        // Keys are added in a fixed order: year group, gender, date of birth,
                        // preferred surname, legal surname, preferred forename, legal forename.
                        // Only flags that are set add a key, so with none set the comparer gets an
                        // empty list.
                        if (AttendanceCacheProcess.Instance.ATWSetup.NamesByYearGroupAttribute.Value) { orderByList.Add(AttendeeOrderComparer.OrderStudents.YearGroup); }
                        if (AttendanceCacheProcess.Instance.ATWSetup.NamesByGenderAttribute.Value) { orderByList.Add(AttendeeOrderComparer.OrderStudents.Gender); }
                        if (AttendanceCacheProcess.Instance.ATWSetup.NamesByDOBAttribute.Value) { orderByList.Add(AttendeeOrderComparer.OrderStudents.Age); }
                        if (AttendanceCacheProcess.Instance.ATWSetup.NamesByPreferredSurnameAttribute.Value) { orderByList.Add(AttendeeOrderComparer.OrderStudents.PreferredSurname); }
                        if (AttendanceCacheProcess.Instance.ATWSetup.NamesByLegalSurnameAttribute.Value) { orderByList.Add(AttendeeOrderComparer.OrderStudents.LegalSurname); }
                        if (AttendanceCacheProcess.Instance.ATWSetup.NamesByPreferredForenameAttribute.Value) { orderByList.Add(AttendeeOrderComparer.OrderStudents.PreferredForename); }
                        if (AttendanceCacheProcess.Instance.ATWSetup.NamesByLegalForenameAttribute.Value) { orderByList.Add(AttendeeOrderComparer.OrderStudents.LegalForename); }
                        attendees.Sort(new AttendeeOrderComparer(orderByList)); // now sorted
                    }
                }
            }
        }

        #endregion
        #region Get Terms For The Year

        /// <summary>
        /// Loads the full and half terms of the academic year named by
        /// reportParams.AcadYearInstanceId, replacing any earlier acadFullTerms and acadHalfTerms.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining), DatabaseCommand("symetro.att_pix_load_acadyear_terms")]
        public void GetTermsForTheYear()
        {
            reportParams = ReportParams as PersistentAbsenceReportParams;

            using (IDbCommand cmd = this.createDatabaseCommandFromAttribute())
            {
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandTimeout = 120;

                addCommandParameter(cmd, "@event_instance_id", reportParams.AcadYearInstanceId);

                using (DataSet acadTermsDataSet = Cache.CurrentDatabase.RetrieveDataSet(cmd))
                {
                    if (acadTermsDataSet.Tables.Count != EXPECTED_TABLE_COUNT_TERMS)
                    {
                        throw new InvalidOperationException("Invalid number of tables returned from database.");
                    }

                    acadFullTerms = new EventInstances(acadTermsDataSet.Tables[TABLE_ACAD_FULL_TERMS]);
                    acadHalfTerms = new EventInstances(acadTermsDataSet.Tables[TABLE_ACAD_HALF_TERMS]);
                }
            }
        }

        /// <summary>
        /// Splits each full term at every half term that starts inside it. Example: a full term
        /// from day 1 to day 100 with a half term on days 40 to 44 becomes day 1 to day 39 at 23:59
        /// plus day 45 to day 100, and the second range takes the half term's Notes.
        /// </summary>
        public EventInstances GetAlignedTerms()
        {
            EventInstances terms = new EventInstances();
            EventInstances temp = new EventInstances();
            // With either list missing an empty collection is returned, which Populate reports as
            // no terms defined.
            if (this.acadFullTerms != null && this.acadHalfTerms != null)
            {
                foreach (EventInstance fullTerm in this.acadFullTerms)
                {
                    // Captured before the inner loop because fullTerm.EndDate is overwritten
                    // below; each new range still runs to the term's original end.
                    System.DateTime fullStartDate = fullTerm.StartDate;
                    System.DateTime fullEndDate = fullTerm.EndDate;
                    terms.Add(fullTerm);

                    foreach (EventInstance halfTerm in this.acadHalfTerms)
                    {
                        // Half terms are matched on date only, so their time of day does not
                        // matter.
                        if (halfTerm.StartDate.Date >= fullStartDate.Date)
                        {
                            if (halfTerm.StartDate.Date <= fullEndDate.Date)
                            {
                                EventInstance temporaryTerm = new EventInstance();
                                temporaryTerm.StartDate = halfTerm.EndDate.Date.AddDays(1);
                                temporaryTerm.EndDate = fullEndDate;
                                temporaryTerm.Notes = halfTerm.Notes;

                                // Changes the EventInstance held in acadFullTerms itself, so the
                                // loaded full terms end up carrying the shortened end.
                                fullTerm.EndDate = halfTerm.StartDate.Date.AddDays(-1).AddHours(23).AddMinutes(59);
                                // A half term starting on the term's first day leaves an empty
                                // first part, which is taken out of the result.
                                if (fullTerm.StartDate > fullTerm.EndDate)
                                {
                                    terms.Remove(fullTerm);
                                }
                                terms.Add(temporaryTerm);
                                temp.Add(halfTerm);
                            }
                        }
                    }
                    // Used half terms are taken out of acadHalfTerms so later full terms cannot
                    // match them again. This empties the list over time, so GetTermsForTheYear
                    // must run again before another call.
                    for (int i=0; i<temp.Count; i++)
                    {
                        if (this.acadHalfTerms.Contains(temp[i]))
                        {
                            this.acadHalfTerms.Remove(temp[i]);
                        }
                    }
                }
            }
            return terms;
        }
        #endregion
        #region Type Of Report
        /// <summary>
        /// Selects summary or detailed behaviour in Populate, PredefinedReports, GenerateXml and
        /// the writers; set it before Populate.
        /// </summary>
        public PersistentAbsenceReportEnum TypeOfReport
        {
            get { return this.typeOfReport; }
            set { this.typeOfReport = value; }

        }
        #endregion
        #region Predefined Reports
        /// <summary>
        /// Returns one display name and records the matching stylesheet file in m_Reports for
        /// PredefinedReport. For a type other than Summary or Detailed both fields stay null and
        /// the array holds a single null.
        /// </summary>
        public override string[] PredefinedReports()
        {
            string[] reports = null;
            this.m_ReportNames = null;
            this.m_Reports = null;
            if (this.TypeOfReport == PersistentAbsenceReportEnum.Summary)
            {
                this.m_ReportNames = "Persistent Absence Report - Summary";
                this.m_Reports = "PersistentAbsenceSummary.xsl";
            }
            else if (this.TypeOfReport == PersistentAbsenceReportEnum.Detailed)
            {
                this.m_ReportNames = "Persistent Absence Report - Details";
                this.m_Reports = "PersistentAbsenceDetails.xsl";
            }
            reports = new string[] { this.m_ReportNames };
            return reports;

        }

        /// <summary>
        /// The resource name is SYMETRO.Processes.Reports. followed by m_Reports, so
        /// PredefinedReports must have run first to choose the file.
        /// </summary>
        public override XslTransform PredefinedReport(int iIndex)
        {
            Assembly asm = this.GetType().Assembly;
            Stream s = asm.GetManifestResourceStream("SYMETRO.Processes.Reports." + m_Reports);
            XslTransform xslt = new XslTransform();
            xslt.Load(new XmlTextReader(s), null, asm.Evidence);
            return xslt;
        }
        #endregion
        #region Generate Xml
        /// <summary>
        /// Summary output: one BaseGroup per selected group with AbsenceDetails for the first then
        /// the second threshold, the Threshold and SchoolDetails elements, then two Terms elements
        /// in the same threshold order. Detailed output: the school details, one Terms element with
        /// paired Group elements, then the per-group student lists.
        /// </summary>
        public override void GenerateXml(System.Xml.XmlTextWriter writer)
        {
            if (this.TypeOfReport == PersistentAbsenceReportEnum.Summary)
            {
                this.WriteSummaryToXML(writer, true);
                this.WriteSchoolDetailsToXML(writer);
                writeTerms(writer, m_Threshold1);
                writeTerms(writer, m_Threshold2);
            }
            else if (this.TypeOfReport == PersistentAbsenceReportEnum.Detailed)
            {
                this.WriteSchoolDetailsToXML(writer);
                writeTermsByGroup(writer);
                this.WriteDetailsToXML(writer);
            }
        }

        /// <summary>
        /// Writes one BaseGroup element per group chosen in the date range. With writeBothValues
        /// false only the first threshold's AbsenceDetails block is written inside it.
        /// </summary>
        public void WriteSummaryToXML(System.Xml.XmlTextWriter writer, bool writeBothValues)
        {
            foreach (ATWBaseGroup baseGroup in reportParams.DateRange.SelectedBrowserGroups)
            {
                int baseGroupId = baseGroup.BaseGroupID;

                writer.WriteStartElement("BaseGroup");
                writer.WriteAttributeString("BaseGroupID", baseGroupId.ToString());
                //only give group-descriptions if SYMETROReportParameters.DateRange.SelectedScope isn't SCHOOL
                string baseGroupDesc = (reportParams.DateRange.SelectedScope.Code == "SCHOOL") ? string.Empty : baseGroup.Description;
                writer.WriteAttributeString("BaseGroupDescription", baseGroupDesc);

                CreateSummaryData(baseGroupId, writer, m_Threshold1);

                if (writeBothValues)
                {
                    this.CreateSummaryData(baseGroupId, writer, m_Threshold2);
                }

                writer.WriteEndElement();
            }
        }

        /// <summary>
        /// Writes the first threshold's block only.
        /// </summary>
        public void WriteSummaryToXML(System.Xml.XmlTextWriter writer)
        {
            WriteSummaryToXML(writer, false);
        }

        /// <summary>
        /// Writes the Threshold element, then SchoolDetails with school fields, scope, title,
        /// report header and the layout values the stylesheet reads. Needs school, reportParams and
        /// alignedTerms set by Populate.
        /// </summary>
        public void WriteSchoolDetailsToXML(System.Xml.XmlWriter writer)
        {
            StringBuilder headTeacher = new StringBuilder();

            if (school.HeadTitle != null && school.HeadTitle.Trim() != string.Empty)
            {
                headTeacher.Append(school.HeadTitle);
                headTeacher.Append(" ");
            }

            if (school.HeadTeacher != null && school.HeadTeacher.Trim() != string.Empty)
            {
                headTeacher.Append(school.HeadTeacher);
            }
            #region Assigning Threshold Value
            writer.WriteStartElement("Threshold");
            writer.WriteAttributeString("Percentage1", this.m_Threshold1.ToString());
            if (this.typeOfReport == PersistentAbsenceReportEnum.Summary)
            {
                writer.WriteAttributeString("Percentage2", this.m_Threshold2.ToString());
            }
            writer.WriteEndElement();
            #endregion
            writer.WriteStartElement("SchoolDetails");

            if (SystemConfigurationCache.LocaleCode == "NI") // Differentiation depending on Locale
            {
                writer.WriteAttributeString("SchoolNumberText", "DENI Number:");
            }
            else
            {
                writer.WriteAttributeString("SchoolNumberText", "School DCSF Number:");
            }

            writer.WriteAttributeString("SchoolNumber", school.SchoolNumber);
            writer.WriteAttributeString("SchoolName", school.SchoolName);
            writer.WriteAttributeString("HeadTeacher", school.HeadTeacher);
            writer.WriteAttributeString("Telephone", school.Telephone);
            writer.WriteAttributeString("Email", school.Email);
            writer.WriteAttributeString("Scope", reportParams.DateRange.SelectedScope.Description);
            writer.WriteAttributeString("Title", reportParams.ReportTitle.ToString());

            // The header pairs the start year of the chosen date range with the year the last
            // aligned range ends; a range starting in year Y whose last range ends in Y+1 gives
            // "for Y - Y+1", and with no ranges the second part is blank.
            string currentSchoolYear = String.Empty;
            if (this.alignedTerms != null && alignedTerms.Count > 0)
            {
                currentSchoolYear = this.alignedTerms[alignedTerms.Count - 1].EndDate.Year.ToString();
            }
            string reportHeader = "Persistent Absence Data Collection for {0} - {1}";
            writer.WriteAttributeString("ReportHeader", String.Format(reportHeader, reportParams.DateRange.StartDate.Year, currentSchoolYear));
            #region MaxCols
            //Analysis of terms from 1-5 will be not be split.
            //No of terms more than 5 will be split into two groups
            int maxCols = this.alignedTerms.Count;
            // One to four ranges keep their own count, exactly five gives 9 columns and six or
            // more give 10.
            if (maxCols > 4 && maxCols < 6)
            {
                maxCols = 9;
            }
            else if (maxCols >= 6)
            {
                maxCols = 10;
            }

            writer.WriteAttributeString("MaxCols", maxCols.ToString());
            #endregion
            // Detailed reports use a fixed span of 4; the summary uses half of MaxCols with
            // integer division, so 9 gives 4, 10 gives 5 and 3 gives 1.
            writer.WriteAttributeString("ColSpan", (this.TypeOfReport == PersistentAbsenceReportEnum.Detailed ? "4" : System.Convert.ToString(maxCols / 2)));
            // T or F from the setup flag, read by the stylesheet to decide on showing the house.
            writer.WriteAttributeString("ShowHouse", (AttendanceCache.Instance.AtwSetup.ShowHouseAfterName ? "T" : "F"));
            writer.WriteEndElement();
        }

        /// <summary>
        /// For each cumulative range of terms, counts the group's students at or above percentage
        /// and writes one AbsenceDetail per range. Requires atwTerms and both absence collections
        /// filled by Populate.
        /// </summary>
        public void CreateSummaryData(int baseGroupId, System.Xml.XmlWriter writer, int percentage)
        {
            List<PersistentAbsenceForStudent> persistentAbsences =
                this.persistentAbsencesForStudents.GetPersistentAbsenceByBaseGroup(baseGroupId);

            List<PersistentAbsenceForStudent> persistentAbsenceForFirstFiveTerms =
                this.persistentAbsencesForStudentsForFirstFiveTerms.GetPersistentAbsenceByBaseGroup(baseGroupId);

            List<ATWTerm> terms = new List<ATWTerm>();
            PersistentAbsenceSummary eachTermAbsenceData = null;
            PersistentAbsenceSummarys persistentAbsenceSummaries = new PersistentAbsenceSummarys(InformationDomainEnum.Attendance);
            int termColumn = 1;
            // getAbsences gets the growing list, so entry n covers terms 1 to n; it never returns
            // null, so there is one summary per term.
            foreach (ATWTerm term in this.atwTerms)
            {
                terms.Add(term);
                eachTermAbsenceData = this.getAbsences(terms, persistentAbsences, percentage);
                if (eachTermAbsenceData != null)
                {
                    persistentAbsenceSummaries.Add(eachTermAbsenceData);
                }
            }

            termColumn = 1;

            writer.WriteStartElement("AbsenceDetails");
            foreach (PersistentAbsenceSummary item in persistentAbsenceSummaries)
            {
                writer.WriteStartElement("AbsenceDetail");
                writer.WriteAttributeString("Id", termColumn.ToString());
                writer.WriteAttributeString("ColumnHeader", item.Code);
                writer.WriteAttributeString("From", item.StartDate.Date.ToString("dd/MM/yyyy"));
                writer.WriteAttributeString("To", item.EndDate.Date.ToString("dd/MM/yyyy"));
                // A range ending after the report end date shows 0 instead of a partial count; if
                // the end date was moved back to the end of range 3, ranges 4 onward show 0.
                writer.WriteAttributeString("Column1", (this.endDateThreshold.Date < item.EndDate.Date ? "0" : item.TotalStudents.ToString()));
                writer.WriteAttributeString("Percentage", percentage.ToString());
                // Only the first four ranges get Column2, the count drawn from the
                // first-five-terms data through GetAbsencesByTerms.
                if (termColumn <= 4)
                {
                    List<PersistentAbsenceForStudent> persistentAbsencesForStudents = this.persistentAbsencesForStudentsForFirstFiveTerms.GetAbsencesByTerms(persistentAbsenceForFirstFiveTerms, persistentAbsences, termColumn, percentage);
                    writer.WriteAttributeString("Column2", (this.endDateThreshold.Date < item.EndDate.Date ? "0" : persistentAbsencesForStudents.Count.ToString()));
                }

                #region Details
                // Student lists appear only when TypeOfReport is Detailed; GenerateXml calls this
                // method only for Summary.
                if (this.TypeOfReport == PersistentAbsenceReportEnum.Detailed)
                {
                    writer.WriteStartElement("Students");
                    foreach (PersistentAbsentee abs in item.Absentees)
                    {
                        writer.WriteStartElement("Student");

                        // Names longer than 45 characters are cut to their first 44, so a
                        // 50-character name keeps 44 characters.
                        string stuName = abs.DisplayName.Length <= 45 ? abs.DisplayName : abs.DisplayName.Substring(0, 44);
                        writer.WriteAttributeString("DisplayName", stuName);
                        writer.WriteAttributeString("Gender", abs.Gender);
                        writer.WriteAttributeString("YearGroup", abs.CurrentYearGroup);
                        writer.WriteAttributeString("AbsentSessions", abs.TotalAbsentSessions.ToString());
                        writer.WriteEndElement();
                    }
                    writer.WriteEndElement();
                }
                #endregion

                writer.WriteEndElement();

                termColumn++;
            }
            writer.WriteEndElement();
        }
        /// <summary>
        /// Fixed at 20 percent, independent of Threshold1.
        /// </summary>
        public void CreateSummaryData(int baseGroupId, System.Xml.XmlWriter writer)
        {
            CreateSummaryData(baseGroupId, writer, 20);
        }
        #endregion
        #region GetAbsences
        /// <summary>
        /// Adds up Absences and PossibleSessions per PersonId over every term in terms, then counts
        /// students whose total absences reach percentage of their possible sessions. The range
        /// fields are set from the last term only when at least one student qualifies; otherwise
        /// they keep the new summary's defaults.
        /// </summary>
        public PersistentAbsenceSummary getAbsences(List<ATWTerm> terms, List<PersistentAbsenceForStudent> absences, double percentage)
        {
            PersistentAbsenceSummary persistentAbsenceSummary = new PersistentAbsenceSummary(InformationDomainEnum.Attendance);

            #region Algorithm 
            // key = Person Id
            // value = PersistentAbsenceForSpecificStudent
            Hashtable hashOfAbsences = new Hashtable();
            foreach (ATWTerm term in terms)
            {

                #region Term Filter
                PersistentAbsenceFilter termFilter = new PersistentAbsenceFilter(term.TermId);
                #endregion
                #region Delegate declaration
                Predicate<PersistentAbsenceForStudent> termDelegate = new Predicate<PersistentAbsenceForStudent>(termFilter.FilterStudentsByTermId);
                #endregion
                List<PersistentAbsenceForStudent> absencesByTerms = absences.FindAll(termDelegate);
                #region Student Absences
                foreach (PersistentAbsenceForStudent eachAbsence in absencesByTerms)
                {
                    // A person's first row is copied into a new object, so the running sums never
                    // change the collections loaded in Populate.
                    if (!hashOfAbsences.Contains(eachAbsence.PersonId))
                    {
                        PersistentAbsenceForStudent persistentAbsenceEachStudentSummary = new PersistentAbsenceForStudent(InformationDomainEnum.Attendance);
                        this.AssignAttributeValues(persistentAbsenceEachStudentSummary, eachAbsence);
                        hashOfAbsences.Add(eachAbsence.PersonId, persistentAbsenceEachStudentSummary);
                    }
                    else
                    {
                        PersistentAbsenceForStudent matchedStudentObject = (PersistentAbsenceForStudent)hashOfAbsences[eachAbsence.PersonId];
                        matchedStudentObject.Absences += eachAbsence.Absences;
                        matchedStudentObject.PossibleSessions += eachAbsence.PossibleSessions;
                    }
                }
                #endregion
            }
            #region Print absences
            // Hashtable enumeration order is not defined, so qualifying students, and any
            // Absentees added below, come out in no particular order.
            foreach (DictionaryEntry item in hashOfAbsences)
            {
                PersistentAbsenceForStudent item1 = (PersistentAbsenceForStudent)item.Value;
                // The bar is rounded half away from zero: at 50 percent, 5 possible sessions give
                // 2.5, rounded to 3; at 20 percent, 200 give 40, so 40 absences qualify and 39 do
                // not.
                if (item1.Absences >= System.Math.Round(item1.PossibleSessions * (percentage / 100.0), MidpointRounding.AwayFromZero))
                {
                    persistentAbsenceSummary.BaseGroupId = item1.BaseGroupId;
                    // For a three-term list this gives "Date Range for Term3".
                    persistentAbsenceSummary.Code = "Date Range for Term" + System.Convert.ToString(terms.Count);
                    persistentAbsenceSummary.StartDate = terms[terms.Count - 1].StartDate;
                    persistentAbsenceSummary.EndDate = terms[terms.Count - 1].EndDate;
                    persistentAbsenceSummary.TotalStudents++;
                    #region Details
                    if (this.TypeOfReport == PersistentAbsenceReportEnum.Detailed)
                    {
                        // The attendee object held in attendees is updated and added directly, so
                        // its TotalAbsentSessions is left at the last qualifying range's total.
                        PersistentAbsentee attendee = (PersistentAbsentee)attendees.ItemByPersonID(item1.PersonId);
                        if (attendee != null)
                        {
                            attendee.TotalAbsentSessions = item1.Absences;
                            persistentAbsenceSummary.Absentees.Add(attendee);
                        }
                    }
                    #endregion
                }
            }
            #endregion

            #endregion
            return persistentAbsenceSummary;
        }
        /// <summary>
        /// Fixed at 20 percent, independent of Threshold1.
        /// </summary>
        public PersistentAbsenceSummary getAbsences(List<ATWTerm> terms, List<PersistentAbsenceForStudent> absences)
        {
            return getAbsences(terms, absences, 20);
        }

        /// <summary>
        /// Copies identity and counts into a fresh object, so the callers' later additions touch
        /// only the copy.
        /// </summary>
        public void AssignAttributeValues(PersistentAbsenceForStudent newObject, PersistentAbsenceForStudent originalObject)
        {
            newObject.PersonId = originalObject.PersonId;
            newObject.Absences = originalObject.Absences;
            newObject.PossibleSessions = originalObject.PossibleSessions;
            newObject.BaseGroupId = originalObject.BaseGroupId;
        }

        /// <summary>
        /// Copies the display fields only; TotalAbsentSessions is set afterwards by the caller.
        /// </summary>
        public void AssignAttributeValues(PersistentAbsentee newObject, PersistentAbsentee originalObject)
        {
            newObject.Surname = originalObject.Surname;
            newObject.LegalForename = originalObject.LegalForename;
            newObject.LegalSurname = originalObject.LegalSurname;
            newObject.Forename = originalObject.Forename;
            newObject.DisplayName = originalObject.DisplayName;
            newObject.Gender = originalObject.Gender;
            newObject.CurrentYearGroup = originalObject.CurrentYearGroup;
            newObject.House = originalObject.House;
        }

        /// <summary>
        /// Detailed counterpart of getAbsences: sums per person using List.Find, always applies
        /// Threshold1 and always collects student details, so attendees must have been loaded by
        /// PopulateDetailed. Here the Code has a space before the number, as in "Date Range for
        /// Term 3".
        /// </summary>
        public PersistentAbsenceSummary getAbsenceDetails(List<ATWTerm> terms, List<PersistentAbsenceForStudent> absences)
        {
            PersistentAbsenceSummary persistentAbsenceSummary = new PersistentAbsenceSummary(
                InformationDomainEnum.Attendance);

            #region Algorithm

            List<PersistentAbsenceForStudent> absenceDetails = new List<PersistentAbsenceForStudent>();
            foreach (ATWTerm term in terms)
            {
                #region Term Filter
                PersistentAbsenceFilter termFilter = new PersistentAbsenceFilter(term.TermId);
                #endregion

                #region Delegate declaration
                Predicate<PersistentAbsenceForStudent> termDelegate = new Predicate<PersistentAbsenceForStudent>(termFilter.FilterStudentsByTermId);
                #endregion
                List<PersistentAbsenceForStudent> matchedTermItems = absences.FindAll(termDelegate);

                #region Student Absences
                foreach (PersistentAbsenceForStudent eachMatchedTermItem in matchedTermItems)
                {
                    int selectedPersonId = eachMatchedTermItem.PersonId;
                    #region Search Data
                    // At most one accumulated entry exists per person, so the second and later
                    // terms add onto it.
                    PersistentAbsenceForStudent selectedStudentAbsence = absenceDetails.Find(item => item.PersonId == selectedPersonId);
                    #endregion
                    if (selectedStudentAbsence != null)
                    {
                        selectedStudentAbsence.Absences += eachMatchedTermItem.Absences;
                        selectedStudentAbsence.PossibleSessions += eachMatchedTermItem.PossibleSessions;
                    }
                    else
                    {
                        selectedStudentAbsence = new PersistentAbsenceForStudent(InformationDomainEnum.Attendance);
                        this.AssignAttributeValues(selectedStudentAbsence, eachMatchedTermItem);

                        absenceDetails.Add(selectedStudentAbsence);
                    }
                }
                #endregion

            }
            #region Print absences
            foreach (PersistentAbsenceForStudent eachStudentAbsence in absenceDetails)
            {
                #region Algorithm
                #region Getting percentage
                // Possible Sessions -- 200
                // Absence -- 40
                // 40.000000 / 200.000  = 0.20 * 100 == 20%
                #endregion
                if (eachStudentAbsence.Absences >= System.Math.Round(eachStudentAbsence.PossibleSessions * (this.m_Threshold1 / 100.0), MidpointRounding.AwayFromZero))
                {

                    persistentAbsenceSummary.BaseGroupId = eachStudentAbsence.BaseGroupId;
                    persistentAbsenceSummary.Code = "Date Range for Term " + System.Convert.ToString(terms.Count);
                    persistentAbsenceSummary.StartDate = terms[terms.Count - 1].StartDate;
                    persistentAbsenceSummary.EndDate = terms[terms.Count - 1].EndDate;
                    persistentAbsenceSummary.TotalStudents++;

                    #region Details
                    {
                        // A qualifying student missing from attendees still counts in
                        // TotalStudents but gets no entry in Absentees.
                        PersistentAbsentee attendee = (PersistentAbsentee)attendees.ItemByPersonID(eachStudentAbsence.PersonId);
                        if (attendee != null)
                        {
                            // Cloning Attendee Object
                            PersistentAbsentee attendeeDetails = new PersistentAbsentee();
                            // A separate copy per range lets each cumulative range keep its own
                            // TotalAbsentSessions for the same student.
                            this.AssignAttributeValues(attendeeDetails, attendee);

                            attendeeDetails.TotalAbsentSessions = eachStudentAbsence.Absences;
                            persistentAbsenceSummary.Absentees.Add(attendeeDetails);
                        }
                    }
                    #endregion Details
                }
            }
            #endregion
            #endregion

            return persistentAbsenceSummary;
        }
        #endregion

        #endregion
        #region Panpage terms method
        /// <summary>
        /// Writes one Terms element with a Term per cumulative range at the given percentage,
        /// carrying the labels the summary stylesheet shows. For the third term: Code "Date Range
        /// for Term 3:", Column2 "for terms", labelText "1-3".
        /// </summary>
        private void writeTerms(System.Xml.XmlTextWriter writer, double percentage)
        {
            List<ATWTerm> terms = new List<ATWTerm>();
            // The first-five-terms figure is the same for every row, so it is computed once.
            int possibleFirstFiveTermSessions = this.atwTerms.GetPossibleSessionsForFirstFiveTerms(percentage);
            int termColumn = 1;
            writer.WriteStartElement("Terms");
            foreach (ATWTerm term in this.atwTerms)
            {
                terms.Add(term);
                writer.WriteStartElement("Term");
                writer.WriteAttributeString("Code", "Date Range for Term " + (termColumn.ToString() + ":"));
                writer.WriteAttributeString("StartDate", "From: " + term.StartDate.ToString("dd/MM/yyyy"));
                writer.WriteAttributeString("EndDate", "To: " + term.EndDate.ToString("dd/MM/yyyy"));
                writer.WriteAttributeString("Percentage", percentage.ToString());
                // The first four ranges span two columns and later ones span one.
                int columns = termColumn > 4 ? 1 : 2;
                writer.WriteAttributeString("Cols", columns.ToString());
                // Computed over terms 1 to n, because terms grows by one on each pass.
                int termPossibleSessions = this.atwTerms.GetPossibleSessionForSpecificTerms(terms, percentage);

                string column1Val = @"No of pupils/students with {0}+ absence";
                string column2ValWithoutDays = termColumn == 1 ? "{0}" : "1-{0}";
                string column2Val = termColumn == 1 ? "for term" : "for terms";
                writer.WriteAttributeString("Column1", String.Format(column1Val, termPossibleSessions));
                writer.WriteAttributeString("Column2", column2Val);
                writer.WriteAttributeString("labelText", String.Format(column2ValWithoutDays, terms.Count));

                // The first-five-terms figure is written only for the first four ranges, matching
                // the Column2 count in CreateSummaryData.
                if (termColumn <= 4)
                {
                    writer.WriteAttributeString("Column3", String.Format(column1Val, possibleFirstFiveTermSessions));
                }

                writer.WriteEndElement();
                termColumn++;

            }
            writer.WriteEndElement();
        }
        /// <summary>
        /// Fixed at 20 percent, independent of Threshold1.
        /// </summary>
        private void writeTerms(System.Xml.XmlTextWriter writer)
        {
            this.writeTerms(writer, 20);
        }

        /// <summary>
        /// Detailed version of writeTerms at Threshold1 that wraps the Term elements in Groups of
        /// two; five terms give groups {1,2}, {3,4} and {5}.
        /// </summary>
        private void writeTermsByGroup(System.Xml.XmlTextWriter writer)
        {
            List<ATWTerm> terms = new List<ATWTerm>();
            int possibleFirstFiveTermSessions = this.atwTerms.GetPossibleSessionsForFirstFiveTerms((double)m_Threshold1);
            int termColumn = 1;

            writer.WriteStartElement("Terms");
            foreach (ATWTerm term in this.atwTerms)
            {
                if (termColumn % 2 != 0)
                {
                    writer.WriteStartElement("Group");
                }

                terms.Add(term);
                writer.WriteStartElement("Term");
                writer.WriteAttributeString("Id", term.ID.ToString());
                writer.WriteAttributeString("Code", "Date Range " + (termColumn.ToString() + ":"));
                writer.WriteAttributeString("StartDate", "From: " + term.StartDate.ToString("dd/MM/yyyy"));
                writer.WriteAttributeString("EndDate", "To: " + term.EndDate.ToString("dd/MM/yyyy"));
                int columns = termColumn > 4 ? 1 : 2;
                writer.WriteAttributeString("Cols", columns.ToString());
                int termPossibleSessions = this.atwTerms.GetPossibleSessionForSpecificTerms(terms, (double)m_Threshold1);

                string column1Val = @"No of pupils/students with {0}+ absence";
                string column2ValWithoutDays = termColumn == 1 ? "{0}" : "1-{0}";
                writer.WriteAttributeString("Column1", string.Format(column1Val, termPossibleSessions));
                writer.WriteAttributeString("labelText", String.Format(column2ValWithoutDays, terms.Count));

                if (termColumn <= 4)
                {
                    writer.WriteAttributeString("Column2", String.Format(column1Val, possibleFirstFiveTermSessions));
                }

                writer.WriteEndElement();
                // The last term also closes its group when its number is odd, so no Group is left
                // open.
                if (termColumn % 2 == 0 || this.atwTerms.Count == termColumn)
                {
                    writer.WriteEndElement();
                }
                termColumn++;

            }
            writer.WriteEndElement();
        }
        #endregion
        #region WriteDetailsToXML
        /// <summary>
        /// Detailed counterpart of WriteSummaryToXML: one BaseGroup per selected group, description
        /// blank for a SCHOOL scope, holding the output of CreateDetailedReport.
        /// </summary>
        public void WriteDetailsToXML(System.Xml.XmlTextWriter writer)
        {
            foreach (ATWBaseGroup baseGroup in this.reportParams.DateRange.SelectedBrowserGroups)
            {
                int baseGroupId = baseGroup.BaseGroupID;

                writer.WriteStartElement("BaseGroup");
                writer.WriteAttributeString("BaseGroupID", baseGroupId.ToString());

                string baseGroupDesc = (this.reportParams.DateRange.SelectedScope.Code == "SCHOOL") ? string.Empty : baseGroup.Description;
                writer.WriteAttributeString("BaseGroupDescription", baseGroupDesc);

                CreateDetailedReport(baseGroupId, writer);

                writer.WriteEndElement();
            }
        }
        #endregion
        /// <summary>
        /// For each cumulative range, builds the group's list of students at or above Threshold1,
        /// sorts it by the setup's name-order flags, and writes the lists as AbsenceDetail elements
        /// grouped in pairs.
        /// </summary>
        public void CreateDetailedReport(int baseGroupId, System.Xml.XmlWriter writer)
        {
            #region OrderList
            // Sort keys are collected in the same fixed order as in PopulateDetailed.
            ArrayList orderByList = new ArrayList();
            // Identify attributes selected by the user
            if (AttendanceCacheProcess.Instance.ATWSetup.NamesByYearGroupAttribute.Value)
            {
                orderByList.Add(AttendeeOrderComparer.OrderStudents.YearGroup);
            }
            if (AttendanceCacheProcess.Instance.ATWSetup.NamesByGenderAttribute.Value)
            {
                orderByList.Add(AttendeeOrderComparer.OrderStudents.Gender);
            }
            if (AttendanceCacheProcess.Instance.ATWSetup.NamesByDOBAttribute.Value)
            {
                orderByList.Add(AttendeeOrderComparer.OrderStudents.Age);
            }
            if (AttendanceCacheProcess.Instance.ATWSetup.NamesByPreferredSurnameAttribute.Value)
            {  //index 7
                orderByList.Add(AttendeeOrderComparer.OrderStudents.PreferredSurname);
            }
            if (AttendanceCacheProcess.Instance.ATWSetup.NamesByLegalSurnameAttribute.Value)
            {  //index 4
                orderByList.Add(AttendeeOrderComparer.OrderStudents.LegalSurname);
            }
            if (AttendanceCacheProcess.Instance.ATWSetup.NamesByPreferredForenameAttribute.Value)
            {  //index 6
                orderByList.Add(AttendeeOrderComparer.OrderStudents.PreferredForename);
            }
            if (AttendanceCacheProcess.Instance.ATWSetup.NamesByLegalForenameAttribute.Value)
            { //index 5
                orderByList.Add(AttendeeOrderComparer.OrderStudents.LegalForename);
            }
            #endregion OrderList

            List<PersistentAbsenceForStudent> persistentAbsences =
                this.persistentAbsencesForStudents.GetPersistentAbsenceByBaseGroup(baseGroupId);

            List<PersistentAbsenceForStudent> persistentAbsenceForFirstFiveTerms =
                this.persistentAbsencesForStudentsForFirstFiveTerms.GetPersistentAbsenceByBaseGroup(baseGroupId);

            List<ATWTerm> terms = new List<ATWTerm>();
            PersistentAbsenceSummary eachTermAbsenceData = null;
            PersistentAbsenceSummarys persistentAbsenceDetails = new PersistentAbsenceSummarys(
                InformationDomainEnum.Attendance);
            foreach (ATWTerm term in this.atwTerms)
            {
                terms.Add(term);
                eachTermAbsenceData = this.getAbsenceDetails(terms, persistentAbsences);
                if (eachTermAbsenceData != null)
                {
                    #region  ORder by
                    // Each range's list is sorted on its own, since getAbsenceDetails builds a new
                    // list per call.
                    eachTermAbsenceData.Absentees.Sort(new AttendeeOrderComparer(orderByList));
                    #endregion

                    persistentAbsenceDetails.Add(eachTermAbsenceData);
                }
            }




            int termColumn = 1;
            writer.WriteStartElement("AbsenceDetails");
            foreach (PersistentAbsenceSummary item in persistentAbsenceDetails)
            {
                // Stops at the first range without an Absentees list, so no later range is
                // written.
                if (item.Absentees == null)
                {
                    break;
                }
                // Groups open at ranges 1, 3 and 5 and close at 2, 4 and 6, or at the last range
                // when there are fewer than six.
                if (termColumn == 1 || termColumn == 3 || termColumn == 5)
                {
                    writer.WriteStartElement("Group");
                }

                // The dates come from the term whose ID equals the column number.
                ATWTerm selectedTerm = this.atwTerms.GetTermByID(termColumn);

                writer.WriteStartElement("AbsenceDetail");
                writer.WriteAttributeString("Id", termColumn.ToString());
                writer.WriteAttributeString("ColumnHeader", "Date Range for Term " + System.Convert.ToString(termColumn));
                writer.WriteAttributeString("From", selectedTerm.StartDate.Date.ToString("dd/MM/yyyy"));
                writer.WriteAttributeString("To", selectedTerm.EndDate.Date.ToString("dd/MM/yyyy"));

                #region Number of Sessions

                // Rebuilt on every pass; each entry carries a term ID and the cumulative figure
                // for terms 1 to n, giving ColumnText2 such as "(N+) 1-3" for column 3.
                List<ATWTerm> listOfTerms = this.countOfAbsenceSessionsByTerm();

                ATWTerm uniqueTerm = listOfTerms.Find(t => t.ID == termColumn);
                if (uniqueTerm != null)
                {
                    string column2ValWithoutDays = termColumn == 1 ? "{0}" : "1-{0}";
                    string columnText2 = @"({0}+) {1}";
                    writer.WriteAttributeString("ColumnText1", "Absence Sessions");
                    writer.WriteAttributeString("ColumnText2", string.Format(columnText2, uniqueTerm.PossibleSessions, String.Format(column2ValWithoutDays, termColumn)));
                }

                #endregion
                writer.WriteStartElement("Students");
                foreach (PersistentAbsentee abs in item.Absentees)
                {
                    writer.WriteStartElement("Student");

                    string stuName = abs.DisplayNameAttribute.Value.Length <= 45 ? abs.DisplayNameAttribute.Value : abs.DisplayNameAttribute.Value.Substring(0, 44);
                    writer.WriteAttributeString("DisplayName", stuName);
                    writer.WriteAttributeString("House", abs.House);
                    writer.WriteAttributeString("Gender", abs.Gender);
                    writer.WriteAttributeString("YearGroup", abs.CurrentYearGroup);
                    writer.WriteAttributeString("AbsentSessions", abs.TotalAbsentSessions.ToString());
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
                // WriteEndElement always closes the innermost open element, so here it ends
                // AbsenceDetail and the call after it ends the Group; otherwise that later call
                // ends AbsenceDetail. Columns after six are written with no Group around them.
                if (termColumn == 2 || termColumn == 4 || termColumn == 6 || (termColumn <= 5 && this.atwTerms.Count == termColumn))
                {
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();

                termColumn++;
            }

            writer.WriteEndElement();
        }

        #region Count Of Abs Sessions
        /// <summary>
        /// Returns a new ATWTerm per term, holding only its ID and the figure
        /// GetPossibleSessionForSpecificTerms gives for terms 1 to n at Threshold1.
        /// </summary>
        private List<ATWTerm> countOfAbsenceSessionsByTerm()
        {
            List<ATWTerm> terms = new List<ATWTerm>();
            int possibleFirstFiveTermSessions = this.atwTerms.GetPossibleSessionsForFirstFiveTerms((double)m_Threshold1);

            List<ATWTerm> list1 = new List<ATWTerm>();
            int termColumn = 1;
            foreach (ATWTerm term in this.atwTerms)
            {
                terms.Add(term);
                ATWTerm eachTerm = new ATWTerm(InformationDomainEnum.Attendance);
                eachTerm.ID = term.ID;
                int termPossibleSessions = this.atwTerms.GetPossibleSessionForSpecificTerms(terms, (double)m_Threshold1);
                eachTerm.PossibleSessions = termPossibleSessions;
                list1.Add(eachTerm);

                termColumn++;
            }
            return list1;
        }
        #endregion
        /// <summary>
        /// Summary is the zero value and therefore what typeOfReport holds until set.
        /// </summary>
        public enum PersistentAbsenceReportEnum
        {
            Summary = 0, // index
            Detailed = 1
        }




    }
    #endregion
}
