/*
 * Builds the percentage attendance report in one of two views, per lesson or per session, as XML
 * for an embedded XSL stylesheet. Populate takes the report parameters, serialises the date range
 * and scope, and runs one of two stored procedures. That fills the attendees, the per-attendee
 * mark analysis and, by view, either the group totals or the groups with missing marks.
 * PredefinedReports then picks the stylesheet and report name from the view, and PredefinedReport
 * loads that stylesheet. GenerateXml writes a Header of BaseGroup elements and a parameters
 * element. The calls must come in that order, because each step reads fields that the one before
 * it sets.
 */
#region USING DIRECTIVES
using System;
using System.Data;
using System.Data.SqlTypes;
using System.IO;
using System.Reflection;
using System.Text;
using System.Xml;
using System.Xml.Xsl;
using SYMETRO.Entities;
using SYMETRO.Processes;
using SYMETRO.XMLServices;
#endregion

namespace SYMETRO.Processes
{
    /// <summary>
    /// Summary description for PercentageAttendanceProcess.
    /// </summary>
	internal sealed class PercentageAttendanceProcess : ATWAbstractXMLReport
	{

		#region PRIVATE MEMBERS
		/// <summary>
		/// Attendees from the first result table. The writers group them by GroupID and join them
		/// to the analysis rows by student id.
		/// </summary>
		private ATWReportAttendees reportAttendees;
        /// <summary>
        /// Per-person attendance percentages and missing-mark counts. Both views read these when
        /// writing percentages.
        /// </summary>
        private AttendeeGroupMarkAnalysiss attendeeGroupMarkAnalysiss;
        /// <summary>
        /// Per-group attendance totals, set only by PopulateLessons and read by getTotalByGroup.
        /// </summary>
        private GroupMarkAnalysiss groupTotals;
		/// <summary>
		/// FIELDS
		/// </summary>
		private PercentageAttendanceParams _reportParams;

        /// <summary>
        /// Holds the percentage attendance missing marks
        /// </summary>
        private ATWReportGroups m_MissingMarks;

        /// <summary>
        /// Lesson-view stored procedure, bound to PopulateLessons through its DatabaseCommand
        /// attribute.
        /// </summary>
        private const string PERCENTAGE_LESSON_ATTENDANCE = "symetro.att_pix_percentage_lesson_attendance_report";
        /// <summary>
        /// Session-view stored procedure, bound to PopulateSessions.
        /// </summary>
        private const string PERCENTAGE_SESSION_ATTENDANCE = "symetro.att_pix_PercentageSessionAttendance_Populate";
        
        /// <summary>
        /// Fixed result-table indices for the lesson view. The session view uses TABLE_MARK and
        /// TABLE_TOTAL instead, because its layout changes with scope.
        /// </summary>
        private const int	TABLE_ATTENDEES	= 0;
        private const int TABLE_MARKS = 1;
        private const int TABLE_GROUP_TOTALS = 2;

        private const string REPORT_NAME = "Percentage Lesson Attendance";

        private const string REPORT_SESSION_NAME = "Percentage Session Attendance";

        private const string XSL_NAME = "PercentageLessonAttendance.xsl";

        private const string SESSION_XSL = "PercentageSessionAttendanceReport.xsl";

        private const string NO_RECORDS = "No records for any of the students in the selected scope.";

        private const int TABLE_ATTENDEE = 0;

		/// <summary>
		/// Report name chosen by PredefinedReports for the current view.
		/// </summary>
		private string m_ReportNames;
		/// <summary>
		/// Stylesheet resource file name set by PredefinedReports and read by PredefinedReport.
		/// </summary>
		private string m_Reports;
		/// <summary>
		/// Readable value-range text built in GenerateXml and written as the ValueRange attribute
		/// on each BaseGroup.
		/// </summary>
		private string sValueRange = "";
		private string scope_xml = string.Empty;
		/// <summary>
		/// The session view reads missing-mark groups from this table when a group scope is
		/// selected.
		/// </summary>
		private int TABLE_MARK = 1;
		/// <summary>
		/// Changed at run time by PopulateSessions: 2 for group scopes, where a missing-marks table
		/// comes first, and 1 for individual students.
		/// </summary>
		private int TABLE_TOTAL = 2;
		


