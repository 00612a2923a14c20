/*
 * Produces the "Registers with Missing Marks" report. Populate runs a stored procedure with the
 * scope XML and value-range filters, and loads the first result table into a MissingMarkRegisters
 * collection. PopulateAddtionalReportCriteria runs a second procedure that fills the start-date
 * and end-date period lists on the shared params object. GenerateXml writes a Header element
 * holding one Column per loaded register, then a sibling Parameters element, and PredefinedReport
 * loads the embedded XSL that transforms this XML. GenerateXml needs _reportParams, which one of
 * the two populate methods sets, and it needs missingMarkRegisters, which only Populate sets.
 */
using System;
using System.Data;
using System.IO;
using System.Reflection;
using System.Text;
using System.Xml;
using System.Xml.Xsl;
using SYMETRO.Entities;
using SYMETRO.XMLServices;
using System.Runtime.CompilerServices;

namespace SYMETRO.Processes
{
    /// <summary>
    /// Report process for registers with missing marks.
    /// </summary>
    class RegistersWithMissingMarksReportProcess : ATWAbstractXMLReport
    {
        #region Private Variables

        /// <summary>
        /// Null until Populate runs. WriteDataToXML enumerates it with no null check, so Populate
        /// must run before GenerateXml.
        /// </summary>
        private MissingMarkRegisters missingMarkRegisters;
        /// <summary>
        /// Set by casting the base ReportParams with "as" in both populate methods. A params object
        /// of another type gives null here, and the next DateRange access then throws
        /// NullReferenceException instead of the ArgumentNullException below.
        /// </summary>
        private RegisterswithMissingMarksReportParams _reportParams;
        /// <summary>
        /// Readable filter text that GenerateXml builds and writeParameters writes out. An
        /// unmatched enum value leaves whatever text it already held, which is empty on a new
        /// instance.
        /// </summary>
        private string sValueRange = string.Empty;
        /// <summary>
        /// Holds the same procedure name as the DatabaseCommandAttribute on Populate.
        /// </summary>
        private const string REGISTERS_WITH_MISSING_MARKS = "symetro.att_pix_registers_with_missing_marks";
        private const string STR_TIMETABLED_PERIODS_FOR_THE_DAY = "symetro.att_pix_RegistersWithMissingMarksParams";
        /// <summary>
        /// Index into the DataSets that are returned. Populate reads table 0.
        /// PopulateAddtionalReportCriteria reads table 0 for start-date periods and table 1 for
        /// end-date periods, so its procedure must return at least two tables or Tables[1] throws.
        /// </summary>
        private const int TABLE_COUNTS = 0;
        private const int TABLE_PERIODS_START_DATE = 0;
        private const int TABLE_PERIODS_END_DATE = 1;
        /// <summary>
        /// REPORT_NAME becomes the single entry returned by PredefinedReports. XSL_NAME is the
        /// suffix of the embedded resource name.
        /// </summary>
        private const string REPORT_NAME = "Registers with Missing Marks";
        private const string XSL_NAME = "RegisterswithMissingMarks.xsl";

        #endregion

        #region Private Constants

        /// <summary>
        /// Both fields are assigned only in PredefinedReports. PredefinedReport reads m_Reports.
        /// </summary>
        private string m_ReportNames;
        private string m_Reports;

        #endregion

        #region Private Properties

