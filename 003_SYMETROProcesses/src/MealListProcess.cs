using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Reflection;
using System.Text;
using System.Xml;
using System.Xml.Xsl;
using SYMETRO.Entities;
using SYMETRO.Entities.DinnerMoney;
using Cache = SYMETRO.Entities.Cache;

namespace SYMETRO.Processes
{
    /// <summary>
    /// Meal List process.
    /// </summary>
    public sealed class MealListProcess : ATWAbstractXMLReport
    {
        #region Fields
        /// <summary>
        /// Holds the single report name set by PredefinedReports; PredefinedReport reads m_Reports,
        /// so PredefinedReports must run first or the resource name ends in nothing.
        /// </summary>
        private string m_ReportNames;
        private string m_Reports;
        private MealListParams m_ReportParams;
        /// <summary>
        /// Filled by Populate; GenerateXml and the write helpers read these lists without null
        /// checks, so Populate must have returned true before XML is generated.
        /// </summary>
        private List<MealList> m_MealListCollection;
        private List<MealListSummary> m_MealListSummaryCollection;
        private List<ATWReportGroup> m_MissingMarks;

        private const string MEAL_LIST_LOAD = "symetro.att_pix_Meal_List_Report";
        private const string MEAL_LIST_PARAMS = "symetro.att_pix_MealList_PopulateAddtionalReportCriteria";
        private const string REPORT_NAME = "Meal List";
        private const string XSL_NAME = "MealList.xsl";
        private const string NO_RECORDS_EXIST = "No records found for the selected scope.";
        private const string INVALID_TABLES_MESSAGE = "Invalid number of tables returned from database.";
        /// <summary>
        /// Positions of the result sets returned by the meal list procedure; the procedure must
        /// keep returning them in this order.
        /// </summary>
        private const int TABLE_MEAL_LIST = 0;
        private const int TABLE_MISSING_MARKS = 1;
        /// <summary>
        /// Read only when the summary option is on, so with the option off the procedure may return
        /// fewer than three tables.
        /// </summary>
        private const int TABLE_MEAL_LIST_SUMMARY = 2;
        #endregion Fields

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="MealListProcess"/> class.
        /// </summary>
        public MealListProcess()
        {
            // Runs the dinner money cache population on every construction, before any report data
            // is loaded.
            SYMETRO.Processes.DinnerMoney.Cache.Populate();
        }
        #endregion Constructors

        #region Methods
        /// <summary>
        /// Populate meal list.
        /// </summary>
        /// <returns><c>true</c> if meal list records were found; otherwise, <c>false</c>.</returns>
        [DatabaseCommandCreator.DatabaseCommandAttribute(MEAL_LIST_LOAD)]
        public override Boolean Populate()
        {
            string dateRangeAndScopeXml = null;

            // Set up meal list report parameters.
            m_ReportParams = this.ReportParams as MealListParams;
            // The cast uses "as", so ReportParams of another type gives null here and a
            // NullReferenceException on this line.
            DateRangeAndScope drasReportParams = m_ReportParams.DateRange;

            // Retrieve current selection from Left Tree View.
            if (drasReportParams != null)
            {
                // Forces session-level scope for this report, changing the caller's DateRange
                // object before it is serialised.
                drasReportParams.SessionsOnly = true;
                // Left null when no date range is set, so the procedure then receives a null
                // scope.
                dateRangeAndScopeXml = drasReportParams.ToXML().OuterXml;
            }

            // Retrieve the data from the database.
            using (IDbCommand command = this.createDatabaseCommandFromAttribute())
            {
                command.CommandType = CommandType.StoredProcedure;
                // Timeout in seconds; raised above the ADO.NET default because the procedure can
                // run long over a whole school.
                command.CommandTimeout = 500;
                
                // Add command parameters for stored procedure.
                DatabaseCommandCreator.addCommandParameter(command, "@scope_xml", dateRangeAndScopeXml);
                DatabaseCommandCreator.addCommandParameter(command, "@selected_session", m_ReportParams.SessionType);
                // The flag is also tested in C# below, so the summary table is ignored unless this
                // was sent as 1.
                DatabaseCommandCreator.addCommandParameter(command, "@meal_list_summary", m_ReportParams.MealListSummary ? 1 : 0);
                DatabaseCommandCreator.addCommandParameter(command, "@selected_meal_type", m_ReportParams.MealTypesXml);
                DatabaseCommandCreator.addCommandParameter(command, "@order_by", m_ReportParams.SortOrder);
                
                // Retrieve the dataset.
                using (DataSet dataset = Cache.CurrentDatabase.RetrieveDataSet(command))
                {
                    m_MealListCollection = new List<MealList>();
                    
                    // An empty first table ends the report here, so missing marks and summary
                    // tables are not read at all.
                    if (dataset.Tables[TABLE_MEAL_LIST].Rows.Count > 0)
                    {
                        // Add the meal lists elements to the collection.
                        foreach (DataRow row in dataset.Tables[TABLE_MEAL_LIST].Rows)
                        {
                            m_MealListCollection.Add(new MealList(InformationDomainEnum.ApplicationServer, row));
                        }
                    }
                    else
                    {
                        // Inform user that no records found for the selected scope.
                        Cache.StatusMessage(NO_RECORDS_EXIST, UserMessageEventEnum.OK);
                        
                        // Leaves m_MissingMarks and m_MealListSummaryCollection from any earlier
                        // run in place, because they are rebuilt only after this point.
                        return false;
                    }
                    
                    // Recreated on each run so that groups from a previous call are not counted
                    // again.
                    m_MissingMarks = new List<ATWReportGroup>();
                    
                    // Retrieve the missing marks dataset.
                    if (dataset.Tables[TABLE_MISSING_MARKS].Rows.Count > 0)
                    {
                        // Add the missing marks elements to the collection.
                        foreach (DataRow row in dataset.Tables[TABLE_MISSING_MARKS].Rows)
                        {
                            m_MissingMarks.Add(new ATWReportGroup(row, InformationDomainEnum.ApplicationServer));
                        }
                    }

                    // Always an empty list rather than null when the summary is off, so
                    // writeMealListSummary can iterate safely.
                    m_MealListSummaryCollection = new List<MealListSummary>();

                    // Retrieve the meal list summary details dataset.
                    // Only perform if summary option is switched on.
                    if (m_ReportParams.MealListSummary && 
                        dataset.Tables[TABLE_MEAL_LIST_SUMMARY].Rows.Count > 0)
                    {
                        // Add the meal lists elements to the collection.
                        foreach (DataRow row in dataset.Tables[TABLE_MEAL_LIST_SUMMARY].Rows)
                        {
                            m_MealListSummaryCollection.Add(new MealListSummary(
                                InformationDomainEnum.ApplicationServer, row));
                        }
                    }
                }
            }

            // Report available only if meal list collection has rows.
            return m_MealListCollection.Count > 0;
        }

