/*
 * Runs a stored procedure that returns attendance mark analysis for register groups over a date
 * range and scope, split into AM and PM sessions and, when requested, into male and female.
 * Populate loads the returned tables into collections held in fields. GenerateXml reads those
 * fields to build Header and Parameters elements, so Populate must succeed first.
 * PredefinedReports stores the single report name and stylesheet name. PredefinedReport then loads
 * that stylesheet as an embedded resource, so PredefinedReports has to run before it.
 */
using System;
using System.Data;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.IO;
using System.Xml;
using System.Xml.Xsl;
using System.Xml.XPath;

using SYMETRO.Entities;

namespace SYMETRO.Processes
{
	/// <summary>
	/// Task 5710
	/// Summary description for GroupAnalysisbyAMPM.
	/// </summary>
	internal sealed class GroupAnalysisbyAMPMProcess : ATWAbstractXMLReport
	{
		/// <summary>
		/// Register groups from table 0. Their order sets the order of Group elements in both marks
		/// subtrees and of names in the ScopeType parameter.
		/// </summary>
		private ATWBaseGroups m_GroupNames;
		/// <summary>
		/// The four analysis collections hold one row per group per session. In the combined (not
		/// split by gender) mode only the two Male fields are filled, and they carry the figures
		/// for the whole group.
		/// </summary>
		private GroupMarkAnalysiss m_MarkAnalysisMaleAM;
		private GroupMarkAnalysiss m_MarkAnalysisMalePM;
		private GroupMarkAnalysiss m_MarkAnalysisFemaleAM;
		private GroupMarkAnalysiss m_MarkAnalysisFemalePM;
		/// <summary>
		/// Session totals for the whole scope. In the combined mode only the two Male fields are
		/// filled, from tables 3 and 4.
		/// </summary>
		private GroupMarkAnalysiss m_CodetotalsMaleAM;
		private GroupMarkAnalysiss m_CodetotalsMalePM;
		private GroupMarkAnalysiss m_CodetotalsFemaleAM;
		private GroupMarkAnalysiss m_CodetotalsFemalePM;
		/// <summary>
		/// One-row groups holding a MissingMarkCount. They stay null when the matching table has no
		/// rows.
		/// </summary>
		private ATWReportGroup m_MissingMarksMale;
		private ATWReportGroup m_MissingMarksFemale;

		/// <summary>
		/// Set by Populate from the base ReportParams. Every XML writer reads its flags afterwards.
		/// </summary>
		private GroupReportParams m_ReportParams;

		/// <summary>
		/// Both are set only by PredefinedReports. PredefinedReport builds its resource name from
		/// m_Reports.
		/// </summary>
		private string m_ReportNames;
		private string m_Reports;

		//Stored Procedure 
		private const string GROUP_ANALYSIS_BY_AM_PM_REPORT = "symetro.att_pix_Group_Analysis_by_AM_PM_Report";

		//Report constants
		const string NO_RECORDS = "No records found for the selected scope.";
		const string SCOPE_NULL = "Date Range and scope is null";
		const string REPORT_NAME = "Group Analysis by AM/PM";
		const string XSL_NAME = "GroupAnalysisbyAMPM.xsl";
		const string MISSING_MARKS_MESSAGE = "Missing marks have been found.";

		//Totals Table Count for a (group)
		const int EXPECTED_TABLE_COUNT_FOR_GROUP = 6;

		//Totals Table Count for a (gender)
		const int EXPECTED_TABLE_COUNT_FOR_GENDER = 11;

		//Bug Fix - 6334 - added exception text
		const string INVALID_TABLES_MESSAGE = "Invalid number of tables returned from database.";

		//Table Index
		private const int TABLE_GROUPS = 0;
		/// <summary>
		/// Table positions in the eleven-table result returned when boys and girls are shown
		/// separately.
		/// </summary>
		private const int TABLE_ANALYSIS_MALE_AM = 1;
		private const int TABLE_ANALYSIS_MALE_PM = 2;
		private const int TABLE_ANALYSIS_FEMALE_AM = 3;
		private const int TABLE_ANALYSIS_FEMALE_PM = 4;
		private const int TABLE_ANALYSIS_GROUP_MALE_AM = 5;
		private const int TABLE_ANALYSIS_GROUP_MALE_PM = 6;
		private const int TABLE_ANALYSIS_GROUP_FEMALE_AM = 7;
		private const int TABLE_ANALYSIS_GROUP_FEMALE_PM = 8;
		private const int TABLE_MISSING_MARKS_MALE = 9;
		private const int TABLE_MISSING_MARKS_FEMALE = 10;

		//Table Index for a (single gender)
		private const int TABLE_CODE_TOTALS_MALE_AM = 3;
		private const int TABLE_CODE_TOTALS_MALE_PM = 4;
		private const int TABLE_MISSINGMARKS_MALE = 5;

		public GroupAnalysisbyAMPMProcess(
			)
		{
		}

		/// <summary>
		/// Lets the writers enumerate the register groups loaded by Populate.
		/// </summary>
		private ATWBaseGroups BaseGroupNames
		{
			get{ return m_GroupNames; }
		}