        public MissingMarkRegisters MissingMarkRegisters
        {
            get { return missingMarkRegisters; }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Switches the XML reporter to UTF-16 (Encoding.Unicode) for every instance.
        /// </summary>
        public RegistersWithMissingMarksReportProcess():base()
        {
            XmlReporter.XmlEncoding = System.Text.Encoding.Unicode;
        }

        #endregion

        #region ATWAbstractXMLReport Members

        /// <summary>
        /// This function populates the MissingMarkRegisters object.
        /// </summary>
        /// <returns>Returns true if data retrieved and loading is success , otherwise false.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [DatabaseCommandCreator.DatabaseCommandAttribute("symetro.att_pix_registers_with_missing_marks")]
        public override bool Populate()
        {
            // The scope is checked before any database work, so a missing DateRange fails fast
            // with no query.
            this._reportParams = this.ReportParams as RegisterswithMissingMarksReportParams;

            DateRangeAndScope dateRange = this._reportParams.DateRange;

            if (dateRange == null)
                throw new ArgumentNullException("Date Range and scope is null");

            // The whole date range and scope goes to the procedure as a single XML string
            // parameter.
            string sXml = dateRange.ToXML().OuterXml;
            using (IDbCommand dbCmd = createDatabaseCommandFromAttribute())
            {
                dbCmd.CommandType = CommandType.StoredProcedure;
                // CommandTimeout is in seconds, so the query may run up to 500 seconds.
                dbCmd.CommandTimeout = 500;
                DatabaseCommandCreator.addCommandParameter(dbCmd, "@scope_xml", sXml);
                DatabaseCommandCreator.addCommandParameter(dbCmd, "@value_range", this._reportParams.ValueRange);
                DatabaseCommandCreator.addCommandParameter(dbCmd, "@value_range_min", this._reportParams.ValueRangeMin);
                DatabaseCommandCreator.addCommandParameter(dbCmd, "@value_range_max", this._reportParams.ValueRangeMax);
                // Boolean options go to the procedure as integers 1 or 0.
                DatabaseCommandCreator.addCommandParameter(dbCmd, "@order_by", this._reportParams.OrderBy ? 1 : 0);
                DatabaseCommandCreator.addCommandParameter(dbCmd, "@selected_start_period_eventid", this._reportParams.PeriodStartEventId);
                DatabaseCommandCreator.addCommandParameter(dbCmd, "@selected_end_period_eventid", this._reportParams.PeriodEndEventId);
                DatabaseCommandCreator.addCommandParameter(dbCmd, "@include_lessons", this._reportParams.IncludeLessons ? 1 : 0);
                DatabaseCommandCreator.addCommandParameter(dbCmd, "@include_sessions", this._reportParams.IncludeSessions ? 1 : 0);
                using (DataSet dataset = Cache.CurrentDatabase.RetrieveDataSet(dbCmd))
                {
                    // A new collection is created on every call, so repeated Populate calls
                    // replace the earlier rows and do not add to them.
                    this.missingMarkRegisters = new MissingMarkRegisters();
                    // If the first table has no rows, the collection stays empty, the user sees a
                    // "no records" status, and the method returns false.
                    if (dataset.Tables[TABLE_COUNTS].Rows.Count > 0)
                    {
                        this.missingMarkRegisters.Populate(dataset.Tables[TABLE_COUNTS], InformationDomainEnum.iDomainATW);
                        Cache.StatusMessage(" ", UserMessageEventEnum.normal);
                    }
                    else
                    {
                        SYMETRO.Entities.Cache.StatusMessage("No records for the selected scope.", UserMessageEventEnum.normal);
                    }
                }
            }

            // Returns true only when at least one register was loaded.
            return (this.missingMarkRegisters != null && this.missingMarkRegisters.Count > 0);
        }

        /// <summary>
        /// This function populates additional information associated with this report.
        /// Parameters are : Start Date , End Date, Tier, Periods associated with start date,
        /// Periods associated with end date.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [DatabaseCommandCreator.DatabaseCommandAttribute("symetro.att_pix_RegistersWithMissingMarksParams")]
        public override void PopulateAddtionalReportCriteria()
        {
            // Repeats the cast so this method also works when it is called before Populate.
            this._reportParams = this.ReportParams as RegisterswithMissingMarksReportParams;

            DateRangeAndScope scope = this._reportParams.DateRange;

            if (scope == null)
                throw new ArgumentNullException("Date range and scope is null");

            using (IDbCommand dbCmd = this.createDatabaseCommandFromAttribute())
            {
                dbCmd.CommandType = CommandType.StoredProcedure;
                DatabaseCommandCreator.addCommandParameter(dbCmd, "@start_date", scope.StartDate);
                DatabaseCommandCreator.addCommandParameter(dbCmd, "@end_date", scope.EndDate);
                // The @tier_id parameter is added only when a current tier exists; otherwise the
                // procedure receives no tier argument at all.
                if (SYMETRO.Entities.GroupCache.CurrentTier != null)
                    DatabaseCommandCreator.addCommandParameter(dbCmd, "@tier_id", SYMETRO.Entities.GroupCache.CurrentTier.BaseGroupID);

                using (DataSet set = Cache.CurrentDatabase.RetrieveDataSet(dbCmd))
                {
                    // Empty TTPeriods objects are always assigned first, so the params never keep
                    // periods from an earlier call, even when a result table is empty.
                    this._reportParams.StartDatePeriods = new TTPeriods(InformationDomainEnum.iDomainATW);
                    if (set.Tables[TABLE_PERIODS_START_DATE].Rows.Count > 0)
                        this._reportParams.StartDatePeriods.Populate(set.Tables[TABLE_PERIODS_START_DATE]);
                    this._reportParams.EndDatePeriods = new TTPeriods(InformationDomainEnum.iDomainATW);
                    if (set.Tables[TABLE_PERIODS_END_DATE].Rows.Count > 0)
                        this._reportParams.EndDatePeriods.Populate(set.Tables[TABLE_PERIODS_END_DATE]);
                }
            }
        }

        /// <summary>
        /// Resets and then sets m_ReportNames and m_Reports, and returns a one-element array naming
        /// this report.
        /// </summary>
        public override string[] PredefinedReports()
        {
            string[] sRetArray = null;
            m_ReportNames = null;
            m_Reports = null;
            m_ReportNames = REPORT_NAME;
            m_Reports = XSL_NAME;
            sRetArray = new string[] { m_ReportNames };
            return sRetArray;
        }

        /// <summary>
        /// This function returns the xslTransform object which contains the XSL 
        ///	to convert data in xml format to desired format.
        /// </summary>
        /// <param name="iIndex">Index of the required XSL from the array.</param>
        /// <returns>Returns the required XSL as xslTransform.</returns>
        public override XslTransform PredefinedReport(int iIndex)
        {
            // GetType is non-virtual, so base.GetType() returns the runtime type. The resource is
            // read from the assembly that defines the actual object's class.
            Assembly thisAsm = base.GetType().Assembly;
            // PredefinedReport ignores iIndex and builds the resource name from m_Reports, which
            // only PredefinedReports sets, so PredefinedReports must run first on this instance.
            // The XSL is read from the embedded resource
            // "SYMETRO.Processes.Reports.RegisterswithMissingMarks.xsl".
            Stream stm = thisAsm.GetManifestResourceStream("SYMETRO.Processes.Reports." + m_Reports);
            XslTransform typedData = new XslTransform();
            // Loads the stylesheet with the assembly's evidence. The stream is passed straight
            // through, with no check.
            typedData.Load(new XmlTextReader(stm), null, thisAsm.Evidence);
            return typedData;
        }

        /// <summary>
        /// This function constructs xml data from the populated MissingMarkRegisters object.
        /// </summary>
        /// <param name="writer">XmlTextWriter to write the xml data to.</param> 
        public override void GenerateXml(XmlTextWriter writer)
        {
            if (this._reportParams == null)
                throw new ArgumentNullException("Registers Wtih Missing Marks Report Params is null.");

            // Suffix appended to every range text except "Any".
            string sParamValue = " marks";

            // Example: Between with min 2 and max 5 gives "Between 2 and 5 marks", and AtLeast
            // with min 3 gives "At Least 3 marks". Exactly, LessThan and AtLeast use only
            // ValueRangeMin.
            switch (this._reportParams.ValueRange)
            {
                case ReportValueRangeEnum.Any:
                    sValueRange = "Any";
                    break;
                case ReportValueRangeEnum.AtLeast:
                    sValueRange = "At Least " + this._reportParams.ValueRangeMin.ToString() + sParamValue;
                    break;
                case ReportValueRangeEnum.Exactly:
                    sValueRange = "Exactly " + this._reportParams.ValueRangeMin.ToString() + sParamValue;
                    break;
                case ReportValueRangeEnum.LessThan:
                    sValueRange = "Less Than " + this._reportParams.ValueRangeMin.ToString() + sParamValue;
                    break;
                case ReportValueRangeEnum.Between:
                    sValueRange = "Between " + this._reportParams.ValueRangeMin.ToString() + " and " + this._reportParams.ValueRangeMax.ToString() + sParamValue;
                    break;
                default:
                    break;
            }

            // Header wraps the MissingMarks list. Parameters is written after Header closes, so it
            // sits beside Header inside whatever element the writer already has open.
            writer.WriteStartElement("Header");
            WriteDataToXML(writer);
            writer.WriteEndElement(); // Main Entity
            writeParameters(writer);
        }

        private void WriteDataToXML(XmlWriter writer)
        {
            // Zero-based sequence number written as each Column's Id, so the first register gets
            // Id "0".
            int iCount = 0;
            // Write MissingMarks tag
            writer.WriteStartElement("MissingMarks");

            foreach (MissingMarkRegister ReportColumnStructure in missingMarkRegisters)
            {
                writer.WriteStartElement("Column");
                writer.WriteAttributeString("Id", iCount.ToString());
                // In .NET custom formats "/" becomes the current culture's date separator, so the
                // output separator can vary by culture.
                writer.WriteAttributeString("Date", ReportColumnStructure.StartDateTime.ToString("dd/MM/yyyy"));
                writer.WriteAttributeString("PeriodNumber", ReportColumnStructure.PeriodName);
                writer.WriteAttributeString("Class", ReportColumnStructure.Description);
                writer.WriteAttributeString("TeacherName", ReportColumnStructure.TeacherName);
                writer.WriteAttributeString("Room", ReportColumnStructure.Room);
                // The number of missing marks for this register, written as an integer string.
                writer.WriteAttributeString("MissingMark", ReportColumnStructure.MissingMarksCount.ToString());
                writer.WriteEndElement(); // Ends Column  

                iCount = iCount + 1;
            }
            writer.WriteEndElement(); // Ends MissingMarks
        }

        /// <summary>
        /// This function writes the parameters entity to xml file.
        /// </summary>
        /// <param name="writer">Xml writer instance.</param>
        private void writeParameters(XmlWriter writer)
        {
            // Write Parameters Tag
            writer.WriteStartElement("Parameters");
            // Report start and end dates use the same dd/MM/yyyy format as the register rows.
            writer.WriteAttributeString("StartDate",
                this._reportParams.DateRange.StartDate.ToString("dd/MM/yyyy"));
            writer.WriteAttributeString("EndDate",
                this._reportParams.DateRange.EndDate.ToString("dd/MM/yyyy"));
            writer.WriteAttributeString("StartPeriod", this._reportParams.PeriodStart);
            writer.WriteAttributeString("EndPeriod", this._reportParams.PeriodEnd);
            // The title is written through ToString(), so a title object that is not a string is
            // written as its string form.
            writer.WriteAttributeString("Title", this._reportParams.ReportTitle.ToString());
            writer.WriteAttributeString("ScopeType", this._reportParams.SelectedYear);
            // Written from the field that GenerateXml filled just before. Calling writeParameters
            // on its own would write empty or stale text.
            writer.WriteAttributeString("ValueRange", this.sValueRange);
            // Written as "1" or "0", the same encoding Populate sends to the procedure as
            // @order_by.
            writer.WriteAttributeString("OrderBy", this._reportParams.OrderBy == true ? "1" : "0");
            writer.WriteEndElement();
        }
        #endregion
    }
}
