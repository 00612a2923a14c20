/*
 * Builds the weekly lesson attendance report. One procedure call loads students, per-student
 * weekly figures and per-week totals, and GenerateXml writes them grouped by base group for an
 * embedded XSL stylesheet. Populate must run before GenerateXml, since it sets the report
 * parameters and collections the writer reads. Within each base group, week columns come from the
 * totals, and each student's rows are matched by base group and person ID. PredefinedReports
 * stores the stylesheet name that PredefinedReport later loads.
 */
using System;
using System.Data;
using SYMETRO.Entities;
using SYMETRO.XMLServices;
using System.Text;
using System.IO;
using System.Runtime.CompilerServices;
using System.Xml.Xsl;
using System.Xml;
using System.Reflection;

namespace SYMETRO.Processes
{
    /// <summary>
    /// Weekly Lesson Attendance Report
    /// </summary>
    internal class WeeklyLessonAttendanceReportProcess : ATWAbstractXMLReport
    {
        #region Private members

        private ATWReportAttendees atwReportAttendees;//For Student details
        private EventStartGroupMarkAnalysiss eventStartGroupMarkAnalysiss;// For weekly totals
        private EventPersonGroupMarkAnalysiss eventGroupMarkAnalysiss; // For weekly attendance for each student
        private WeeklyLessonAttendanceReportParams repParams;
        #endregion

        #region Constants

        private const string STR_WEEKLY_LESSON_ATTENDANCE = "symetro.att_pix_student_weekly_lesson_attendance_report";
        private const int TABLE_ATTENDEES = 0;
        private const int TABLE_ANALYSIS_MARKS = 1;
        private const int TABLE_WEEK_ANALYSIS = 2;

        private const string REPORT_NAME = "Student Weekly Lesson Attendance Report";
        private const string XSL_NAME = "StudentWeeklyLessonAttendance.xsl";
        #endregion

        #region Public Properties
        /// <summary>
        /// Set only by PredefinedReports; PredefinedReport reads m_Reports, so it depends on
        /// PredefinedReports having been called first.
        /// </summary>
        private string m_ReportNames;

        private string m_Reports;

        public ATWReportAttendees ATWReportAttendees
        {
            get
            {
                return this.atwReportAttendees;
            }
        }

        public EventStartGroupMarkAnalysiss EventStartGroupMarkAnalysiss
        {
            get
            {
                return this.eventStartGroupMarkAnalysiss;
            }
        }

        public EventPersonGroupMarkAnalysiss EventPersonGroupMarkAnalysiss
        {
            get
            {
                return this.eventGroupMarkAnalysiss;
            }
        }


        #endregion

        #region Construction

        public WeeklyLessonAttendanceReportProcess()
        {
            // Generated report XML uses Unicode encoding.
            XmlReporter.XmlEncoding = Encoding.Unicode;
        }
        #endregion

        #region Populate
        [MethodImpl(MethodImplOptions.NoInlining)]
        [DatabaseCommand(STR_WEEKLY_LESSON_ATTENDANCE)]
        public override bool Populate()
        {
            // The parameters must be a WeeklyLessonAttendanceReportParams; the date range and
            // scope inside them drive the query.
            this.repParams = this.ReportParams as WeeklyLessonAttendanceReportParams;
            DateRangeAndScope dras = this.repParams.DateRange;
            if (dras == null)
                throw new ArgumentNullException("Date Range and Scope is NULL");

            string xml = dras.ToXML().OuterXml;

            using (IDbCommand cmd = createDatabaseCommandFromAttribute())
            {
                cmd.CommandTimeout = 500;

                cmd.CommandType = CommandType.StoredProcedure;
                DatabaseCommandCreator.addCommandParameter(cmd, "@scope_xml", xml);
                // Passed through from the report parameters; the writer echoes the same value back
                // as CountAEAas.
                DatabaseCommandCreator.addCommandParameter(cmd, "@count_aea_as_present",
                    repParams.CountAEAasPresent);

                using (DataSet ds = Cache.CurrentDatabase.RetrieveDataSet(cmd))
                {
                    // If no records available in any of the table, then simply return back.
                    if (ds.Tables[0].Rows.Count == 0 || ds.Tables[1].Rows.Count == 0 || ds.Tables[2].Rows.Count == 0)
                    {
                        Cache.StatusMessage("No records for any of the students in the selected scope.", UserMessageEventEnum.INFORMATION);
                        return false;
                    }
                    // Get the list of students
                    this.atwReportAttendees = new ATWReportAttendees();
                    if (ds.Tables[TABLE_ATTENDEES].Rows.Count > 0)
                    {
                        this.atwReportAttendees.Populate(ds.Tables[TABLE_ATTENDEES]);
                        // Blanks the status line once students have loaded.
                        Cache.StatusMessage("", UserMessageEventEnum.INFORMATION);
                    }

                    // Get the collection of Weekly totals
                    this.eventStartGroupMarkAnalysiss = new EventStartGroupMarkAnalysiss();
                    if (ds.Tables[TABLE_WEEK_ANALYSIS].Rows.Count > 0)
                    {
                        eventStartGroupMarkAnalysiss.Populate(ds.Tables[TABLE_WEEK_ANALYSIS]);
                    }

                    // Get the collection of Weekly attendance of all students
                    this.eventGroupMarkAnalysiss = new EventPersonGroupMarkAnalysiss();
                    if (ds.Tables[TABLE_ANALYSIS_MARKS].Rows.Count > 0)
                    {
                        eventGroupMarkAnalysiss.Populate(ds.Tables[TABLE_ANALYSIS_MARKS]);
                    }
                }
            }

            // True only when at least one student was loaded.
            return (this.atwReportAttendees == null)?false:(this.atwReportAttendees.Count > 0);
        }

        
        #endregion

