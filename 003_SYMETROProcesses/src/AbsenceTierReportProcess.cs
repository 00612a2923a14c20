/*
 * Builds an absence tier report for the school's chosen scope: Populate runs a stored procedure
 * that returns tier totals and per-pupil tier rows, and GenerateXml turns them into XML that an
 * embedded XSL stylesheet formats. Callers must run Populate before GenerateXml, because the XML
 * writers read the two collections that Populate fills and do no loading of their own.
 * PredefinedReports sets the stylesheet name that PredefinedReport then loads, so those two must
 * also run in that order. The report parameters, including the date range, scope and selected
 * groups, are held in one field that every step reads.
 */
using SYMETRO.Entities;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;
using System.Xml.Xsl;

namespace SYMETRO.Processes
{
    public sealed class AbsenceTierReportProcess : ATWAbstractXMLReport
    {
        /// <summary>
        /// Process name exposed as a public constant for callers to refer to.
        /// </summary>
        public const string ProcessName = "AbsenceTierReportProcess";
        /// <summary>
        /// The procedure must return exactly this many result sets: table 0 holds the tier totals
        /// and table 1 holds the per-pupil tier rows.
        /// </summary>
        private const int EXPECTED_TABLE_COUNT_TIER_REPORT = 2;

        #region Private Variables

        /// <summary>
        /// Parameters for the run. Every step reads the date range, scope and selected groups from
        /// here, cast to ATWReportParams.
        /// </summary>
        private AbsenceTierReportParams reportParams;
        /// <summary>
        /// Per-pupil tier rows from result set 1. This is null until Populate loads it.
        /// </summary>
        private AbsencesTier _absencesTier;
        /// <summary>
        /// Per-tier summary totals from result set 0. This is null until Populate loads it.
        /// </summary>
        private AbsencesTierTotals _absencesTierTotals;
        private string reportName;
        /// <summary>
        /// Stylesheet resource name set by PredefinedReports and read by PredefinedReport.
        /// </summary>
        private string reportXSL;

        #endregion Private Variables

        #region Public

        public AbsenceTierReportParams AbsenceTierReportParams
        {
            get
            {
                return reportParams;
            }
            set
            {
                reportParams = value;
            }
        }

        public AbsenceTierReportProcess()
        {
            // Starts with default(InformationDomainEnum), the enum's zero value. Callers can
            // replace the whole object through the property above.
            this.reportParams = new AbsenceTierReportParams(default(InformationDomainEnum));
        }

        /// <summary>
        /// Loads the report data. It returns false after posting a status message when no pupil
        /// rows come back. It returns true without querying anything if the parameters are null.
        /// </summary>
        public override bool Populate()
        {
            if (this.reportParams != null)
            {
                DateRangeAndScope report = ((ATWReportParams)this.reportParams).DateRange;
                if (report == null)
                {
                    throw new System.ArgumentNullException("Date Range and scope is null");
                }
                // Marks the range as sessions-only before it is passed to the query.
                report.SessionsOnly = true;
                populateAbsenceTierReport(report);
                // An empty result, or a collection that was never built, ends the run before any
                // XML is produced.
                if (_absencesTier == null || _absencesTier.Count.Equals(0))
                {
                    Cache.StatusMessage("No records found for the selected scope.");

                    return false;
                }
            }
            return true;
        }
        #endregion Public

