/*
 * Builds the group analysis by attendance category report. Populate reads the report parameters,
 * calls one stored procedure and loads its result tables into collections of group totals, missing
 * mark counts and grand totals, taking a lesson or a session path according to the view type.
 * PredefinedReports then names the single report and picks the lesson or session stylesheet,
 * PredefinedReport loads that stylesheet from the embedded resources, and GenerateXml writes the
 * loaded collections as XML. Populate has to run first, because it sets the parameter field that
 * every later method reads, and PredefinedReports must run before PredefinedReport, which uses the
 * file name PredefinedReports stores. In the session view the figures are either split into boys
 * and girls tables or kept as one set, and that single set is stored in the girls fields.
 */
using System;
using System.Data;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Text;
using System.Xml;
using System.Xml.Xsl;
using SYMETRO.Entities;
using SYMETRO.XMLServices;

namespace SYMETRO.Processes
{
	/// <summary>
	/// Produces a report of group analysis by criteria using symetro.att_pix_group_analysis_by_attendance_category sp.
	/// </summary>
	internal sealed class GroupLessonMarksByCategoryReportProcess : ATWAbstractXMLReport, IXmlReport
	{
    	# region Constants

		/// <summary>
		/// Result table positions used when one set of totals comes back: both the lesson view and
		/// the unsplit session view read these three indexes.
		/// </summary>
		private const int TABLE_GROUP_TOTALS	= 0;
		private const int TABLE_MISSING_MARK_COUNT	= 1;
		private const int TABLE_GRAND_TOTAL	= 2;

		/// <summary>
		/// Result table positions when the session view splits boys and girls: each kind of table
		/// comes as a boys table followed by a girls table, six tables in all.
		/// </summary>
		private const int TABLE_BOYS_GROUP_TOTALS	= 0;
		private const int TABLE_GIRLS_GROUP_TOTALS  = 1;
		private const int TABLE_BOYS_MISSING_MARK_COUNT  = 2;
		private const int TABLE_GIRLS_MISSING_MARK_COUNT = 3;
		private const int TABLE_BOYS_GRAND_TOTAL	= 4;
		private const int TABLE_GIRLS_GRAND_TOTAL	= 5;

		/// <summary>
		/// Exact table counts checked after the call; any other count makes the populate methods
		/// throw InvalidOperationException instead of reading the result.
		/// </summary>
		private const int EXPECTED_TABLE_COUNT	= 3;
		private const int EXPECTED_TABLE_COUNT_BOYS_GIRLS = 6;

		/// <summary>
		/// Text written into a missing mark attribute when a group's missing mark count is above
		/// zero; a zero count writes an empty string instead.
		/// </summary>
		private const string MISSING_MARKS_IGNORED = "Missing marks have been ignored";
		private const string MISSING_MARK_IGNORED  = "Missing mark has been ignored";
		private const string INVALID_TABLE_COUNT_EXCEPTION    = "Invalid number of tables returned from database.";
   	    /// <summary>
   	    /// The same name is given to the DatabaseCommandAttribute on Populate.
   	    /// </summary>
   	    private const string SP_GROUP_ANALYSIS_BY_ATTENDANCE_CATEGORY= "symetro.att_pix_group_analysis_by_attendance_category";
		# endregion


		# region Instance Variables

		/// <summary>
		/// Filled only by populateLessons and read by writeGroupXML and writeMissingMarks in the
		/// lesson view.
		/// </summary>
		GroupMarkAnalysiss	groupMarkAnalysiss;
		ATWReportGroups		missingMarks;
		GroupMarkAnalysiss	grandTotals;
		
		// Boys Girls Breakdown
		GroupMarkAnalysiss	groupMarkAnalysissBoys;
		/// <summary>
		/// Filled by populateSessions in both session modes: with a split it holds the girls table,
		/// and without one it holds the single combined table, so writeGirlsDetails serves both
		/// cases.
		/// </summary>
		GroupMarkAnalysiss	groupMarkAnalysissGirls;

		/// <summary>
		/// Set by Populate from ReportParams; PredefinedReports and GenerateXml read it, so they
		/// depend on Populate having run.
		/// </summary>
		GroupLessonMarksByCategoryParams groupLessonMarksByCategoryParams;
		
		/// <summary>
		/// The boys missing mark and grand total collections are assigned only when boys and girls
		/// are shown separately, and they are written only in that case.
		/// </summary>
		ATWReportGroups		missingMarksBoys;
		ATWReportGroups		missingMarksGirls;
		GroupMarkAnalysiss	grandTotalBoys;
		/// <summary>
		/// Date range and scope taken from the parameters in Populate; the session writers read its
		/// selected browser groups to choose and order the groups they output.
		/// </summary>
		DateRangeAndScope   m_DRAS;
		GroupMarkAnalysiss	grandTotalGirls;
	

		/// <summary>
		/// Report display name and stylesheet file name stored by PredefinedReports;
		/// PredefinedReport builds the resource name from m_Reports.
		/// </summary>
		string m_ReportNames;
		string m_Reports;
		#endregion Instance Variables
		