		/// <summary>
		/// MarkAnalysisForMaleAM
		/// </summary>
		/// 
		/// <value>
		///		Holds the Male AM Analysis recordset
		/// </value>
		/// 
		/// <returns></returns>
		public GroupMarkAnalysiss MarkAnalysisForMaleAM 
		{
			get
			{
				return m_MarkAnalysisMaleAM;
			}
		}
		/// <summary>
		/// MarkAnalysisForMalePM
		/// </summary>
		/// 
		/// <value>
		///		Holds the Male PM Analysis recordset
		/// </value>
		/// 
		/// <returns></returns>
		public GroupMarkAnalysiss MarkAnalysisForMalePM 
		{
			get
			{
				return m_MarkAnalysisMalePM;
			}
		}
		/// <summary>
		/// MarkAnalysisForFemaleAM
		/// </summary>
		/// 
		/// <value>
		///		Holds the Female AM recordset
		/// </value>
		/// 
		/// <returns></returns>
		public GroupMarkAnalysiss MarkAnalysisForFemaleAM 
		{
			get
			{
				return m_MarkAnalysisFemaleAM;
			}
		}
		/// <summary>
		/// MarkAnalysisForFemalePM
		/// </summary>
		/// 
		/// <value>
		///		Holds the Female PM recordset
		/// </value>
		/// 
		/// <returns></returns>
		public GroupMarkAnalysiss MarkAnalysisForFemalePM 
		{
			get
			{
				return m_MarkAnalysisFemalePM;
			}
		}

		/// <summary>
		/// MissingMarksMale
		/// </summary>
		/// 
		/// <value>
		///		Holds the Missing marks for those students who are Male
		/// </value>
		/// 
		/// <returns></returns>
		public ATWReportGroup MissingMarksMale 
		{
			get
			{
				return m_MissingMarksMale;
			}
		}

		/// <summary>
		/// MissingMarksFemale
		/// </summary>
		/// 
		/// <value>
		///		Holds the Missing marks for those students who are Female
		/// </value>
		/// 
		/// <returns></returns>
		public ATWReportGroup MissingMarksFemale 
		{
			get
			{
				return m_MissingMarksFemale;
			}
		}
		