        #region Private
        [DatabaseCommand("symetro.att_pix_AbsenceTierReport_NI")]
        private void populateAbsenceTierReport(DateRangeAndScope criteria)
        {
            // The stored procedure named in the attribute above is run with a 120-second timeout.
            using (IDbCommand cmd = createDatabaseCommandFromAttribute())
            {
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandTimeout = 120;

                DatabaseCommandCreator.addCommandParameter(cmd, "@scope_code", criteria.SelectedScope.Code);
                // GetGroupsTable returns null when no browser groups are selected, so the
                // procedure receives a null groups value in that case.
                DatabaseCommandCreator.addCommandParameter(cmd, "@groups", GetGroupsTable());
                DatabaseCommandCreator.addCommandParameter(cmd, "@date_from", criteria.StartDate);
                DatabaseCommandCreator.addCommandParameter(cmd, "@date_to", criteria.EndDate);
                DatabaseCommandCreator.addCommandParameter(cmd, "@pupilsWithNoAbsence", reportParams.PupilsWithNoAbsence);

                using (DataSet ds = Cache.CurrentDatabase.RetrieveDataSet(cmd))
                {
                    // Any other number of result sets aborts the load, which leaves the previous
                    // collections unchanged.
                    if (ds.Tables.Count != EXPECTED_TABLE_COUNT_TIER_REPORT)
                    {
                        throw new System.InvalidOperationException("Invalid number of tables returned from database.");
                    }

                    _absencesTierTotals = new AbsencesTierTotals(ds.Tables[0]);
                    _absencesTier = new AbsencesTier(ds.Tables[1]);
                }
            }
        }

        private DataTable GetGroupsTable()
        {
            DataTable groupsTable = new DataTable("Groups");
            groupsTable.Columns.Add("id");
            groupsTable.Columns.Add("code");

            foreach (ATWBaseGroup group in ((ATWReportParams)reportParams).DateRange.SelectedBrowserGroups)
            {
                var groupRow = groupsTable.NewRow();
                groupRow["id"] = group.ID;
                groupRow["code"] = group.Code;
                groupsTable.Rows.Add(groupRow);
            }
            if (groupsTable.Rows.Count == 0)
                return null;
            return groupsTable;
        }

        /// <summary>
        /// Builds the scope label followed by the selected groups' short names. For example, a
        /// "Year Group" scope with two groups named 7 and 8 becomes "Year Groups: 7, 8", and a
        /// single "Reg Group" named 7A gives "Reg Group: 7A".
        /// </summary>
        private string GetGroupDescriptions()
        {
            string desc = ((ATWReportParams)reportParams).DateRange.SelectedScope.Description;
            // Only a multi-group selection gets a plural label. "Academic Class" is spelled out as
            // "Academic Classes", and any unlisted scope just gets a colon.
            if (((ATWReportParams)reportParams).DateRange.SelectedBrowserGroups.Count > 1)
            {
                switch (((ATWReportParams)reportParams).DateRange.SelectedScope.Description)
                {
                    case "Year Group":
                    case "Reg Group":
                    case "User-defined group":
                        desc = desc + "s: ";
                        break;
                    case "Academic Class":
                        desc = "Academic Classes: ";
                        break;
                    default:
                        desc = desc + ": ";
                        break;
                }
            }
            else
            {
                desc = desc + ": ";
            }
            // Each name is followed by ", ", and the last two characters are then cut off. With no
            // groups, the same cut removes the ": " added above and leaves the bare scope
            // description.
            foreach (ATWBaseGroup group in ((ATWReportParams)reportParams).DateRange.SelectedBrowserGroups)
            {
                desc = desc + group.ShortName + ", ";
            }
            // Trim off the last comma.
            desc = desc.Substring(0, desc.Length - 2);
            return desc;
        }



        /// <summary>
        /// Writes one SummaryInformation element for each totals row first. It then writes one
        /// AbsenceDetails block for each tier present in the pupil rows.
        /// </summary>
        private void createTermlyReport(XmlWriter writer)
        {
            foreach (AbsenceTierTotals _absenceTierTotals in _absencesTierTotals)
            {
                writeSummaryToXML(_absenceTierTotals, writer);
            }

            List<int> tierList = new List<int>();
            // Distinct tier ids come out in ascending order. For example, rows with tiers 3, 1, 3
            // give the list [1, 3], so tier 1's block is written before tier 3's block.
            tierList = _absencesTier.OrderBy(e => e.TierId).Select(e => e.TierId).Distinct().ToList();

            foreach (int tierId in tierList)
            {
                List<AbsenceTier> FilteredStudents = _absencesTier.Where(p => p.TierId == tierId).ToList();
                writeStudentDetailsToXML(FilteredStudents, writer, tierId);
            }
        }

