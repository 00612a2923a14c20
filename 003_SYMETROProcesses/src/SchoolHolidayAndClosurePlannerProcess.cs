/*
 * Builds the school holidays and closures planner report for one attendance year. Populate queries
 * by the start and end years of the static SelectedAttendanceYear, which must be set beforehand.
 * It keeps one school summary row plus three lists of closure details: training days, holidays and
 * exceptional circumstances. GenerateXml writes the summary and the three lists as XML, and
 * PredefinedReport loads the stylesheet from embedded resources using the file name that
 * PredefinedReports stores. The report is usable only when Populate returns true, because the XML
 * writers read the school summary without a null check.
 */
using System;
using System.Xml;
using System.Xml.Xsl;
using System.Xml.XPath;
using System.Data;
using SYMETRO.Entities;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace SYMETRO.Processes
{
    public sealed class SchoolHolidayAndClosurePlannerProcess : ATWAbstractXMLReport
    {

        private const string REPORT_NAME = "School Holidays and Closures Planner Report";
        private const string XSL_NAME = "SchoolHolidayAndClosurePlanner.xsl";

        /// <summary>
        /// This is static, so the chosen year is shared by every instance. PopulateSummary and the
        /// report header both read it and throw if it is null.
        /// </summary>
        public static ATWAttendanceYear SelectedAttendanceYear;
        
        /// <summary>
        /// Positions of the tables in the closure-details result set, in the order the stored
        /// procedure returns them.
        /// </summary>
        private const int TABLE_SCHOOL_HOLIDAY = 0;
        private const int TABLE_TEACHING_TRAINING_DAYS = 1;
        private const int TABLE_HOLIDAYS = 2;
        private const int TABLE_EXCEPTIONAL_CIRCUMSTANCES = 3;
        
        /// <summary>
        /// This stays null when the summary table is empty, and PopulateSummary then
        /// returns false.
        /// </summary>
        SchoolHolidayAndClosurePlanner school;
        /// <summary>
        /// Created up front so the XML writers can iterate them even when PopulateSummary skips a
        /// table that has no rows.
        /// </summary>
        SchoolClosureDetails holidays = new SchoolClosureDetails();
        SchoolClosureDetails trainingdays = new SchoolClosureDetails();
        SchoolClosureDetails exceptionalcircumstances = new SchoolClosureDetails();
        
        #region Constructors

        /// <summary>
        /// Initialises a new instance of the <see cref="SchoolHolidayAndClosurePlannerProcess" /> class.
        /// </summary>
        public SchoolHolidayAndClosurePlannerProcess()
        {
            AttendanceCacheProcess.Instance.PopulateAttendanceCache();   
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Success depends only on whether a school summary row was found; the closure lists may
        /// still be empty.
        /// </summary>
        public override bool Populate()
        {
            if (PopulateSummary())
                return true;
            return false;
        }

        #region Summary
        [MethodImpl(MethodImplOptions.NoInlining)]
        [DatabaseCommandAttribute("symetro.att_pix_get_schoolclosuredetails")]
        public bool PopulateSummary()
        {

            using (IDbCommand cmd = createDatabaseCommandFromAttribute())
            {
                cmd.CommandType = CommandType.StoredProcedure;
                // Gives the procedure 120 seconds before the command times out.
                cmd.CommandTimeout = 120;

                // Only the calendar year numbers are sent, so a year that starts in one calendar
                // year and ends in the next sends two consecutive year numbers.
                addCommandParameter(cmd, "@StartYear", SelectedAttendanceYear.AttYearStart.Year);
                addCommandParameter(cmd, "@EndYear", SelectedAttendanceYear.AttYearEnd.Year);

                using (DataSet ds = Cache.CurrentDatabase.RetrieveDataSet(cmd))
                {
                    if (ds.Tables.Count > 0)
                    {
                        // Only the first row of the summary table is used.
                        if (ds.Tables[TABLE_SCHOOL_HOLIDAY].Rows.Count > 0)
                        {
                            school = new SchoolHolidayAndClosurePlanner(ds.Tables[TABLE_SCHOOL_HOLIDAY].Rows[0], InformationDomainEnum.Attendance);
                        }
                        if (ds.Tables[TABLE_TEACHING_TRAINING_DAYS].Rows.Count > 0)
                        {
                            trainingdays.Populate(ds.Tables[TABLE_TEACHING_TRAINING_DAYS]);
                        }
                        if (ds.Tables[TABLE_HOLIDAYS].Rows.Count > 0)
                        {
                            holidays.Populate(ds.Tables[TABLE_HOLIDAYS]);
                        }
                        if (ds.Tables[TABLE_EXCEPTIONAL_CIRCUMSTANCES].Rows.Count > 0)
                        {
                            exceptionalcircumstances.Populate(ds.Tables[TABLE_EXCEPTIONAL_CIRCUMSTANCES]);
                        }
                       // Returns true only when a summary row was read. The closure lists are
                       // filled even when this returns false.
                       return school != null;
                    }
                    return false;
                }
            }
        }
        #endregion 

        /// <summary>
        /// Copies the cached attendance years into a new collection, so adding to or removing from
        /// the result leaves the cache's list unchanged. The year objects themselves are shared.
        /// </summary>
        public AbstractCollection getAttendanceYears()
        {
            AbstractCollection years = new AbstractCollection();

            foreach (ATWAttendanceYear year in AttendanceCache.Instance.AttendanceYears)
            {
      
                years.Add(year);
            }
            return years;
        }

       
        /// <summary>
        /// Finds the cached current year in the attendance year list by start date and returns the
        /// list's own instance. It returns null when there is no current year, no list, or no
        /// match.
        /// </summary>
        public ATWAttendanceYear getCurrentYear()
        {
            ATWAttendanceYear year = AttendanceCache.Instance.CurrentAttendanceYear;

            if (year != null && AttendanceCache.Instance.AttendanceYears != null && AttendanceCache.Instance.AttendanceYears.Count > 0)
            {
                foreach (ATWAttendanceYear attYear in AttendanceCache.Instance.AttendanceYears)
                {
                    if (attYear.AttYearStart == year.AttYearStart)
                        return attYear;
                }
            }

            return null;
        }

        #endregion


        #region Implementation of IXMLReport
        string m_Reports;
        string m_ReportNames;
        #region Protected Methods
        /// <summary>
        /// Must be called before PredefinedReport, which builds the resource name from the
        /// m_Reports value set here. Only one report is offered.
        /// </summary>
        public override string[] PredefinedReports()
        {
            string[] sReports = null;
            m_ReportNames = null;
            m_Reports = null;

            m_ReportNames = "School Holidays and Closures Planner Report";
            m_Reports = "SchoolHolidayAndClosurePlanner.xsl";

            sReports = new string[] { m_ReportNames };
            return sReports;
        }

        public override XslTransform PredefinedReport(int iIndex)
        {
            Assembly assembled = base.GetType().Assembly;
            // The resource name is the namespace prefix followed by the stylesheet file name
            // stored by PredefinedReports.
            Stream xslSheet = assembled.GetManifestResourceStream("SYMETRO.Processes.Reports." + m_Reports);
            XslTransform predefinedXslTransform = new XslTransform();
            // The stylesheet is loaded with no resolver and with the assembly's evidence.
            predefinedXslTransform.Load(new XmlTextReader(xslSheet), null, assembled.Evidence);
            return predefinedXslTransform;

        }


        /// <summary>
        /// Writes four elements in a fixed order: SchoolDetails, TrainingDays, HolidayDetails and
        /// ExceptionalCircumstances. It depends on Populate having set the school summary.
        /// </summary>
        public override void GenerateXml(XmlTextWriter writer)
        {
            writeSchoolDetailsToXML(writer);
            writeTrainingDays(writer);
            writeHolidays(writer);
            writeExceptionalCircumstances(writer);
        }
        #endregion  

        #region  Private Methods

        private void writeSchoolDetailsToXML(XmlWriter writer)
        {
            writer.WriteStartElement("SchoolDetails");

            //Document Header
            writer.WriteAttributeString("SchoolNumberText", "DENI Number");
            // Reads the school summary unguarded, so this throws if Populate returned false.
            writer.WriteAttributeString("SchoolNumber", school.DCSFNumber);
            writer.WriteAttributeString("SchoolName", school.SchoolName);
            writer.WriteAttributeString("SchoolPhase", school.SchoolPhase);
            writer.WriteAttributeString("Governance", school.Governance);
            writer.WriteAttributeString("Title", REPORT_NAME);
            string reportheader = "School Holidays and Closures Planner for {0} - {1}";
            // The header shows the start and end calendar years of the selected attendance year,
            // joined by a dash.
            writer.WriteAttributeString("ReportHeader", String.Format(reportheader, SelectedAttendanceYear.AttYearStart.Year, SelectedAttendanceYear.AttYearEnd.Year));
            writer.WriteAttributeString("TotalOnRollPupils", school.TotalOnRollPupils.ToString());
            writer.WriteAttributeString("TotalTeachingDays", school.TotalTeachingDays.ToString());
            writer.WriteAttributeString("TotalTeachingTrainingDays", school.TotalTeachingTrainingDays.ToString());
            writer.WriteAttributeString("TotalExceptionalCircumstances", school.TotalExceptionalCircumstances.ToString());
            writer.WriteAttributeString("TotalHolidays", school.TotalHolidays.ToString());
            writer.WriteEndElement();
        }

        private void writeHolidays(XmlWriter writer)
        {
            writer.WriteStartElement("HolidayDetails");
            // Each holiday becomes one child element with its id, its start and end as short dates
            // in the current culture, and its description.
            foreach (SchoolClosureDetail listholidays in holidays.Value)
            {
                writer.WriteStartElement("HolidayDetail");
                writer.WriteAttributeString("id", listholidays.Id.ToString());
                writer.WriteAttributeString("event_start", listholidays.EventStart.ToShortDateString());
                writer.WriteAttributeString("event_end", listholidays.EventEnd.ToShortDateString());
                writer.WriteAttributeString("description", listholidays.Description);
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }

        private void writeTrainingDays(XmlWriter writer)
        {
            writer.WriteStartElement("TrainingDays");
            // Training days use the same per-entry layout as holidays, under their own element
            // names.
            foreach (SchoolClosureDetail listtraining in trainingdays.Value)
            {
                writer.WriteStartElement("TrainingDay");
                writer.WriteAttributeString("id", listtraining.Id.ToString());
                writer.WriteAttributeString("event_start", listtraining.EventStart.ToShortDateString());
                writer.WriteAttributeString("event_end", listtraining.EventEnd.ToShortDateString());
                writer.WriteAttributeString("description", listtraining.Description);
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }
    
        private void writeExceptionalCircumstances(XmlWriter writer)
        {
            writer.WriteStartElement("ExceptionalCircumstances");
            // Exceptional circumstances follow the same layout again, so all three lists can be
            // read alike.
            foreach (SchoolClosureDetail listexpcircs in exceptionalcircumstances.Value)
            {
                writer.WriteStartElement("ExceptionalCircumstance");
                writer.WriteAttributeString("id", listexpcircs.Id.ToString());
                writer.WriteAttributeString("event_start", listexpcircs.EventStart.ToShortDateString());
                writer.WriteAttributeString("event_end", listexpcircs.EventEnd.ToShortDateString());
                writer.WriteAttributeString("description", listexpcircs.Description);
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }

        #endregion

        #endregion


    }

   

}