		/// <summary>
		/// Populate
		/// </summary>
		/// 
		/// <value>
		///		Builds a method to return data from database
		/// </value>
		/// 
		/// <returns></returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[DatabaseCommand(GROUP_ANALYSIS_BY_AM_PM_REPORT)]
		public override bool Populate()
		{
			string strScopeXML = null;
			
			// The `as` cast yields null if ReportParams is some other type. The next line
			// dereferences it, so the caller must supply GroupReportParams.
			m_ReportParams = ReportParams as GroupReportParams;			

			DateRangeAndScope dateRangeAndScope = m_ReportParams.DateRange;
			// Asks the scope to work in sessions only before it is serialised, so the scope XML
			// sent to the procedure carries this flag.
			dateRangeAndScope.SessionsOnly = true;

			if(dateRangeAndScope != null)
			{
				// The whole scope, date range included, goes to the procedure as one XML string.
				strScopeXML = dateRangeAndScope.ToXML().OuterXml;
			}			
			
			using (IDbCommand cmdGroupMarkAnalysis = createDatabaseCommandFromAttribute())
			{
				cmdGroupMarkAnalysis.CommandType  = CommandType.StoredProcedure;
				// Allows the procedure up to 500 seconds, since IDbCommand.CommandTimeout is in
				// seconds.
				cmdGroupMarkAnalysis.CommandTimeout = 500;

				addCommandParameter(cmdGroupMarkAnalysis, "@scope_xml", strScopeXML);
				// Both flags are sent as the strings "1" or "0". The gender flag also decides how
				// many tables must come back and which layout is read below.
				addCommandParameter(cmdGroupMarkAnalysis, "@show_boys_and_girls_seperately", m_ReportParams.ShowGirlsandBoysSeperately ? "1" : "0");
				addCommandParameter(cmdGroupMarkAnalysis, "@show_values_as_percentages", m_ReportParams.ShowPercentages ? "1" : "0");

				// Both the command and the DataSet are disposed when Populate returns or throws.
				using (DataSet ds = Cache.CurrentDatabase.RetrieveDataSet(cmdGroupMarkAnalysis))
				{
					// Bug Fix - 6334 - validate the tables returned
					//We have six tables this includes all groups, students and marks
					
					if ((ds.Tables.Count != EXPECTED_TABLE_COUNT_FOR_GROUP) && (m_ReportParams.ShowGirlsandBoysSeperately == false))
					{
						// A combined run must return exactly 6 tables and a gender-split run
						// exactly 11. Any other count throws before any table is read by index.
						throw new InvalidOperationException(INVALID_TABLES_MESSAGE);
					}
					//This includes all groups, students and marks showing genders seperately
					if ((ds.Tables.Count != EXPECTED_TABLE_COUNT_FOR_GENDER) && (m_ReportParams.ShowGirlsandBoysSeperately == true))
					{
						throw new InvalidOperationException(INVALID_TABLES_MESSAGE);
					}
					
					// Each collection is created even when its table is empty, so the writers can
					// enumerate it without a null check. Populate is only called when rows exist.
					m_GroupNames = new ATWBaseGroups(InformationDomainEnum.ATSchoolAttendance, BaseGroupTypeEnum.Register);
					if(ds.Tables[TABLE_GROUPS].Rows.Count > 0)
					{
						m_GroupNames.Populate(ds.Tables[TABLE_GROUPS]);
					}

					// Tables 1 and 2 hold the male AM and PM analysis in the gender layout, and
					// the whole-group AM and PM analysis in the combined layout. Both layouts
					// therefore share this code.
					m_MarkAnalysisMaleAM = new GroupMarkAnalysiss();
					if(ds.Tables[TABLE_ANALYSIS_MALE_AM].Rows.Count > 0)
					{
						m_MarkAnalysisMaleAM.Populate(ds.Tables[TABLE_ANALYSIS_MALE_AM], InformationDomainEnum.ATSchoolAttendance);
					}

					m_MarkAnalysisMalePM = new GroupMarkAnalysiss();
					if(ds.Tables[TABLE_ANALYSIS_MALE_PM].Rows.Count > 0)
					{
						m_MarkAnalysisMalePM.Populate(ds.Tables[TABLE_ANALYSIS_MALE_PM], InformationDomainEnum.ATSchoolAttendance);
					}

					// Bug Fix - 6334
					if (m_ReportParams.ShowGirlsandBoysSeperately == true)
					{
						// The female collections are created only in the gender-split mode. In the
						// combined mode they remain as they were before this call.
						m_MarkAnalysisFemaleAM = new GroupMarkAnalysiss();
						if(ds.Tables[TABLE_ANALYSIS_FEMALE_AM].Rows.Count > 0)
						{
							m_MarkAnalysisFemaleAM.Populate(ds.Tables[TABLE_ANALYSIS_FEMALE_AM], InformationDomainEnum.ATSchoolAttendance);
						}

						m_MarkAnalysisFemalePM = new GroupMarkAnalysiss();
						if(ds.Tables[TABLE_ANALYSIS_FEMALE_PM].Rows.Count > 0)
						{
							m_MarkAnalysisFemalePM.Populate(ds.Tables[TABLE_ANALYSIS_FEMALE_PM], InformationDomainEnum.ATSchoolAttendance);
						}

						//Totals needed for Boys or Girls seperately

						m_CodetotalsMaleAM = new GroupMarkAnalysiss();
						// Tables 5 to 8 hold the AM and PM session totals for male and then female
						// pupils.
						if(ds.Tables[TABLE_ANALYSIS_GROUP_MALE_AM].Rows.Count > 0)
						{
							m_CodetotalsMaleAM.Populate(ds.Tables[TABLE_ANALYSIS_GROUP_MALE_AM], InformationDomainEnum.ATSchoolAttendance);
						}

						m_CodetotalsMalePM = new GroupMarkAnalysiss();
						if(ds.Tables[TABLE_ANALYSIS_GROUP_MALE_PM].Rows.Count > 0)
						{
							m_CodetotalsMalePM.Populate(ds.Tables[TABLE_ANALYSIS_GROUP_MALE_PM], InformationDomainEnum.ATSchoolAttendance);
						}

						m_CodetotalsFemaleAM = new GroupMarkAnalysiss();
						if(ds.Tables[TABLE_ANALYSIS_GROUP_FEMALE_AM].Rows.Count > 0)
						{
							m_CodetotalsFemaleAM.Populate(ds.Tables[TABLE_ANALYSIS_GROUP_FEMALE_AM], InformationDomainEnum.ATSchoolAttendance);
						}

						m_CodetotalsFemalePM = new GroupMarkAnalysiss();
						if(ds.Tables[TABLE_ANALYSIS_GROUP_FEMALE_PM].Rows.Count > 0)
						{
							m_CodetotalsFemalePM.Populate(ds.Tables[TABLE_ANALYSIS_GROUP_FEMALE_PM], InformationDomainEnum.ATSchoolAttendance);
						}
												
						// Only the first row of each missing-marks table is used.
						if(ds.Tables[TABLE_MISSING_MARKS_MALE].Rows.Count > 0)
						{
							m_MissingMarksMale = new ATWReportGroup(ds.Tables[TABLE_MISSING_MARKS_MALE].Rows[0], InformationDomainEnum.ATSchoolAttendance);
						}

						if(ds.Tables[TABLE_MISSING_MARKS_FEMALE].Rows.Count > 0)
						{
							m_MissingMarksFemale = new ATWReportGroup(ds.Tables[TABLE_MISSING_MARKS_FEMALE].Rows[0], InformationDomainEnum.ATSchoolAttendance);
						}						
						
						//Validation
						if((m_MarkAnalysisMaleAM != null && m_MarkAnalysisMaleAM.Count <= 0) || (m_MarkAnalysisMalePM != null && m_MarkAnalysisMalePM.Count <= 0))
						{
							// The run stops with NO_RECORDS only when a male AM or PM set is empty
							// and a female AM or PM set is also empty. For example, male AM empty
							// with female AM and PM both filled still goes on to produce the
							// report.
							if((m_MarkAnalysisFemaleAM != null && m_MarkAnalysisFemaleAM.Count <= 0) || (m_MarkAnalysisFemalePM != null && m_MarkAnalysisFemalePM.Count <= 0))
							{
								Cache.StatusMessage(NO_RECORDS);
								return false;
							}
						}						
						
						// The missing-marks status message is shown when a gender with analysis
						// rows also has a missing-mark count above zero. The method still returns
						// true in that case.
						if(((m_MarkAnalysisMaleAM != null && m_MarkAnalysisMaleAM.Count > 0) || (m_MarkAnalysisMalePM != null && m_MarkAnalysisMalePM.Count > 0)) && m_MissingMarksMale.MissingMarkCount > 0 || ((m_MarkAnalysisFemaleAM != null && m_MarkAnalysisFemaleAM.Count > 0) || (m_MarkAnalysisFemalePM != null && m_MarkAnalysisFemalePM.Count > 0)) && m_MissingMarksFemale.MissingMarkCount > 0 )
						{
							Cache.StatusMessage(MISSING_MARKS_MESSAGE);
						}			
					}
					else //Groups Only, Do Not Show Data for Genders
					{
						// The combined layout fills the Male totals fields from tables 3 and 4.
						// GenerateXml writes only the Male subtrees in this mode.
						m_CodetotalsMaleAM = new GroupMarkAnalysiss();
						if(ds.Tables[TABLE_CODE_TOTALS_MALE_AM].Rows.Count > 0)
						{
							m_CodetotalsMaleAM.Populate(ds.Tables[TABLE_CODE_TOTALS_MALE_AM], InformationDomainEnum.ATSchoolAttendance);
						}

						m_CodetotalsMalePM = new GroupMarkAnalysiss();
						if(ds.Tables[TABLE_CODE_TOTALS_MALE_PM].Rows.Count > 0)
						{
							m_CodetotalsMalePM.Populate(ds.Tables[TABLE_CODE_TOTALS_MALE_PM], InformationDomainEnum.ATSchoolAttendance);
						}

						// Table 5 is the single missing-marks table of the six-table layout.
						if(ds.Tables[TABLE_MISSINGMARKS_MALE].Rows.Count > 0)
						{
							m_MissingMarksMale = new ATWReportGroup(ds.Tables[TABLE_MISSINGMARKS_MALE].Rows[0], InformationDomainEnum.ATSchoolAttendance);
						}
						
						// In the combined mode an empty AM set or an empty PM set alone is enough
						// to end the run with NO_RECORDS.
						if((m_MarkAnalysisMaleAM != null && m_MarkAnalysisMaleAM.Count <= 0) || (m_MarkAnalysisMalePM != null && m_MarkAnalysisMalePM.Count <= 0))
						{
							Cache.StatusMessage(NO_RECORDS);
							return false;
						}						
						
						if((m_MarkAnalysisMaleAM != null && m_MarkAnalysisMaleAM.Count > 0) || (m_MarkAnalysisMalePM != null && m_MarkAnalysisMalePM.Count > 0))
						{
							// Warns that marks are missing but lets the report go ahead.
							if(m_MissingMarksMale.MissingMarkCount > 0)
							{
								Cache.StatusMessage(MISSING_MARKS_MESSAGE);
							}			
						}
					}
				}
			}
			return true;
		}