        /// <summary>
        /// Writes one tier's counts and percentages as attributes of a single empty element.
        /// </summary>
        private void writeSummaryToXML(AbsenceTierTotals absenceTierTotals, XmlWriter writer)
        {

            writer.WriteStartElement("SummaryInformation");
            writer.WriteAttributeString("TierName", absenceTierTotals.TierName);
            writer.WriteAttributeString("PercentOfStudentsInAbsenceTier", string.Format("{0:0.00}", absenceTierTotals.PercentOfStudentsInAbsenceTier.ToString()));
            writer.WriteAttributeString("NoOfStudentsInAbsenceTier", absenceTierTotals.NoOfStudentsInAbsenceTier.ToString());
            writer.WriteAttributeString("PercentOfStudentsInAbsenceTierAndFSM", string.Format("{0:0.00}", absenceTierTotals.PercentOfStudentsInAbsenceTierAndFSM.ToString()));
            writer.WriteAttributeString("NoOfStudentsInAbsenceTierAndFSM", absenceTierTotals.NoOfStudentsInAbsenceTierAndFSM.ToString());
            writer.WriteAttributeString("PercentOfStudentsInAbsenceTierAndSEN", string.Format("{0:0.00}", absenceTierTotals.PercentOfStudentsInAbsenceTierAndSEN.ToString()));
            writer.WriteAttributeString("NoOfStudentsInAbsenceTierAndSEN", absenceTierTotals.NoOfStudentsInAbsenceTierAndSEN.ToString());
            writer.WriteAttributeString("NoOfStudentsInCohort", absenceTierTotals.NoOfStudentsInCohort.ToString());
            writer.WriteEndElement();

        }

        /// <summary>
        /// Writes one tier's pupils, nested as AbsenceDetails/Group/AbsenceDetail/Students/Student.
        /// An empty list writes nothing at all.
        /// </summary>
        private void writeStudentDetailsToXML(List<AbsenceTier> absencesTier, XmlWriter writer, int tierId = 0)
        {
            if (absencesTier.Any())
            {
                string tierHeader = string.Empty;

                writer.WriteStartElement("AbsenceDetails");
                writer.WriteStartElement("Group");
                writer.WriteStartElement("AbsenceDetail");
                // Maps the tier id to its heading text as written: id 1 gets the "Tier 3" heading
                // and id 5 gets the 0% heading. Any id outside 1 to 5 leaves the TierHeader
                // attribute empty.
                switch (tierId)
                {
                    case 1:
                        tierHeader = "Tier 3 – Severe Chronic Pupils with 20%+ absence (4+ days per month)";
                        break;
                    case 2:
                        tierHeader = "Tier 2 – Chronic Pupils with 10% - 19.99% absence (2-3 days per month)";
                        break;
                    case 3:
                        tierHeader = "Tier 1b At Risk Pupils with 5% - 9.99% absence (1-2 days per month)";
                        break;
                    case 4:
                        tierHeader = "Tier 1a Regular Pupils with >0% - 4.99% absence (<1 day per month)";
                        break;
                    case 5:
                        tierHeader = "Tier 1a Regular Pupils with 0% absence";
                        break;
                }
                // The attribute must be written while AbsenceDetail is still the open element,
                // before the Students child starts. XmlWriter accepts attributes only before an
                // element's content.
                writer.WriteAttributeString("TierHeader", tierHeader);
                writer.WriteStartElement("Students");


                foreach (AbsenceTier _absenceTier in absencesTier)
                {
                    writer.WriteStartElement("Student");
                    writer.WriteAttributeString("DisplayName", _absenceTier.Name);
                    writer.WriteAttributeString("Gender", _absenceTier.Gender);
                    writer.WriteAttributeString("FSM", _absenceTier.FSM);
                    writer.WriteAttributeString("SEN", _absenceTier.SEN);
                    writer.WriteAttributeString("LookedAfter", _absenceTier.LookedAfter);
                    writer.WriteAttributeString("Ethinicity", _absenceTier.Ethinicity);
                    writer.WriteAttributeString("CurrentYearGroup", _absenceTier.YearGroup);
                    writer.WriteAttributeString("CurrentRegGroup", _absenceTier.RegGroup);
                    // Formats the percentage to two decimal places.
                    writer.WriteAttributeString("PercentageSessionsMissed", string.Format("{0:0.00}", _absenceTier.PercentSessionsMissed));
                    writer.WriteAttributeString("NumberSessionsMissed", _absenceTier.NumberSessionsMissed.ToString());
                    writer.WriteAttributeString("PossibleSessions", _absenceTier.PossibleSessions.ToString());
                    writer.WriteEndElement();
                }
                // These four calls close Students, AbsenceDetail, Group and AbsenceDetails in that
                // order. The count must match the four start calls above.
                writer.WriteEndElement();
                writer.WriteEndElement();
                writer.WriteEndElement();
                writer.WriteEndElement();

            }



        }