		#endregion

		#region CONSTRUCTORS
		/// <summary>
		/// Initialises a new instance of a percentage attendance report process
		/// </summary>
		public PercentageAttendanceProcess()
		{
			// Encoding.Unicode is UTF-16, so the reporter emits UTF-16 XML.
			XmlReporter.XmlEncoding = Encoding.Unicode;
		}

        #endregion


        #region PUBLIC PROPERTIES
        
        /// <summary>
        /// Returns a collection holding the attendees.
        /// </summary>
        public ATWReportAttendees ATWReportAttendees
        {
            get { return this.reportAttendees; }
        }

        /// <summary>
		/// Returns a collection holding the mark analysis.
		/// </summary>
        public AttendeeGroupMarkAnalysiss AttendeeGroupMarkAnalysiss
		{
            get { return this.attendeeGroupMarkAnalysiss; }
		}

		#endregion

		#region INTERNAL FUNCTIONS
		/// <summary>
		/// Populates the collections used when calculating the percentage attendance report.
		/// </summary>
		public override bool Populate()
		{
            // If ReportParams is not a PercentageAttendanceParams, the "as" cast gives null and
            // the next line throws a NullReferenceException.
            this._reportParams = this.ReportParams as PercentageAttendanceParams;
            DateRangeAndScope dateRange = this._reportParams.DateRange;
		
            if (dateRange == null)
            {
                throw new ArgumentNullException("Date Range and scope is null");
            }

            // This is set before the scope is serialised below, so the XML is built after
            // SessionsOnly is switched on.
            if (this._reportParams.ViewType == ViewTypeEnum.Session)
            {
                dateRange.SessionsOnly = true;
            }

            // Both procedures receive the scope as XML in @scope_xml.
            this.scope_xml = dateRange.ToXML().OuterXml;

            if (this._reportParams.ViewType == ViewTypeEnum.Session)
            {
                return this.PopulateSessions();
            }
            else
            {
                return this.PopulateLessons();
            }

        }

