/*
 * Builds an attendance report that splits each pupil's and each group's marks into morning and
 * afternoon sessions. Populate runs a stored procedure with the chosen date range and scope. It
 * checks that six result tables came back and loads them into attendee, per-pupil AM/PM, per-group
 * AM/PM and missing-mark collections held in fields. GenerateXml then reads those fields to write
 * one Header element, laid out either by selected group or as a flat pupil list, and ends with a
 * Parameters section. PredefinedReports must be called before PredefinedReport, because it sets
 * the name of the embedded XSL stylesheet that PredefinedReport loads. The ShowDataAsNumbers
 * setting is sent to the database and also decides, value by value, whether counts or one-decimal
 * percentages are written.
 */
using System;
using System.Data;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Xml;
using System.Xml.Xsl;

using SYMETRO.Entities;


namespace SYMETRO.Processes
{
	/// <summary>
	/// Generates the Pupil Analysis By AM/PM report
	/// </summary>
	internal class PupilAnalysisByAMPMProcess : ATWAbstractXMLReport
	{
        #region Constants ...

        /// <summary>
        /// Name carried by the DatabaseCommandAttribute on Populate; Populate runs the command
        /// built from it as a stored procedure.
        /// </summary>
        private const string PUPILS_ANA_BY_AM_PM = "symetro.att_pix_Pupil_Analysis_By_AM_PM_Report";
        private const string REPORT_NAME = "Pupil Analysis By AM/PM";
        private const string XSL_NAME = "PupilAnalysisByAMPM.xsl";
        /// <summary>
        /// Sent through Cache.StatusMessage when the attendee table comes back empty, in which case
        /// Populate returns false.
        /// </summary>
        private const string NO_RECORDS_EXIST = "No records found for the selected scope.";
        /// <summary>
        /// Populate uses the plural message when the summed missing-mark count is above 1 and the
        /// singular one below when it is exactly 1; a total of 0 shows neither.
        /// </summary>
        private const string MSG_MISSING_MARKS = "Missing marks have been found";
        private const string MSG_MISSING_MARK = "Missing mark has been found";
        /// <summary>
        /// Thrown by Populate when the data set does not hold exactly EXPECTED_TABLE_COUNT tables,
        /// before any table is read by index.
        /// </summary>
        private const string MSG_INVALID_NUMBER_OF_TABLES = "Invalid number of tables returned from database.";

        #endregion ... Constants

        #region Constructors ...

        public PupilAnalysisByAMPMProcess() { }

        #endregion ... Constructors

        #region Table Constants ...
        /// <summary>
        /// Positions of the result sets in the returned data set; they must match the order in
        /// which the procedure returns them. Attendee and group AM tables sit at 1 and 2, the PM
        /// pair at 3 and 4, and missing marks come last.
        /// </summary>
        private const int TABLE_ATTENDEE_INFO = 0;
        private const int TABLE_ATTENDEE_AM_MARKS = 1;
        private const int TABLE_GROUP_AM_MARKS = 2;
        private const int TABLE_ATTENDEE_PM_MARKS = 3;
        private const int TABLE_GROUP_PM_MARKS = 4;
        private const int TABLE_MISSING_MARKS = 5;
        /// <summary>
        /// Populate rejects a data set with any other table count before it reads a single table.
        /// </summary>
        private const int EXPECTED_TABLE_COUNT = 6;
        #endregion ... Table Constants

		#region Fields ...
		/// <summary>
		/// Each of these fields stays null until Populate runs. GenerateXml reads m_ReportParams
		/// and the collections without null checks, so Populate must be called first.
		/// </summary>
		private ATWReportAttendeeDetailCollection m_ATWReportAttendeeInformations;
		private AttendeeGroupMarkAnalysiss m_AttendeeGroupMarkAnalysissAM;
        private AttendeeGroupMarkAnalysiss m_AttendeeGroupMarkAnalysissPM;
        private GroupMarkAnalysiss m_GroupMarkAnalysissAM;
        private GroupMarkAnalysiss m_GroupMarkAnalysissPM;
        private ATWReportGroups m_ATWReportGroups;
        private LessonMarksbyCategoryParams m_ReportParams;
        /// <summary>
        /// Sum of MissingMarkCount over every group in the missing-marks table. It is reset to 0 on
        /// each Populate call and written out as PupilMissingMarks only for the INDIVL scope.
        /// </summary>
        private int m_TotalMissingMarks;
        /// <summary>
        /// Both fields are set only by PredefinedReports; PredefinedReport appends m_Reports to the
        /// resource prefix to find the stylesheet.
        /// </summary>
        private string m_ReportNames;
        private string m_Reports;
        #endregion ... Fields