		# region Constructors
        /// <summary>
        /// Sets XmlReporter.XmlEncoding to UTF-16 (Encoding.Unicode) as soon as the report object
        /// is created.
        /// </summary>
        public GroupLessonMarksByCategoryReportProcess()
        {
            XmlReporter.XmlEncoding = System.Text.Encoding.Unicode;
        }
		#endregion Constructors


		#region Public Properties:

		/// <summary>
		/// Return a collection of GroupMarkAnalysis entities see TABLE_GROUP_TOTALS for contents
		/// </summary>
		public GroupMarkAnalysiss GroupMarkAnalysisBoys
		{
			// Assigned only by the split session path, so in the lesson view or the unsplit
			// session view it keeps its earlier value, which is null on a new instance.
			get { return groupMarkAnalysissBoys; }
		}
		/// <summary>
		/// Return a collection of GroupMarkAnalysis entities see TABLE_GROUP_TOTALS for contents
		/// </summary>
		public GroupMarkAnalysiss GroupMarkAnalysisGirls
		{
			// In the unsplit session view this holds the single table for all pupils, not girls
			// only.
			get { return groupMarkAnalysissGirls; }
		}
		/// <summary>
		/// Return a collection of missing marks entities see TABLE_MISSING_MARK_COUNT for contents
		/// </summary>
		public ATWReportGroups MissingMarksBoys
		{
			// Assigned only by the split session path; it is null on a new instance until then.
			get { return missingMarksBoys; }
		}
		/// <summary>
		/// Return a collection of missing marks entities see TABLE_MISSING_MARK_COUNT for contents
		/// </summary>
		public ATWReportGroups MissingMarksGirls
		{
			// Also holds the combined missing mark rows when the session view is not split.
			get { return missingMarksGirls; }
		}
		/// <summary>
		/// Return a collection of GroupMarkAnalysis entities holding the grand totals
		/// </summary>
		public GroupMarkAnalysiss GrandTotalBoys
		{
			// Assigned only when boys and girls are shown separately.
			get { return grandTotalBoys; }
		}
		/// <summary>
		/// Return a collection of GroupMarkAnalysis entities holding the grand totals
		/// </summary>
		public GroupMarkAnalysiss GrandTotalGirls
		{
			// Holds the combined grand total when the session view is not split.
			get { return grandTotalGirls; }
		}

		#endregion Public Properties

		# region Implementation: ATWAbstractXMLReport

		/// <summary>
		/// Load the data required from the database.
		/// Setup Parameters for the Database Call
		/// </summary>
        [DatabaseCommandCreator.DatabaseCommandAttribute(SP_GROUP_ANALYSIS_BY_ATTENDANCE_CATEGORY)]
        public override bool Populate()
		{
			// Stays false for a view type other than Lesson or Session, so no data is loaded and
			// the caller is told that nothing was populated.
			bool populated = false;
			// The parameters and date range are kept in fields because the write methods and
			// PredefinedReports read them later.
			groupLessonMarksByCategoryParams = this.ReportParams as GroupLessonMarksByCategoryParams;

			m_DRAS = groupLessonMarksByCategoryParams.DateRange;

			if (groupLessonMarksByCategoryParams.ViewType == ViewTypeEnum.Lesson)
			{
				populated = populateLessons();
			}
			else if (groupLessonMarksByCategoryParams.ViewType == ViewTypeEnum.Session)
			{
				populated = populateSessions();
			}

			return populated;
		}
 
		/// <summary>
		/// Runs the stored procedure for the lesson view and fills groupMarkAnalysiss, missingMarks
		/// and grandTotals from tables 0, 1 and 2. Returns true only when at least one group total
		/// row came back.
		/// </summary>
		private bool populateLessons()
		{
			//Resource manager initialised with path to localised string file
			ResourceManager rm = new ResourceManager("SYMETRO.Processes.AttendanceProcesses", Assembly.GetExecutingAssembly());
			String strError = "";
			bool populated = false;
			// The using block disposes the command once the data set has been retrieved, on both
			// the normal and the throwing path.
			using (IDbCommand dbCommand = createDatabaseCommandFromAttribute())
			{
				dbCommand.CommandType = CommandType.StoredProcedure;
				// CommandTimeout is in seconds, so the call may run for up to a minute.
				dbCommand.CommandTimeout = 60;
				DatabaseCommandCreator.addCommandParameter(dbCommand,"@count_AEA_as_present", this.groupLessonMarksByCategoryParams.CountAEAAsPresent);
				DatabaseCommandCreator.addCommandParameter(dbCommand,"@view_as_numbers",       this.groupLessonMarksByCategoryParams.ShowDataAsNumbers);
				// The date range and scope reach the procedure as one XML string built by ToXML.
				DatabaseCommandCreator.addCommandParameter(dbCommand,"@scope_xml",this.groupLessonMarksByCategoryParams.DateRange.ToXML().OuterXml);
				// The date of birth restriction flag is sent as the string T or F rather than as a
				// boolean; both date of birth values are sent either way.
				DatabaseCommandCreator.addCommandParameter(dbCommand,"@RestrictByDOB", this.groupLessonMarksByCategoryParams.RestrictByDOBRange ? "T" : "F");

				DatabaseCommandCreator.addCommandParameter(dbCommand,"@StartDateOfBirth", this.groupLessonMarksByCategoryParams.StartDateOfBirthAttribute);
				DatabaseCommandCreator.addCommandParameter(dbCommand,"@EndDateOfBirth", this.groupLessonMarksByCategoryParams.EndDateOfBirthAttribute);
			
				DataSet dataset = Cache.CurrentDatabase.RetrieveDataSet(dbCommand);

				// Any count other than three throws before any collection is replaced, so fields
				// filled by an earlier populate keep their values.
				if (dataset.Tables.Count != EXPECTED_TABLE_COUNT)
				{
					strError = rm.GetString("TABLE_COUNT");
					throw new InvalidOperationException(INVALID_TABLE_COUNT_EXCEPTION);
				}
				else
				{
					groupMarkAnalysiss = new GroupMarkAnalysiss();
					groupMarkAnalysiss.Populate(dataset.Tables[TABLE_GROUP_TOTALS],InformationDomainEnum.ATW);
					missingMarks = new ATWReportGroups();
					missingMarks.Populate(dataset.Tables[TABLE_MISSING_MARK_COUNT],InformationDomainEnum.ATW);
					grandTotals = new GroupMarkAnalysiss();
					grandTotals.Populate(dataset.Tables[TABLE_GRAND_TOTAL],InformationDomainEnum.ATW );

					// Only the group totals decide success; the missing mark and grand total
					// collections may be empty. An empty status string clears the message;
					// otherwise the user is told that no groups exist for the period.
					if (groupMarkAnalysiss.Count > 0)
					{
						populated = true;
						Cache.StatusMessage("", UserMessageEventEnum.None);
					}
					else
					{
						Cache.StatusMessage("No groups exist for the selected period", UserMessageEventEnum.None);
					}
				}
				return populated;
			}
		}