        /// <summary>
        /// Populates the additional report criteria.
        /// </summary>
        [DatabaseCommandCreator.DatabaseCommandAttribute(MEAL_LIST_PARAMS)]
        public override void PopulateAddtionalReportCriteria()
        {
            // Same cast as in Populate; the session list is attached to the shared params object
            // for the caller to read.
            m_ReportParams = this.ReportParams as MealListParams;
            DateRangeAndScope drasReportParams = m_ReportParams.DateRange;

            // With no date range no query runs and Session keeps any earlier value.
            if (drasReportParams != null)
            {
                using (IDbCommand command = this.createDatabaseCommandFromAttribute())
                {
                    command.CommandType = CommandType.StoredProcedure;

                    // Add command parameters for stored procedure.
                    DatabaseCommandCreator.addCommandParameter(command, "@start_date", drasReportParams.StartDate);

                    // Retrieve the dataset.
                    using (DataSet dataset = Cache.CurrentDatabase.RetrieveDataSet(command))
                    {
                        // Replaced before the row check, so a date with no sessions leaves an
                        // empty TTSessions and not the previous one.
                        m_ReportParams.Session = new TTSessions(InformationDomainEnum.ApplicationServer);

                        if (dataset.Tables[0].Rows.Count > 0)
                        {
                            m_ReportParams.Session.Populate(dataset.Tables[0]);
                        }
                    }
                }
            }
        }

        #region IReportable Members
        /// <summary>
        /// List out predefined report names from database or predefined list.
        /// </summary>
        /// <returns>String array of predefined report names.</returns>
        public override string[] PredefinedReports()
        {
            string[] reportNames = null;
            m_ReportNames = null;
            m_Reports = null;

            // Exactly one report; any index passed to PredefinedReport gets this stylesheet.
            m_ReportNames = REPORT_NAME;
            m_Reports = XSL_NAME;

            reportNames = new string[] { m_ReportNames };

            return reportNames;
        }

        /// <summary>
        /// predefined report from resource.
        /// </summary>
        /// <param name="iIndex">Index of the report required.</param>
        /// <returns>An xml document of the required report.</returns>
        public override XslTransform PredefinedReport(int iIndex)
        {
            Assembly a = this.GetType().Assembly;
            // The stream is null if the resource name does not match an embedded file, and Load
            // then fails.
            System.IO.Stream file = a.GetManifestResourceStream("SYMETRO.Processes.Reports." + m_Reports);
            
            XslTransform xt = new XslTransform();

            // XslTransform is obsolete but still loads the stylesheet; the assembly evidence
            // decides what the transform may do.
            xt.Load(new XmlTextReader(file), null, a.Evidence);
            return xt;
        }