        /// <summary>
        /// Wraps the whole tier output in a BaseGroup element whose description depends on the
        /// scope.
        /// </summary>
        private void writeAbsenceTierReportDetailsToXML(XmlTextWriter writer)
        {
            writer.WriteStartElement("BaseGroup");
            // The scope code "SCHOOL" is labelled "Whole School". Every other scope lists its
            // selected groups.
            string baseGrouphDescription = ((ATWReportParams)reportParams).DateRange.SelectedScope.Code == "SCHOOL" ? "Whole School" : GetGroupDescriptions();
            writer.WriteAttributeString("BaseGroupDescription", baseGrouphDescription);

            createTermlyReport(writer);
            writer.WriteEndElement();
        }


        /// <summary>
        /// Offers the one report this process supports. It also records the stylesheet name that
        /// PredefinedReport uses, so it must be called first.
        /// </summary>
        public override string[] PredefinedReports()
        {
            reportName = null;
            reportXSL = null;
            reportName = "Absence Tier Report";
            reportXSL = "AbsenceTierReport.xsl";
            string[] reportNames = { reportName };
            return reportNames;
        }

        /// <summary>
        /// Loads the XSL stored as an embedded resource in this assembly under
        /// "SYMETRO.Processes.Reports." plus the file name. The name comes from reportXSL as set by
        /// PredefinedReports.
        /// </summary>
        public override XslTransform PredefinedReport(int iIndex)
        {
            Assembly assembly = this.GetType().Assembly;
            Stream stream1 = assembly.GetManifestResourceStream("SYMETRO.Processes.Reports." + reportXSL);
            XslTransform xsltransform1 = new XslTransform();
            xsltransform1.Load(new XmlTextReader(stream1), null, assembly.Evidence);
            return xsltransform1;
        }

        /// <summary>
        /// Writes SchoolDetails and then BaseGroup, in that order, into whatever element the caller
        /// has open. It relies on Populate having filled both collections.
        /// </summary>
        public override void GenerateXml(XmlTextWriter writer)
        {
            writeSelectionCriteria(writer);
            writeAbsenceTierReportDetailsToXML(writer);

        }

        /// <summary>
        /// Writes the school name, scope, title, date range and attendance year as attributes for
        /// the stylesheet's header.
        /// </summary>
        private void writeSelectionCriteria(XmlWriter writer)
        {
            writer.WriteStartElement("SchoolDetails");
            writer.WriteAttributeString("SchoolName", Cache.CurrentSchool.SchoolName);
            writer.WriteAttributeString("Scope", ((ATWReportParams)reportParams).DateRange.SelectedScope.Description);
            writer.WriteAttributeString("Title", ((ATWReportParams)reportParams).ReportTitle.ToString());
            writer.WriteAttributeString("Startdate", ((ATWReportParams)reportParams).DateRange.StartDateToShortString.Value);
            writer.WriteAttributeString("Enddate", ((ATWReportParams)reportParams).DateRange.EndDateToShortString.Value);
            writer.WriteAttributeString("SelectedAttendanceYear", ((ATWReportParams)reportParams).DateRange.SelectedAttendanceYear.Description);
            writer.WriteEndElement();
        }




        #endregion Private
    }
}