		private bool populateSessions()
		{
			//Resource manager initialised with path to localised string file
			ResourceManager rm = new ResourceManager("SYMETRO.Processes.AttendanceProcesses", Assembly.GetExecutingAssembly());
			String strError = "";
			bool populated = false;
			// Marks the captured date range as sessions only before the command and its scope XML
			// are built; this runs on every session populate.
			this.m_DRAS.SessionsOnly = true;
			using (IDbCommand dbCommand = createDatabaseCommandFromAttribute())
			{
				dbCommand.CommandType = CommandType.StoredProcedure;
				dbCommand.CommandTimeout = 60;
				// The lesson path's @count_AEA_as_present is not sent here. The split flag decides
				// how many tables the procedure returns and which indexes are read below.
				DatabaseCommandCreator.addCommandParameter(dbCommand,"@show_girls_boys_separate", this.groupLessonMarksByCategoryParams.ShowBoysGirlsSeparate);
				DatabaseCommandCreator.addCommandParameter(dbCommand,"@view_as_numbers", this.groupLessonMarksByCategoryParams.ShowDataAsNumbers);
				DatabaseCommandCreator.addCommandParameter(dbCommand,"@view_lessons", false);
				DatabaseCommandCreator.addCommandParameter(dbCommand,"@scope_xml", this.groupLessonMarksByCategoryParams.DateRange.ToXML().OuterXml);
				DatabaseCommandCreator.addCommandParameter(dbCommand,"@RestrictByDOB", this.groupLessonMarksByCategoryParams.RestrictByDOBRange ? "T" : "F");

				DatabaseCommandCreator.addCommandParameter(dbCommand,"@StartDateOfBirth", this.groupLessonMarksByCategoryParams.StartDateOfBirthAttribute);
				DatabaseCommandCreator.addCommandParameter(dbCommand,"@EndDateOfBirth", this.groupLessonMarksByCategoryParams.EndDateOfBirthAttribute);
			
				DataSet dataset = Cache.CurrentDatabase.RetrieveDataSet(dbCommand);

				// Without a split, the three combined tables are loaded into the girls fields,
				// which writeSessionGroupXML always writes under the Girls group type.
				if (!groupLessonMarksByCategoryParams.ShowBoysGirlsSeparate) 
				{ 
					if (dataset.Tables.Count != EXPECTED_TABLE_COUNT)
					{
						strError = rm.GetString("TABLE_COUNT");
						throw new InvalidOperationException(INVALID_TABLE_COUNT_EXCEPTION);
					}
					else
					{
						groupMarkAnalysissGirls = new GroupMarkAnalysiss();
						groupMarkAnalysissGirls.Populate(dataset.Tables[TABLE_GROUP_TOTALS],InformationDomainEnum.ATW);
						missingMarksGirls = new ATWReportGroups();
						missingMarksGirls.Populate(dataset.Tables[TABLE_MISSING_MARK_COUNT],InformationDomainEnum.ATW);
						grandTotalGirls = new GroupMarkAnalysiss();
						grandTotalGirls.Populate(dataset.Tables[TABLE_GRAND_TOTAL],InformationDomainEnum.ATW );

						if (groupMarkAnalysissGirls.Count > 0)
						{
							populated = true;
							Cache.StatusMessage("", UserMessageEventEnum.None);
						}
						else
						{
							Cache.StatusMessage("No groups exist for the selected period", UserMessageEventEnum.None);
						}
					}
				}
				else 
				{
					// With a split, girls and boys come from separate indexes: girls group totals
					// from table 1 and boys group totals from table 0, for example.
					if (dataset.Tables.Count != EXPECTED_TABLE_COUNT_BOYS_GIRLS)
					{
						strError = rm.GetString("TABLE_COUNT");
						throw new InvalidOperationException(INVALID_TABLE_COUNT_EXCEPTION);
					}
					else
					{
						groupMarkAnalysissGirls = new GroupMarkAnalysiss();
						groupMarkAnalysissGirls.Populate(dataset.Tables[TABLE_GIRLS_GROUP_TOTALS],InformationDomainEnum.ATW);
						groupMarkAnalysissBoys = new GroupMarkAnalysiss();
						groupMarkAnalysissBoys.Populate(dataset.Tables[TABLE_BOYS_GROUP_TOTALS],InformationDomainEnum.ATW);
						missingMarksGirls = new ATWReportGroups();
						missingMarksGirls.Populate(dataset.Tables[TABLE_GIRLS_MISSING_MARK_COUNT],InformationDomainEnum.ATW);
						missingMarksBoys = new ATWReportGroups();
						missingMarksBoys.Populate(dataset.Tables[TABLE_BOYS_MISSING_MARK_COUNT],InformationDomainEnum.ATW);
						grandTotalGirls = new GroupMarkAnalysiss();
						grandTotalGirls.Populate(dataset.Tables[TABLE_GIRLS_GRAND_TOTAL],InformationDomainEnum.ATW );
						grandTotalBoys = new GroupMarkAnalysiss();
						grandTotalBoys.Populate(dataset.Tables[TABLE_BOYS_GRAND_TOTAL],InformationDomainEnum.ATW );

						// Success depends only on the girls group totals, so a result with boys
						// rows but no girls rows returns false.
						if (groupMarkAnalysissGirls.Count > 0)
						{
							populated = true;
							Cache.StatusMessage("", UserMessageEventEnum.None);
						}
						else
						{
							Cache.StatusMessage("No groups exist for the selected period", UserMessageEventEnum.None);
						}
					}
				}

				return populated;
			}
		}
		/// <summary>
		/// Returns the name of the single predefined report and selects its stylesheet for the view type.
		/// </summary>
		public override string[] PredefinedReports()
		{
			// Always returns a one-element array with the same display name; only the stylesheet
			// file differs by view type. For a view type other than Session or Lesson, m_Reports
			// keeps its previous value.
			this.m_ReportNames = "Group Analysis by Attendance Category";
			if( this.groupLessonMarksByCategoryParams.ViewType == ViewTypeEnum.Session) 
			{
				m_Reports = "GroupSessionMarksByCategory.xsl";
			}
			else if ( this.groupLessonMarksByCategoryParams.ViewType == ViewTypeEnum.Lesson)
			{
				m_Reports = "GroupLessonMarksByCategory.xsl";
			}
			
			string[] reportNames = { this.m_ReportNames };
			return reportNames;
		}