		/// <summary>
		/// Funtion to set up the two pieces of information require to run a single report.
		/// </summary>
		/// <returns>An array of names and an array of stylesheets.</returns>
		public override string[] PredefinedReports()
		{
			// Clears the stored names and then sets them to the one report and stylesheet this
			// process offers. The result is a one-element array, so index 0 is the only entry.
			string[] rslt = null;

			m_ReportNames = null;
			m_Reports = null;
	
			m_ReportNames = REPORT_NAME;
			m_Reports = XSL_NAME;

			rslt = new string[]	{m_ReportNames};
			return rslt;
		}	

		/// <summary>
		/// Method to retrieve the style sheet. Loads the style sheet from the assembly where it is embedded.
		/// </summary>
		/// <param name="iIndex">The array index of the name of the report required. See <see cref="PredefinedReports"/></param>
		/// <returns>A transform to be applied to the XML.</returns>
		public override XslTransform PredefinedReport(int iIndex)
		{
			// iIndex is not read. The stylesheet is always the one named in m_Reports.
			Assembly currAssembly = this.GetType().Assembly;
			
			// The resource name is the assembly namespace path plus the stylesheet file name,
			// giving "SYMETRO.Processes.Reports.GroupAnalysisbyAMPM.xsl".
			Stream s = currAssembly.GetManifestResourceStream("SYMETRO.Processes.Reports." + m_Reports);
			XslTransform xsl = new XslTransform();
			// XslTransform.Load takes the assembly's Evidence, which sets the permissions the
			// stylesheet runs with.
			xsl.Load(new XmlTextReader(s), null, currAssembly.Evidence);

			return xsl;
		}

