/*
 * Builds the persistent absence threshold report in one of two shapes, a summary over a date range
 * or a breakdown by term, chosen by the report type in the parameters. Populate runs one of two
 * stored procedures and keeps the returned result sets in fields. GenerateXml then writes XML from
 * those fields, and PredefinedReports picks the XSL file that PredefinedReport later loads to
 * render it. Callers must therefore run Populate before GenerateXml, and PredefinedReports before
 * PredefinedReport. Permission checks on the cache decide whether pupil premium, SEN and in-care
 * figures appear in the output.
 */
using System;
using System.Data;
using System.Xml;
using System.Xml.Xsl;
using System.IO;
using System.Linq.Expressions;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Linq;
using System.Runtime.CompilerServices;

using SYMETRO.Entities;

namespace SYMETRO.Processes
{
    /// <summary>
    /// Generates the persistent absence threshold reports
    /// </summary>
    public sealed class PersistentAbsenceThresholdReportProcess : ATWAbstractXMLReport
    {
        /// <summary>
        /// CheckPermissions looks this name up in the cache and throws ProcessUnavailableException
        /// when the process is not available.
        /// </summary>
        public const string ProcessName = "PersistentAbsenceThresholdReportProcess";

        /// <summary>
        /// Expected number of tables returned by the stored procedure.
        /// </summary>
        private const int EXPECTED_TABLE_COUNT_TERMLY_REPORT = 3;
        /// <summary>
        /// The termly procedure must return three tables (term totals, year-to-date student rows,
        /// per-term student rows) and the summary procedure two (student rows, then totals); any
        /// other count aborts the populate step.
        /// </summary>
        private const int EXPECTED_TABLE_COUNT_SUMMARY_REPORT = 2;

        private PersistentAbsenceThresholdReportParams reportParams;

        /// <summary>
        /// Student rows for the report, filled by both procedures; Populate returns false when this
        /// is null or empty.
        /// </summary>
        private PersistentAbsences _persistentAbsences;
        /// <summary>
        /// Year-to-date student rows, filled only on the termly path.
        /// </summary>
        private PersistentAbsences _persistentSumAbsences;
        /// <summary>
        /// Single totals row, filled only on the summary path.
        /// </summary>
        private PersistentAbsenceTotals _persistentAbsenceTotals;
        /// <summary>
        /// Totals per term, filled only on the termly path. It must hold exactly one row for each
        /// term that appears in the student rows, plus one with TermId 0 for year to date, because
        /// writeAbsenceDetailsToXML looks them up with Single.
        /// </summary>
        private PersistentAbsencesTotals _persistentAbsencesTotals;

        /// <summary>
        /// Set by PredefinedReports from the report type and read by PredefinedReport, so the
        /// second depends on the first having run.
        /// </summary>
        private string reportName;
        private string reportXSL;

        /// <summary>
        /// Gets/Sets the reporting parameters
        /// </summary>
        public PersistentAbsenceThresholdReportParams PAThresholdReportParams
        {
            get { return reportParams; }
            set { reportParams = value; }
        }

        public PersistentAbsenceThresholdReportProcess()
            : base()
        {
            // Starts with empty parameters under InformationDomainEnum.None; callers replace them
            // through PAThresholdReportParams before calling Populate.
            reportParams = new PersistentAbsenceThresholdReportParams(InformationDomainEnum.None);
        }

        public override void CheckPermissions()
        {
            // The base checks run first, then this process's availability by name.
            base.CheckPermissions();
            if (!Cache.ProcessAvailable(ProcessName))
            {
                throw new ProcessUnavailableException(ProcessName);
            }
        }