        #region Properties ...
        /// <summary>
        /// Read-only views of the fields above; each returns null until Populate has assigned it.
        /// </summary>
        public ATWReportAttendeeDetailCollection ATWReportAttendeeDetailCollection 
        {
            get { return m_ATWReportAttendeeInformations; }
        }

        public AttendeeGroupMarkAnalysiss AttendeeGroupMarkAnalysissAM
        {
            get { return m_AttendeeGroupMarkAnalysissAM; }
        }

        public AttendeeGroupMarkAnalysiss AttendeeGroupMarkAnalysissPM
        {
            get { return m_AttendeeGroupMarkAnalysissPM; }
        }

        public GroupMarkAnalysiss GroupMarkAnalysissAM
        {
            get { return m_GroupMarkAnalysissAM; }
        }

        public GroupMarkAnalysiss GroupMarkAnalysissPM
        {
            get { return m_GroupMarkAnalysissPM; }
        }

        public ATWReportGroups ATWReportGroups
        {
            get { return m_ATWReportGroups; }
        }

        public LessonMarksbyCategoryParams LessonMarksbyCategoryParams
        {
            get { return m_ReportParams; }
        }
        #endregion ... Properties

        #region Data Retrieval Methods ...
        /// <summary>
        /// NoInlining stops the JIT from folding this method into its caller; the
        /// DatabaseCommandAttribute beside it carries the procedure name constant.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [DatabaseCommandCreator.DatabaseCommandAttribute(PUPILS_ANA_BY_AM_PM)]
        public override bool Populate()
        {
            string scopeXML = null;
            // Populate expects ReportParams to be a LessonMarksbyCategoryParams. Its DateRange and
            // ShowDataAsNumbers drive both the query here and the XML written later.
            m_ReportParams = ReportParams as LessonMarksbyCategoryParams;

            DateRangeAndScope dateRange = m_ReportParams.DateRange;
            dateRange.SessionsOnly = true;

            if (dateRange != null)
            {
                // The whole date range and scope selection reaches the procedure as one XML string
                // in @scope_xml.
                scopeXML = dateRange.ToXML().OuterXml;
            }

            using(IDbCommand cmd = createDatabaseCommandFromAttribute())
            {
                cmd.CommandType = CommandType.StoredProcedure;
                // CommandTimeout is in seconds, so the procedure may run for up to 500 seconds
                // before the provider stops waiting.
                cmd.CommandTimeout = 500;
                // @percent is "F" when counts are wanted and "T" when percentages are wanted. The
                // XML writers branch on the same ShowDataAsNumbers flag, so the request and the
                // output follow one setting.
                DatabaseCommandCreator.addCommandParameter(cmd, "@percent", m_ReportParams.ShowDataAsNumbers ? "F" : "T");
                DatabaseCommandCreator.addCommandParameter(cmd, "@scope_xml", scopeXML);

                // Every table read happens inside this block, before the DataSet is disposed at
                // its end.
                using(DataSet dataSet = Cache.CurrentDatabase.RetrieveDataSet(cmd))
                {
                    if (dataSet.Tables.Count != EXPECTED_TABLE_COUNT)
                    {
                        throw new InvalidOperationException(MSG_INVALID_NUMBER_OF_TABLES);
                    }

                    // The group collection is rebuilt empty on every call, so a second Populate
                    // does not add to earlier groups. It exists even when the missing-marks table
                    // has no rows, which GenerateXml relies on when it loops over it.
                    m_ATWReportGroups = new ATWReportGroups();
                    m_TotalMissingMarks = 0;
                    if (dataSet.Tables[TABLE_MISSING_MARKS].Rows.Count > 0)
                    {
                        m_ATWReportGroups.Populate(dataSet.Tables[TABLE_MISSING_MARKS], InformationDomainEnum.Attendance);
                        // Example: groups with MissingMarkCount 2 and 3 give a total of 5 and the
                        // plural message; a single group with 1 gives the singular one.
                        foreach (ATWReportGroup atwReportGroup in m_ATWReportGroups)
                        {
                            m_TotalMissingMarks += atwReportGroup.MissingMarkCount;
                        }
                        if (m_TotalMissingMarks == 1)
                        {
                            Cache.StatusMessage(MSG_MISSING_MARK);
                        }
                        else if (m_TotalMissingMarks > 1)
                        {
                            Cache.StatusMessage(MSG_MISSING_MARKS);
                        }
                    }

                    // These five collections are created before the attendee-table check. After an
                    // empty result they exist but hold nothing, while the missing-mark groups
                    // above may already be filled.
                    m_ATWReportAttendeeInformations = new ATWReportAttendeeDetailCollection();
                    m_AttendeeGroupMarkAnalysissAM = new AttendeeGroupMarkAnalysiss();
                    m_AttendeeGroupMarkAnalysissPM = new AttendeeGroupMarkAnalysiss();

                    m_GroupMarkAnalysissAM = new GroupMarkAnalysiss();
                    m_GroupMarkAnalysissPM = new GroupMarkAnalysiss();

                    // Only the attendee table's row count gates loading. The four mark tables are
                    // loaded without their own checks whenever at least one attendee row exists.
                    if (dataSet.Tables[TABLE_ATTENDEE_INFO].Rows.Count > 0)
                    {
                        m_ATWReportAttendeeInformations.Populate(dataSet.Tables[TABLE_ATTENDEE_INFO], InformationDomainEnum.Attendance);
                        m_AttendeeGroupMarkAnalysissAM.Populate(dataSet.Tables[TABLE_ATTENDEE_AM_MARKS], InformationDomainEnum.Attendance);
                        m_AttendeeGroupMarkAnalysissPM.Populate(dataSet.Tables[TABLE_ATTENDEE_PM_MARKS], InformationDomainEnum.Attendance);
                        m_GroupMarkAnalysissAM.Populate(dataSet.Tables[TABLE_GROUP_AM_MARKS], InformationDomainEnum.Attendance);
                        m_GroupMarkAnalysissPM.Populate(dataSet.Tables[TABLE_GROUP_PM_MARKS], InformationDomainEnum.Attendance);
                    }
                    else
                    {
                        Cache.StatusMessage(NO_RECORDS_EXIST);
                        // Returns false after the status message. Any missing-mark message and
                        // group data from above have already been applied by this point.
                        return false;
                    }
                }
            }
            // Reached only after the attendee collection was created inside the block, so this
            // returns true whenever data was loaded.
            return m_ATWReportAttendeeInformations != null;
        }
		#endregion ... Data Retrieval Methods