        #region Public Methods

        /// <summary>
        /// Writes a Header holding one BaseGroup per selected base group, each with its week
        /// columns and then its students, followed by a Parameters element. When the selection is
        /// not a set of base groups, a single BaseGroup with Id 0 and the scope's description is
        /// written. In that case only rows whose base group ID is 0 are matched into it.
        /// </summary>
        public override void GenerateXml(XmlTextWriter writer)
        {


            int baseGroupID = 0;
            string baseGroupDescription = string.Empty;

            if (this.repParams == null)
                throw new ArgumentNullException("Date range and scope is null");

            writer.WriteStartElement("Header");
            // Loops thro all the base groups. If the process has been initiated by Individual Student user (ie parent),
            // there will be only on base group which is of the Child.
            if (this.repParams.DateRange.SelectedBrowserGroups is ATWBaseGroups)
            {
                foreach (ATWBaseGroup atwgroup in (ATWBaseGroups)this.repParams.DateRange.SelectedBrowserGroups)
                {
                    baseGroupID = atwgroup.BaseGroupID;
                    baseGroupDescription = atwgroup.Description;

                    writer.WriteStartElement("BaseGroup");

                    writer.WriteAttributeString("Id", baseGroupID.ToString());
                    writer.WriteAttributeString("Description", baseGroupDescription);

                    // Print the calender weeks
                    WriteCalenderWeeks(writer, baseGroupID);

                    // Print the collection of attendance in each subject for each week with the student details
                    WriteStudentDetailsToXML(writer, baseGroupID);


                    writer.WriteEndElement();
                }
            }
            else
            {
                baseGroupDescription = this.repParams.DateRange.SelectedScope.Description;

                writer.WriteStartElement("BaseGroup");

                writer.WriteAttributeString("Id", baseGroupID.ToString());
                writer.WriteAttributeString("Description", baseGroupDescription);

                // Print the calender weeks
                WriteCalenderWeeks(writer, baseGroupID);

                // Print the collection of attendance in each subject for each week with the student details
                WriteStudentDetailsToXML(writer, baseGroupID);


                writer.WriteEndElement();
            }
            writer.WriteEndElement();

            // Print the parameters
            WriteParametersToXML(writer);
        
        }

        #endregion