        /// <summary>
        /// Loads data for the chosen report type. When no student rows come back, it posts an
        /// information message and returns false. With null parameters nothing is loaded and true
        /// is returned. On the termly path database errors propagate to the caller. The summary
        /// path catches them, posts the error and clears the rows, so that case also ends with the
        /// "No records found" message and false.
        /// </summary>
        public override bool Populate()
        {
            if (reportParams != null)
            {
                // Date range and scope are required; a null value throws before any database call.
                DateRangeAndScope criteria = reportParams.DateRange;

                if (criteria == null)
                {
                    throw new ArgumentNullException("Date Range and scope is null");
                }
                else
                {
                    // This changes the DateRange object held by the parameters, so the flag stays
                    // set after this call; both procedures then count sessions, not periods.
                    criteria.SessionsOnly = true; //only consider sessions not periods
                }

                // SummaryByTerm sends the whole date range and scope as an XML string to the
                // termly procedure. Every other type, Summary included, goes to the summary
                // procedure with the scope code and the start and end dates.
                if (reportParams.TypeOfReport == PersistentAbsenceThresholdReportTypeEnum.SummaryByTerm)
                {
                    XmlDocument doc = criteria.ToXML();

                    string scope_xml = doc.OuterXml;

                    populateTermlyReport(scope_xml);
                }
                else
                {
                    PopulateSummaryReport(criteria);
                }

                if ((_persistentAbsences == null) || (_persistentAbsences.Count.Equals(0)))
                {
                    Cache.StatusMessage("No records found for the selected scope.", UserMessageEventEnum.Information);
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// The DatabaseCommand attribute names the stored procedure this method runs; NoInlining
        /// stops the runtime from inlining the method into its caller.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [DatabaseCommand("symetro.att_pix_PersistentAbsenceThresholdTermlyReport")]
        private void populateTermlyReport(string scope_xml)
        {
            // create the database command
            using (IDbCommand cmd = createDatabaseCommandFromAttribute())
            {
                cmd.CommandType = CommandType.StoredProcedure;
                // Timeout is in seconds.
                cmd.CommandTimeout = 120;

                addCommandParameter(cmd, "@scope_xml", scope_xml);
                addCommandParameter(cmd, "@attendance_year_id", reportParams.DateRange.AttendanceYearID);
                // GetGroupsTable returns null when no groups are selected.
                addCommandParameter(cmd, "@groups", GetGroupsTable());
                addCommandParameter(cmd, "@percent_threshold", reportParams.Threshold);
                addCommandParameter(cmd, "@excludeLastTermForYear11", reportParams.ExcludeLastTermForYear11);
                addCommandParameter(cmd, "@excludeLastTermEnrolledStudents", reportParams.ExcludeLastHalfTermEnrolledStudents);

                // call database and get the result set
                using (DataSet ds = Cache.CurrentDatabase.RetrieveDataSet(cmd))
                {
                    // Table order matters: table 0 holds term totals, 1 year-to-date student rows
                    // and 2 per-term student rows.
                    if (ds.Tables.Count != EXPECTED_TABLE_COUNT_TERMLY_REPORT)
                    {
                        throw new InvalidOperationException("Invalid number of tables returned from database.");
                    }

                    _persistentAbsencesTotals = new PersistentAbsencesTotals(ds.Tables[0]);
                    _persistentSumAbsences = new PersistentAbsences(ds.Tables[1]);
                    // Only these per-term rows feed Populate's empty check, so year-to-date rows
                    // alone still produce "No records found".
                    _persistentAbsences = new PersistentAbsences(ds.Tables[2]);
                }
            }

        }
        /// <summary>
        /// This method create the termly report
        /// </summary>
        /// <param name="writer"></param>
        private void createTermlyReport(XmlWriter writer)
        {
            //Get summary info per term

            foreach (PersistentAbsenceTotals persistentAbsenceTotals in _persistentAbsencesTotals)
            {
                // Each term's totals are written before any student detail.
                writeTermlySummaryToXML(persistentAbsenceTotals, writer);
            }

            //Get SessionsMissed for each student per term

            List<int> terms = new List<int>();
            // Gives ascending distinct term ids, so sections appear in term order whatever order
            // the rows arrive in. For example, rows with TermIds 3, 1, 3, 2 give 1, 2, 3.
            terms = _persistentAbsences.OrderBy(e => e.TermId).Select(e => e.TermId).Distinct().ToList(); // Sort and store distinct list of TermId

            foreach (int trm in terms)
            {

                // Within a term, rows keep their database order.
                List<PersistentAbsence> persistentAbsences = _persistentAbsences.Where(p => p.TermId == trm).ToList();
                writeAbsenceDetailsToXML(persistentAbsences, writer, trm);

            }
            //Get Year to Date
            List<PersistentAbsence> persistentSumAbsences = _persistentSumAbsences.ToList();
            // Year-to-date rows are written last under term 0. That selects the totals row with
            // TermId 0 for the header dates and gives the "Year to Date" label.
            writeAbsenceDetailsToXML(persistentSumAbsences, writer, 0);
        }

        /// <summary>
        /// Writes the summary information of a term to xml
        /// </summary>
        /// <param name="persistentAbsenceTotals">The totals of the term</param>
        /// <param name="writer">XmlWriter</param>
        private void writeTermlySummaryToXML(PersistentAbsenceTotals persistentAbsenceTotals, XmlWriter writer)
        {
            // Terms where no student met the threshold produce no SummaryInformation element at
            // all.
            if (persistentAbsenceTotals.StudentsMeetingThreshold > 0)
            {
                writer.WriteStartElement("SummaryInformation");

                string termDetailText = string.Empty;
                if (persistentAbsenceTotals.TermId != 0)
                {
                    // TermId 2 gives "Term 2 : (start to end)" with both dates as dd/MM/yyyy;
                    // TermId 0 marks the row that spans all terms.
                    termDetailText = "Term " + Convert.ToString(persistentAbsenceTotals.TermId);
                }
                else
                {
                    termDetailText = "All Terms Included";
                }
                writer.WriteAttributeString("Termdetail", termDetailText + " : (" + persistentAbsenceTotals.TermStartDate.ToString("dd/MM/yyyy") + " to " + persistentAbsenceTotals.EndDate.ToString("dd/MM/yyyy") + ")");
                writer.WriteAttributeString("NoofStudentsMetThreshold", persistentAbsenceTotals.StudentsMeetingThreshold.ToString());
                writer.WriteAttributeString("TotalNumberofStudents", persistentAbsenceTotals.StudentsInCohort.ToString());
                writer.WriteAttributeString("PercentageofStudentsMetThreshold", string.Format("{0:0.00}", persistentAbsenceTotals.PercentMeetingThreshold.ToString()));
                // Each group of figures is written only when the user may view that information
                // domain, so these attributes can be absent from the output.
                if (Cache.InformationDomains.ViewPermitted(InformationDomainEnum.PupilPremiumStatus))
                {
                    writer.WriteAttributeString("StudentsInPupilPremium", string.Format("{0:0.00}", persistentAbsenceTotals.StudentsInPupilPremium.ToString()));
                    writer.WriteAttributeString("PercentStudentsInPupilPremium", string.Format("{0:0.00}", persistentAbsenceTotals.PercentStudentsInPupilPremium));
                }
                if (Cache.InformationDomains.ViewPermitted(InformationDomainEnum.SENStatus))
                {
                    writer.WriteAttributeString("StudentsSENStatusCount", persistentAbsenceTotals.StudentsSENStatusCount.ToString());
                    writer.WriteAttributeString("PercentStudentsSENStatusCount", string.Format("{0:0.00}", persistentAbsenceTotals.PercentStudentsSENStatusCount));
                }
                if (Cache.InformationDomains.ViewPermitted(InformationDomainEnum.InCareStatus))
                {
                    writer.WriteAttributeString("StudentsInIncare", persistentAbsenceTotals.StudentsInIncare.ToString());
                    writer.WriteAttributeString("PercentStudentsInIncare", string.Format("{0:0.00}", persistentAbsenceTotals.PercentStudentsInIncare));
                }
                writer.WriteEndElement();
            }
        }

        //Return xml with student persistent absence info
        private void writeAbsenceDetailsToXML(List<PersistentAbsence> persistentAbsences, XmlWriter writer, int term = 0)
        {
            // An empty list writes nothing, so a term with no rows gets no section.
            if (persistentAbsences.Any())
            {
                string termDetailText = string.Empty;
                // Four elements are opened here and at Students below. The four WriteEndElement
                // calls at the end close them in reverse order, and dropping any one would
                // unbalance the document.
                writer.WriteStartElement("AbsenceDetails");
                writer.WriteStartElement("Group");

                writer.WriteStartElement("AbsenceDetail");
                // Single throws unless exactly one totals row has this TermId. Term totals must
                // therefore cover every term present in the student rows and include TermId 0 for
                // the year-to-date call.
                string termStartText = (from p in _persistentAbsencesTotals
                                        where p.TermId == term
                                        select p.TermStartDate).Single().ToString("dd/MM/yyyy");
                string termEndText = (from p in _persistentAbsencesTotals
                                      where p.TermId == term
                                      select p.EndDate).Single().ToString("dd/MM/yyyy");
                // Term 0 labels the section as year to date; any other term becomes "Term n".
                termDetailText = term == 0 ? "Year to Date " : "Term " + term.ToString();

                writer.WriteAttributeString("TermDateRangeHeader", termDetailText + " (" + termStartText + " - " + termEndText + ")");


                writer.WriteStartElement("Students");
                foreach (PersistentAbsence persistentAbsence in persistentAbsences)
                {

                    writer.WriteStartElement("Student");
                    writer.WriteAttributeString("DisplayName", persistentAbsence.Name);
                    writer.WriteAttributeString("House", persistentAbsence.CurrentHouse);
                    writer.WriteAttributeString("Gender", persistentAbsence.Gender);
                    writer.WriteAttributeString("YearGroup", persistentAbsence.CurrentYearGroup);
                    writer.WriteAttributeString("RegGroup", persistentAbsence.CurrentRegGroup);
                    writer.WriteAttributeString("AbsentSessions", persistentAbsence.NumberSessionsMissed.ToString());
                    writer.WriteAttributeString("TotalPossibleSessions", persistentAbsence.PossibleSessions.ToString());
                    writer.WriteAttributeString("PossibleSessionsThreshold", persistentAbsence.ThresholdSessions.ToString());
                    // A fixed caption, the same on every Student element.
                    writer.WriteAttributeString("ColumnSessionsMissed", "No of sessions missed");
                    // Formats to two decimal places; for example, 7.1 becomes "7.10".
                    writer.WriteAttributeString("PercentageSessionsMissed", string.Format("{0:0.00}", persistentAbsence.PercentSessionsMissed));
                    writer.WriteAttributeString("PupilPremium", persistentAbsence.PupilPremium);
                    writer.WriteAttributeString("SEN", persistentAbsence.SEN);
                    writer.WriteAttributeString("LookedAfter", persistentAbsence.LookedAfter);
                    writer.WriteAttributeString("Ethinicity", persistentAbsence.Ethinicity);
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
                writer.WriteEndElement();
                writer.WriteEndElement();
                writer.WriteEndElement();
            }
        }
        //write termly report XML
        private void writeTermlyReportDetailsToXML(XmlTextWriter writer)
        {
            // Wraps all termly sections in one BaseGroup element with a fixed id of 1.
            writer.WriteStartElement("BaseGroup");
            writer.WriteAttributeString("BaseGroupID", "1");
            // SCHOOL scope is labelled "Whole School"; any other scope lists the selected groups
            // through GetGroupDescriptions.
            string basegroupdecription = reportParams.DateRange.SelectedScope.Code == "SCHOOL" ? "Whole School" : this.GetGroupDescriptions();
            writer.WriteAttributeString("BaseGroupDescription", basegroupdecription);
            createTermlyReport(writer);
            writer.WriteEndElement();
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        [DatabaseCommand("symetro.att_pix_PersistentAbsenceThresholdSummaryReport")]
        private void PopulateSummaryReport(DateRangeAndScope criteria)
        {
            // create the database command
            using (IDbCommand cmd = createDatabaseCommandFromAttribute())
            {
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandTimeout = 120;

                // Unlike the termly path, this passes the scope code and explicit start and end
                // dates rather than an XML copy of the criteria.
                addCommandParameter(cmd, "@scope_code", criteria.SelectedScope.Code);
                addCommandParameter(cmd, "@groups", GetGroupsTable());
                addCommandParameter(cmd, "@percent_threshold", reportParams.Threshold);
                addCommandParameter(cmd, "@date_from", criteria.StartDate);
                addCommandParameter(cmd, "@date_to", criteria.EndDate);

                addCommandParameter(cmd, "@excludeLastTermForYear11", reportParams.ExcludeLastTermForYear11);
                addCommandParameter(cmd, "@excludeLastTermEnrolledStudents", reportParams.ExcludeLastHalfTermEnrolledStudents);
                // Errors from the call, the table count check, the totals read or the sort are
                // caught below. The rows are then set to null and the message is posted, so
                // Populate reports no records instead of throwing.
                try
                {
                    // call database and get the result set
                    using (DataSet ds = Cache.CurrentDatabase.RetrieveDataSet(cmd))
                    {
                        if (ds.Tables.Count != EXPECTED_TABLE_COUNT_SUMMARY_REPORT)
                        {
                            throw new InvalidOperationException("Invalid number of tables returned from database.");
                        }

                        _persistentAbsences = new PersistentAbsences(ds.Tables[0]);
                        // Only the first row of the totals table is read; an empty second table
                        // fails here and lands in the catch.
                        _persistentAbsenceTotals = new PersistentAbsenceTotals(ds.Tables[1].Rows[0]);

                        // Only reg-group scope is re-sorted. The first setup flag that is on,
                        // checked in the order year group, gender, date of birth, chooses the sort
                        // key. If none is on, an empty criteria list goes to the comparer.
                        if (criteria.SelectedScope.Code == "REGGRP")
                        {
                            //Sorts the PersistentAbsenceList
                            ArrayList sortCriteria = new ArrayList();
                            if (AttendanceCacheProcess.Instance.ATWSetup.NamesByYearGroupAttribute.Value)
                                sortCriteria.Add(PersistentAbsenceComparer.OrderStudents.YearGroup);
                            else if (AttendanceCacheProcess.Instance.ATWSetup.NamesByGenderAttribute.Value)
                                sortCriteria.Add(PersistentAbsenceComparer.OrderStudents.Gender);
                            else if (AttendanceCacheProcess.Instance.ATWSetup.NamesByDOBAttribute.Value)
                                sortCriteria.Add(PersistentAbsenceComparer.OrderStudents.DOB);
                            _persistentAbsences.Sort(new PersistentAbsenceComparer(sortCriteria));
                        }
                    }
                }
                catch (Exception ex)
                {
                    _persistentAbsences = null;
                    Cache.StatusMessage(ex.Message, UserMessageEventEnum.Error);
                }
            }
        }

        /// <summary>
        /// Gets the table containing the selected user groups.
        /// </summary>
        /// <returns>
        /// The groups as a DataTable
        /// </returns>
        private DataTable GetGroupsTable()
        {
            // Builds the id/code table sent as @groups to both procedures. It returns null rather
            // than an empty table when no groups are selected, so the parameter then receives
            // null.
            DataTable table = new DataTable("Groups");
            table.Columns.Add("id");
            table.Columns.Add("code");

            var userGroups = reportParams.DateRange.SelectedBrowserGroups;

            // add the groups to the table
            foreach (ATWBaseGroup group in userGroups)
            {
                DataRow dr = table.NewRow();
                dr["id"] = group.ID;
                dr["code"] = group.Code;
                table.Rows.Add(dr);
            }

            // pass the group table
            if (table.Rows.Count != 0) { return table; }
            else { return null; }
        }

        /// <summary>
        /// Header for the summary report; the termly report writes similar attributes in
        /// writeSelectionCriteria.
        /// </summary>
        private void WriteHeaderToXML(XmlTextWriter writer)
        {
            writer.WriteStartElement("header");
            writer.WriteAttributeString("Title", reportParams.ReportTitle);
            writer.WriteAttributeString("SchoolName", Cache.CurrentSchool.SchoolName);
            writer.WriteAttributeString("Threshold", reportParams.Threshold.ToString());
            writer.WriteAttributeString("Startdate", reportParams.DateRange.StartDateToShortString.Value);
            writer.WriteAttributeString("Enddate", reportParams.DateRange.EndDateToShortString.Value);
            // Uses only the years of the start and end dates, giving "Data Collection for X/Y",
            // where X is the start year and Y the end year.
            writer.WriteAttributeString("ReportHeader", String.Format("Data Collection for {0}/{1}", reportParams.DateRange.StartDate.Year,
                reportParams.DateRange.EndDate.Year));
            writer.WriteAttributeString("ShowHouse", AttendanceCache.Instance.AtwSetup.ShowHouseAfterName ? "T" : "F");
            writer.WriteAttributeString("ExcludeLastTerm", reportParams.ExcludeLastTermForYear11 ? "Yes" : "No");
            writer.WriteAttributeString("ExcludeLastHalfTermEnrolledStudents", reportParams.ExcludeLastHalfTermEnrolledStudents ? "Yes" : "No");
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes a groups element with the scope description, then a totals element from the
        /// single summary totals row. It needs PopulateSummaryReport to have set that row.
        /// </summary>
        private void WriteGroupTotalsToXML(XmlTextWriter writer)
        {
            writer.WriteStartElement("groups");

            string basegroupdecription = reportParams.DateRange.SelectedScope.Code == "SCHOOL" ? "Whole School" : this.GetGroupDescriptions();
            writer.WriteAttributeString("GroupDescription", basegroupdecription);
            writer.WriteEndElement();
           
            writer.WriteStartElement("totals");
            writer.WriteAttributeString("PercentageofStudentsMetThreshold", string.Format("{0:0.00}", _persistentAbsenceTotals.PercentMeetingThreshold));
            writer.WriteAttributeString("NoofStudentsMetThreshold", _persistentAbsenceTotals.StudentsMeetingThreshold.ToString());
            writer.WriteAttributeString("TotalNumberofStudents", _persistentAbsenceTotals.StudentsInCohort.ToString());
            // Uses the same permission gating as the termly summary.
            if (Cache.InformationDomains.ViewPermitted(InformationDomainEnum.PupilPremiumStatus))
            {
                writer.WriteAttributeString("StudentsInPupilPremium", _persistentAbsenceTotals.StudentsInPupilPremium.ToString());
                writer.WriteAttributeString("PercentStudentsInPupilPremium", string.Format("{0:0.00}", _persistentAbsenceTotals.PercentStudentsInPupilPremium));
            }
            if (Cache.InformationDomains.ViewPermitted(InformationDomainEnum.SENStatus))
            {
                writer.WriteAttributeString("StudentsSENStatusCount", _persistentAbsenceTotals.StudentsSENStatusCount.ToString());
                writer.WriteAttributeString("PercentStudentsSENStatusCount", string.Format("{0:0.00}", _persistentAbsenceTotals.PercentStudentsSENStatusCount));
            }
            if (Cache.InformationDomains.ViewPermitted(InformationDomainEnum.InCareStatus))
            {
                writer.WriteAttributeString("StudentsInIncare", _persistentAbsenceTotals.StudentsInIncare.ToString());
                writer.WriteAttributeString("PercentStudentsInIncare", string.Format("{0:0.00}", _persistentAbsenceTotals.PercentStudentsInIncare));
            }
            writer.WriteEndElement();

        }

        /// <summary>
        /// Builds a label from the scope description and the short names of the selected groups.
        /// With several groups, a scope of "Year Group" and short names Y7 and Y8 give "Year
        /// Groups: Y7, Y8". "Academic Class" is replaced by "Academic Classes: ", and other scopes
        /// just take ": ".
        /// </summary>
        private string GetGroupDescriptions()
        {
            // get scope and set description
            string scope = reportParams.DateRange.SelectedScope.Description;

            // work out if more than one is selected
            if (reportParams.DateRange.SelectedBrowserGroups.Count > 1)
            {
                // Only these exact descriptions are pluralised, and the string match is case
                // sensitive.
                switch (reportParams.DateRange.SelectedScope.Description)
                {
                    case "Year Group":
                    case "Reg Group":
                    case "User-defined group":
                        scope += "s: "; // plural
                        break;
                    case "Academic Class":
                        scope = "Academic Classes: ";
                        break;
                    default:
                        scope += ": ";
                        break;
                }
            }
            else
            {
                scope += ": ";
            }

            // add the groups
            foreach (ATWBaseGroup group in reportParams.DateRange.SelectedBrowserGroups)
            {
                scope += group.ShortName + ", ";
            }

            // Drops the last two characters, the trailing ", ". With no groups selected it drops
            // the ": " instead, leaving the bare scope description.
            scope = scope.Substring(0, scope.Length - 2); // remove the last comma

            return scope;
        }

        /// <summary>
        /// Writes one student element per row in the order held, which for reg-group scope is the
        /// order set by the comparer in PopulateSummaryReport.
        /// </summary>
        private void WriteStudentAbsencesToXML(XmlTextWriter writer)
        {
            writer.WriteStartElement("students");

            foreach (PersistentAbsence persistentAbsence in _persistentAbsences)
            {
               
                writer.WriteStartElement("student");
                writer.WriteAttributeString("Name", persistentAbsence.Name);
                writer.WriteAttributeString("Gender", persistentAbsence.Gender);
                writer.WriteAttributeString("CurrentYearGroup", persistentAbsence.CurrentYearGroup);
                writer.WriteAttributeString("CurrentRegGroup", persistentAbsence.CurrentRegGroup);
                writer.WriteAttributeString("CurrentHouse", persistentAbsence.CurrentHouse);
                writer.WriteAttributeString("PercentageSessionsMissed", string.Format("{0:0.00}",persistentAbsence.PercentSessionsMissed));
                writer.WriteAttributeString("AbsentSessions", persistentAbsence.NumberSessionsMissed.ToString());
                writer.WriteAttributeString("SessionsThreshold", persistentAbsence.ThresholdSessions.ToString());
                writer.WriteAttributeString("TotalPossibleSessions", persistentAbsence.PossibleSessions.ToString());
                writer.WriteAttributeString("PupilPremium", persistentAbsence.PupilPremium);
                writer.WriteAttributeString("SEN", persistentAbsence.SEN);
                writer.WriteAttributeString("LookedAfter", persistentAbsence.LookedAfter);
                writer.WriteAttributeString("Ethinicity", persistentAbsence.Ethinicity);
                writer.WriteEndElement();
            }

            writer.WriteEndElement();
        }

        #region Reports
        /// <summary>
        /// Sets reportName and reportXSL from the report type and returns a one-item array. Both
        /// types share the same display name and differ only in stylesheet. For any other type both
        /// fields stay null and the array holds a single null.
        /// </summary>
        public override string[] PredefinedReports()
        {
            reportName = null;
            reportXSL = null;

            if (reportParams.TypeOfReport == PersistentAbsenceThresholdReportTypeEnum.Summary)
            {
                reportName = "Persistent Absence Report - Student Threshold";
                reportXSL = "PersistentAbsenceSummaryThresholdReport.xsl";
            }
            else if (reportParams.TypeOfReport == PersistentAbsenceThresholdReportTypeEnum.SummaryByTerm)
            {
                reportName = "Persistent Absence Report - Student Threshold";
                reportXSL = "PersistentAbsenceTermlyThresholdReport.xsl";
            }
            
            string[] reports = { reportName };

            return reports;
        }

        public override XslTransform PredefinedReport(int iIndex)
        {
            // Loads the stylesheet picked by the last PredefinedReports call from the assembly's
            // embedded resources under "SYMETRO.Processes.Reports."; iIndex is not used.
            Assembly thisAssembly = this.GetType().Assembly;

            // Load XSL Transform
            Stream xslStream = thisAssembly.GetManifestResourceStream("SYMETRO.Processes.Reports." + reportXSL);
            XslTransform report = new XslTransform();
            report.Load(new XmlTextReader(xslStream), null, thisAssembly.Evidence);

            return report;
        }

        /// <summary>
        /// Writes XML for the report type that Populate loaded. Summary output is the header, then
        /// groups and totals, then students. Termly output is the selection criteria, then the
        /// BaseGroup sections. Any other type writes nothing.
        /// </summary>
        public override void GenerateXml(XmlTextWriter writer)
        {
            if (reportParams.TypeOfReport == PersistentAbsenceThresholdReportTypeEnum.Summary)
            {
                WriteHeaderToXML(writer);
                WriteGroupTotalsToXML(writer);
                WriteStudentAbsencesToXML(writer);
            }
            else if (reportParams.TypeOfReport == PersistentAbsenceThresholdReportTypeEnum.SummaryByTerm)
            {
                writeSelectionCriteria(writer);
               
                writeTermlyReportDetailsToXML(writer);
            }
        }

        /// <summary>
        /// Writes the threshold and school details for the termly report; here the threshold sits
        /// in its own element rather than in a header.
        /// </summary>
        private void writeSelectionCriteria(XmlWriter writer)
        {
            writer.WriteStartElement("Threshold");
            writer.WriteAttributeString("Threshold", reportParams.Threshold.ToString());
            writer.WriteEndElement();

            writer.WriteStartElement("SchoolDetails");
            writer.WriteAttributeString("SchoolName", Cache.CurrentSchool.SchoolName);
            writer.WriteAttributeString("Scope", reportParams.DateRange.SelectedScope.Description);
            writer.WriteAttributeString("Title", reportParams.ReportTitle.ToString());
            writer.WriteAttributeString("Startdate", reportParams.DateRange.StartDateToShortString.Value);
            writer.WriteAttributeString("Enddate", reportParams.DateRange.EndDateToShortString.Value);
            writer.WriteAttributeString("SelectedAttendanceYear", reportParams.DateRange.SelectedAttendanceYear.Description);

            string dateToYear = string.Empty;
            dateToYear = reportParams.DateRange.EndDate.Year.ToString();
            string reportHeader = "Data Collection for {0}/{1}";

            // As in the summary header, only the years of the two dates are used.
            writer.WriteAttributeString("ReportHeader", String.Format(reportHeader, reportParams.DateRange.StartDate.Year, dateToYear));
            writer.WriteAttributeString("ShowHouse", AttendanceCache.Instance.AtwSetup.ShowHouseAfterName ? "T" : "F");
            writer.WriteAttributeString("ExcludeLastTerm", reportParams.ExcludeLastTermForYear11 ? "Yes" : "No");
            writer.WriteAttributeString("ExcludeLastHalfTermEnrolledStudents", reportParams.ExcludeLastHalfTermEnrolledStudents ? "Yes" : "No");
            writer.WriteEndElement();
        }
        #endregion
    }
}