		/// <summary>
		/// Loads the stylesheet chosen by PredefinedReports. iIndex is not used, because
		/// PredefinedReports lists only one report.
		/// </summary>
		public override XslTransform PredefinedReport(int iIndex)
		{
			Assembly thisExe = this.GetType().Assembly;
			// Stylesheets are embedded resources under the SYMETRO.Processes.Reports namespace.
			// The name is that prefix plus the file name chosen in PredefinedReports.
			System.IO.Stream file = thisExe.GetManifestResourceStream("SYMETRO.Processes.Reports." +m_Reports);
			XslTransform myXslTransform = new XslTransform();
			// The stylesheet is read through an XmlTextReader over the resource stream, with a
			// null resolver and the assembly's evidence.
			myXslTransform.Load(new XmlTextReader(file), null, thisExe.Evidence);

			return myXslTransform;
		}
		/// <summary>
		/// The lesson view writes Parameters, then BaseGroups and GrandTotals, then one MissingMark
		/// element per row directly after them. The session view writes Parameters, the optional
		/// SelectedBrowserGroups element, then BaseGroups holding GroupType elements. Any other
		/// view type writes nothing.
		/// </summary>
		public override void GenerateXml(XmlTextWriter writer)
		{
			if (this.groupLessonMarksByCategoryParams.ViewType == ViewTypeEnum.Lesson)
			{ 
				writeUIParameters(writer);
				writeGroupXML(writer);
				writeMissingMarks(writer);
			}
			else if ( this.groupLessonMarksByCategoryParams.ViewType == ViewTypeEnum.Session)
			{
				writeSessionUIParameters(writer);
				writeSelectedBrowserGroups(writer);
				writeSessionGroupXML(writer);
			}
			
		}

        /// <summary>
        /// Writes the lesson view's Parameters element, with the dates formatted as dd/MM/yyyy and
        /// the AEA and numbers flags written as their ToString text.
        /// </summary>
        private void writeUIParameters(XmlTextWriter writer)
		{
			writer.WriteStartElement("Parameters");
			writer.WriteAttributeString("ReportTitle", this.groupLessonMarksByCategoryParams.ReportTitle);
			writer.WriteAttributeString("FromDate", this.groupLessonMarksByCategoryParams.DateRange.StartDate.ToString("dd/MM/yyyy"));
			writer.WriteAttributeString("ToDate", this.groupLessonMarksByCategoryParams.DateRange.EndDate.ToString("dd/MM/yyyy"));
			writer.WriteAttributeString("Scope", this.groupLessonMarksByCategoryParams.DateRange.SelectedScope.Description);
			writer.WriteAttributeString("CountAEAAs", this.groupLessonMarksByCategoryParams.CountAEAAsPresent.ToString());
			writer.WriteAttributeString("ShowDataAsNumbers", this.groupLessonMarksByCategoryParams.ShowDataAsNumbers.ToString());
			writer.WriteEndElement();
		}

