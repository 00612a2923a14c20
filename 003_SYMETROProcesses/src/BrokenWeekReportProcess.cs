/*
 * Produces the Broken Weeks attendance report. Populate sends the date range and scope as XML,
 * together with the value-range filter, to one stored procedure, and fills three collections from
 * the three tables it returns: attendees, per-person broken-week totals and per-group missing-mark
 * counts. GenerateXml then writes a header with one BaseGroup element per selected group (or a
 * single one for individual students), a Parameter element describing the period, and one
 * BrokenWeek element for each attendee matched to a total. GenerateXml needs Populate to have
 * returned true first, because the collections are set only on that path. PredefinedReports must
 * also run before PredefinedReport, which loads the XSL named by the field it sets.
 */
using System;
using System.Data;
using System.Xml;
using System.Xml.Xsl;
using System.IO;
using System.Reflection;

using SYMETRO.Entities;



namespace SYMETRO.Processes
{
    /// <summary>
    /// Summary description for BrokenWeekReportProcess.
    /// </summary>
    public sealed class BrokenWeekReportProcess : ATWAbstractXMLReport
    {
        #region instance variables

        /// <summary>
        /// These indexes follow the order of the tables the procedure returns; Populate checks only
        /// the table count, not the order.
        /// </summary>
        private const int TABLE_ATTENDEE = 0;
        private const int TABLE_BROKEN_WEEK = 1;
        private const int TABLE_MISSING_MARK_COUNT = 2;
        private const int EXPECTED_TABLE_COUNT = 3;
        private const string INVALID_TABLE_COUNT = "Invalid number of tables returned from database.";
        private const string SP_BROKEN_WEEK = "symetro.att_pix_broken_week_report";
        private const string TITLE_OF_REPORT = "Broken Weeks";
        private const string REPORT_NAME = "Broken Weeks";
        private const string XSL_NAME= "BrokenWeek.xsl";
        private const string BROKEN_WEEKS = " broken weeks";
        private const string BROKEN_WEEK = " broken week";
        private const string SPACE_CHAR = " ";

        private const string MISSING_MARKS_IGNORED = "Missing marks have been ignored";
        private const string MISSING_MARK_IGNORED = "Missing mark has been ignored";
        #endregion

        #region private variables

        private SessionAbsencesReportParams m_ReportParams;
        private ATWReportAttendees m_ATWReportAttendees;
        private ChosenCodeMarks m_ChosenCodeMarks;
        private ATWReportGroups m_MissingMarks;
        private DateRangeAndScope m_DRAS;
        private string m_ReportNames;
        private string m_Reports;
        /// <summary>
        /// Holds the text built at the start of GenerateXml; writeXML reads it, so it stays empty
        /// until GenerateXml has run once.
        /// </summary>
        string sValueRange = ""; 

        #endregion

        #region constructors
        public BrokenWeekReportProcess()
            : base()
        {
            // This is a direct cast, so a params object of another type throws
            // InvalidCastException here, while null passes through. Populate reads ReportParams
            // again, because the params can be assigned after construction, as ATWXMLReportProcess
            // does.
            m_ReportParams = (SessionAbsencesReportParams)ReportParams;
        }
        #endregion

        # region public properties

        public ATWReportAttendees ATWReportAttendees
        {
            get { return m_ATWReportAttendees; }
        }

        public ChosenCodeMarks ChosenCodeMarks
        {
            get { return m_ChosenCodeMarks; }
        }
        #endregion public properties
        # region public methods