        [DatabaseCommand(PERCENTAGE_SESSION_ATTENDANCE)]
        private bool PopulateSessions()
        {
            // CommandTimeout is in seconds, so the procedure may run for up to 500 seconds.
            using(IDbCommand command = createDatabaseCommandFromAttribute())
            {
                command.CommandType = CommandType.StoredProcedure; 
                command.CommandTimeout = 500;

                addCommandParameter(command, "@scope_xml", this.scope_xml);
                // Unlike the lesson view, no maximum or absence-counting flag is sent.
                addCommandParameter(command, "@value_range", this._reportParams.ValueRange);
                addCommandParameter(command, "@value_range_min", this._reportParams.ValueRangeMin);
                addCommandParameter(command, "@order_by", this._reportParams.OrderBy);
                using (DataSet attendanceResults = Cache.CurrentDatabase.RetrieveDataSet(command))
                {
                if (this._reportParams.ViewType == ViewTypeEnum.Session)
                {
                    // With no attendees it reports NO_RECORDS and returns false before reading the
                    // other tables. The analysis and missing-mark fields then keep whatever an
                    // earlier run left in them.
                    if (attendanceResults.Tables[TABLE_ATTENDEES].Rows.Count > 0)
                    {
                        this.reportAttendees = new ATWReportAttendees();
                        this.reportAttendees.Populate(attendanceResults.Tables[TABLE_ATTENDEES], InformationDomainEnum.ATWReport);
                        Cache.StatusMessage(string.Empty, UserMessageEventEnum.RefreshComplete);
                    }
                    else
                    {
                        Cache.StatusMessage(NO_RECORDS, UserMessageEventEnum.RefreshComplete);
                        return false;
                    }
                    // Scope is recognised by its description text. Any description other than
                    // "Individual Students" is treated as a group scope with a missing-marks table
                    // at index 1.
                    if (this._reportParams.DateRange.SelectedScope.Description != "Individual Students")
                    {
                        m_MissingMarks = new ATWReportGroups();
                        int missingMarks = 0;
                        if(attendanceResults.Tables[TABLE_MARK].Rows.Count > 0)
                        {
                            m_MissingMarks.Populate(attendanceResults.Tables[1], InformationDomainEnum.ATWReport);

                            // Missing marks are totalled across all groups. One gives the singular
                            // message and, for example, three give the plural message.
                            foreach (ATWReportGroup reportGroups in m_MissingMarks)
                            {
                                missingMarks += reportGroups.MissingMarkCount;
                            }

                            if (missingMarks > 0)
                            {
                                if (missingMarks > 1)
                                {
                                    Cache.StatusMessage("Missing marks have been found", UserMessageEventEnum.RefreshComplete);
                                }
                                else
                                {
                                    Cache.StatusMessage("Missing mark has been found", UserMessageEventEnum.RefreshComplete);
                                }
                            }
                        }
                        this.TABLE_TOTAL = 2;
                    } 
                    else
                    {
                        this.TABLE_TOTAL = 1;
                    }


                    // An empty collection is created even when the totals table has no rows, so
                    // the writers iterate an empty set rather than null.
                    this.attendeeGroupMarkAnalysiss = new AttendeeGroupMarkAnalysiss();
                    if (attendanceResults.Tables[TABLE_TOTAL].Rows.Count > 0)
                    {
                        this.attendeeGroupMarkAnalysiss = new AttendeeGroupMarkAnalysiss();
                        int missingMarks = 0; 
                        this.attendeeGroupMarkAnalysiss.Populate(attendanceResults.Tables[TABLE_TOTAL], InformationDomainEnum.ATWReport);
                        // For individual students there is no group table, so missing marks are
                        // summed from the analysis rows instead.
                        if (this._reportParams.DateRange.SelectedScope.Description == "Individual Students")
                        {
                            foreach (AttendeeGroupMarkAnalysis attendeeGroupMarkAnalysis in attendeeGroupMarkAnalysiss)
                            {
                                missingMarks += attendeeGroupMarkAnalysis.MissingMarks;
                            }

                            if (missingMarks > 0)
                            {
                                if (missingMarks > 1)
                                {
                                    Cache.StatusMessage("Missing marks have been found", UserMessageEventEnum.RefreshComplete);
                                }
                                else
                                {
                                    Cache.StatusMessage("Missing mark has been found", UserMessageEventEnum.RefreshComplete);
                                }

                            }

                        }
                        
                        
                    }
                }
                }
            }
            // Returns true only when at least one attendee was loaded.
            return (this.reportAttendees != null && this.reportAttendees.Count > 0);
        }

        [DatabaseCommand(PERCENTAGE_LESSON_ATTENDANCE)]
        private bool PopulateLessons()
        {
            using(IDbCommand command = createDatabaseCommandFromAttribute())
            {
                command.CommandType = CommandType.StoredProcedure; 
                command.CommandTimeout = 500;

                addCommandParameter(command, "@scope_xml", this.scope_xml);
                addCommandParameter(command, "@count_aea_as_present", this._reportParams.CountAEAasPresentAttribute.Value);
                addCommandParameter(command, "@value_range", this._reportParams.ValueRange);
                addCommandParameter(command, "@value_range_min", this._reportParams.ValueRangeMin);
                addCommandParameter(command, "@value_range_max", this._reportParams.ValueRangeMax);
                addCommandParameter(command, "@order_by", this._reportParams.OrderBy);
                using (DataSet attendanceResults = Cache.CurrentDatabase.RetrieveDataSet(command))
                {
                // Each collection is recreated even when its table is empty. Unlike the session
                // view, an empty attendee table does not stop the marks and totals from being
                // read.
                this.reportAttendees = new ATWReportAttendees();
                if (attendanceResults.Tables[TABLE_ATTENDEES].Rows.Count > 0)
                {
                    this.reportAttendees.Populate(attendanceResults.Tables[TABLE_ATTENDEES], InformationDomainEnum.ATWReport);
                    // A single space replaces any earlier status message on success.
                    Cache.StatusMessage(" ", UserMessageEventEnum.RefreshComplete);
                }
                else
                {
                    Cache.StatusMessage(NO_RECORDS, UserMessageEventEnum.RefreshComplete);
                }

                this.attendeeGroupMarkAnalysiss = new AttendeeGroupMarkAnalysiss();
                if (attendanceResults.Tables[TABLE_MARKS].Rows.Count > 0)
                {
                    this.attendeeGroupMarkAnalysiss.Populate(attendanceResults.Tables[TABLE_MARKS], InformationDomainEnum.ATWReport);
                }

                this.groupTotals = new GroupMarkAnalysiss();
                if (attendanceResults.Tables[TABLE_GROUP_TOTALS].Rows.Count > 0)
                {
                    this.groupTotals.Populate(attendanceResults.Tables[TABLE_GROUP_TOTALS], InformationDomainEnum.ATWReport);
                }
                }
            }
            return (this.reportAttendees != null && this.reportAttendees.Count > 0);
        }