		/// <summary>
		/// Writes one BaseGroup per group total row in collection order, then a GrandTotals
		/// element. Percentages pass through roundDecimalPlaces and the ##0.0 format, so 12.345
		/// becomes 12.3 and 0.03 becomes 0.1, while PercentPossible is always the text 100.0.
		/// </summary>
		private void writeGroupXML(XmlTextWriter writer)
		{
			writer.WriteStartElement("BaseGroups");
			foreach (GroupMarkAnalysis groupMarkAnalysis in groupMarkAnalysiss) 
			{
				// At SCHOOL scope every row is labelled Whole School in place of its base group
				// name.
				string strBaseGroupName = (this.ReportParams.DateRange.SelectedScope.Code == "SCHOOL" ? "Whole School" : groupMarkAnalysis.BaseGroupName);
				writer.WriteStartElement("BaseGroup");

				writer.WriteAttributeString("BaseGroupID", groupMarkAnalysis.BaseGroupID.ToString());
				writer.WriteAttributeString("BaseGroupName", strBaseGroupName);
				writer.WriteAttributeString("Present", groupMarkAnalysis.Present.ToString());
				writer.WriteAttributeString("AEA", groupMarkAnalysis.AEA.ToString());
				writer.WriteAttributeString("Authorised", groupMarkAnalysis.Authorised.ToString());
				writer.WriteAttributeString("Unauthorised", groupMarkAnalysis.Unauthorised.ToString());
				writer.WriteAttributeString("Possible", groupMarkAnalysis.PossibleAttendance.ToString());
				writer.WriteAttributeString("Late", groupMarkAnalysis.Lates.ToString());
				double dPercentPresent = roundDecimalPlaces(groupMarkAnalysis.PercentPresent);
				writer.WriteAttributeString("PercentPresent", dPercentPresent.ToString("##0.0"));
				double dPercentAEA = roundDecimalPlaces(groupMarkAnalysis.PercentAEA);
				writer.WriteAttributeString("PercentAEA", dPercentAEA.ToString("##0.0"));
				double dPercentAuthorised = roundDecimalPlaces(groupMarkAnalysis.PercentAuthorised);
				writer.WriteAttributeString("PercentAuthorised", dPercentAuthorised.ToString("##0.0"));
				writer.WriteAttributeString("PercentUnauthorised", roundDecimalPlaces(groupMarkAnalysis.PercentUnauthorised).ToString("##0.0"));
				writer.WriteAttributeString("PercentPossible", "100.0");
				double dAttendPercent = roundDecimalPlaces(groupMarkAnalysis.AttendancePercent);
				writer.WriteAttributeString("PercentAttend", dAttendPercent.ToString("##0.0"));
				double dPercentLate = roundDecimalPlaces(groupMarkAnalysis.PercentLates);
				writer.WriteAttributeString("PercentLate", dPercentLate.ToString("##0.0"));

				writer.WriteEndElement();
			}
			writer.WriteEndElement();

			// Each grand total row writes its attributes onto this one GrandTotals element rather
			// than into a child element.
			writer.WriteStartElement("GrandTotals");

			foreach (GroupMarkAnalysis grandTotal in grandTotals )
			{
				writer.WriteAttributeString("TotalPresent", grandTotal.Present.ToString());
				writer.WriteAttributeString("TotalAEA", grandTotal.AEA.ToString());
				writer.WriteAttributeString("TotalAuthorised", grandTotal.Authorised.ToString());
				writer.WriteAttributeString("TotalUnauthorised", grandTotal.Unauthorised.ToString());
				writer.WriteAttributeString("TotalPossible", grandTotal.PossibleAttendance.ToString());
				writer.WriteAttributeString("TotalLate", grandTotal.Lates.ToString());
				// TotalPercentPresent is formatted straight from the value with 0.0 and skips
				// roundDecimalPlaces, so a value of 0.03 shows here as 0.0.
				writer.WriteAttributeString("TotalPercentPresent", grandTotal.PercentPresent.ToString("0.0"));
				double dPercentAEA = roundDecimalPlaces(grandTotal.PercentAEA);
				writer.WriteAttributeString("TotalPercentAEA", dPercentAEA.ToString("##0.0"));
				double dPercentAuthorised = roundDecimalPlaces(grandTotal.PercentAuthorised);
				writer.WriteAttributeString("TotalPercentAuthorised", dPercentAuthorised.ToString("##0.0"));
				writer.WriteAttributeString("TotalPercentUnauthorised", roundDecimalPlaces(grandTotal.PercentUnauthorised).ToString("##0.0"));
				writer.WriteAttributeString("TotalPercentPossible", "100.0");
				double dAttendPercent = roundDecimalPlaces(grandTotal.AttendancePercent);
				writer.WriteAttributeString("TotalPercentAttend", dAttendPercent.ToString("##0.0"));
				double dPercentLate = roundDecimalPlaces(grandTotal.PercentLates);
				writer.WriteAttributeString("TotalPercentLate", dPercentLate.ToString("##0.0"));
			}
			writer.WriteEndElement();
		}
	