        /// <summary>
        /// Writes out an xml description of the class instance in the event of a transaction request on a 
        /// loaded class.
        /// </summary>
        /// <param name="writer">The object to write the xml to.
        ///  It is the resposibility of the caller to finalise and close the writer object.
        ///  Fragments of xml may be written to the writer in the derived class.</param>
        public override void GenerateXml(System.Xml.XmlTextWriter writer)
        {
            // Start header element.
            writer.WriteStartElement("Header");

            // Check whether Single group selected or not.
            if (m_ReportParams.DateRange.SelectedBrowserGroups is ATWBaseGroups)
            {
                // Iterate through group/s selected in the browser.
                foreach (ATWBaseGroup baseGroup in m_ReportParams.DateRange.SelectedBrowserGroups)
                {
                    // Group description shown in Criteria heading according to selected group.
                    var groupTitle = baseGroup.Description;
                    
                    // Start BaseGroup element.
                    writer.WriteStartElement("BaseGroup");
                    // Whole-school scope uses one fixed label instead of each group's short name.
                    writer.WriteAttributeString("BaseGroupDescription",
                        ReportParams.DateRange.SelectedScope.Code == "SCHOOL" ? "Whole School" : baseGroup.ShortName);

                    // Write missing marks.
                    this.writeMissingMarks(writer, baseGroup.BaseGroupID);

                    // Start MealListData element.
                    writer.WriteStartElement("MealListData");
                    // Written inside MealListData, and the summary rows follow in the same
                    // element.
                    this.writeMealList(writer, baseGroup.BaseGroupID);

                    if (m_ReportParams.MealListSummary)
                    {
                        this.writeMealListSummary(writer, baseGroup.BaseGroupID);
                    }

                    // Close MealListData element.
                    writer.WriteEndElement();

                    // Close BaseGroup element.
                    writer.WriteEndElement();
                }
            }
            else
            {
                // Start BaseGroup element - Individual student group always ID=0.
                writer.WriteStartElement("BaseGroup");
                // Individual selections are grouped under ID 0, the group ID the data rows must
                // use for pupils picked one by one.
                writer.WriteAttributeString("BaseGroupDescription", "Individual Students");

                // Write missing marks.
                this.writeMissingMarks(writer, 0);

                // Start MealListData element.
                writer.WriteStartElement("MealListData");
                this.writeMealList(writer, 0);

                if (m_ReportParams.MealListSummary)
                {
                    this.writeMealListSummary(writer, 0);
                }

                // Close MealListData element.
                writer.WriteEndElement();

                // Close BaseGroup element.
                writer.WriteEndElement();
            }

            // Close Header element.
            writer.WriteEndElement(); 

            // Write the parameter element.
            this.writeParameters(writer);
        }

        /// <summary>
        /// Writes meal list under group.
        /// </summary>
        /// <param name="writer">XmlTextWriter object.</param>
        /// <param name="baseGroupID">ID of one group to which to add meal list.</param>
        private void writeMealList(XmlTextWriter writer, int baseGroupID)
        {
            // Extract all meal list that belong to this group.
            var groupForMealList
                = this.m_MealListCollection.FindAll(mealList => mealList.ID == baseGroupID);

            // Write corresponding attendance data
            if (groupForMealList != null && groupForMealList.Count > 0)
            {
                // Output order follows the selected meal types, not the order of the database
                // rows.
                foreach (StudentMealType studentMealType in m_ReportParams.SelectedStudentMealTypes)
                {
                    // Case-insensitive match on description, so two types differing only in case
                    // both map to the first matching row.
                    var mealElement = groupForMealList.Find(mealList =>
                        mealList.MealDescription.ToUpper().Equals(studentMealType.Description.ToUpper()));

                    if (mealElement != null)
                    {
                        writer.WriteStartElement("MealList");
                        // Attributes must be written before any child element; this element has
                        // none, so order is not a concern.
                        writer.WriteAttributeString("MealCode", mealElement.MealCodeAttribute.Value);
                        writer.WriteAttributeString("MealDescription", mealElement.MealDescriptionAttribute.Value);
                        writer.WriteAttributeString("TotalPresent",
                            mealElement.TotalPresentAttribute.Value.ToString());
                        writer.WriteAttributeString("TotalFreeSchoolMeals",
                            mealElement.TotalFreeSchoolMealsAttribute.Value.ToString());
                        writer.WriteEndElement();
                    }
                    else
                    {
                        // Nothing but zeroes to report for this meal type.
                        writer.WriteStartElement("MealList");
                        // Falls back to the code and description of the selected meal type so
                        // every chosen type appears, with zero counts.
                        writer.WriteAttributeString("MealCode", studentMealType.CodeAttribute.Value);
                        writer.WriteAttributeString("MealDescription",
                            studentMealType.DescriptionAttribute.Value);
                        writer.WriteAttributeString("TotalPresent", "0");
                        writer.WriteAttributeString("TotalFreeSchoolMeals", "0");
                        writer.WriteEndElement();
                    }
                }
            }
        }
        