		/// <summary>
		/// Method to build an XML document containing the data and report parameters.
		/// This will be the <b>Row data</b> to create combination printouts, or to be passed
		/// into the single-report generator
		/// </summary>
		/// <param name="writer">The XMLTextWriter with which to build the XML</param>
		public override void GenerateXml(XmlTextWriter writer)
		{			
			writer.WriteStartElement("Header");

			//Bug Fix - now shows all groups and surpasses error caused by extra staff
			if(m_ReportParams.ShowGirlsandBoysSeperately == false)
			{
				// Both modes write the Male marks and totals subtrees. Only the gender-split mode
				// adds the Female ones, whose fields Populate fills only in that mode.
				writeMaleGroupMarksToXML(writer);
				writeTotalsMarksMaleToXML(writer);
			}
			else
			{
				writeMaleGroupMarksToXML(writer);
				writeTotalsMarksMaleToXML(writer);
				writeFemaleGroupMarksToXML(writer);
				writeTotalsMarksFemaleToXML(writer);

			}
			// Closes Header before Parameters is written. Parameters is written as a sibling of
			// Header, not inside it.
			writer.WriteEndElement();
			writeParametersToXML(writer);
		}

		/// <summary>
		/// Building the Male Marks Subtree to the XML document
		/// </summary>
		/// <param name="writer"></param>
		private void writeMaleGroupMarksToXML(XmlTextWriter writer)
		{
			int iCurrentID = 0;
			string lastValue = string.Empty;

			writer.WriteStartElement("MarksMale");

			// Walks every register group and writes a Group element only when the AM or PM
			// collection has a row for that group's ID. Groups with no male data are therefore
			// left out.
			foreach(ATWBaseGroup group in BaseGroupNames)
			{
				iCurrentID = group.ID;

				if(m_MarkAnalysisMaleAM.IDExists(iCurrentID) || m_MarkAnalysisMalePM.IDExists(iCurrentID))
				{
					writer.WriteStartElement("Group");

					writer.WriteAttributeString("GroupName", group.ShortName);
					writer.WriteAttributeString("GroupDescription", group.Description);

					// Scans the whole AM collection for each group, so the work grows as the
					// number of groups times the number of rows. Each matching row becomes its own
					// GroupAM element.
					foreach(GroupMarkAnalysis ga in m_MarkAnalysisMaleAM)
					{
						if(ga.BaseGroupID == iCurrentID)
						{
							writer.WriteStartElement("GroupAM");
							// In percentage mode each figure is formatted to one decimal place. In
							// count mode the raw values are written, but the attendance percentage
							// keeps the one-decimal format in both modes.
							if (m_ReportParams.ShowPercentages == true)
							{
								writer.WriteAttributeString("PossibleAttribute", ga.PercentPossibleAttendance.ToString("0.0"));
								writer.WriteAttributeString("PresentAttribute", ga.PercentPresent.ToString("0.0"));
								writer.WriteAttributeString("UnauthorisedAttribute", ga.PercentUnauthorised.ToString("0.0"));
								writer.WriteAttributeString("AuthorisedAttribute", ga.PercentAuthorised.ToString("0.0"));
								writer.WriteAttributeString("AEAAttribute", ga.PercentAEA.ToString("0.0"));
								writer.WriteAttributeString("PercentAttendanceAttribute", ga.AttendancePercent.ToString("0.0"));
							}
							else
							{
								writer.WriteAttributeString("PossibleAttribute", ga.PossibleAttendance.ToString());
								writer.WriteAttributeString("PresentAttribute", ga.Present.ToString());
								writer.WriteAttributeString("UnauthorisedAttribute", ga.Unauthorised.ToString());
								writer.WriteAttributeString("AuthorisedAttribute", ga.Authorised.ToString());
								writer.WriteAttributeString("AEAAttribute", ga.AEA.ToString());
								writer.WriteAttributeString("PercentAttendanceAttribute", ga.AttendancePercent.ToString("0.0"));
							}
							writer.WriteEndElement();
						}
					}
					
					// Same pattern for PM rows, written as GroupPM elements after all the AM ones
					// of the same group.
					foreach(GroupMarkAnalysis ga in m_MarkAnalysisMalePM)
					{
						if(ga.BaseGroupID == iCurrentID)
						{
							writer.WriteStartElement("GroupPM");
							if (m_ReportParams.ShowPercentages == true)
							{
								writer.WriteAttributeString("PossibleAttribute", ga.PercentPossibleAttendance.ToString("0.0"));
								writer.WriteAttributeString("PresentAttribute", ga.PercentPresent.ToString("0.0"));
								writer.WriteAttributeString("UnauthorisedAttribute", ga.PercentUnauthorised.ToString("0.0"));
								writer.WriteAttributeString("AuthorisedAttribute", ga.PercentAuthorised.ToString("0.0"));
								writer.WriteAttributeString("AEAAttribute", ga.PercentAEA.ToString("0.0"));
								writer.WriteAttributeString("PercentAttendanceAttribute", ga.AttendancePercent.ToString("0.0"));
							}
							else
							{
								writer.WriteAttributeString("PossibleAttribute", ga.PossibleAttendance.ToString());
								writer.WriteAttributeString("PresentAttribute", ga.Present.ToString());
								writer.WriteAttributeString("UnauthorisedAttribute", ga.Unauthorised.ToString());
								writer.WriteAttributeString("AuthorisedAttribute", ga.Authorised.ToString());
								writer.WriteAttributeString("AEAAttribute", ga.AEA.ToString());
								writer.WriteAttributeString("PercentAttendanceAttribute", ga.AttendancePercent.ToString("0.0"));
							}
							writer.WriteEndElement();
						}
					}

					// Closes Group. The outer WriteEndElement below closes MarksMale.
					writer.WriteEndElement();
				}
			}

			writer.WriteEndElement();
		}

