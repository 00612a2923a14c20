/*
 * Builds the Group Weekly Lesson Attendance report from one stored procedure that returns three
 * result sets: per-group weekly analysis rows, per-week totals and per-group missing-mark counts.
 * Populate loads these into three collections. GenerateXml writes a Header holding a WeekBegining
 * column list and the AnalysisDetails rows, followed by a Parameters element with the run settings
 * and the summed missing marks. PredefinedReports records the XSL name that PredefinedReport then
 * loads from embedded resources. Populate must run before GenerateXml, which reads repParams and
 * all three collections.
 */
using System;
using System.Data;
using System.IO;
using System.Reflection;
using System.Xml;
using System.Xml.Xsl;

using SYMETRO.Entities;

namespace SYMETRO.Processes
{
	
	internal class GroupWeeklyLessonAttendanceReportProcess : ATWAbstractXMLReport
    {
        #region Dectarations
        /// <summary>
        /// Missing-mark counts from result table 2; only their sum is written, as the MissingMarks
        /// attribute.
        /// </summary>
        private ATWReportGroups atwReportGroups;
        /// <summary>
        /// Rows of result table 0, each written as one AnalysisDetail element; whether this
        /// collection has rows decides Populate's result.
        /// </summary>
        private EventStartGroupMarkAnalysiss analysisforGroupNames;
        /// <summary>
        /// Rows of result table 1, written as the numbered Column elements of WeekBegining.
        /// </summary>
        private EventStartGroupMarkAnalysiss analysisforEventStart;
        /// <summary>
        /// Set only by Populate; GenerateXml throws if it is still null.
        /// </summary>
        private WeeklyLessonAttendanceReportParams repParams;
        #endregion
        #region SQL
        /// <summary>
        /// Run through the DatabaseCommandAttribute on Populate.
        /// </summary>
        private const string STR_WEEKLY_LESSON_ATTENDANCE = "symetro.att_pix_group_weekly_lesson_attendance_report";
           #endregion

        #region Table
        /// <summary>
        /// Result-set order the procedure's output is read in.
        /// </summary>
        private const int TABLE_ANALYSIS_MARKS = 0;
        private const int TABLE_WEEK_ANALYSIS = 1;
        private const int TABLE_MISSING_MARKS = 2;
        #endregion

        #region Report
        private const string REPORT_NAME = "Group Weekly Lesson Attendance Report";
        private const string XSL_NAME = "GroupWeeklyLessonAttendance.xsl";

        private string m_ReportNames = null;
        /// <summary>
        /// XSL file name, null until PredefinedReports runs.
        /// </summary>
        private string m_Reports = null;
        #endregion

        #region Public Properties
        #region AnalysisForGroupNames
        /// <summary>
        /// Get the StudentMarksForAttendancePeriodCollections
        /// </summary>
        public EventStartGroupMarkAnalysiss AnalysisForGroupNames
        {
            get { return analysisforGroupNames; }
        }
        #endregion
        #region AnalysisForEventStart
        /// <summary>
        /// Get the AnalysisForEventStart
        /// </summary>
        public EventStartGroupMarkAnalysiss AnalysisForEventStart
        {
            get { return analysisforEventStart; }
        }
        #endregion
        #region ATWReportGroups
        /// <summary>
        /// Get the ATWReportGroups
        /// </summary>
        public ATWReportGroups ATWReportGroups
        {
            get { return atwReportGroups; }
        }
        #endregion
        #endregion
        
