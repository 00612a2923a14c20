/*
 * Builds the Group Weekly Analysis attendance report. Populate runs a stored procedure with the
 * date range, scope XML, gender split and optional date-of-birth limits. It loads the first result
 * set as per-group weekly rows and the second as per-group missing-mark totals. GenerateXml then
 * writes a parameter Header, followed by a Group element that nests, for each selected group, its
 * missing-mark rows and, under each of those, the weekly rows with the same group ID and gender
 * value. PredefinedReports records the XSL file name that PredefinedReport later loads from
 * embedded resources, so it must be called first, and Populate must succeed before GenerateXml
 * reads the collections it fills.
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
    /// <summary>
    /// Summary description for GroupWeeklyAnalysisProcess.
    /// </summary>
    internal class GroupWeeklyAnalysisProcess : ATWAbstractXMLReport, IXmlReport
    {
        /// <summary>
        /// Stored procedure bound to Populate through the DatabaseCommandAttribute; Populate reads
        /// weekly analysis rows from its table 0 and missing-mark totals from its table 1.
        /// </summary>
        private const string PROC_GROUP_WEEKLY_ANALYSIS_REPORT = "symetro.att_pix_Group_Weekly_Analysis_Report";

        private const string REPORT_NAME = "Group Weekly Analysis";
        /// <summary>
        /// Name of the embedded XSL resource; PredefinedReports copies it into m_Reports, and
        /// PredefinedReport prefixes it with SYMETRO.Processes.Reports. to find the stream.
        /// </summary>
        private const string XSL_NAME = "GroupWeeklyAnalysis.xsl";

        /// <summary>
        /// Status texts posted through Cache.StatusMessage; DRAS_ISNULL is sent as an error, the
        /// other two as information messages.
        /// </summary>
        private const string NO_RECORDS_EXIST = "No records found for selected scope.";
        private const string DRAS_ISNULL = "Date Range and scope is null";
        private const string MISSING_MARKS = "Missing mark has been found";

        /// <summary>
        /// Weekly rows from result table 0, created fresh on every Populate call; GenerateXml reads
        /// it, so it is null until Populate gets that far.
        /// </summary>
        private GroupWeeklyAnalysisByGenderCollection m_GroupWeeklyAnalysisByGenderCollection;
        /// <summary>
        /// Per-group missing-mark totals from result table 1; GenerateXml uses each entry's ID to
        /// decide which selected groups get BaseGroup elements.
        /// </summary>
        private ATWReportGroups m_MissingMarks;
        /// <summary>
        /// Set from ReportParams at the start of Populate and read again by GenerateXml and
        /// WriteParametersToXML, which therefore need Populate to have run first.
        /// </summary>
        private GroupReportParams m_ReportParams;

        private string m_ReportNames = null;
        /// <summary>
        /// XSL file name chosen by PredefinedReports; it stays null until that method runs, and
        /// PredefinedReport uses it to build the resource name.
        /// </summary>
        private string m_Reports = null;

        /// <summary>
        /// Result-set indexes into the DataSet the procedure returns.
        /// </summary>
        private const int TABLE_WEEKLY_ANALYSIS = 0;
        //Added the Retrieval for the total Missing marks for each group (Weekly Analysis of Attendance bug requiring a missing marks report)
        private const int TABLE_MISSING_MARKS = 1;

        #region Constructor
        public GroupWeeklyAnalysisProcess()
            : base()
        {
        }
        #endregion

        #region Public Methods
        #region Populate
        /// <summary>
        /// Returns false without a message when the procedure returns no tables, and false with
        /// NO_RECORDS_EXIST when either result set is empty; otherwise it returns true. Missing
        /// marks only add an information message and do not change the result.
        /// </summary>
        [DatabaseCommandAttribute(PROC_GROUP_WEEKLY_ANALYSIS_REPORT)]
        /// <summary>
        /// Populates the Weekly Attendance Report
        /// </summary>
        /// <returns>Success of the populate, Notification of success to the User</returns>
        public override bool Populate()
        {
            // Stays null only if dras were null, and that case has already returned early by the
            // time this is used.
            string dateRangeXml = null;
            m_ReportParams = ReportParams as GroupReportParams;
            DateRangeAndScope dras = m_ReportParams.DateRange;

            if (dras == null)
            {
                // Reported to the user as an error rather than thrown, so the caller sees a plain
                // false.
                Cache.StatusMessage(DRAS_ISNULL, UserMessageEventEnum.Error);
                return false;
            }

            // Set before ToXML so that the scope XML sent as @scope_xml carries it; the flag is
            // set on the DateRange held by the report params.
            dras.SessionsOnly = true;

            if (dras != null)
            {
                dateRangeXml = dras.ToXML().OuterXml;
           }

           // The command text comes from the DatabaseCommandAttribute on Populate; the using block
           // disposes the command once the data set has been read.
           using (IDbCommand icCommand = createDatabaseCommandFromAttribute())
            {
                icCommand.CommandType = CommandType.StoredProcedure;
                // Timeout is in seconds, so the procedure may run for up to 500 seconds, well
                // above the ADO.NET default of 30.
                icCommand.CommandTimeout = 500;

                // set the required parameters of the command            
                DatabaseCommandCreator.addCommandParameter(icCommand, "@start_date", m_ReportParams.DateRange.StartDate);
                DatabaseCommandCreator.addCommandParameter(icCommand, "@end_date", m_ReportParams.DateRange.EndDate);
                // The procedure takes flags as single characters: "T" when boys and girls are
                // shown separately and "F" otherwise; @RestrictByDOB uses the same form.
                DatabaseCommandCreator.addCommandParameter(icCommand, "@Gender", m_ReportParams.ShowGirlsandBoysSeperately ? "T" : "F");
                DatabaseCommandCreator.addCommandParameter(icCommand, "@scope_xml", dateRangeXml);
                DatabaseCommandCreator.addCommandParameter(icCommand, "@RestrictByDOB", (m_ReportParams.RestrictByDOBRange ? "T" : "F"));
                // The date-of-birth bounds are sent only with the flag on; with it off, the
                // procedure receives no @StartDateOfBirth or @EndDateOfBirth parameter at all.
                if(m_ReportParams.RestrictByDOBRange)
                {
                    DatabaseCommandCreator.addCommandParameter(icCommand, "@StartDateOfBirth",m_ReportParams.StartDateOfBirthAttribute);
                    DatabaseCommandCreator.addCommandParameter(icCommand, "@EndDateOfBirth",m_ReportParams.EndDateOfBirthAttribute);
                }

                // RetrieveDataSet runs the procedure and returns its result sets as tables of one
                // DataSet, which is disposed at the end of this block after the collections have
                // been filled from it.
                using (DataSet dsPopulate = Cache.CurrentDatabase.RetrieveDataSet(icCommand))
                {
                    // No tables means the procedure returned nothing; the method then returns
                    // false without posting any status message.
                    if (dsPopulate.Tables.Count == 0)
                    {
                        return false;
                    }

                    m_GroupWeeklyAnalysisByGenderCollection = new GroupWeeklyAnalysisByGenderCollection();
                    // Only table 0 decides whether anything is reported: with no weekly rows the
                    // method stops here, before the missing-mark table is looked at.
                    if (dsPopulate.Tables[TABLE_WEEKLY_ANALYSIS].Rows.Count > 0)
                    {
                        m_GroupWeeklyAnalysisByGenderCollection.Populate(dsPopulate.Tables[TABLE_WEEKLY_ANALYSIS], PerformanceBaseProcesses.DomainIDs.PIX_300_ATT);
                        // An empty information message follows a successful load.
                        Cache.StatusMessage(string.Empty, UserMessageEventEnum.Information);
                    }
                    else
                    {
                        Cache.StatusMessage(NO_RECORDS_EXIST, UserMessageEventEnum.Information); // no exeption cos this is a fairly normal occurance
                        return false;
                    }

                    // Missing marks are counted up in the procedure so that all missing marks are shown, whether or not there are any attendance codes for the students.
                    // Return all the missing marks for each Group selected
                    // This informaiton will be added at the end of the xml report for each group as a report total
                    m_MissingMarks = new ATWReportGroups();
                    // Sum of MissingMarkCount over all groups, used only to pick the status
                    // message; for example, group counts 2, 0 and 1 give 3, which selects the
                    // plural message.
                    int Total = 0;
                    if (dsPopulate.Tables[TABLE_MISSING_MARKS].Rows.Count > 0)
                    {
                        m_MissingMarks.Populate(dsPopulate.Tables[TABLE_MISSING_MARKS], PerformanceBaseProcesses.DomainIDs.PIX_300_ATT);
                        foreach (ATWReportGroup atwReport in m_MissingMarks)
                        {
                            Total = Total + atwReport.MissingMarkCount;
                        }

                        // A total of zero posts no message, exactly 1 posts MISSING_MARKS, and
                        // anything above 1 posts the plural text.
                        if (Total > 0)
                        {
                            //condition for alerting the user questioning the results
                            if (Total > 1)
                            {
                                Cache.StatusMessage("Missing marks have been found", UserMessageEventEnum.Information);
                            }
                            else
                            {
                                Cache.StatusMessage(MISSING_MARKS, UserMessageEventEnum.Information);
                            }
                        }
                    }
                    else
                    {
                        // An empty missing-marks table also fails the whole populate, even though
                        // the weekly rows were loaded; the weekly collection stays assigned.
                        Cache.StatusMessage(NO_RECORDS_EXIST, UserMessageEventEnum.Information);
                        return false;
                    }

                }
            }
            // if the collection has been populated, this is a success
            return (m_GroupWeeklyAnalysisByGenderCollection != null);
        }
        #endregion
        #endregion

        #region Public Properties
        #region GroupWeeklyAnalysisByGenderCollection
        /// <summary>
        /// Get the GroupWeeklyAnalysisByGenderCollection
        /// </summary>
        public GroupWeeklyAnalysisByGenderCollection GroupWeeklyAnalysisByGenderCollection
        {
            get { return m_GroupWeeklyAnalysisByGenderCollection; }
        }
        #endregion
        #region MissingMarks
        /// <summary>
        /// Get the Missing Marks
        /// </summary>
        public ATWReportGroups ATWReportGroups
        {
            // Exposes the missing-mark totals under the property name ATWReportGroups; the value
            // is null until Populate reaches table 1.
            get { return m_MissingMarks; }
        }
        #endregion
        #region Report Params
        ///<summary>
        ///Retrieves the group reprt parameters.
        ///
        ///</summary>
        public GroupReportParams GroupReportParams
        {
            get { return m_ReportParams; }
        }
        #endregion
        #endregion

        #region Public Report Methods and Properties
        #region PredefinedReports
        /// <summary>
        /// Return a list of Report Names that can be produced.
        /// </summary>
        /// <returns>List of Report Names.</returns>
        public override string[] PredefinedReports()
        {
            string[] strReturn = null;
            // Each call resets both fields and then sets them again, so m_Reports names this
            // report's one XSL, and the returned array holds just REPORT_NAME.
            m_ReportNames = null;
            m_Reports = null;

            // fill the list with a single report.

                    m_ReportNames = REPORT_NAME;
            m_Reports = XSL_NAME;

            strReturn = new string[1];
            strReturn[0] = m_ReportNames;

            return strReturn;
        }
        #endregion
        #region PredefinedReport
        /// <summary>
        /// Return an XML Document which represents a report
        /// report
        /// </summary>
        /// <param name="iIndex">A report index</param>
        /// <returns>An XSLTransform for the report</returns>
        public override XslTransform PredefinedReport(int iIndex)
        {
            // iIndex is not read: the single transform comes from m_Reports, so PredefinedReports
            // must have run first.
            Assembly asmbData = this.GetType().Assembly;
            Stream stmData;
            XslTransform xsltTransform = new XslTransform();

            // The resource name built here is SYMETRO.Processes.Reports.GroupWeeklyAnalysis.xsl;
            // if m_Reports were still null, the name would stop after the folder part.
            stmData = asmbData.GetManifestResourceStream("SYMETRO.Processes.Reports." + m_Reports);
            // Loads the stylesheet with a null XmlResolver and with the assembly's Evidence as the
            // security evidence.
            xsltTransform.Load(new XmlTextReader(stmData), null, asmbData.Evidence);

            return xsltTransform;
        }
        #endregion
        #region GenerateXml
        /// <summary>
        /// Output XML with Data elements
        /// </summary>
        /// <param name="writer"></param>
        public override void GenerateXml(System.Xml.XmlTextWriter writer)
        {
            // groupID and gender hold the key of the matching missing-marks row while the weekly
            // rows are scanned.
            int groupID = 0;
            string gender =" ";
            // Output the data
            WriteParametersToXML(writer);

            // The Group element wraps one Groups element per selected browser group, in the order
            // DateRange.SelectedBrowserGroups yields them.
            writer.WriteStartElement("Group");
            foreach (ATWBaseGroup atwBaseGroup  in m_ReportParams.DateRange.SelectedBrowserGroups)
            {
                writer.WriteStartElement("Groups");
                writer.WriteStartElement("GroupName");
                writer.WriteString(atwBaseGroup.Description);
                writer.WriteEndElement();
                // A group gets one BaseGroup element for each missing-marks row carrying its ID. A
                // group with no such row gets only its GroupName, and none of its weekly rows are
                // written, because they are nested under a match.
                foreach (ATWReportGroup missingMarks in m_MissingMarks)
                {
                    if (missingMarks.ID == atwBaseGroup.BaseGroupID)
                    {
                        writer.WriteStartElement("BaseGroup");
                        writer.WriteAttributeString("BaseGroupId", missingMarks.ID.ToString());
                        // Both the Gender attribute and the later weekly-row filter use
                        // BaseGroupName from the missing-marks row, so a weekly row appears only
                        // under the missing-marks row whose BaseGroupName equals its Gender.
                        writer.WriteAttributeString("Gender", missingMarks.BaseGroupName.ToString());
                        writer.WriteAttributeString("MissingMark", missingMarks.MissingMarkCount.ToString());
                        groupID = missingMarks.ID;
                        gender = missingMarks.BaseGroupName.ToString() ;

                        // Write out the total
                        writer.WriteStartElement("TotalMissingMarks");
                        writer.WriteString(missingMarks.MissingMarkCount.ToString());
                        writer.WriteEndElement();

                        // The weekly collection is scanned in full for each matched row, so the
                        // cost grows with selected groups times missing-mark rows times weekly
                        // rows.
                        foreach (GroupWeeklyAnalysisByGender groupWeeklyAnalysisByGender in m_GroupWeeklyAnalysisByGenderCollection)
                        {
                            if (groupWeeklyAnalysisByGender.BaseGroupID == groupID && groupWeeklyAnalysisByGender.Gender == gender )
                            {
                                writer.WriteStartElement("SubGroup");
                                writer.WriteStartElement("WeekBegining");
                                // ToShortDateString follows the current culture, so the week date
                                // text depends on the machine's regional settings.
                                writer.WriteString(groupWeeklyAnalysisByGender.EventStart.ToShortDateString());
                                writer.WriteEndElement();
                                writer.WriteStartElement("Attendances");
                                writer.WriteString(groupWeeklyAnalysisByGender.Present.ToString());
                                writer.WriteEndElement();
                                writer.WriteStartElement("AuthorisedAbsences");
                                writer.WriteString(groupWeeklyAnalysisByGender.Authorised.ToString());
                                writer.WriteEndElement();
                                writer.WriteStartElement("UnauthorisedAbsences");
                                writer.WriteString(groupWeeklyAnalysisByGender.Unauthorised.ToString());
                                writer.WriteEndElement();
                                writer.WriteStartElement("MissingMarks");
                                writer.WriteString(groupWeeklyAnalysisByGender.MissingMarks.ToString());
                                writer.WriteEndElement();
                                writer.WriteStartElement("PossibleAttendance");
                                writer.WriteString(groupWeeklyAnalysisByGender.PossibleAttendance.ToString());
                                writer.WriteEndElement();
                                writer.WriteEndElement();
                            }
                        }
                        // Closes BaseGroup; the two later WriteEndElement calls close Groups and
                        // then the outer Group.
                        writer.WriteEndElement();
                    }
                }
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }
        #endregion
        #region WriteParametersToXML
        /// <summary>
        /// Outputs the XML
        /// </summary>
        /// <param name="writer"></param>
        private void WriteParametersToXML(System.Xml.XmlWriter writer)
        {
                        // Output the parameters used to produce the report
            writer.WriteStartElement("Header");
            // ReportTitle comes from the base ReportParams and the rest from m_ReportParams; both
            // refer to the same object once the cast in Populate has succeeded.
            writer.WriteStartElement("ReportTitle");
            writer.WriteString(ReportParams.ReportTitle);
            writer.WriteEndElement();

            writer.WriteStartElement("ShowBoysAndGirlsSeparately");
            writer.WriteString(m_ReportParams.ShowGirlsandBoysSeperately ? "T" : "F");
            writer.WriteEndElement();

            writer.WriteStartElement("GroupType");
            // GroupType holds SelectedScope.ToString(), while SelectedScope below holds its Code
            // and SelectedScopeDescription its Description.
            writer.WriteString(m_ReportParams.DateRange.SelectedScope.ToString());
            writer.WriteEndElement();

            writer.WriteStartElement("Period");

            writer.WriteStartElement("Start");
            writer.WriteString((m_ReportParams.DateRange.StartDate).ToShortDateString());
            writer.WriteEndElement();

            writer.WriteStartElement("End");
            DateTime dt = m_ReportParams.DateRange.EndDate;
            // The Period end is written six days before DateRange.EndDate; an EndDate on the 14th
            // appears as the 8th.
            writer.WriteString((dt.AddDays(-6)).ToShortDateString());
            writer.WriteEndElement();
            writer.WriteEndElement();

            if (m_ReportParams.RestrictByDOBRange)
            {
                writer.WriteStartElement("StartDateOfBirth");
                // Birth dates use the fixed dd/MM/yyyy pattern, unlike the Period dates, which
                // follow the culture's short date format.
                writer.WriteString(m_ReportParams.StartDateOfBirth.ToString("dd/MM/yyyy"));
                writer.WriteEndElement();

                writer.WriteStartElement("EndDateOfBirth");
                writer.WriteString(m_ReportParams.EndDateOfBirth.ToString("dd/MM/yyyy"));
                writer.WriteEndElement();
            }

            writer.WriteStartElement("SelectedScope");
            writer.WriteString(m_ReportParams.DateRange.SelectedScope.Code);
            writer.WriteEndElement();

            writer.WriteStartElement("SelectedScopeDescription");
            writer.WriteString(m_ReportParams.DateRange.SelectedScope.Description);
            writer.WriteEndElement();

            writer.WriteStartElement("DisplayType");
            // DisplayType is either Percentages or Numbers; the data rows are written the same way
            // in both cases, and only this text differs.
            if (m_ReportParams.ShowPercentages )
            {
                writer.WriteString("Percentages");
            }
            else
            {
                writer.WriteString("Numbers");
            }

            writer.WriteEndElement();
            // Closes Header; GenerateXml then opens Group as the next element after it.
            writer.WriteEndElement();
        }
        #endregion
        #endregion
    }
}