		/// <summary>
		/// Building the Female Marks Subtree to the XML document
		/// </summary>
		/// <param name="writer"></param>
		private void writeFemaleGroupMarksToXML(XmlTextWriter writer)
		{
			int iCurrentID = 0;
			string lastValue = string.Empty;
			
			writer.WriteStartElement("MarksFemale");

			foreach(ATWBaseGroup group in BaseGroupNames)
			{
				iCurrentID = group.ID;
				
				// Mirrors the male writer against the female collections. Populate creates these
				// only in the gender-split mode, which is the only mode that calls this writer.
				if(m_MarkAnalysisFemaleAM.IDExists(iCurrentID) || m_MarkAnalysisFemalePM.IDExists(iCurrentID))
				{
					writer.WriteStartElement("Group");

					writer.WriteAttributeString("GroupName", group.ShortName);
					writer.WriteAttributeString("GroupDescription", group.Description);

					foreach(GroupMarkAnalysis ga in m_MarkAnalysisFemaleAM)
					{
						if(ga.BaseGroupID == iCurrentID)
						{
							writer.WriteStartElement("GroupAM");

							if (m_ReportParams.ShowPercentages == true)
							{
								writer.WriteAttributeString("PossibleAttribute", ga.PercentPossibleAttendance.ToString("0.0"));
								writer.WriteAttributeString("PresentAttribute", ga.PercentPresent.ToString("0.0"));
								writer.WriteAttributeString("UnauthorisedAttribute", ga.PercentUnauthorised.ToString("0.0"));
								writer.WriteAttributeString("AuthorisedAttribute", ga.PercentAuthorised.ToString("0.0"));
								writer.WriteAttributeString("AEAAttribute", ga.PercentAEA.ToString("0.0"));
								writer.WriteAttributeString("PercentAttendanceAttribute", ga.AttendancePercent.ToString("0.0"));
							}
							else
							{
								writer.WriteAttributeString("PossibleAttribute", ga.PossibleAttendance.ToString());
								writer.WriteAttributeString("PresentAttribute", ga.Present.ToString());
								writer.WriteAttributeString("UnauthorisedAttribute", ga.Unauthorised.ToString());
								writer.WriteAttributeString("AuthorisedAttribute", ga.Authorised.ToString());
								writer.WriteAttributeString("AEAAttribute", ga.AEA.ToString());
								writer.WriteAttributeString("PercentAttendanceAttribute", ga.AttendancePercent.ToString("0.0"));
							}
							writer.WriteEndElement();
						}
					}

					foreach(GroupMarkAnalysis ga in m_MarkAnalysisFemalePM)
					{
						if(ga.BaseGroupID == iCurrentID)
						{
							writer.WriteStartElement("GroupPM");
							if (m_ReportParams.ShowPercentages == true)
							{
								writer.WriteAttributeString("PossibleAttribute", ga.PercentPossibleAttendance.ToString("0.0"));
								writer.WriteAttributeString("PresentAttribute", ga.PercentPresent.ToString("0.0"));
								writer.WriteAttributeString("UnauthorisedAttribute", ga.PercentUnauthorised.ToString("0.0"));
								writer.WriteAttributeString("AuthorisedAttribute", ga.PercentAuthorised.ToString("0.0"));
								writer.WriteAttributeString("AEAAttribute", ga.PercentAEA.ToString("0.0"));
								writer.WriteAttributeString("PercentAttendanceAttribute", ga.AttendancePercent.ToString("0.0"));
							}
							else
							{
								writer.WriteAttributeString("PossibleAttribute", ga.PossibleAttendance.ToString());
								writer.WriteAttributeString("PresentAttribute", ga.Present.ToString());
								writer.WriteAttributeString("UnauthorisedAttribute", ga.Unauthorised.ToString());
								writer.WriteAttributeString("AuthorisedAttribute", ga.Authorised.ToString());
								writer.WriteAttributeString("AEAAttribute", ga.AEA.ToString());
								writer.WriteAttributeString("PercentAttendanceAttribute", ga.AttendancePercent.ToString("0.0"));
							}
							writer.WriteEndElement();
						}
					}
					writer.WriteEndElement();
				}
			}
			writer.WriteEndElement();
		}