        #region Constructor
        /// <summary>
        /// Constructor
        /// </summary>
        public GroupWeeklyLessonAttendanceReportProcess() : base()
        {
            // Sets the XmlReporter encoding to Encoding.Unicode (UTF-16) on construction, before
            // any XML is produced for this report; because it is set through the class name, the
            // setting is not held per instance.
            SYMETRO.XMLServices.XmlReporter.XmlEncoding = System.Text.Encoding.Unicode ; 

        }
        #endregion
        #region Public Methods
        #region Populate
        /// <summary>
        /// Fill the SQL parameter object
        /// </summary>
        [DatabaseCommandAttribute(STR_WEEKLY_LESSON_ATTENDANCE)]
        public override bool Populate()
        {
            // Explicit cast: params of another type throw InvalidCastException here rather than
            // yielding null.
            repParams = (WeeklyLessonAttendanceReportParams)ReportParams;
            DateRangeAndScope dras = repParams.DateRange;

            if (dras == null)
            {
              // Thrown rather than posted as a status message, so a missing date range stops the
              // report with an exception.
              throw new ArgumentNullException("Date Range and Scope is NULL");
            }

            string dateRangeXml = dras.ToXML().OuterXml;

            using (IDbCommand icCommand = createDatabaseCommandFromAttribute())
            {
                // Timeout in seconds, so the procedure may run for up to 500 seconds.
                icCommand.CommandTimeout = 500;
                icCommand.CommandType = CommandType.StoredProcedure;
                
                DatabaseCommandCreator.addCommandParameter(icCommand, "@scope_xml", dateRangeXml); 
                // Passed through unchanged, so the procedure decides how AEA marks are counted;
                // the same value is later written as the CountAEAas attribute.
                DatabaseCommandCreator.addCommandParameter(icCommand, "@count_aea_as_present", repParams.CountAEAasPresent); 

                using (DataSet dsPopulate = Cache.CurrentDatabase.RetrieveDataSet(icCommand))
                {

                    analysisforGroupNames = new EventStartGroupMarkAnalysiss(PerformanceBaseProcesses.DomainIDs.PIX_300_ATT);
                    // An empty table 0 posts a message but does not return; the other tables are
                    // still loaded, and the final check then returns false.
                    if (dsPopulate.Tables[TABLE_ANALYSIS_MARKS].Rows.Count > 0)
                    {
                        analysisforGroupNames.Populate(dsPopulate.Tables[TABLE_ANALYSIS_MARKS], PerformanceBaseProcesses.DomainIDs.PIX_300_ATT);
                        Cache.StatusMessage("", UserMessageEventEnum.Information);
                    }
                    else
                    {
                        Cache.StatusMessage("No records for the selected scope!", UserMessageEventEnum.Information);
                    }

                    analysisforEventStart = new EventStartGroupMarkAnalysiss(PerformanceBaseProcesses.DomainIDs.PIX_300_ATT);
                    // Tables 1 and 2 are optional: when empty, their collections stay empty, so
                    // GenerateXml writes an empty WeekBegining and leaves out MissingMarks.
                    if (dsPopulate.Tables[TABLE_WEEK_ANALYSIS].Rows.Count > 0)
                    {
                        analysisforEventStart.Populate(dsPopulate.Tables[TABLE_WEEK_ANALYSIS], PerformanceBaseProcesses.DomainIDs.PIX_300_ATT);
                    }
                    // Missing marks are counted up in the procedure so that all missing marks are shown, whether or not there are any attendance codes for the students.
                    atwReportGroups = new ATWReportGroups();
                    if (dsPopulate.Tables[TABLE_MISSING_MARKS].Rows.Count > 0)
                    {
                        atwReportGroups.Populate(dsPopulate.Tables[TABLE_MISSING_MARKS], PerformanceBaseProcesses.DomainIDs.PIX_300_ATT);
                    }
                }
            }
            // if the collection has been populated, this is a success
            return (analysisforGroupNames != null && analysisforGroupNames.Count>0);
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
            // Each call resets m_Reports and sets it again to XSL_NAME, which PredefinedReport
            // needs.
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
            // iIndex is ignored; the one stylesheet named by m_Reports is loaded from the
            // assembly's SYMETRO.Processes.Reports resources, with a null resolver.
            Assembly asmbData = this.GetType().Assembly;
            Stream stmData;
            XslTransform xsltTransform = new XslTransform();

            stmData = asmbData.GetManifestResourceStream("SYMETRO.Processes.Reports." + m_Reports);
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
            string key = String.Empty;
            // repParams is set only by Populate, so calling this method first throws.
            if (repParams == null)
            {
                throw new ArgumentNullException("Date range and scope is null");
            }

            // The Header holds the week columns first, then the per-group rows; the Parameters
            // element follows as the next element after Header closes.
            writer.WriteStartElement("Header");        
            //Writing of the calenderWeeks
            writeCalenderWeeks(writer);

            //Analysis marks details
            writeAnalysisToXML(writer);
            
            writer.WriteEndElement();
          
            //Rest of the parametrs
            writeParametersToXML(writer);;
        }
        #endregion