		/// <summary>
		/// Returns a collection of report names.
		/// </summary>
		public override string[] PredefinedReports()
		{
			// Always returns one name. A view other than PerLesson or Session gives a single null
			// entry and leaves m_Reports null.
			string[] reportNames = null; 
			this.m_ReportNames = null;
			this.m_Reports = null;

			if (this._reportParams.ViewType == ViewTypeEnum.PerLesson)
			{
				this.m_Reports = XSL_NAME;
				this.m_ReportNames = REPORT_NAME;
			}
            else if(this._reportParams.ViewType == ViewTypeEnum.Session)
            {
                this.m_Reports = SESSION_XSL;
				this.m_ReportNames = REPORT_SESSION_NAME;
            }

			reportNames = new string[] {this.m_ReportNames};
			return reportNames;
		}

		/// <summary>
		/// Returns the predefined reports file (report definition) at the specified index
		/// </summary>
		/// <param name="iIndex">Index of the report definition to return. The first report is at index 0.</param>
		public override System.Xml.Xsl.XslTransform PredefinedReport(int iIndex)
		{
			// Ignores iIndex and loads the stylesheet named by m_Reports from the manifest
			// resources under "SYMETRO.Processes.Reports.", so PredefinedReports must run first.
			Assembly ass=GetType().Assembly;
			Stream stream=ass.GetManifestResourceStream("SYMETRO.Processes.Reports." + this.m_Reports);

			System.Xml.Xsl.XslTransform xslt = new XslTransform();
			xslt.Load(new XmlTextReader(stream), null, ass.Evidence);
			return xslt;
		}
		/// <summary>
		/// Generates XML to be used to generate the percentage attendance report.
		/// </summary>
		public override void GenerateXml(XmlTextWriter writer)
		{
			// Populate sets _reportParams, so this guard fails when GenerateXml is called before
			// Populate.
			if(this._reportParams == null)
			{
				throw new ArgumentNullException("Percentage Lesson Attendance Report Params is null.");
			}
			
			// The leading space separates the number from the word. A Between range with minimum
			// 50 and maximum 80 gives "Between 50 and 80 percent". A value outside these five
			// cases leaves sValueRange as it was on the previous call.
			string sPercent = " percent";

			switch (this._reportParams.ValueRange)
			{
				case ReportValueRangeEnum.Any:
					sValueRange = "Any " + sPercent;
					break;
				case ReportValueRangeEnum.AtLeast:
					sValueRange = "At least " +this._reportParams.ValueRangeMin.ToString() + sPercent;
					break;
				case ReportValueRangeEnum.Exactly:
					sValueRange = "Exactly " +this._reportParams.ValueRangeMin.ToString() + sPercent;
					break;
				case ReportValueRangeEnum.LessThan:
					sValueRange = "Less Than " +this._reportParams.ValueRangeMin.ToString() + sPercent;
					break;
				case ReportValueRangeEnum.Between:
					sValueRange = "Between " +this._reportParams.ValueRangeMin.ToString() + " and " +
						this._reportParams.ValueRangeMax.ToString() + sPercent;
					break;
			}

            // In the lesson view, each selected base group gets one BaseGroup element with its
            // total and StudentDetail children. Without group selections, a single BaseGroup with
            // id 0 and "Individual Students" is written, and then the Parameters element follows
            // the Header.
            if (this._reportParams.ViewType == ViewTypeEnum.PerLesson)
            {


                writer.WriteStartElement("Header");

                if (this._reportParams.DateRange.SelectedBrowserGroups is ATWBaseGroups)
                {
                    foreach (ATWBaseGroup atwGroup in (ATWBaseGroups)this._reportParams.DateRange.SelectedBrowserGroups)
                    {
                        int baseGroupId = atwGroup.BaseGroupID;
                        string description = atwGroup.Description;
                        this.WriteXML(writer, baseGroupId, description);
                    }
                }
                else
                {
                    this.WriteXML(writer, 0, "Individual Students");
                }
                writer.WriteEndElement();

                this.WriteParameters(writer);
            }
            else if (this._reportParams.ViewType == ViewTypeEnum.Session)
            {
                writer.WriteStartElement("Header");

                // In the session view, each group's BaseGroup element is written by
                // writeSessionReport itself. For individual students it is opened here, and
                // writeSessionReport adds only the Attendee elements.
                if (this._reportParams.DateRange.SelectedBrowserGroups is ATWBaseGroups)
                {
                    foreach (ATWBaseGroup atwGroup in (ATWBaseGroups)this._reportParams.DateRange.SelectedBrowserGroups)
                    {
                        int baseGroupId = atwGroup.BaseGroupID;
                        string description = atwGroup.Description;
                        this.writeSessionReport(writer, baseGroupId, description);
                    }
                }
                else
                {
                    writer.WriteStartElement("BaseGroup");
                    writer.WriteAttributeString("BaseGroupDescription", "Individual Students");
                    writer.WriteAttributeString("ValueRange", this.sValueRange.ToString());
                    // The MissingMark attribute must be written before the Attendees child element
                    // starts, because XmlWriter accepts attributes only before element content.
                    this.writeMissingMarksForStudents(writer);
                    writer.WriteStartElement("Attendees");
                    this.writeSessionReport(writer, 0, "Individual Students");
                    writer.WriteEndElement();
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();

                // This view writes a "Parameter" element, while the lesson view writes
                // "Parameters".
                this.writeParametersforSession(writer);
            }
        }

        private void writeMissingMarksForStudents(XmlTextWriter writer)
        {
            // Adds up MissingMarks over all analysis rows, with no group filter, for the single
            // individual-students BaseGroup.
            int missingMarks = 0; 
            foreach (AttendeeGroupMarkAnalysis attendeeGroupMarkAnalysis in attendeeGroupMarkAnalysiss)
            {
                missingMarks += attendeeGroupMarkAnalysis.MissingMarks;
            }
            writer.WriteAttributeString("MissingMark", missingMarks.ToString());
        }

        private void writeSessionReport(XmlTextWriter writer, int id, string description)
        {
            string reportType = string.Empty;
            // The description text, not the id, picks the branch. "Individual Students" writes a
            // bare Attendee per attendee, and any other description writes a full BaseGroup
            // holding only attendees whose GroupID equals id.
            if (description == "Individual Students")
            {
                foreach (ATWReportAttendee attendee in reportAttendees)
                {
                    writer.WriteStartElement("Attendee");
                    writer.WriteAttributeString("Surname", attendee.SurnameAttribute.Value);
                    writer.WriteAttributeString("LegalSurname", attendee.LegalSurnameAttribute.Value);
                    writer.WriteAttributeString("ChosenForename", attendee.LegalForenameAttribute.Value);
                    writer.WriteAttributeString("Forename", attendee.ForenameAttribute.Value);
                    writer.WriteAttributeString("DisplayName", attendee.DisplayName);
                    writer.WriteAttributeString("House", attendee.HouseAttribute.Value.ToString());
                    writer.WriteAttributeString("RegGroup", attendee.CurrentRegistrationGroupAttribute.Value);
                    writePercentageAttendance(attendee.StudentIDAttribute.Value, writer, description);
                    writer.WriteEndElement();
                }
            }
            else
            {
                writer.WriteStartElement("BaseGroup");
                writer.WriteAttributeString("BaseGroupId", id.ToString());
                writer.WriteAttributeString("BaseGroupDescription", description.ToString());
                writer.WriteAttributeString("ScopeDescription", this._reportParams.DateRange.SelectedScope.Description);
                writer.WriteAttributeString("ValueRange", this.sValueRange.ToString());
                // Called before the Attendees child element opens, so its MissingMark attribute is
                // still allowed on BaseGroup.
                this.writeMissingMarksForGroups(id, writer);
                writer.WriteStartElement("Attendees");
                foreach (ATWReportAttendee attendee in reportAttendees)
                {
                    if (attendee.GroupID == id)
                    {
                        {
                            writer.WriteStartElement("Attendee");
                            writer.WriteAttributeString("Surname", attendee.SurnameAttribute.Value);
                            writer.WriteAttributeString("LegalSurname", attendee.LegalSurnameAttribute.Value);
                            writer.WriteAttributeString("ChosenForename", attendee.LegalForenameAttribute.Value);
                            writer.WriteAttributeString("Forename", attendee.ForenameAttribute.Value);
                            writer.WriteAttributeString("DisplayName", attendee.DisplayName);
                            writer.WriteAttributeString("House", attendee.HouseAttribute.Value.ToString());
                            writer.WriteAttributeString("RegGroup", attendee.CurrentRegistrationGroupAttribute.Value);
                            // The percentage attribute must be added before this Attendee element
                            // is closed on the next line.
                            writePercentageAttendance(attendee.StudentIDAttribute.Value, writer, description);
                            writer.WriteEndElement();
                        }
                    }
                }
                writer.WriteEndElement();
                writer.WriteEndElement();
            }
        }

        private void writeParametersforSession(XmlTextWriter writer)
        {
            writer.WriteStartElement("Parameter");
            // Dates use the fixed day/month/year pattern, for example "05/09/2023".
            writer.WriteAttributeString("StartDate", this._reportParams.DateRange.StartDate.ToString("dd/MM/yyyy"));
            writer.WriteAttributeString("EndDate", this._reportParams.DateRange.EndDate.ToString("dd/MM/yyyy"));
            writer.WriteAttributeString("Title", this._reportParams.ReportTitle.ToString());
            writer.WriteAttributeString("ShowHouse", AttendanceCache.Instance.AtwSetup.ShowHouseAfterNameAttribute.ToString());
            writer.WriteAttributeString("Scope", this._reportParams.DateRange.SelectedScope.Description.ToString());
            writer.WriteEndElement();
        }

        private void writePercentageAttendance(int id, XmlTextWriter writer, string description)
        {
            // Writes a Percentage attribute for each analysis row whose PersonID matches. With no
            // match, the Attendee has no Percentage.
            foreach (AttendeeGroupMarkAnalysis attInLesson in attendeeGroupMarkAnalysiss)
            {
                if (attInLesson.PersonID == id)
                {
                    writer.WriteAttributeString("Percentage", attInLesson.PercentPresent.ToString());
                }
            }
        }

        private void writeMissingMarksForGroups(int id, XmlTextWriter writer)
        {
            // m_MissingMarks is assigned only by PopulateSessions for group scopes. Groups with no
            // matching row get no MissingMark attribute.
            foreach (ATWReportGroup reportGroup in m_MissingMarks)
            {
                if (reportGroup.ID == id)
                {
                    writer.WriteAttributeString("MissingMark", reportGroup.MissingMarkCount.ToString());
                }
            }
        }

		/// <summary>
		/// Used by an override method to write the BaseGroup element
		/// </summary>
		/// <param name="writer">The xml document to write to</param>
		/// <param name="baseGroupId">The attendance check base group option id </param>
		/// <param name="description">The name of the attendance check base group option</param>
		public void WriteXML(XmlWriter writer, int baseGroupId, string description)
		{
			// GroupTotal comes from the lesson-view group totals, and a group with no totals row
			// shows 0. The StudentDetail children are written before the element closes.
			writer.WriteStartElement("BaseGroup");
			writer.WriteAttributeString("BaseGroupId", baseGroupId.ToString());
			writer.WriteAttributeString("BaseGroupDescription", description.ToString());
			writer.WriteAttributeString("ValueRange", this.sValueRange.ToString());
            writer.WriteAttributeString("GroupTotal", this.getTotalByGroup(baseGroupId).ToString());
			this.WriteAttendance(writer, baseGroupId);
			writer.WriteEndElement();
        }

        private double getTotalByGroup(int baseGroupID)
        {
            // Takes the first totals row whose BaseGroupID matches, and returns 0 when none does.
            double totalPercent = 0;
            foreach (GroupMarkAnalysis groupMarkAnalysis in groupTotals)
            {
                if (groupMarkAnalysis.BaseGroupID == baseGroupID)
                {
                    
                    totalPercent = groupMarkAnalysis.AttendancePercent;
                    break;
                }    
            }
            return totalPercent;
        }
		/// <summary>
		/// Writes the student details.
		/// </summary>
        /// <param name="writer"></param>
        /// <param name="baseGroupId"></param>
		public void WriteAttendance(XmlWriter writer, int baseGroupId)
		{
			int studentId;
            // Output order follows the analysis rows, not the attendee list. Each analysis row in
            // the group is joined to attendees of the same group and student id, so a duplicate
            // attendee entry writes a duplicate StudentDetail.
            foreach (AttendeeGroupMarkAnalysis attendeeGroupMarkAnalysis in attendeeGroupMarkAnalysiss)
			{
                if (attendeeGroupMarkAnalysis.BaseGroupID == baseGroupId)
				{
					studentId = attendeeGroupMarkAnalysis.PersonID;
					foreach (ATWReportAttendee attendee in reportAttendees)
					{
						if (attendee.GroupID == baseGroupId)
						{
							if (attendee.StudentIDAttribute.Value == studentId)
							{
								writer.WriteStartElement("StudentDetail");
								writer.WriteAttributeString("Surname", attendee.SurnameAttribute.Value);
								writer.WriteAttributeString("LegalSurname", attendee.LegalSurnameAttribute.Value);
								writer.WriteAttributeString("ChosenForename", attendee.LegalForenameAttribute.Value);
								writer.WriteAttributeString("Forename", attendee.ForenameAttribute.Value);
                                writer.WriteAttributeString("DisplayName", attendee.DisplayNameAttribute.Value);
								writer.WriteAttributeString("RegGroup", attendee.CurrentRegistrationGroupAttribute.Value);
								// The "00.00" format keeps two integer digits and two decimals, so
								// 7.5 becomes "07.50", 93.456 becomes "93.46" and 100 becomes
								// "100.00".
								writer.WriteAttributeString("Percentage", attendeeGroupMarkAnalysis.AttendancePercentAttribute.Value.ToString("00.00"));
								writer.WriteEndElement();
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Writes the report parameters used in the calculation of the report.
		/// </summary>
		public void WriteParameters(XmlWriter writer)
		{
			writer.WriteStartElement("Parameters");
			writer.WriteAttributeString("StartDate", this._reportParams.DateRange.StartDate.ToString("dd/MM/yyyy"));
			writer.WriteAttributeString("EndDate", this._reportParams.DateRange.EndDate.ToString("dd/MM/yyyy"));
			writer.WriteAttributeString("Title", this._reportParams.ReportTitle.ToString());
			// ScopeType is the scope object's ToString text, not its Description as in the session
			// view.
			writer.WriteAttributeString("ScopeType", this._reportParams.DateRange.SelectedScope .ToString());

			// Echoes the absence-counting flag that PopulateLessons sent as @count_aea_as_present.
			writer.WriteAttributeString("CountAEAas", this._reportParams.CountAEAasPresentAttribute.Value.ToString());
			writer.WriteEndElement();
		}
		#endregion
	}
}