        /// <summary>
        /// Populate process date
        /// </summary>
        [DatabaseCommandAttribute("symetro.att_pix_broken_week_report")]
        public override bool Populate()
        {
            // Stays false unless the attendee table has rows, so a report with no attendees
            // returns false rather than throwing.
            bool bSuccess = false;
            
            //Get the session report params
            m_ReportParams = ReportParams as SessionAbsencesReportParams;

            if (m_ReportParams == null)
            {
                throw new System.ArgumentNullException("Broken week report params is null.");
            }

            //Get the date range and scope
            m_DRAS = m_ReportParams.DateRange;

            if (m_DRAS == null)
            {
                throw new System.ArgumentNullException("Date range and scope is null.");
            }

            // This changes the caller's DateRange object itself, and it must happen before ToXML
            // so that the flag is part of the XML sent.
            m_DRAS.SessionsOnly = true;

            //Convert Date range and scope to xml
            string scopeXML = m_DRAS.ToXML().OuterXml;

            using (IDbCommand databaseCommand = createDatabaseCommandFromAttribute())
            {
                databaseCommand.CommandType = CommandType.StoredProcedure;
                // CommandTimeout is measured in seconds, so this allows the procedure 500 seconds.
                databaseCommand.CommandTimeout = 500;
                DatabaseCommandCreator.addCommandParameter(databaseCommand, "@scope_xml", scopeXML);
                DatabaseCommandCreator.addCommandParameter(databaseCommand, "@value_range", m_ReportParams.ValueRange);
                DatabaseCommandCreator.addCommandParameter(databaseCommand, "@value", m_ReportParams.ValueRangeMin);
                using (DataSet dataSet = Cache.CurrentDatabase.RetrieveDataSet(databaseCommand))
                {
                    // Exactly three tables are required; any other count throws before any
                    // collection is built.
                    if (dataSet.Tables.Count != EXPECTED_TABLE_COUNT)
                    {
                        throw new System.InvalidOperationException(INVALID_TABLE_COUNT);
                    }
                    // The three collections are created only when the attendee table has rows;
                    // otherwise they keep their earlier values, which are null on a first run.
                    if (dataSet.Tables[TABLE_ATTENDEE].Rows.Count > 0)
                    {
                        m_ATWReportAttendees = new ATWReportAttendees();
                        m_ATWReportAttendees.Populate(dataSet.Tables[TABLE_ATTENDEE], Cache.DomainSessionID);
                        m_ChosenCodeMarks = new ChosenCodeMarks();
                        m_ChosenCodeMarks.Populate(dataSet.Tables[TABLE_BROKEN_WEEK], Cache.DomainSessionID);
                        m_MissingMarks = new ATWReportGroups();
                        m_MissingMarks.Populate(dataSet.Tables[TABLE_MISSING_MARK_COUNT], Cache.DomainSessionID);

                        //Clear the status bar
                        Cache.StatusMessage("", UserMessageEventEnum.EventScopeTypeStatusBar);

                        bSuccess = true;
                    }
                    else
                    {    //Report on the status bar that no attendees were found
                        Cache.StatusMessage("No attendees found.", UserMessageEventEnum.EventScopeTypeStatusBar);
                    }
                }
            }
            return bSuccess;
        }


        /// <summary>
        /// Return a list of all pre-defined reports
        /// </summary>
        /// <returns></returns>
        public override string[] PredefinedReports()
        {
            string[] reportNames = null;
            // Both fields are reset and then set again on every call, so PredefinedReport always
            // sees the single XSL name once this has run.
            m_ReportNames = null;
            m_Reports = null;
            m_ReportNames = BrokenWeekReportProcess.REPORT_NAME;
            m_Reports = BrokenWeekReportProcess.XSL_NAME;

            
            // Exactly one report is offered, so index 0 is the only one a caller can pick.
            reportNames = new string[1] { m_ReportNames };
            return reportNames;
        }

        public override XslTransform PredefinedReport(int iIndex)
        {
            XslTransform t = new XslTransform();
            System.Reflection.Assembly assembly = this.GetType().Assembly;
            // The XSL is read from an embedded resource whose name is the namespace prefix plus
            // m_Reports. iIndex is not read, so the same stylesheet is loaded for any index.
            Stream stream = assembly.GetManifestResourceStream("SYMETRO.Processes.Reports." + m_Reports);
            t.Load(new XmlTextReader(stream), null, assembly.Evidence);
            return t;
        }