		/// <summary>
		/// Building the Marks totals Male Subtree to the XML document
		/// </summary>
		/// <param name="writer"></param>		
		private void writeTotalsMarksMaleToXML(XmlTextWriter writer)
		{
			// Writes one TotalsAM element per row and then one TotalsPM element per row, with no
			// group filter. These collections hold scope-wide totals rather than per-group rows.
			writer.WriteStartElement("TotalsMale");

			foreach(GroupMarkAnalysis ga in m_CodetotalsMaleAM)
			{
				writer.WriteStartElement("TotalsAM");

				if (m_ReportParams.ShowPercentages == true)
				{
					writer.WriteAttributeString("PresentAttribute", ga.PercentPresent.ToString("0.0"));
					writer.WriteAttributeString("AEAAttribute", ga.PercentAEA.ToString("0.0"));
					writer.WriteAttributeString("AuthorisedAttribute", ga.PercentAuthorised.ToString("0.0"));
					writer.WriteAttributeString("UnauthorisedAttribute", ga.PercentUnauthorised.ToString("0.0"));
					// The totals elements use their own attribute names,
					// PosssibleAttendanceAttribute and PercentPresentAttribute, rather than the
					// names used in the group elements. AttendancePercent is written under
					// PercentPresentAttribute.
					writer.WriteAttributeString("PosssibleAttendanceAttribute", ga.PercentPossibleAttendance.ToString("0.0"));
					writer.WriteAttributeString("PercentPresentAttribute", ga.AttendancePercent.ToString("0.0"));
				}
				else
				{
					writer.WriteAttributeString("PresentAttribute", ga.Present.ToString());
					writer.WriteAttributeString("AEAAttribute", ga.AEA.ToString());
					writer.WriteAttributeString("AuthorisedAttribute", ga.Authorised.ToString());
					writer.WriteAttributeString("UnauthorisedAttribute", ga.Unauthorised.ToString());
					writer.WriteAttributeString("PosssibleAttendanceAttribute", ga.PossibleAttendance.ToString());
					writer.WriteAttributeString("PercentPresentAttribute", ga.AttendancePercent.ToString("0.0"));
				}
				writer.WriteEndElement();
			}

			// PM totals follow all AM totals inside the same TotalsMale element.
			foreach(GroupMarkAnalysis ga in m_CodetotalsMalePM)
			{
				writer.WriteStartElement("TotalsPM");
				if (m_ReportParams.ShowPercentages == true)
				{
					writer.WriteAttributeString("PresentAttribute", ga.PercentPresent.ToString("0.0"));
					writer.WriteAttributeString("AEAAttribute", ga.PercentAEA.ToString("0.0"));
					writer.WriteAttributeString("AuthorisedAttribute", ga.PercentAuthorised.ToString("0.0"));
					writer.WriteAttributeString("UnauthorisedAttribute", ga.PercentUnauthorised.ToString("0.0"));
					writer.WriteAttributeString("PosssibleAttendanceAttribute", ga.PercentPossibleAttendance.ToString("0.0"));
					writer.WriteAttributeString("PercentPresentAttribute", ga.AttendancePercent.ToString("0.0"));
				}
				else
				{
					writer.WriteAttributeString("PresentAttribute", ga.Present.ToString());
					writer.WriteAttributeString("AEAAttribute", ga.AEA.ToString());
					writer.WriteAttributeString("AuthorisedAttribute", ga.Authorised.ToString());
					writer.WriteAttributeString("UnauthorisedAttribute", ga.Unauthorised.ToString());
					writer.WriteAttributeString("PosssibleAttendanceAttribute", ga.PossibleAttendance.ToString());
					writer.WriteAttributeString("PercentPresentAttribute", ga.AttendancePercent.ToString("0.0"));
				}
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
		}

		/// <summary>
		/// Building the Marks totals Female Subtree to the XML document
		/// </summary>
		/// <param name="writer"></param>		
		private void writeTotalsMarksFemaleToXML(XmlTextWriter writer)
		{
			// Same layout as the male totals, read from the female totals collections.
			writer.WriteStartElement("TotalsFemale");

			foreach(GroupMarkAnalysis ga in m_CodetotalsFemaleAM)
			{
				writer.WriteStartElement("TotalsAM");

				if (m_ReportParams.ShowPercentages == true)
				{
					writer.WriteAttributeString("PresentAttribute", ga.PercentPresent.ToString("0.0"));
					writer.WriteAttributeString("AEAAttribute", ga.PercentAEA.ToString("0.0"));
					writer.WriteAttributeString("AuthorisedAttribute", ga.PercentAuthorised.ToString("0.0"));
					writer.WriteAttributeString("UnauthorisedAttribute", ga.PercentUnauthorised.ToString("0.0"));
					writer.WriteAttributeString("PosssibleAttendanceAttribute", ga.PercentPossibleAttendance.ToString("0.0"));
					writer.WriteAttributeString("PercentPresentAttribute", ga.AttendancePercent.ToString("0.0"));
				}
				else
				{
					writer.WriteAttributeString("PresentAttribute", ga.Present.ToString());
					writer.WriteAttributeString("AEAAttribute", ga.AEA.ToString());
					writer.WriteAttributeString("AuthorisedAttribute", ga.Authorised.ToString());
					writer.WriteAttributeString("UnauthorisedAttribute", ga.Unauthorised.ToString());
					writer.WriteAttributeString("PosssibleAttendanceAttribute", ga.PossibleAttendance.ToString());
					writer.WriteAttributeString("PercentPresentAttribute", ga.AttendancePercent.ToString("0.0"));
				}
				
				writer.WriteEndElement();
			}
		
			foreach(GroupMarkAnalysis ga in m_CodetotalsFemalePM)
			{
				writer.WriteStartElement("TotalsPM");
				if (m_ReportParams.ShowPercentages == true)
				{
					writer.WriteAttributeString("PresentAttribute", ga.PercentPresent.ToString("0.0"));
					writer.WriteAttributeString("AEAAttribute", ga.PercentAEA.ToString("0.0"));
					writer.WriteAttributeString("AuthorisedAttribute", ga.PercentAuthorised.ToString("0.0"));
					writer.WriteAttributeString("UnauthorisedAttribute", ga.PercentUnauthorised.ToString("0.0"));
					writer.WriteAttributeString("PosssibleAttendanceAttribute", ga.PercentPossibleAttendance.ToString("0.0"));
					writer.WriteAttributeString("PercentPresentAttribute", ga.AttendancePercent.ToString("0.0"));
				}
				else
				{
					writer.WriteAttributeString("PresentAttribute", ga.Present.ToString());
					writer.WriteAttributeString("AEAAttribute", ga.AEA.ToString());
					writer.WriteAttributeString("AuthorisedAttribute", ga.Authorised.ToString());
					writer.WriteAttributeString("UnauthorisedAttribute", ga.Unauthorised.ToString());
					writer.WriteAttributeString("PosssibleAttendanceAttribute", ga.PossibleAttendance.ToString());
					writer.WriteAttributeString("PercentPresentAttribute", ga.AttendancePercent.ToString("0.0"));
				}

				writer.WriteEndElement();
			}
			writer.WriteEndElement();
		}


		/// <summary>
		/// Building the Parameters 
		/// </summary>
		/// <param name="writer"></param>
		private void writeParametersToXML(XmlTextWriter writer)
		{
			// The scope's text form becomes the first part of the ScopeType attribute.
			string strSelectedScope = m_ReportParams.DateRange.SelectedScope.ToString();
			string strGroupsCollection = string.Empty;

			// A whole-school scope lists no group names. Any other scope appends every loaded
			// register group name to the scope text.
			if(m_ReportParams.DateRange.SelectedScope.Code != "SCHOOL")
			{
				foreach(ATWBaseGroup grpGrp in BaseGroupNames)
				{
					// Builds a "+"-joined list. For example, groups 7A and 7B give "7A+7B+" here,
					// which is trimmed to "7A+7B" below.
					strGroupsCollection += grpGrp.ShortName + "+";
				}
			}

			if(strGroupsCollection != string.Empty)
			{
				// Removes the trailing separator left by the loop.
				if(strGroupsCollection.EndsWith("+"))
					strGroupsCollection = strGroupsCollection.Substring(0, strGroupsCollection.Length - 1);
			}

			writer.WriteStartElement("Parameters");

			writer.WriteAttributeString("Title", m_ReportParams.ReportTitle.ToString());
			// Dates are written in day/month/year form, for example 05/09/2023.
			writer.WriteAttributeString("StartDate", m_ReportParams.DateRange.StartDate.ToString("dd/MM/yyyy"));
			writer.WriteAttributeString("EndDate", m_ReportParams.DateRange.EndDate.ToString("dd/MM/yyyy"));

			if(strGroupsCollection != string.Empty)
			{
				// With groups listed, ScopeType reads as the scope text, a space, then the joined
				// names, for example "<scope> 7A+7B".
				writer.WriteAttributeString("ScopeType", strSelectedScope + " " + strGroupsCollection);
			}
			else
			{
				writer.WriteAttributeString("ScopeType", strSelectedScope);
			}

			writer.WriteAttributeString("ShowKeyToCodes", m_ReportParams.ShowKeyToCodes.ToString());
			writer.WriteAttributeString("ShowGirlsandBoysSeperately", m_ReportParams.ShowGirlsandBoysSeperately.ToString());
			writer.WriteAttributeString("ShowPercentages", m_ReportParams.ShowPercentages.ToString());

			// Each missing-mark attribute is written only when its group was created. The female
			// count is further limited to the gender-split mode.
			if(m_MissingMarksMale != null)
			{
				writer.WriteAttributeString("MissingMarksMale", m_MissingMarksMale.MissingMarkCount.ToString());
			}
			if(m_ReportParams.ShowGirlsandBoysSeperately == true && m_MissingMarksFemale != null)
			{
				writer.WriteAttributeString("MissingMarksFemale", m_MissingMarksFemale.MissingMarkCount.ToString());
			}

			writer.WriteEndElement();
		}		
	}
}