        #region Private methods
        /// <summary>
        /// Writes a Column per weekly total of the given base group, numbered from 0 in collection
        /// order. Percentages use "00.0", so 7.5 becomes "07.5" and 100 becomes "100.0"; week
        /// starts use yyMMdd.
        /// </summary>
        private void WriteCalenderWeeks(XmlWriter writer, int Id)
        {
            int columnCount = 0;
            writer.WriteStartElement("WeekBegining");
            foreach (EventStartGroupMarkAnalysis weeklytotal in this.eventStartGroupMarkAnalysiss)
            {
                if (weeklytotal.BaseGroupID == Id)
                {
                    writer.WriteStartElement("Column");
                    writer.WriteAttributeString("Id", columnCount.ToString());
                    writer.WriteAttributeString("WeekStart", weeklytotal.EventStart.ToString("yyMMdd"));
                    writer.WriteAttributeString("WeekPossible", weeklytotal.PossibleAttendance.ToString());
                    writer.WriteAttributeString("WeekPresent", weeklytotal.Present.ToString());
                    writer.WriteAttributeString("WeekPercent", weeklytotal.AttendancePercent.ToString("00.0"));
                    columnCount++;
                    writer.WriteEndElement();
                }
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// One AnalysisDetails per week row for this student in this base group; the whole
        /// collection is scanned for each student.
        /// </summary>
        private void WriteAnalysisToXML(XmlWriter writer, int Id, int personId)
        {
            foreach (EventPersonGroupMarkAnalysis week in eventGroupMarkAnalysiss)
            {
                if (week.BaseGroupID == Id && week.PersonID == personId)
                {
                    writer.WriteStartElement("AnalysisDetails");
                    writer.WriteAttributeString("EventStart", week.EventStart.ToString("yyMMdd"));
                    writer.WriteAttributeString("Possible", week.PossibleAttendance.ToString());
                    writer.WriteAttributeString("Present", week.Present.ToString());
                    writer.WriteAttributeString("Percent", week.AttendancePercent.ToString("00.0"));
                    writer.WriteEndElement();
                }
            }
        }

        /// <summary>
        /// Students are filtered by GroupID; each StudentDetails element nests that student's
        /// weekly rows.
        /// </summary>
        private void WriteStudentDetailsToXML(XmlWriter writer, int Id)
        {
            foreach (ATWReportAttendee atwReportAttendee in this.atwReportAttendees)
            {
                if (atwReportAttendee.GroupID == Id)
                {
                    int personId = atwReportAttendee.StudentIDAttribute.Value;
                    writer.WriteStartElement("StudentDetails");

                    writer.WriteAttributeString("PersonIDAttribute", personId.ToString());
                    writer.WriteAttributeString("ChosenNameAttribute", atwReportAttendee.DisplayName);
                    writer.WriteAttributeString("ForenameAttribute", atwReportAttendee.Forename);
                    writer.WriteAttributeString("SurnameAttribute", atwReportAttendee.Surname);
                    writer.WriteAttributeString("LegalSurnameAttribute", atwReportAttendee.LegalSurname);
                    writer.WriteAttributeString("RegGroup", atwReportAttendee.CurrentRegistrationGroup);
                    writer.WriteAttributeString("House", atwReportAttendee.House);                    

                    WriteAnalysisToXML(writer, Id, personId);

                    writer.WriteEndElement();
                }
            }
        }

        private void WriteParametersToXML(XmlWriter writer)
        {
            writer.WriteStartElement("Parameters");

            writer.WriteAttributeString("Title", this.repParams.ReportTitle.ToString());
            writer.WriteAttributeString("StartDate", this.repParams.DateRange.StartDate.ToString("dd/MM/yyyy"));
            // The end date is written six days earlier than the stored one, so an end date on the
            // 28th appears as the 22nd, in dd/MM/yyyy.
            writer.WriteAttributeString("EndDate", this.repParams.DateRange.EndDate.AddDays(-6).ToString("dd/MM/yyyy"));
            writer.WriteAttributeString("ScopeType", this.repParams.DateRange.SelectedScope.ToString());
            writer.WriteAttributeString("CountAEAas", repParams.CountAEAasPresent.ToString());
            writer.WriteAttributeString("ShowTotals", repParams.ShowTotalsAs.ToString());

            // ShowHouse is "T" or "F", read from the attendance cache's set-up rather than from
            // the report parameters.
            writer.WriteAttributeString("ShowHouse", AttendanceCache.Instance.AtwSetup.ShowHouseAfterName ? "T" : "F");


            writer.WriteEndElement();
        }

        #endregion


        #region IXmlReport Members

        /// <summary>
        /// Returns the single report name and stores the stylesheet name that PredefinedReport
        /// loads.
        /// </summary>
        public override string[] PredefinedReports()
        {
            string[] predefinedReportNames = null;
            //Reset the cache.
            m_ReportNames = null;
            m_Reports = null;

            // Initialise section Id=0
            m_ReportNames = REPORT_NAME;
            m_Reports = XSL_NAME;
            predefinedReportNames = new string[] { m_ReportNames };
            return predefinedReportNames;
        }

        /// <summary>
        /// iIndex is not used; the one stored stylesheet name is loaded from the assembly's
        /// embedded Reports resources.
        /// </summary>
        public override XslTransform PredefinedReport(int iIndex)
        {
            Assembly assembly = this.GetType().Assembly;
            Stream resourceStream =
                assembly.GetManifestResourceStream("SYMETRO.Processes.Reports." + m_Reports);

            XslTransform transform = new XslTransform();
            transform.Load(new XmlTextReader(resourceStream), null, assembly.Evidence);
            return transform;
        }
        #endregion

    }// End of Class
}