        public override void GenerateXml(System.Xml.XmlTextWriter writer)
        {
            if (m_ReportParams == null)
            {
                throw new ArgumentNullException("Lesson Absences ReportParams is null");
            }

            // The text shown for the filter. For example, Exactly with a minimum of 3 gives
            // "Exactly 3 broken weeks", and with 1 gives "Exactly 1 broken week". LessThan 2 gives
            // "Less than 2 broken weeks". AtLeast gives "AtLeast broken weeks" with no number.
            // Between shows only the minimum. Any other value keeps the text from the previous
            // call.
            switch (m_ReportParams.ValueRange)
            {
                case ReportValueRangeEnum.AtLeast:
                    sValueRange = m_ReportParams.ValueRange.ToString() + BrokenWeekReportProcess.BROKEN_WEEKS;
                    break;
                case ReportValueRangeEnum.Exactly:
                    if (m_ReportParams.ValueRangeMin > 1)
                        sValueRange = m_ReportParams.ValueRange.ToString() + BrokenWeekReportProcess.SPACE_CHAR + m_ReportParams.ValueRangeMin.ToString() + BrokenWeekReportProcess.BROKEN_WEEKS;
                    else
                        sValueRange = m_ReportParams.ValueRange.ToString() + BrokenWeekReportProcess.SPACE_CHAR + m_ReportParams.ValueRangeMin.ToString() + BrokenWeekReportProcess.BROKEN_WEEK;
                    break;
                case ReportValueRangeEnum.Between:
                    if (m_ReportParams.ValueRangeMin > 1)
                        sValueRange = m_ReportParams.ValueRange.ToString() + BrokenWeekReportProcess.SPACE_CHAR + m_ReportParams.ValueRangeMin.ToString() + BrokenWeekReportProcess.BROKEN_WEEKS;
                    else
                        sValueRange = m_ReportParams.ValueRange.ToString() + BrokenWeekReportProcess.SPACE_CHAR + m_ReportParams.ValueRangeMin.ToString() + BrokenWeekReportProcess.BROKEN_WEEK;
                    break;
                case ReportValueRangeEnum.LessThan:
                    if (m_ReportParams.ValueRangeMin > 1)
                        sValueRange = "Less than " + m_ReportParams.ValueRangeMin.ToString() + BrokenWeekReportProcess.BROKEN_WEEKS;
                    else
                        sValueRange = "Less than " + m_ReportParams.ValueRangeMin.ToString() + BrokenWeekReportProcess.BROKEN_WEEK;
                    break;
            }

            // Write report header
            writer.WriteStartElement("Header");
            // If we are running a single group (Reg group/Year group/
            // Atw group/ House group/ Tutor group) then loop through the
            // group and generate XML else (which, is individual student
            // loop through the student and generate XML.
            if (m_DRAS.SelectedBrowserGroups is ATWBaseGroups)
            {
                foreach (ATWBaseGroup baseGroup in m_DRAS.SelectedBrowserGroups)
                {
                    this.writeXML(writer, baseGroup);
                }
            }
            else if (m_DRAS.SelectedBrowserGroups is ATWAttendees)
            {
                writer.WriteStartElement("BaseGroup");
                writer.WriteAttributeString("BaseGroupID", "0");
                writer.WriteAttributeString("BaseGroupDescription", "Individual Students");
                writer.WriteAttributeString("ValueRange", sValueRange);
                // The pseudo-group element has no ScopeType attribute, unlike the elements
                // writeXML writes.
                writer.WriteAttributeString("MissingMarksMessage", this.getMissingMarksMessage(writer, 0));
                writer.WriteEndElement();
            }
            writer.WriteEndElement();

            // Write Parameters
            this.writeParameters(writer);
            
            // Write Broken Week
            this.writeBrokenWeeks(writer);

        }
        /// <summary>
        /// This depends on sValueRange having been filled by GenerateXml; called on its own, it
        /// writes whatever text was left from an earlier call.
        /// </summary>
        public void writeXML(XmlTextWriter writer, ATWBaseGroup baseGroup)
        {

            if (m_ReportParams == null)
            {
                throw new ArgumentNullException("Broken week report params is null");
            }


            string sScopeType = m_ReportParams.DateRange.SelectedScope.ToString();
            writer.WriteStartElement("BaseGroup");
            // The element's ID attribute comes from BaseGroupID, while the missing-mark lookup
            // below uses baseGroup.ID.
            writer.WriteAttributeString("BaseGroupID", baseGroup.BaseGroupID.ToString());
            writer.WriteAttributeString("BaseGroupDescription", baseGroup.ShortName);
            writer.WriteAttributeString("ScopeType", sScopeType);
            writer.WriteAttributeString("ValueRange", sValueRange);
            writer.WriteAttributeString("MissingMarksMessage", this.getMissingMarksMessage(writer, baseGroup.ID));
            writer.WriteEndElement();
        }