        /// <summary>
        /// Writes one element per pupil summary row whose GroupID matches; with no rows nothing is
        /// written.
        /// </summary>
        private void writeMealListSummary(XmlTextWriter writer, int baseGroupID)
        {
            foreach (MealListSummary mealListElement in this.m_MealListSummaryCollection)
            {
                if (mealListElement.GroupID == baseGroupID)
                {
                    writer.WriteStartElement("MealListSummary");
                    writer.WriteAttributeString("DisplayName",
                        mealListElement.DisplayNameAttribute.Value);
                    writer.WriteAttributeString("Group",
                        mealListElement.CurrentRegistrationGroupAttribute.Value);
                    writer.WriteAttributeString("House",
                        mealListElement.HouseAttribute.Value.ToString());
                    writer.WriteAttributeString("MealCode",
                        mealListElement.MealCodeAttribute.Value.ToString());
                    writer.WriteAttributeString("AttendanceMark",
                        mealListElement.AttendanceMarkAttribute.Value.ToString());
                    writer.WriteAttributeString("FreeSchoolMealEligibility",
                        mealListElement.FreeSchoolMealAttribute.Value ? "Y" : "N");
                    writer.WriteEndElement();
                }
            }
        }

        /// <summary>
        /// Writes missing marks under group.
        /// </summary>
        /// <param name="writer">XmlTextWriter object.</param>
        /// <param name="id">Id of the group to which missing marks belongs. (Loading group inc. individual student).</param>
        private void writeMissingMarks(XmlTextWriter writer, int id)
        {
            // For ID 0 the counts of every group are added; for example rows of 3 and 4 give
            // MissingMark="4"... rather, 3 plus 4 gives 7.
            var fullMissingMarkCount = 0;

            if (id == 0)
            {
                foreach (var missingElement in this.m_MissingMarks)
                {
                    fullMissingMarkCount += missingElement.MissingMarkCount;
                }

                // Must run straight after WriteStartElement("BaseGroup") because it adds an
                // attribute to that open element.
                writer.WriteAttributeString("MissingMark", fullMissingMarkCount.ToString());
            }
            else
            {
                // Extract all missing marks that belong to this group.
                foreach (var missingElement in this.m_MissingMarks)
                {
                    // A group with no row gets no MissingMark attribute; a duplicated ID would
                    // write the attribute twice, which XmlTextWriter rejects.
                    if (missingElement.ID == id)
                    {
                        writer.WriteAttributeString("MissingMark",
                            missingElement.MissingMarkCount.ToString());
                    }
                }
            }
        }

        /// <summary>
        /// Writes out element containing report criteria.
        /// </summary>
        /// <param name="writer">XmlTextWriter object.</param>
        private void writeParameters(XmlTextWriter writer)
        {
            writer.WriteStartElement("Parameter");
            writer.WriteAttributeString("Title", m_ReportParams.ReportTitle.ToString());
            writer.WriteAttributeString("Codes", this.getPresentCodes());
            // Fixed day/month/year format regardless of culture.
            writer.WriteAttributeString("StartDate", m_ReportParams.DateRange.StartDate.ToString("dd/MM/yyyy"));
            writer.WriteAttributeString("Scope", m_ReportParams.DateRange.SelectedScope.Description.ToString());
            writer.WriteAttributeString("SessionType", m_ReportParams.SessionType);
            // Passes the setup flag on so the stylesheet can decide whether to show house.
            writer.WriteAttributeString("ShowHouse", AttendanceCache.Instance.AtwSetup.ShowHouseAfterName.ToString());
            writer.WriteEndElement();
        }

        /// <summary>
        /// Gets all present codes.
        /// </summary>
        /// <returns>An string of all present codes.</returns>
        private string getPresentCodes()
        {
            StringBuilder present = new StringBuilder();
            
            foreach (SessionCode sessionCode in AttendanceCache.Instance.SessionCodes)
            {
                // Exact, case-sensitive match on "Present".
                if (sessionCode.StatisticalDescription.Equals("Present"))
                {
                    present.Append(sessionCode.Code);
                    // Each code is followed by a space, so the result has a trailing space and is
                    // empty when no code matches.
                    present.Append(" ");
                }
            }

            return present.ToString();
        }
        #endregion IReportable Members
        #endregion Methods
    }
}