        #region writeCalenderWeeks
        private void writeCalenderWeeks(System.Xml.XmlWriter writer)
        {
            int columnIndex = 0;
            // Columns are numbered from 0 in the order of the week collection, so Id is the
            // column's position, not a stored value.
            writer.WriteStartElement("WeekBegining");
            foreach (EventStartGroupMarkAnalysis analysis in analysisforEventStart)
            {
                writer.WriteStartElement("Column");
                writer.WriteAttributeString("Id",columnIndex.ToString());
                // yyMMdd gives a two-digit year, month and day with no separators;
                // AnalysisDetail's EventStart uses the same pattern.
                writer.WriteAttributeString("WeekStart" , analysis.EventStart.ToString("yyMMdd"));
                writer.WriteAttributeString("WeekPossible" , analysis.PossibleAttendance.ToString());
                writer.WriteAttributeString("WeekPresent" , analysis.Present.ToString());
                // One decimal place, rounded: a percentage of 92.04 is written as 92.0.
                writer.WriteAttributeString("WeekPercent" , analysis.AttendancePercent.ToString("0.0"));
                columnIndex++;
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }
        #endregion

        #region writeAnalysisToXML
        private void writeAnalysisToXML(System.Xml.XmlWriter writer)
        {
            writer.WriteStartElement("AnalysisDetails");
            // One AnalysisDetail per row of table 0, carrying the same kinds of figures as a
            // Column plus the group name.
            foreach (EventStartGroupMarkAnalysis analysis in analysisforGroupNames)
            {
                writer.WriteStartElement("AnalysisDetail");
                writer.WriteAttributeString("GroupName",analysis.BaseGroupName);
                writer.WriteAttributeString("EventStart",analysis.EventStart.ToString("yyMMdd"));
                writer.WriteAttributeString("Possible",analysis.PossibleAttendance.ToString());
                writer.WriteAttributeString("Present",analysis.Present.ToString());
                writer.WriteAttributeString("Percent",analysis.AttendancePercent.ToString("0.0"));
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }
        #endregion

        #region writeParametersToXML
        private void writeParametersToXML(System.Xml.XmlWriter writer)
        {
            writer.WriteStartElement("Parameters");
            writer.WriteAttributeString("Title",repParams.ReportTitle.ToString());
            writer.WriteAttributeString("StartDate", repParams.DateRange.StartDate.ToString("dd/MM/yyyy"));
            DateTime tempEndDate = repParams.DateRange.EndDate;
            // The end date shown is six days before DateRange.EndDate: an EndDate on the 14th is
            // written as the 8th.
            tempEndDate = tempEndDate.AddDays(-6);
            writer.WriteAttributeString("EndDate", tempEndDate.ToString("dd/MM/yyyy"));
            writer.WriteAttributeString("CountAEAas" , repParams.CountAEAasPresent.ToString());
            // ShowTotalsAs is written via ToString, so the XSL receives its text form.
            writer.WriteAttributeString("ShowTotals" , repParams.ShowTotalsAs.ToString());

            //Outputs the total missing marks across the selected groups.
            //This is a part of the sql database recodset
            int totalMissingMarks = 0;
            // For example, counts of 3, 0 and 2 give a total of 5.
            foreach (ATWReportGroup missingMarks in atwReportGroups)
            {
                        // The counts are added up so the attribute is written once on the element.
                        totalMissingMarks += missingMarks.MissingMarkCount;
            }
            // The attribute is left out when table 2 had no rows, but written as 0 when rows exist
            // and all their counts are zero.
            if (atwReportGroups.Count > 0)
            {
                writer.WriteAttributeString("MissingMarks" ,totalMissingMarks.ToString());
            }
            writer.WriteEndElement();
        }
        #endregion
        #endregion

    }
}