		/// <summary>
		/// Writes one MissingMark element per missing mark row, using the row's ID as BaseGroupID.
		/// A count of 3 writes the ignored message and a count of 0 writes an empty attribute.
		/// </summary>
		private void writeMissingMarks(XmlTextWriter writer)
		{
			for (int i = 0; i <  this.missingMarks.Count; i++) 
			{
				writer.WriteStartElement("MissingMark");
				writer.WriteAttributeString("BaseGroupID", this.missingMarks[i].ID.ToString());
				if (this.missingMarks[i].MissingMarkCount > 0)
				{
					writer.WriteAttributeString("MissingMarks", MISSING_MARKS_IGNORED);
				}
				else
				{
					writer.WriteAttributeString("MissingMarks", String.Empty);
				}
				writer.WriteEndElement();
			}
		}

		/// <summary>
		/// Writes the session view's Parameters element. The date of birth range is written only
		/// when the restriction is on, the split and numbers flags are always written, and the AEA
		/// flag is not written here.
		/// </summary>
		private void writeSessionUIParameters(XmlTextWriter writer)
		{
			writer.WriteStartElement("Parameters");
			writer.WriteAttributeString("ReportTitle", this.groupLessonMarksByCategoryParams.ReportTitle);
			writer.WriteAttributeString("FromDate", this.groupLessonMarksByCategoryParams.DateRange.StartDate.ToString("dd/MM/yyyy"));
			writer.WriteAttributeString("ToDate", this.groupLessonMarksByCategoryParams.DateRange.EndDate.ToString("dd/MM/yyyy"));
			writer.WriteAttributeString("Scope", this.groupLessonMarksByCategoryParams.DateRange.SelectedScope.Description);
			if (this.groupLessonMarksByCategoryParams.RestrictByDOBRange)
			{
				writer.WriteAttributeString("StartDateOfBirth", this.groupLessonMarksByCategoryParams.StartDateOfBirth.ToString("dd/MM/yyyy"));
				writer.WriteAttributeString("EndDateOfBirth", this.groupLessonMarksByCategoryParams.EndDateOfBirth.ToString("dd/MM/yyyy"));
			}
			writer.WriteAttributeString("ShowBoysGirlsSeparate", this.groupLessonMarksByCategoryParams.ShowBoysGirlsSeparate.ToString());
			writer.WriteAttributeString("ShowDataAsNumbers", this.groupLessonMarksByCategoryParams.ShowDataAsNumbers.ToString());
			writer.WriteEndElement();
		}

		/// <summary>
		/// Joins the short names of the selected browser groups with plus signs: 7A and 7B give
		/// 7A+7B+, and TrimEnd leaves 7A+7B. The element is written only when the selection is an
		/// ATWBaseGroups collection; otherwise nothing is written.
		/// </summary>
		private void writeSelectedBrowserGroups(XmlTextWriter writer)
		{
			StringBuilder browserGroups = new StringBuilder();
			if (this.m_DRAS.SelectedBrowserGroups is ATWBaseGroups)
			{ 
				foreach (ATWBaseGroup attGrp in m_DRAS.SelectedBrowserGroups)
				{
					browserGroups.Append(attGrp.ShortName + "+");
				}
				writer.WriteStartElement("SelectedBrowserGroups");
				writer.WriteAttributeString("BrowserGroups", browserGroups.ToString().TrimEnd(new char[]{'+'}));
				writer.WriteEndElement();
			}
		}