        #region Report Generation Methods ...
        /// <summary>
        /// Clears and then sets the report name and stylesheet file name, and returns a one-entry
        /// list holding REPORT_NAME.
        /// </summary>
        public override string[] PredefinedReports()
        {
            string[] allReportNames = null;

            m_ReportNames = null;
            m_Reports = null;

            // PredefinedReports has to run before PredefinedReport because it sets m_Reports. If
            // it hasn't run, m_Reports is null and the resource name becomes
            // "SYMETRO.Processes.Reports." on its own.
            m_ReportNames = REPORT_NAME;
            m_Reports = XSL_NAME;

            allReportNames = new string[] { m_ReportNames };
            return allReportNames;
        }
        public override XslTransform PredefinedReport(int iIndex)
        {
            // Get the necessary assemblies and their streams.
            // "PupilAnalysisByAMPM.xsl"
            Assembly thisExe = this.GetType().Assembly;
            // The resource name is the fixed prefix plus the file name in m_Reports, for example
            // "SYMETRO.Processes.Reports.PupilAnalysisByAMPM.xsl". GetManifestResourceStream
            // returns null when no resource of that name is embedded in the assembly.
            Stream xslStream = thisExe.GetManifestResourceStream("SYMETRO.Processes.Reports." + m_Reports);

            XslTransform xslt = new XslTransform();
            // The null XmlResolver means external resources the stylesheet refers to are not
            // resolved. The assembly's Evidence is supplied as the evidence the stylesheet is
            // loaded under.
            xslt.Load(new XmlTextReader(xslStream), null, thisExe.Evidence);
            return xslt;
        }