        private void writeParameters(XmlTextWriter writer)
        {

          //BDF change:  The Dates once used to write Broken Week report header period label.
            TimeSpan span = m_DRAS.EndDate - m_DRAS.StartDate;
            string period="";
            // The span is widened by one day to count both ends. For example, a start on a Monday
            // and an end on the Sunday thirteen days later gives 13 + 1 = 14, and 14 / 7 = 2
            // weeks. Integer division drops any leftover days, and a range under seven days gives
            // 0, which leaves the period empty.
            int noOfWeeks = (((span.Days)+1) / 7);
            if (noOfWeeks > 1)
            {
                // The end is moved back six days to name the week it starts on, which assumes the
                // range ends on the last day of a seven-day week.
                period = "w/b " + m_DRAS.StartDate.ToString("dd/MM/yyyy") + " to w/b " + m_DRAS.EndDate.AddDays(-6).ToString("dd/MM/yyyy") + " (" + noOfWeeks + " weeks)";
            }
            else if (noOfWeeks == 1)
            {
                period = "w/b " + m_DRAS.StartDate.ToString("dd/MM/yyyy") + " to w/b " + m_DRAS.EndDate.AddDays(-6).ToString("dd/MM/yyyy") + " (" + noOfWeeks + " week)";
            }

            writer.WriteStartElement("Parameter");
            writer.WriteAttributeString("Period", period);
            writer.WriteAttributeString("ReportName", m_ReportParams.ReportTitle);
            writer.WriteAttributeString("ShowHouse", AttendanceCache.Instance.AtwSetup.ShowHouseAfterNameAttribute.ToString());       //US3313
            writer.WriteEndElement();

        }

        private void writeBrokenWeeks(XmlTextWriter writer)
        {
            // Every attendee is compared with every total, so the work is attendees times totals.
            // An attendee with no total writes nothing, and one with several totals writes several
            // elements.
            foreach (ATWReportAttendee attendee in m_ATWReportAttendees)
            {
                foreach (ChosenCodeMark brokenWeek in m_ChosenCodeMarks)
                {
                    if (attendee.StudentIDAttribute.Value == brokenWeek.PersonID)
                    {
                        writer.WriteStartElement("BrokenWeek");
                        writer.WriteAttributeString("PersonId", attendee.StudentIDAttribute.Value.ToString());
                        writer.WriteAttributeString("BaseGroupID", attendee.GroupID.ToString());
                        writer.WriteAttributeString("FullName", attendee.DisplayName);
                        writer.WriteAttributeString("House", attendee.House);
                        writer.WriteAttributeString("CurrentReg", attendee.CurrentRegistrationGroup);

                        writer.WriteAttributeString("BrokenWeeksCount", brokenWeek.Total.ToString());
                        writer.WriteEndElement();
                    }
                }    
            }
        }
        /// <summary>
        /// A basegroupId of 0 counts the missing marks of all groups; any other value counts only
        /// the rows with that ID. The result is the plural message when the sum is above zero, and
        /// an empty string otherwise.
        /// </summary>
        private string getMissingMarksMessage(XmlTextWriter writer, int basegroupId)
        {
            string missingMsg = string.Empty;
            double missingMarkSum = 0;

            for (int i = 0; i < m_MissingMarks.Count; i++)
            {
                if (basegroupId == 0 || basegroupId == m_MissingMarks[i].ID)
                {
                    missingMarkSum += m_MissingMarks[i].MissingMarkCount;
                }
            }
            if (missingMarkSum > 0)
            {
                missingMsg = MISSING_MARKS_IGNORED;
            }

            return missingMsg;
        }
        #endregion
    }
}