		/// <summary>
		/// Always writes a Girls GroupType, which holds the combined figures when there is no
		/// split, and adds a Boys GroupType only when the split is on.
		/// </summary>
		private void writeSessionGroupXML(XmlTextWriter writer)
		{
			writer.WriteStartElement("BaseGroups");
			writer.WriteStartElement("GroupType");
			writer.WriteAttributeString("Type", "Girls");
			writeGirlsDetails(writer);
			writer.WriteEndElement();
			
			if (this.groupLessonMarksByCategoryParams.ShowBoysGirlsSeparate)
			{
				writer.WriteStartElement("GroupType");
				writer.WriteAttributeString("Type", "Boys");
				writeBoysDetails(writer);
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
		}

		/// <summary>
		/// For each selected browser group in selection order, writes a Group element for every
		/// boys total row with the same ID, so groups outside the selection are left out and the
		/// output follows the selection rather than the table order. It then writes the boys
		/// MissingMarks and GrandTotals in the lesson view's form, except that the missing mark
		/// attribute is named MissingMarkCount.
		/// </summary>
		private void writeBoysDetails(XmlTextWriter writer)
		{
			foreach (ATWBaseGroup attGrp in m_DRAS.SelectedBrowserGroups)
			{
				foreach (GroupMarkAnalysis session in this.groupMarkAnalysissBoys)
				{
					// The nested loop compares every selected group with every row, so a group
					// that appears twice in the selection is written twice.
					if (attGrp.ID == session.BaseGroupID)
					{
						string strBaseGroupName = (this.ReportParams.DateRange.SelectedScope.Code == "SCHOOL" ? "Whole School" : session.BaseGroupName);
						writer.WriteStartElement("Group");

						writer.WriteAttributeString("BaseGroupID", session.BaseGroupID.ToString());
						writer.WriteAttributeString("BaseGroupName", strBaseGroupName);
						writer.WriteAttributeString("Gender", session.Gender);
						// Unlike the lesson BaseGroup, no Late count is written here, though
						// PercentLate is.
						writer.WriteAttributeString("Present", session.Present.ToString());
						writer.WriteAttributeString("AEA", session.AEA.ToString());
						writer.WriteAttributeString("Authorised", session.Authorised.ToString());
						writer.WriteAttributeString("Unauthorised", session.Unauthorised.ToString());
						writer.WriteAttributeString("Possible", session.PossibleAttendance.ToString());
						double dPercentPresent = roundDecimalPlaces(session.PercentPresent);
						writer.WriteAttributeString("PercentPresent", dPercentPresent.ToString("##0.0"));
						double dPercentAEA = roundDecimalPlaces(session.PercentAEA);
						writer.WriteAttributeString("PercentAEA", dPercentAEA.ToString("##0.0"));
						double dPercentAuthorised = roundDecimalPlaces(session.PercentAuthorised);
						writer.WriteAttributeString("PercentAuthorised", dPercentAuthorised.ToString("##0.0"));
						writer.WriteAttributeString("PercentUnauthorised", roundDecimalPlaces(session.PercentUnauthorised).ToString("##0.0"));
						writer.WriteAttributeString("PercentPossible", "100.0");
						double dAttendPercent = roundDecimalPlaces(session.AttendancePercent);
						writer.WriteAttributeString("PercentAttend", dAttendPercent.ToString("##0.0"));
						double dPercentLate = roundDecimalPlaces(session.PercentLates);
						writer.WriteAttributeString("PercentLate", dPercentLate.ToString("##0.0"));

						writer.WriteEndElement();
					}
				}
			}
			
			// A missing mark element is written for every row of the boys table, whether or not
			// that group was selected.
			writer.WriteStartElement("MissingMarks");
			for (int i = 0; i <  this.missingMarksBoys.Count; i++) 
			{
				writer.WriteStartElement("MissingMark");
				writer.WriteAttributeString("BaseGroupID", this.missingMarksBoys[i].ID.ToString());
				if (this.missingMarksBoys[i].MissingMarkCount > 0)
				{
					writer.WriteAttributeString("MissingMarkCount", MISSING_MARKS_IGNORED);
				}
				else
				{
					writer.WriteAttributeString("MissingMarkCount", String.Empty);
				}
				writer.WriteEndElement();
			}
			writer.WriteEndElement();

			writer.WriteStartElement("GrandTotals");

			foreach (GroupMarkAnalysis grandTotal in grandTotalBoys )
			{
				writer.WriteAttributeString("TotalPresent", grandTotal.Present.ToString());
				writer.WriteAttributeString("TotalAEA", grandTotal.AEA.ToString());
				writer.WriteAttributeString("TotalAuthorised", grandTotal.Authorised.ToString());
				writer.WriteAttributeString("TotalUnauthorised", grandTotal.Unauthorised.ToString());
				writer.WriteAttributeString("TotalPossible", grandTotal.PossibleAttendance.ToString());
				writer.WriteAttributeString("TotalLate", grandTotal.Lates.ToString());
				writer.WriteAttributeString("TotalPercentPresent", grandTotal.PercentPresent.ToString("0.0"));
				double dPercentAEA = roundDecimalPlaces(grandTotal.PercentAEA);
				writer.WriteAttributeString("TotalPercentAEA", dPercentAEA.ToString("##0.0"));
				double dPercentAuthorised = roundDecimalPlaces(grandTotal.PercentAuthorised);
				writer.WriteAttributeString("TotalPercentAuthorised", dPercentAuthorised.ToString("##0.0"));
				writer.WriteAttributeString("TotalPercentUnauthorised", roundDecimalPlaces(grandTotal.PercentUnauthorised).ToString("##0.0"));
				writer.WriteAttributeString("TotalPercentPossible", "100.0");
				double dAttendPercent = roundDecimalPlaces(grandTotal.AttendancePercent);
				writer.WriteAttributeString("TotalPercentAttend", dAttendPercent.ToString("##0.0"));
				double dPercentLate = roundDecimalPlaces(grandTotal.PercentLates);
				writer.WriteAttributeString("TotalPercentLate", dPercentLate.ToString("##0.0"));
			}
			writer.WriteEndElement();
		}

		/// <summary>
		/// Same layout as writeBoysDetails, but over the girls collections. In the unsplit session
		/// view these hold the whole result, so this method produces the only group output in that
		/// case.
		/// </summary>
		private void writeGirlsDetails(XmlTextWriter writer)
		{
			foreach (ATWBaseGroup attGrp in m_DRAS.SelectedBrowserGroups)
			{
				foreach (GroupMarkAnalysis session in this.groupMarkAnalysissGirls)
				{
					if (attGrp.ID == session.BaseGroupID)
					{
						string strBaseGroupName = (this.ReportParams.DateRange.SelectedScope.Code == "SCHOOL" ? "Whole School" : session.BaseGroupName);
						writer.WriteStartElement("Group");

						writer.WriteAttributeString("BaseGroupID", session.BaseGroupID.ToString());
						writer.WriteAttributeString("BaseGroupName", strBaseGroupName);
						writer.WriteAttributeString("Gender", session.Gender);
						writer.WriteAttributeString("Present", session.Present.ToString());
						writer.WriteAttributeString("AEA", session.AEA.ToString());
						writer.WriteAttributeString("Authorised", session.Authorised.ToString());
						writer.WriteAttributeString("Unauthorised", session.Unauthorised.ToString());
						writer.WriteAttributeString("Possible", session.PossibleAttendance.ToString());
						double dPercentPresent = roundDecimalPlaces(session.PercentPresent);
						writer.WriteAttributeString("PercentPresent", dPercentPresent.ToString("##0.0"));
						double dPercentAEA = roundDecimalPlaces(session.PercentAEA);
						writer.WriteAttributeString("PercentAEA", dPercentAEA.ToString("##0.0"));
						double dPercentAuthorised = roundDecimalPlaces(session.PercentAuthorised);
						writer.WriteAttributeString("PercentAuthorised", dPercentAuthorised.ToString("##0.0"));
						writer.WriteAttributeString("PercentUnauthorised", roundDecimalPlaces(session.PercentUnauthorised).ToString("##0.0"));
						writer.WriteAttributeString("PercentPossible", "100.0");
						double dAttendPercent = roundDecimalPlaces(session.AttendancePercent);
						writer.WriteAttributeString("PercentAttend", dAttendPercent.ToString("##0.0"));
						double dPercentLate = roundDecimalPlaces(session.PercentLates);
						writer.WriteAttributeString("PercentLate", dPercentLate.ToString("##0.0"));

						writer.WriteEndElement();
					}
				}
			}
			
			writer.WriteStartElement("MissingMarks");
			for (int i = 0; i <  this.missingMarksGirls.Count; i++) 
			{
				writer.WriteStartElement("MissingMark");
				writer.WriteAttributeString("BaseGroupID", this.missingMarksGirls[i].ID.ToString());
				if (this.missingMarksGirls[i].MissingMarkCount > 0)
				{
					writer.WriteAttributeString("MissingMarkCount", MISSING_MARKS_IGNORED);
				}
				else
				{
					writer.WriteAttributeString("MissingMarkCount", String.Empty);
				}
				writer.WriteEndElement();
			}
			writer.WriteEndElement();

			writer.WriteStartElement("GrandTotals");

			foreach (GroupMarkAnalysis grandTotal in grandTotalGirls )
			{
				writer.WriteAttributeString("TotalPresent", grandTotal.Present.ToString());
				writer.WriteAttributeString("TotalAEA", grandTotal.AEA.ToString());
				writer.WriteAttributeString("TotalAuthorised", grandTotal.Authorised.ToString());
				writer.WriteAttributeString("TotalUnauthorised", grandTotal.Unauthorised.ToString());
				writer.WriteAttributeString("TotalPossible", grandTotal.PossibleAttendance.ToString());
				writer.WriteAttributeString("TotalLate", grandTotal.Lates.ToString());
				writer.WriteAttributeString("TotalPercentPresent", grandTotal.PercentPresent.ToString("0.0"));
				double dPercentAEA = roundDecimalPlaces(grandTotal.PercentAEA);
				writer.WriteAttributeString("TotalPercentAEA", dPercentAEA.ToString("##0.0"));
				double dPercentAuthorised = roundDecimalPlaces(grandTotal.PercentAuthorised);
				writer.WriteAttributeString("TotalPercentAuthorised", dPercentAuthorised.ToString("##0.0"));
				writer.WriteAttributeString("TotalPercentUnauthorised", roundDecimalPlaces(grandTotal.PercentUnauthorised).ToString("##0.0"));
				writer.WriteAttributeString("TotalPercentPossible", "100.0");
				double dAttendPercent = roundDecimalPlaces(grandTotal.AttendancePercent);
				writer.WriteAttributeString("TotalPercentAttend", dAttendPercent.ToString("##0.0"));
				double dPercentLate = roundDecimalPlaces(grandTotal.PercentLates);
				writer.WriteAttributeString("TotalPercentLate", dPercentLate.ToString("##0.0"));
			}
			writer.WriteEndElement();
		}

		/// <summary>
		/// If the value is greater than 0 and not more than 0.05, 0.1 is returned so that
		/// the value is not displayed as 0.0; otherwise the value is returned unchanged.
		/// </summary>
		private double roundDecimalPlaces(double dvalue)
		{
			// For example, 0.04 would format as 0.0 under ##0.0 but is returned as 0.1, and 0.05
			// also gives 0.1. Zero, negatives and 0.06 pass through unchanged, and 0.06 then
			// formats as 0.1.
			if (dvalue > 0 && dvalue <= 0.05)
			{
				return 0.1;
			}

			return dvalue;
		}//roundDecimalPlaces
		
		#endregion
	}
}