        public override void GenerateXml(XmlTextWriter writer)
        {
            // This instance is used only for its ATWSetup.ShowHouseAfterName flag, which is read
            // once per pupil written.
            AttendanceCacheProcess attCacheProcess = new AttendanceCacheProcess();

            // Everything goes inside one Header element: either a Groups block or a flat
            // PupilInformation list, followed in both cases by Parameters.
            writer.WriteStartElement("Header");
             
            // Scope code "INDIVL" selects the flat layout; any other code writes one Group per
            // selected browser group. The else-if test is the exact opposite of this one, so
            // exactly one branch runs.
            if (m_ReportParams.DateRange.SelectedScope.Code != "INDIVL")
            {
                writer.WriteStartElement("Groups");
                foreach (ATWBaseGroup atwBaseGroup in m_ReportParams.DateRange.SelectedBrowserGroups)
                {
                    writer.WriteStartElement("Group");
                    writer.WriteStartElement("GroupName");
                    writer.WriteString(atwBaseGroup.Description);
                    writer.WriteEndElement(); // GroupName

                    // Holds the count from the first report group whose ID matches this browser
                    // group's BaseGroupID. When none matches, the element is written with no text.
                    writer.WriteStartElement("TotalMissingMarks");
                    foreach (ATWReportGroup atwReportGroup in m_ATWReportGroups)
                    {
                        if (atwReportGroup.ID == atwBaseGroup.BaseGroupID)
                        {
                            writer.WriteString(atwReportGroup.MissingMarkCount.ToString());
                            break;
                        }
                    }
                    writer.WriteEndElement();

                    foreach (ATWReportAttendeeDetail atwAttendee in m_ATWReportAttendeeInformations)
                    {
                        // Only attendees of this group with a positive PersonID get a
                        // PupilInformation entry. A row with PersonID 0 or less is skipped here,
                        // while the INDIVL branch writes every row.
                        if (atwAttendee.GroupID == atwBaseGroup.BaseGroupID && atwAttendee.PersonID > 0)
                        {
                            writer.WriteStartElement("PupilInformation");
                            writer.WriteStartElement("FullName");
                            writer.WriteString(atwAttendee.DisplayName);
                            writer.WriteEndElement();
                            // HouseName appears only when the setup flag is on, so the stylesheet
                            // must cope with the element being absent.
                            if (attCacheProcess.ATWSetup.ShowHouseAfterName)
                            {
                                writer.WriteStartElement("HouseName");
                                writer.WriteString(atwAttendee.House);
                                writer.WriteEndElement();
                            }
                            writer.WriteStartElement("YearReg");
                            writer.WriteString(atwAttendee.CurrentRegistrationGroup);
                            writer.WriteEndElement();
                            
                            writer.WriteStartElement("PupilAMMarks");
                            // The AM and PM writers look the pupil up by PersonID in their own
                            // collections. A pupil with no row there gets an empty PupilAMMarks or
                            // PupilPMMarks element.
                            writePupilAttendanceAMMarks(atwAttendee.PersonID, writer);
                            writer.WriteEndElement();
                            
                            writer.WriteStartElement("PupilPMMarks");
                            writePupilAttendancePMMarks(atwAttendee.PersonID, writer);
                            writer.WriteEndElement();

                            writer.WriteEndElement(); // PupilInformation
                        }
                    }
                    // After its pupils, each Group gets AM and PM totals and a group-level
                    // MissingMarks, all matched on the same BaseGroupID.
                    writeGroupAMTotals(atwBaseGroup.BaseGroupID, writer);
                    writeGroupPMTotals(atwBaseGroup.BaseGroupID, writer);
                    writeMissingMarks(atwBaseGroup.BaseGroupID, writer);
                    writer.WriteEndElement(); // Group
                }
                writer.WriteEndElement();// Groups
            }
            else if (m_ReportParams.DateRange.SelectedScope.Code == "INDIVL")
            {
                // Every attendee row is written here, with no group or PersonID filter.
                foreach (ATWReportAttendeeDetail atwAttendee in m_ATWReportAttendeeInformations)
                {
                    writer.WriteStartElement("PupilInformation");
                    writer.WriteStartElement("FullName");
                    writer.WriteString(atwAttendee.DisplayName);
                    writer.WriteEndElement();
                    if (attCacheProcess.ATWSetup.ShowHouseAfterName)
                    {
                        writer.WriteStartElement("HouseName");
                        writer.WriteString(atwAttendee.House);
                        writer.WriteEndElement();
                    }
                    writer.WriteStartElement("YearReg");
                    writer.WriteString(atwAttendee.CurrentRegistrationGroup);
                    writer.WriteEndElement();
                    
                    writer.WriteStartElement("PupilAMMarks");
                    writePupilAttendanceAMMarks(atwAttendee.PersonID, writer);
                    writer.WriteEndElement();
                    
                    writer.WriteStartElement("PupilPMMarks");
                    writePupilAttendancePMMarks(atwAttendee.PersonID, writer);
                    writer.WriteEndElement();

                    writer.WriteEndElement();
                }
                // Group ID 0 is passed, so only a group-mark row with BaseGroupID 0 fills these
                // totals; otherwise GroupAMTotals and GroupPMTotals come out empty. No per-group
                // MissingMarks is written in this layout, and the overall total goes into
                // Parameters instead.
                writeGroupAMTotals(0, writer);
                writeGroupPMTotals(0, writer);
            }
            // Parameters is written last inside Header in both layouts.
            writeParameters(writer);
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes seven child elements from the first AM row whose PersonID matches, and the break
        /// stops there. Example: with ShowDataAsNumbers false, a PercentPresent of 92.46 is written
        /// as "92.5". ToString without a culture uses the current culture, so the decimal separator
        /// may differ between machines.
        /// </summary>
        private void writePupilAttendanceAMMarks(int personId, XmlTextWriter writer)
        {
            //Records data for the selected attendee in the selected scope
            foreach (AttendeeGroupMarkAnalysis attGroupMarkAnalysis in m_AttendeeGroupMarkAnalysissAM)
            {
                if (attGroupMarkAnalysis.PersonID == personId)
                {
                    writer.WriteStartElement("Present");
                    // Count mode writes the raw value with plain ToString; percent mode writes the
                    // matching Percent property rounded to one decimal place.
                    if (m_ReportParams.ShowDataAsNumbers)
                    {
                        writer.WriteString(attGroupMarkAnalysis.Present.ToString());
                    }
                    else
                    {
                        writer.WriteString(attGroupMarkAnalysis.PercentPresent.ToString("0.0"));
                    }
                    writer.WriteEndElement();

                    writer.WriteStartElement("AEA");
                    if (m_ReportParams.ShowDataAsNumbers)
                    {
                        writer.WriteString(attGroupMarkAnalysis.AEA.ToString());
                    }
                    else
                    {
                        writer.WriteString(attGroupMarkAnalysis.PercentAEA.ToString("0.0"));
                    }
                    writer.WriteEndElement();

                    writer.WriteStartElement("AuthorisedAbsences");
                    if (m_ReportParams.ShowDataAsNumbers)
                    {
                        writer.WriteString(attGroupMarkAnalysis.Authorised.ToString());
                    }
                    else
                    {
                        writer.WriteString(attGroupMarkAnalysis.PercentAuthorised.ToString("0.0"));
                    }
                    writer.WriteEndElement();

                    writer.WriteStartElement("UnauthorisedAbsences");
                    if (m_ReportParams.ShowDataAsNumbers)
                    {
                        writer.WriteString(attGroupMarkAnalysis.Unauthorised.ToString());
                    }
                    else
                    {
                        writer.WriteString(attGroupMarkAnalysis.PercentUnauthorised.ToString("0.0"));
                    }
                    writer.WriteEndElement();

                    writer.WriteStartElement("Possible");
                    if (m_ReportParams.ShowDataAsNumbers)
                    {
                        writer.WriteString(attGroupMarkAnalysis.PossibleAttendance.ToString());
                    }
                    else
                    {
                        writer.WriteString(attGroupMarkAnalysis.PercentPossibleAttendance.ToString("0.0"));
                    }
                    writer.WriteEndElement();

                    // PercAttended and MissingMarks are written the same way in both modes:
                    // attendance percent to one decimal, and a plain count.
                    writer.WriteStartElement("PercAttended");
                    writer.WriteString(attGroupMarkAnalysis.AttendancePercent.ToString("0.0"));
                    writer.WriteEndElement();

                    writer.WriteStartElement("MissingMarks");
                    writer.WriteString(attGroupMarkAnalysis.MissingMarks.ToString());
                    writer.WriteEndElement();

                    break;
                }
            }
        }

        /// <summary>
        /// Mirrors the AM writer but reads the PM collection. Element names and order are kept
        /// identical, so a change to one needs the same change in the other.
        /// </summary>
        private void writePupilAttendancePMMarks(int personId, XmlTextWriter writer)
        {
            //Records data for the selected attendee in the selected scope
            foreach (AttendeeGroupMarkAnalysis attGroupMarkAnalysis in m_AttendeeGroupMarkAnalysissPM)
            {
                if (attGroupMarkAnalysis.PersonID == personId)
                {
                    writer.WriteStartElement("Present");
                    if (m_ReportParams.ShowDataAsNumbers)
                    {
                        writer.WriteString(attGroupMarkAnalysis.Present.ToString());
                    }
                    else
                    {
                        writer.WriteString(attGroupMarkAnalysis.PercentPresent.ToString("0.0"));
                    }
                    writer.WriteEndElement();

                    writer.WriteStartElement("AEA");
                    if (m_ReportParams.ShowDataAsNumbers)
                    {
                        writer.WriteString(attGroupMarkAnalysis.AEA.ToString());
                    }
                    else
                    {
                        writer.WriteString(attGroupMarkAnalysis.PercentAEA.ToString("0.0"));
                    }
                    writer.WriteEndElement();

                    writer.WriteStartElement("AuthorisedAbsences");
                    if (m_ReportParams.ShowDataAsNumbers)
                    {
                        writer.WriteString(attGroupMarkAnalysis.Authorised.ToString());
                    }
                    else
                    {
                        writer.WriteString(attGroupMarkAnalysis.PercentAuthorised.ToString("0.0"));
                    }
                    writer.WriteEndElement();

                    writer.WriteStartElement("UnauthorisedAbsences");
                    if (m_ReportParams.ShowDataAsNumbers)
                    {
                        writer.WriteString(attGroupMarkAnalysis.Unauthorised.ToString());
                    }
                    else
                    {
                        writer.WriteString(attGroupMarkAnalysis.PercentUnauthorised.ToString("0.0"));
                    }
                    writer.WriteEndElement();

                    writer.WriteStartElement("Possible");
                    if (m_ReportParams.ShowDataAsNumbers)
                    {
                        writer.WriteString(attGroupMarkAnalysis.PossibleAttendance.ToString());
                    }
                    else
                    {
                        writer.WriteString(attGroupMarkAnalysis.PercentPossibleAttendance.ToString("0.0"));
                    }
                    writer.WriteEndElement();

                    writer.WriteStartElement("PercAttended");
                    writer.WriteString(attGroupMarkAnalysis.AttendancePercent.ToString("0.0"));
                    writer.WriteEndElement();

                    writer.WriteStartElement("MissingMarks");
                    writer.WriteString(attGroupMarkAnalysis.MissingMarks.ToString());
                    writer.WriteEndElement();

                    break;
                }
            }
        }

        /// <summary>
        /// Collects the user's choices into one Parameters element inside Header, in a fixed order:
        /// title, house flag, scope, period, optional missing-mark total, and display mode.
        /// </summary>
        private void writeParameters(XmlTextWriter writer)
        {
            //final output is split into a header and parameters section 
            //this section contains the user params in the header on the screen
            writer.WriteStartElement("Parameters");
            writer.WriteStartElement("ReportTitle");
            writer.WriteString(m_ReportParams.ReportTitle);
            writer.WriteEndElement();
            writer.WriteStartElement("ShowHouseName");
            // This flag comes from AttendanceCache.Instance rather than the AttendanceCacheProcess
            // used in GenerateXml. bool.ToString writes it as "True" or "False".
            writer.WriteString(AttendanceCache.Instance.AtwSetup.ShowHouseAfterName.ToString());
            writer.WriteEndElement();
                
            writer.WriteStartElement("SelectedScope");
            writer.WriteString(m_ReportParams.DateRange.SelectedScope.Code);
            writer.WriteEndElement();
            
            writer.WriteStartElement("SelectedScopeDescription");
            writer.WriteString(m_ReportParams.DateRange.SelectedScope.Description);
            writer.WriteEndElement();

            writer.WriteStartElement("Period");
            writer.WriteStartElement("Start");
            // Start and End come from the date range's own short-string properties, so their
            // format follows DateRangeAndScope.
            writer.WriteString(m_ReportParams.DateRange.StartDateToShortString.ToString());
            writer.WriteEndElement();
            writer.WriteStartElement("End");
            writer.WriteString(m_ReportParams.DateRange.EndDateToShortString.ToString());
            writer.WriteEndElement();
            writer.WriteEndElement();
            
            // Only the INDIVL layout gets a report-wide missing-mark total, since the group layout
            // carries its counts per Group.
            if (m_ReportParams.DateRange.SelectedScope.Code == "INDIVL")
            {
                writer.WriteStartElement("PupilMissingMarks");
                writer.WriteString(m_TotalMissingMarks.ToString());
                writer.WriteEndElement();                    
            }
            writer.WriteStartElement("ShowDataAs");
            // Written as "True" when counts are shown and "False" when percentages are shown.
            writer.WriteString(m_ReportParams.ShowDataAsNumbers.ToString());
            writer.WriteEndElement();

            writer.WriteEndElement(); // Parameters
        }

        /// <summary>
        /// Writes one MissingMarks element for each report group whose ID matches, with no break.
        /// Duplicate IDs therefore give several elements, and no match gives none.
        /// </summary>
        private void writeMissingMarks(int Id, XmlTextWriter writer)
        {
            //Only need to return data for the specific group's missing marks
            foreach (ATWReportGroup atwReportGroup in m_ATWReportGroups)
            {
                if (atwReportGroup.ID == Id)
                {
                    writer.WriteStartElement("MissingMarks");
                    writer.WriteString(atwReportGroup.MissingMarkCount.ToString());
                    writer.WriteEndElement();
                }
            }
        }

        /// <summary>
        /// Always writes a GroupAMTotals wrapper and fills it from the first AM group row whose
        /// BaseGroupID equals groupID. With no such row, the wrapper is left empty.
        /// </summary>
        private void writeGroupAMTotals(int groupID, XmlTextWriter writer)
        {
            writer.WriteStartElement("GroupAMTotals");
            foreach (GroupMarkAnalysis groupMarkAnalysis in m_GroupMarkAnalysissAM)
            {
                if (groupMarkAnalysis.BaseGroupID == groupID)
                {
                    // The same count-or-percent choice as in the pupil writers, applied here to
                    // the group's AM totals.
                    writer.WriteStartElement("Present");
                    if (m_ReportParams.ShowDataAsNumbers)
                    {
                        writer.WriteString(groupMarkAnalysis.Present.ToString());
                    }
                    else
                    {
                        writer.WriteString(groupMarkAnalysis.PercentPresent.ToString("0.0"));
                    }
                    writer.WriteEndElement();

                    writer.WriteStartElement("AEA");
                    if (m_ReportParams.ShowDataAsNumbers)
                    {
                        writer.WriteString(groupMarkAnalysis.AEA.ToString());
                    }
                    else
                    {
                        writer.WriteString(groupMarkAnalysis.PercentAEA.ToString("0.0"));
                    }
                    writer.WriteEndElement();

                    writer.WriteStartElement("AuthorisedAbsences");
                    if (m_ReportParams.ShowDataAsNumbers)
                    {
                        writer.WriteString(groupMarkAnalysis.Authorised.ToString());
                    }
                    else
                    {
                        writer.WriteString(groupMarkAnalysis.PercentAuthorised.ToString("0.0"));
                    }
                    writer.WriteEndElement();

                    writer.WriteStartElement("UnauthorisedAbsences");
                    if (m_ReportParams.ShowDataAsNumbers)
                    {
                        writer.WriteString(groupMarkAnalysis.Unauthorised.ToString());
                    }
                    else
                    {
                        writer.WriteString(groupMarkAnalysis.PercentUnauthorised.ToString("0.0"));
                    }
                    writer.WriteEndElement();

                    writer.WriteStartElement("Possible");
                    if (m_ReportParams.ShowDataAsNumbers)
                    {
                        writer.WriteString(groupMarkAnalysis.PossibleAttendance.ToString());
                    }
                    else
                    {
                        writer.WriteString(groupMarkAnalysis.PercentPossibleAttendance.ToString("0.0"));
                    }
                    writer.WriteEndElement();

                    writer.WriteStartElement("PercAttended");
                    writer.WriteString(groupMarkAnalysis.AttendancePercent.ToString("0.0"));
                    writer.WriteEndElement();

                    writer.WriteStartElement("MissingMarks");
                    writer.WriteString(groupMarkAnalysis.MissingMarks.ToString());
                    writer.WriteEndElement();

                    break;
                }
            }
            writer.WriteEndElement(); // GroupAMTotals  
        }

        /// <summary>
        /// PM counterpart of writeGroupAMTotals, reading m_GroupMarkAnalysissPM. It writes the same
        /// child elements in the same order inside a GroupPMTotals wrapper.
        /// </summary>
        private void writeGroupPMTotals(int groupID, XmlTextWriter writer)
        {
            writer.WriteStartElement("GroupPMTotals");
            foreach (GroupMarkAnalysis groupMarkAnalysis in m_GroupMarkAnalysissPM)
            {
                if (groupMarkAnalysis.BaseGroupID == groupID)
                {
                    writer.WriteStartElement("Present");
                    if (m_ReportParams.ShowDataAsNumbers)
                    {
                        writer.WriteString(groupMarkAnalysis.Present.ToString());
                    }
                    else
                    {
                        writer.WriteString(groupMarkAnalysis.PercentPresent.ToString("0.0"));
                    }
                    writer.WriteEndElement();

                    writer.WriteStartElement("AEA");
                    if (m_ReportParams.ShowDataAsNumbers)
                    {
                        writer.WriteString(groupMarkAnalysis.AEA.ToString());
                    }
                    else
                    {
                        writer.WriteString(groupMarkAnalysis.PercentAEA.ToString("0.0"));
                    }
                    writer.WriteEndElement();

                    writer.WriteStartElement("AuthorisedAbsences");
                    if (m_ReportParams.ShowDataAsNumbers)
                    {
                        writer.WriteString(groupMarkAnalysis.Authorised.ToString());
                    }
                    else
                    {
                        writer.WriteString(groupMarkAnalysis.PercentAuthorised.ToString("0.0"));
                    }
                    writer.WriteEndElement();

                    writer.WriteStartElement("UnauthorisedAbsences");
                    if (m_ReportParams.ShowDataAsNumbers)
                    {
                        writer.WriteString(groupMarkAnalysis.Unauthorised.ToString());
                    }
                    else
                    {
                        writer.WriteString(groupMarkAnalysis.PercentUnauthorised.ToString("0.0"));
                    }
                    writer.WriteEndElement();

                    writer.WriteStartElement("Possible");
                    if (m_ReportParams.ShowDataAsNumbers)
                    {
                        writer.WriteString(groupMarkAnalysis.PossibleAttendance.ToString());
                    }
                    else
                    {
                        writer.WriteString(groupMarkAnalysis.PercentPossibleAttendance.ToString("0.0"));
                    }
                    writer.WriteEndElement();

                    writer.WriteStartElement("PercAttended");
                    writer.WriteString(groupMarkAnalysis.AttendancePercent.ToString("0.0"));
                    writer.WriteEndElement();

                    writer.WriteStartElement("MissingMarks");
                    writer.WriteString(groupMarkAnalysis.MissingMarks.ToString());
                    writer.WriteEndElement();

                    // Only the first PM row for the group is written; any later row with the same
                    // BaseGroupID is ignored.
                    break;
                }
            }
            writer.WriteEndElement();
        }
        #endregion ... Report Generation Methods
    }
}
