using System;
using System.Data;
using System.IO;
using System.Reflection;
using System.Text;
using System.Xml;
using System.Xml.Xsl;

using Microsoft.Win32;

using SYMETRO.Entities;

// Processes for attendance module
namespace SYMETRO.Processes
{
	/// <summary>
	/// Generates the datasets needed for the Group Analysis by Session in Week Report.
	/// </summary>
	/// <remarks>
	/// This report takes into account a school's working week, by excluding session data that
	/// falls in non-working time e.g. sat_pm
	/// </remarks>
	internal class GroupAnalysisBySessionInWeekProcess : ATWAbstractXMLReport
	{
		///<summary>The params for this report.</summary>
		private GroupAnalysisbySessioninWeekParams m_ReportParams;
		///<summary>Marks missing</summary>
		private ATWReportGroups m_MissingMarksMaster;
		/// <summary>
		/// The boys and girls collections below are filled only when boys and girls are shown
		/// separately, and stay null otherwise.
		/// </summary>
		private ATWReportGroups m_MissingMarksMasterMale;
		private ATWReportGroups m_MissingMarksMasterFemale;
		///<summary>Report name returned by the predefined reports.</summary>
		private string m_ReportNames;
		///<summary>XSL name returned by the predefined reports.</summary>
		private string m_Reports;
		///<summary>Pattern for this week.</summary>
		private CompositeWeeklyPattern m_WeeklyPattern;
		///<summary>Possible sessions for this week.</summary>
		private DayOfWeekSummarys m_PossibleSessions;
		///<summary>Group session marks.</summary>
		private GroupSessionMarkCollection m_GroupSessionsMaster;
		/// <summary>
		/// The Total collections hold whole-scope totals, one GroupSessionMark per row. writeTotal
		/// writes a TotalMarks element for each row.
		/// </summary>
		private GroupSessionMarkCollection m_GroupSessionsMasterTotal;
		private GroupSessionMarkCollection m_GroupSessionsMasterMale;
		private GroupSessionMarkCollection m_GroupSessionsMasterMaleTotal;
		private GroupSessionMarkCollection m_GroupSessionsMasterFemale;
		private GroupSessionMarkCollection m_GroupSessionsMasterFemaleTotal;
		#region Constants

		///<summary>SP name to populate datasets for this report.</summary>
		const string GROUP_ANALYSIS_BY_SESSION_IN_WEEK_LOAD = "symetro.att_pix_Group_Analysis_By_Session_In_Week_Report";
		///<summary>Constant for the layout.</summary>
		const string SPACE = "  ";
		///<summary>Report name.</summary>
		const string REPORT_NAME = "Group Analysis by Session in Week";
		///<summary>XSL name.</summary>
		const string XSL_NAME = "GroupAnalysisBySessionInWeek.xsl";
		///<summary>Tells the user that no data was retrieved based on the search params.</summary>
		const string NO_RECORDS_EXIST = "No records found for the selected scope.";
		///<summary>Tells the user there are groups with missing marks.</summary>
		const string MISSING_MARKS_MESSAGE = "Missing marks have been found.";
		///<summary>Constant for incorrect table count.</summary>
		const string INVALID_TABLES_MESSAGE = "Invalid number of tables returned from database.";

		//Table Indices
		const int TABLE_REGPATTERN			= 0;
		/// <summary>
		/// Indices 2 to 4 mean different tables depending on the split flag. With one combined set
		/// they hold marks, totals and missing marks. When boys and girls are split they hold
		/// girls' marks, boys' marks and girls' totals. These positions must match the order in
		/// which the stored procedure returns its result sets.
		/// </summary>
		const int TABLE_POSSIBLESESSIONS	= 1;
		const int TABLE_GROUPMARKS			= 2;
		const int TABLE_GROUPMARKSTOTALS	= 3;
		const int TABLE_MISSINGMARKS		= 4;
		/// <summary>
		/// The girls and boys indices reuse the positions of the combined tables, so a table count
		/// of 8 rather than 5 is what tells the two layouts apart.
		/// </summary>
		const int TABLE_GROUPMARKSFEMALE	= 2;
		const int TABLE_GROUPMARKSMALE		= 3;
		const int TABLE_GROUPMARKSTOTALSFEMALE= 4;
		const int TABLE_GROUPMARKSTOTALSMALE= 5;
		const int TABLE_MISSINGMARKSFEMALE	= 6;
		const int TABLE_MISSINGMARKSMALE	= 7;

		///<summary>The number of tables we are expecting in the dataset.</summary>
		const int EXPECTED_TABLE_COUNT = 5;
		/// <summary>
		/// The table count must equal 8 when boys and girls are split and 5 otherwise. Any other
		/// count is rejected before any table is read.
		/// </summary>
		const int EXPECTED_TABLE_COUNT_SEPERATE_MALEFEMALE = 8;

		#endregion Constants

		#region Constructors
		/// <summary>
		/// The public constructor.
		/// </summary>
		public GroupAnalysisBySessionInWeekProcess()
		{
		}
		#endregion Constructors

		#region Public Properties
		/// <summary>
		/// Get the Missing Marks.
		/// </summary>
		public ATWReportGroups MissingMarks
		{
			// This is the combined missing-marks set. In split mode it is filled from index 4,
			// which there holds the girls' totals table.
			get { return m_MissingMarksMaster; }
		} // end of property MissingMarks

		/// <summary>
		/// Get the Group Session Marks.
		/// </summary>
		public GroupSessionMarkCollection GroupSessionMark
		{
			get
			{
				return m_GroupSessionsMaster;
			} // end of get
		} // end of property GroupSessionMark

		/// <summary>
		/// Get the weekly pattern.
		/// </summary>
		public CompositeWeeklyPattern WeekPattern
		{
			get
			{
				return m_WeeklyPattern;
			} // end of get
		} // end of property WeekPattern
		#endregion Public Properties

		#region Public Methods
		/// <summary>
		/// This method populates the report.
		/// </summary>
		/// <returns>True if data is populated</returns>
		[DatabaseCommandCreator.DatabaseCommandAttribute("symetro.att_pix_Group_Analysis_By_Session_In_Week_Report")]		
		public override bool Populate()
		{
			// This stays null unless the date range produces scope XML.
			string	scopeXML		= null;

			// Get the params.
			m_ReportParams = ReportParams as GroupAnalysisbySessioninWeekParams;

			// get the data range.
			DateRangeAndScope range = m_ReportParams.DateRange;

			// only want groups with sessions at present
			range.SessionsOnly = true;

			// SessionsOnly is set on range before this check, so range is already dereferenced by
			// the time it is tested here.
			if(range!=null)
				scopeXML = range.ToXML().OuterXml;

			// Get the database command.
			using (IDbCommand dbcmd = createDatabaseCommandFromAttribute())
			{
				// Set type
				dbcmd.CommandType = CommandType.StoredProcedure;
				// The timeout is in seconds. It is raised above the default because the procedure
				// aggregates a whole date range of sessions.
				dbcmd.CommandTimeout = 500;

				// Add parameters
				DatabaseCommandCreator.addCommandParameter(dbcmd, "@scope_xml", scopeXML);
				// Each flag is sent as a 1 or 0 bit. Unticked mark categories are excluded from
				// the figures by the procedure.
				DatabaseCommandCreator.addCommandParameter(dbcmd, "@present", ((m_ReportParams.Present) ? (1) : (0)));
				DatabaseCommandCreator.addCommandParameter(dbcmd, "@aea", ((m_ReportParams.Aea) ? (1) : (0)));
				DatabaseCommandCreator.addCommandParameter(dbcmd, "@authorized", ((m_ReportParams.Authorized) ? (1) : (0)));
				DatabaseCommandCreator.addCommandParameter(dbcmd, "@unauthorized", ((m_ReportParams.Unauthorized) ? (1) : (0)));
				// showdataasnumbers - if this is true (i.e. show data as numbers) we send in a bit attribute to say so - default behaviour is to send in 0 (as a bit) i.e. show data as percentages
				DatabaseCommandCreator.addCommandParameter(dbcmd, "@showdataasnumbers", ((m_ReportParams.ShowDataAsNumbers) ? (1) : (0)));
				// This flag also decides how many result sets come back, either 5 or 8, which the
				// count check below relies on.
				DatabaseCommandCreator.addCommandParameter(dbcmd, "@showboysandgirlsseperately", ((m_ReportParams.ShowBoysandGirlsSeperately) ? (1) : (0)));

				// Get the data.
				using (DataSet ds = Cache.CurrentDatabase.RetrieveDataSet(dbcmd))
				{
					if (m_ReportParams.ShowBoysandGirlsSeperately)
					{
						// Checking the count first ensures that every fixed index used below
						// exists.
						if (ds.Tables.Count != EXPECTED_TABLE_COUNT_SEPERATE_MALEFEMALE)
						{
							throw new InvalidOperationException(INVALID_TABLES_MESSAGE);
						} // end of if block 
					}
					else
					{
						if (ds.Tables.Count != EXPECTED_TABLE_COUNT)
						{
							throw new InvalidOperationException(INVALID_TABLES_MESSAGE);
						} // end of if block 
					}
					
					// Get the registration pattern.
					if (ds.Tables[TABLE_REGPATTERN].Rows.Count > 0)
					{
						// The weekly pattern is left unset when the table is empty.
						// generateDaysAndPossibleSessions, generateDayDetails and isDayWorking
						// check for that before reading its WeeklyPattern.
						m_WeeklyPattern = new CompositeWeeklyPattern(ds.Tables[TABLE_REGPATTERN], InformationDomainEnum.Live);
					} // end of if
					
					// Get possible sessions a dataset contains all every day of the date range we are reporing on
					m_PossibleSessions = new DayOfWeekSummarys(InformationDomainEnum.Live);
					// Empty collections are still created, so the XML writers can iterate them
					// without null checks.
					if (ds.Tables[TABLE_POSSIBLESESSIONS].Rows.Count > 0)
					{
						m_PossibleSessions.Populate(ds.Tables[TABLE_POSSIBLESESSIONS]);
					} // end of if
					
					// Get the group session marks.
					m_GroupSessionsMaster = new GroupSessionMarkCollection();
					if (ds.Tables[TABLE_GROUPMARKS].Rows.Count > 0)
					{
						m_GroupSessionsMaster.Populate(ds.Tables[TABLE_GROUPMARKS], InformationDomainEnum.Live);
					} // end of if

					m_GroupSessionsMasterTotal = new GroupSessionMarkCollection();
					if (ds.Tables[TABLE_GROUPMARKSTOTALS].Rows.Count > 0)
					{
						m_GroupSessionsMasterTotal.Populate(ds.Tables[TABLE_GROUPMARKSTOTALS], InformationDomainEnum.Live);
					} // end of if
					
					// Only the first row's MissingMarkCount is read later, both here and in
					// writeMissingMarks.
					m_MissingMarksMaster = new ATWReportGroups();
					if (ds.Tables[TABLE_MISSINGMARKS].Rows.Count > 0)
					{
						m_MissingMarksMaster.Populate(ds.Tables[TABLE_MISSINGMARKS], InformationDomainEnum.Live);
					} // end of if
					// These tables exist only in the 8-table layout, so they must never be read
					// when the flag is off.
					if (m_ReportParams.ShowBoysandGirlsSeperately)
					{
						m_GroupSessionsMasterFemale = new GroupSessionMarkCollection();
						if (ds.Tables[TABLE_GROUPMARKSFEMALE].Rows.Count > 0)
						{
							m_GroupSessionsMasterFemale.Populate(ds.Tables[TABLE_GROUPMARKSFEMALE], InformationDomainEnum.Live);
						} // end of if
						
						m_GroupSessionsMasterMale = new GroupSessionMarkCollection();
						if (ds.Tables[TABLE_GROUPMARKSMALE].Rows.Count > 0)
						{
							m_GroupSessionsMasterMale.Populate(ds.Tables[TABLE_GROUPMARKSMALE], InformationDomainEnum.Live);
						} // end of if

						m_GroupSessionsMasterFemaleTotal = new GroupSessionMarkCollection();
						if (ds.Tables[TABLE_GROUPMARKSTOTALSFEMALE].Rows.Count > 0)
						{
							m_GroupSessionsMasterFemaleTotal.Populate(ds.Tables[TABLE_GROUPMARKSTOTALSFEMALE], InformationDomainEnum.Live);
						} // end of if

						m_GroupSessionsMasterMaleTotal = new GroupSessionMarkCollection();
						if (ds.Tables[TABLE_GROUPMARKSTOTALSMALE].Rows.Count > 0)
						{
							m_GroupSessionsMasterMaleTotal.Populate(ds.Tables[TABLE_GROUPMARKSTOTALSMALE], InformationDomainEnum.Live);
						} // end of if
						
						m_MissingMarksMasterFemale = new ATWReportGroups();
						if (ds.Tables[TABLE_MISSINGMARKSFEMALE].Rows.Count > 0)
						{
							m_MissingMarksMasterFemale.Populate(ds.Tables[TABLE_MISSINGMARKSFEMALE], InformationDomainEnum.Live);
						} // end of if

						m_MissingMarksMasterMale = new ATWReportGroups();
						if (ds.Tables[TABLE_MISSINGMARKSMALE].Rows.Count > 0)
						{
							m_MissingMarksMasterMale.Populate(ds.Tables[TABLE_MISSINGMARKSMALE], InformationDomainEnum.Live);
						} // end of if
					}

					// The return value means at least one group row exists. An empty result still
					// shows a message, but Populate reports false.
					if (m_ReportParams.ShowBoysandGirlsSeperately == false)
					{
						if (m_GroupSessionsMaster != null && m_GroupSessionsMaster.Count <= 0)
						{
							Cache.StatusMessage(NO_RECORDS_EXIST, UserMessageEventEnum.Information);
						} // end of if block 

						// The missing-marks message is informational only. It does not change the
						// return value.
						if (m_MissingMarksMaster.Count > 0 && m_MissingMarksMaster[0].MissingMarkCount > 0)
						{
							Cache.StatusMessage(MISSING_MARKS_MESSAGE, UserMessageEventEnum.Information);
						} // end of if block
						return (m_GroupSessionsMaster != null && m_GroupSessionsMaster.Count > 0);
					}
					else
					{
						// The no-records message is shown only when both the boys' and girls' sets
						// are empty. One empty side alone is still a valid report.
						if (m_GroupSessionsMasterMale != null && m_GroupSessionsMasterMale.Count <= 0 && m_GroupSessionsMasterFemale != null && m_GroupSessionsMasterFemale.Count <= 0)
						{
							Cache.StatusMessage(NO_RECORDS_EXIST, UserMessageEventEnum.Information);
						} // end of if block 

						// The warning appears if either the girls' or the boys' first row has
						// missing marks.
						if ((m_MissingMarksMasterFemale.Count > 0 && m_MissingMarksMasterFemale[0].MissingMarkCount > 0) || (m_MissingMarksMasterMale.Count > 0 && m_MissingMarksMasterMale[0].MissingMarkCount > 0))
						{
							Cache.StatusMessage(MISSING_MARKS_MESSAGE, UserMessageEventEnum.Information);
						} // end of if block
						// && binds tighter than ||, so this returns true if either the girls' or
						// the boys' set is non-empty.
						return (m_GroupSessionsMasterFemale != null && m_GroupSessionsMasterFemale.Count > 0 || m_GroupSessionsMasterMale != null && m_GroupSessionsMasterMale.Count > 0);
					}
				} // end of using block 
			}
		} // end of method Populate

		/// <summary>
		/// Return the name of predefined report
		/// </summary>
		/// <returns>array of report names</returns>
		public override string[]  PredefinedReports()
		{
			// This sets m_Reports, which PredefinedReport needs to build the resource name. So
			// this method must be called before PredefinedReport.
			string[] reportNames = null;

			m_ReportNames = null;
			m_Reports = null;

			m_ReportNames = REPORT_NAME;
			m_Reports = XSL_NAME;
			
			// Only one report is offered, so iIndex in PredefinedReport is never used to choose
			// between reports.
			reportNames = new String[]{m_ReportNames};

			return reportNames;
		} // end of method PredefinedReports

		/// <summary>
		/// Return the predefined report
		/// </summary>
		/// <param name="iIndex">Index into list of report names</param>
		/// <returns>XslTransform</returns>
		public override XslTransform PredefinedReport(int iIndex)
		{
			Assembly myAssembly = GetType().Assembly;
			// The resource name is namespace plus file, for example
			// "SYMETRO.Processes.Reports.GroupAnalysisBySessionInWeek.xsl". If the XSL is renamed or
			// moved, this lookup must change with it.
			Stream myStream = myAssembly.GetManifestResourceStream("SYMETRO.Processes.Reports." + m_Reports);
			XslTransform xslt = new XslTransform();
			// The assembly's evidence is passed so the stylesheet loads with the same permissions
			// as this assembly.
			xslt.Load(new XmlTextReader(myStream),null,myAssembly.Evidence);

			return xslt;
		} // end of method PredefinedReport

		/// <summary>
		/// virtual method that formats the data
		/// </summary>
		/// <param name="writer">writer</param>
		public override void GenerateXml(XmlTextWriter writer)
		{
			// generate <Days> containing the days of the week and each day's possible session marks
			generateDaysAndPossibleSessions(writer);

			// generate <DayDetails> which the XSL uses to split each session 
			generateDayDetails(writer);

			// Element order matters to the XSL: Days, then DayDetails, then Header, then
			// Parameter.
			writer.WriteStartElement("Header");
			if (m_ReportParams.ShowBoysandGirlsSeperately == false)
			{
				writer.WriteStartElement("Type");
				// An empty Category marks the single combined section. Split mode writes one
				// "Girls" section and one "Boys" section.
				writer.WriteAttributeString("Category", string.Empty);
				
				// print out scope and cohorts
				writeSelectedBrowserGroups(writer);

				// The Scope attribute must be written before writeMarks opens any child elements,
				// because XmlTextWriter rejects attributes after content.
				writeMarks(m_GroupSessionsMaster, m_GroupSessionsMasterTotal, m_MissingMarksMaster, writer);
				writer.WriteEndElement();
			}
			else
			{
				writer.WriteStartElement("Type");
				writer.WriteAttributeString("Category", "Girls");
				
				// print out scope and cohorts
				writeSelectedBrowserGroups(writer);

				writeMarks(m_GroupSessionsMasterFemale, m_GroupSessionsMasterFemaleTotal, m_MissingMarksMasterFemale, writer);
				writer.WriteEndElement();
				
				writer.WriteStartElement("Type");
				writer.WriteAttributeString("Category", "Boys");
				
				// print out scope and cohorts
				writeSelectedBrowserGroups(writer);

				writeMarks(m_GroupSessionsMasterMale, m_GroupSessionsMasterMaleTotal, m_MissingMarksMasterMale, writer);
				writer.WriteEndElement();
				
			}
			// end of if block 
			writer.WriteEndElement();

			// write out the parameters (to display title and date range, scope and sessions only)
			writeParameters(writer);
		} // end of method GenerateXml

		#endregion

		#region Private Methods
		/// <summary>
		/// This builds the "sessions included" footer text, joining the chosen categories with " +
		/// ". For example, Present and Authorised give "Present + Authorised". With no category
		/// chosen the result is an empty string.
		/// </summary>
		private string sessionsSelected()
		{
			// this will hold the description to be printed at the bottom of report, showing the sessions including in the report
			StringBuilder description = new StringBuilder();

			// present sessions
			if (m_ReportParams.Present)
			{
				description.Append("Present");
			} // end of if block 

			// aea sessions
			if (m_ReportParams.Aea)
			{
				// if string builder still empty then don't need to preceed by '+'
				if (description.ToString().Equals(string.Empty))
				{
					description.Append("AEA");
				}
				else
				{
					description.Append(" + AEA");
				} // end of if 
			} // end of if block 

			// authorised sessions
			if (m_ReportParams.Authorized)
			{
				// if string builder still empty then don't need to preceed by '+'
				if (description.ToString().Equals(string.Empty))
				{
					description.Append("Authorised");
				}
				else
				{
					description.Append(" + Authorised");
				}
			} // end of if block 

			// unauthorised sessions
			if (m_ReportParams.Unauthorized)
			{
				// if string builder still empty then don't need to preceed by '+'
				if (description.ToString().Equals(string.Empty))
				{
					description.Append("Unauthorised");
				}
				else
				{
					description.Append(" + Unauthorised");
				}
			} // end of if block 

			return description.ToString();
		} // end of method sessionsSelected

		/// <summary>
		/// Writes the marks.
		/// </summary>
		/// <param name="groupMarks"></param>
		/// <param name="groupMarkTotal"></param>
		/// <param name="missingMarks"></param>
		/// <param name="writer"></param>
		private void writeMarks(GroupSessionMarkCollection groupMarks, GroupSessionMarkCollection groupMarkTotal, ATWReportGroups missingMarks, XmlTextWriter writer)
		{
			// for each group we have possible marks for
			foreach (ATWBaseGroup group in m_ReportParams.DateRange.SelectedBrowserGroups)
			{
				// Groups follow the order of the selected browser groups, not the order of the
				// returned rows. A selected group with no row writes no Group element.
				writeGroupMarks(groupMarks, group, writer);
			} // end of foreach block 

			// totals
			writeTotal(groupMarkTotal, writer);

			// write out missing marks
			writeMissingMarks(missingMarks, writer);
		} // end of method writeMarks

		/// <summary>
		/// Writes the marks for one group.
		/// </summary>
		/// <param name="groupMarks"></param>
		/// <param name="group"></param>
		/// <param name="writer"></param>
		private void writeGroupMarks(GroupSessionMarkCollection groupMarks, ATWBaseGroup group, XmlTextWriter writer)
		{
			// write out data for this group
			foreach (GroupSessionMark groupReportDetail in groupMarks)
			{
				// Only the first row matching the group is written. Any later row with the same
				// BaseGroupID is ignored because of the return below.
				if (group.ID == groupReportDetail.BaseGroupID)
				{
					writer.WriteStartElement("Group");				
					writer.WriteStartElement("Marks");
					// For Whole School, each group row is labelled with the scope description
					// instead of the group's own name.
					if (m_ReportParams.DateRange.SelectedScope.Description == "Whole School")
					{
						writer.WriteAttributeString("BaseGroup", m_ReportParams.DateRange.SelectedScope.Description);
					}
					else
					{
						writer.WriteAttributeString("BaseGroup", group.Description);
					} // end of if block 
					writer.WriteStartElement("GroupMarks");

					// Days are written only when working, so the number of Mark elements must
					// match the Day elements from generateDaysAndPossibleSessions. Both use the
					// same isDayWorking checks.
					if (isDayWorking(0)) // mon
					{
						writer.WriteStartElement("Mark");
						// AM
						if (isSessionWorking(0))
						{
							writer.WriteAttributeString("AM", writeValue(groupReportDetail.MonAM));
						}
						else
						{
							// A working day with one non-working session gets an empty attribute.
							// This keeps the AM and PM columns aligned in the XSL.
							writer.WriteAttributeString("AM", string.Empty);
						}
						// PM
						if (isSessionWorking(1))
						{
							writer.WriteAttributeString("PM", writeValue(groupReportDetail.MonPM));
						}
						else
						{
							writer.WriteAttributeString("PM", string.Empty);
						}

						writer.WriteEndElement();
					}

					if (isDayWorking(2)) // tues
					{
						writer.WriteStartElement("Mark");
						// AM
						if (isSessionWorking(2))
						{
							writer.WriteAttributeString("AM", writeValue(groupReportDetail.TueAM));
						}
						else
						{
							writer.WriteAttributeString("AM", string.Empty);
						}
						// PM
						if (isSessionWorking(3))
						{
							writer.WriteAttributeString("PM", writeValue(groupReportDetail.TuePM));
						}
						else
						{
							writer.WriteAttributeString("PM", string.Empty);
						}
						writer.WriteEndElement();
					}

					if (isDayWorking(4)) // wed
					{
						writer.WriteStartElement("Mark");
						// AM
						if (isSessionWorking(4))
						{
							writer.WriteAttributeString("AM", writeValue(groupReportDetail.WedAM));
						}
						else
						{
							writer.WriteAttributeString("AM", string.Empty);
						}
						// PM
						if (isSessionWorking(5))
						{
							writer.WriteAttributeString("PM", writeValue(groupReportDetail.WedPM));
						}
						else
						{
							writer.WriteAttributeString("PM", string.Empty);
						}
						writer.WriteEndElement();
					}

					if (isDayWorking(6)) // thurs
					{
						writer.WriteStartElement("Mark");
						// AM
						if (isSessionWorking(6))
						{
							writer.WriteAttributeString("AM", writeValue(groupReportDetail.ThuAM));
						}
						else
						{
							writer.WriteAttributeString("AM", string.Empty);
						}
						// PM
						if (isSessionWorking(7))
						{
							writer.WriteAttributeString("PM", writeValue(groupReportDetail.ThuPM));
						}
						else
						{
							writer.WriteAttributeString("PM", string.Empty);
						}
						writer.WriteEndElement();
					}

					if (isDayWorking(8)) // fri
					{
						writer.WriteStartElement("Mark");
						// AM
						if (isSessionWorking(8))
						{
							writer.WriteAttributeString("AM", writeValue(groupReportDetail.FriAM));
						}
						else
						{
							writer.WriteAttributeString("AM", string.Empty);
						}
						// PM
						if (isSessionWorking(9))
						{
							writer.WriteAttributeString("PM", writeValue(groupReportDetail.FriPM));
						}
						else
						{
							writer.WriteAttributeString("PM", string.Empty);
						}
						writer.WriteEndElement();
					}

					if (isDayWorking(10)) // sat
					{
						writer.WriteStartElement("Mark");
						// AM
						if (isSessionWorking(10))
						{
							writer.WriteAttributeString("AM", writeValue(groupReportDetail.SatAM));
						}
						else
						{
							writer.WriteAttributeString("AM", string.Empty);
						}
						// PM
						if (isSessionWorking(11))
						{
							writer.WriteAttributeString("PM", writeValue(groupReportDetail.SatPM));
						}
						else
						{
							writer.WriteAttributeString("PM", string.Empty);
						}
						writer.WriteEndElement();
					}

					if (isDayWorking(12)) // sun
					{
						writer.WriteStartElement("Mark");
						// AM
						if (isSessionWorking(12))
						{
							writer.WriteAttributeString("AM", writeValue(groupReportDetail.SunAM));
						}
						else
						{
							writer.WriteAttributeString("AM", string.Empty);
						}
						// PM
						if (isSessionWorking(13))
						{
							writer.WriteAttributeString("PM", writeValue(groupReportDetail.SunPM));
						}
						else
						{
							writer.WriteAttributeString("PM", string.Empty);
						}
						writer.WriteEndElement();
					}

					// total for the week
					writer.WriteStartElement("Mark");
					// The week totals come from the row itself, not from adding up the working
					// days shown.
					writer.WriteAttributeString("AM", writeValue(groupReportDetail.TotalAMAttribute.Value));
					writer.WriteAttributeString("PM", writeValue(groupReportDetail.TotalPMAttribute.Value));
					writer.WriteEndElement();

					writer.WriteEndElement();
					writer.WriteEndElement();
				// This closes Group. The three end calls close GroupMarks, Marks and Group, in
				// that order.
				writer.WriteEndElement();
					// Stop after the first match. This is what limits each group to one output
					// row.
					return;
				}
				
			}
		} // end of method writeGroupMarks

		/// <summary>
		/// Writes the totals.
		/// </summary>
		/// <param name="groupMarksTotal"></param>
		/// <param name="writer"></param>
		private void writeTotal(GroupSessionMarkCollection groupMarksTotal, XmlTextWriter writer)
		{
			if (groupMarksTotal != null)
			{
				// write out data for the totals
				foreach (GroupSessionMark groupReportDetail in groupMarksTotal)
				{
					// There is one TotalMarks element per totals row. Its day columns follow the
					// same working-day rules as writeGroupMarks, so the columns line up.
					writer.WriteStartElement("TotalMarks");
					if (isDayWorking(0)) // mon
					{
						writer.WriteStartElement("Mark");
						// AM
						if (isSessionWorking(0))
						{
							writer.WriteAttributeString("AM", writeValue(groupReportDetail.MonAM));
						}
						else
						{
							writer.WriteAttributeString("AM", string.Empty);
						}
						// PM
						if (isSessionWorking(1))
						{
							writer.WriteAttributeString("PM", writeValue(groupReportDetail.MonPM));
						}
						else
						{
							writer.WriteAttributeString("PM", string.Empty);
						}
						writer.WriteEndElement();
					}

					if (isDayWorking(2)) // tues
					{
						writer.WriteStartElement("Mark");
						// AM
						if (isSessionWorking(2))
						{
							writer.WriteAttributeString("AM", writeValue(groupReportDetail.TueAM));
						}
						else
						{
							writer.WriteAttributeString("AM", string.Empty);
						}
						// PM
						if (isSessionWorking(3))
						{
							writer.WriteAttributeString("PM", writeValue(groupReportDetail.TuePM));
						}
						else
						{
							writer.WriteAttributeString("PM", string.Empty);
						}
						writer.WriteEndElement();
					}

					if (isDayWorking(4)) // wed
					{
						writer.WriteStartElement("Mark");
						// AM
						if (isSessionWorking(4))
						{
							writer.WriteAttributeString("AM", writeValue(groupReportDetail.WedAM));
						}
						else
						{
							writer.WriteAttributeString("AM", string.Empty);
						}
						// PM
						if (isSessionWorking(5))
						{
							writer.WriteAttributeString("PM", writeValue(groupReportDetail.WedPM));
						}
						else
						{
							writer.WriteAttributeString("PM", string.Empty);
						}
						writer.WriteEndElement();
					}

					if (isDayWorking(6)) // thurs
					{
						writer.WriteStartElement("Mark");
						// AM
						if (isSessionWorking(6))
						{
							writer.WriteAttributeString("AM", writeValue(groupReportDetail.ThuAM));
						}
						else
						{
							writer.WriteAttributeString("AM", string.Empty);
						}
						// PM
						if (isSessionWorking(7))
						{
							writer.WriteAttributeString("PM", writeValue(groupReportDetail.ThuPM));
						}
						else
						{
							writer.WriteAttributeString("PM", string.Empty);
						}
						writer.WriteEndElement();
					}

					if (isDayWorking(8)) // fri
					{
						writer.WriteStartElement("Mark");
						// AM
						if (isSessionWorking(8))
						{
							writer.WriteAttributeString("AM", writeValue(groupReportDetail.FriAM));
						}
						else
						{
							writer.WriteAttributeString("AM", string.Empty);
						}
						// PM
						if (isSessionWorking(9))
						{
							writer.WriteAttributeString("PM", writeValue(groupReportDetail.FriPM));
						}
						else
						{
							writer.WriteAttributeString("PM", string.Empty);
						}
						writer.WriteEndElement();
					}

					if (isDayWorking(10)) // sat
					{
						writer.WriteStartElement("Mark");
						// AM
						if (isSessionWorking(10))
						{
							writer.WriteAttributeString("AM", writeValue(groupReportDetail.SatAM));
						}
						else
						{
							writer.WriteAttributeString("AM", string.Empty);
						}
						// PM
						if (isSessionWorking(11))
						{
							writer.WriteAttributeString("PM", writeValue(groupReportDetail.SatPM));
						}
						else
						{
							writer.WriteAttributeString("PM", string.Empty);
						}
						writer.WriteEndElement();
					}

					if (isDayWorking(12)) // sun
					{
						writer.WriteStartElement("Mark");
						// AM
						if (isSessionWorking(12))
						{
							writer.WriteAttributeString("AM", writeValue(groupReportDetail.SunAM));
						}
						else
						{
							writer.WriteAttributeString("AM", string.Empty);
						}
						// PM
						if (isSessionWorking(13))
						{
							writer.WriteAttributeString("PM", writeValue(groupReportDetail.SunPM));
						}
						else
						{
							writer.WriteAttributeString("PM", string.Empty);
						}
						writer.WriteEndElement();
					}

					// total for the week
					writer.WriteStartElement("Mark");
					// In percentage mode these are the procedure's own weekly totals, not the
					// forced 100 used in the Days header.
					writer.WriteAttributeString("AM", writeValue(groupReportDetail.TotalAMAttribute.Value));
					writer.WriteAttributeString("PM", writeValue(groupReportDetail.TotalPMAttribute.Value));
					writer.WriteEndElement();
					
					writer.WriteEndElement();
				}
			}
		} // end of method writeTotal

		/// <summary>
		/// This sets up the attributes for the days and the possible sessions inside these days.
		/// </summary>
		/// <param name="writer"></param>
		private void generateDaysAndPossibleSessions(XmlTextWriter writer)
		{
			// possibleMarks[0] is AM and possibleMarks[1] is PM.
			double[] possibleMarks = new double[2];
			double weekTotalAM = 0;
			double weekTotalPM = 0;

			// create the attribute which holds the days
			// only do this if we have an expected pattern returned - should always be the case
			if (m_WeeklyPattern != null && m_WeeklyPattern.WeeklyPattern.Length == 14)
			{
				// Days is written only for a 14-character pattern, with two sessions for each of
				// seven days. Otherwise isDayWorking's Substring calls could run past the end of
				// the string.
				writer.WriteStartElement("Days");
	
				// 1 = sunday
				// 2 = monday
				// 3 = tues
				// 4 = wed
				// 5 = thurs
				// 6 = fri
				// 7 = sat
	
				if (isDayWorking(0)) // mon
				{
					writer.WriteStartElement("Day");
					writer.WriteAttributeString("Name", "Mon");
		
					// add possible marks
					possibleMarks = returnPossibleSessionMarks(2);
					// The week totals add up possible sessions only for working days. For example,
					// with Mon to Fri at 30 AM each, weekTotalAM is 150.
					weekTotalAM = weekTotalAM + possibleMarks[0];
					weekTotalPM = weekTotalPM + possibleMarks[1];
					// AM
					if (isSessionWorking(0))
					{
						writer.WriteAttributeString("AM", writeValue(possibleMarks[0]));
					}
					else
					{
						writer.WriteAttributeString("AM", string.Empty);
					}
					// PM
					if (isSessionWorking(1))
					{
						// The day total still includes a non-working session's possible marks,
						// even though that cell is shown blank.
						writer.WriteAttributeString("PM", writeValue(possibleMarks[1]));
					}
					else
					{
						writer.WriteAttributeString("PM", string.Empty);
					}
					
					writer.WriteEndElement();
				}
	
				if (isDayWorking(2)) // tues
				{
					writer.WriteStartElement("Day");
					writer.WriteAttributeString("Name", "Tue");
					// add possible marks
					possibleMarks = returnPossibleSessionMarks(3);
					weekTotalAM = weekTotalAM + possibleMarks[0];
					weekTotalPM = weekTotalPM + possibleMarks[1];
					// AM
					if (isSessionWorking(2))
					{
						writer.WriteAttributeString("AM", writeValue(possibleMarks[0]));
					}
					else
					{
						writer.WriteAttributeString("AM", string.Empty);
					}
					// PM
					if (isSessionWorking(3))
					{
						writer.WriteAttributeString("PM", writeValue(possibleMarks[1]));
					}
					else
					{
						writer.WriteAttributeString("PM", string.Empty);
					}
					
					writer.WriteEndElement();
				}
	
				if (isDayWorking(4)) // wed
				{
					writer.WriteStartElement("Day");
					writer.WriteAttributeString("Name", "Wed");
					// add possible marks
					possibleMarks = returnPossibleSessionMarks(4);
					weekTotalAM = weekTotalAM + possibleMarks[0];
					weekTotalPM = weekTotalPM + possibleMarks[1];
					// AM
					if (isSessionWorking(4))
					{
						writer.WriteAttributeString("AM", writeValue(possibleMarks[0]));
					}
					else
					{
						writer.WriteAttributeString("AM", string.Empty);
					}
					// PM
					if (isSessionWorking(5))
					{
						writer.WriteAttributeString("PM", writeValue(possibleMarks[1]));
					}
					else
					{
						writer.WriteAttributeString("PM", string.Empty);
					}
					
					writer.WriteEndElement();
				}
	
				if (isDayWorking(6)) // thurs
				{
					writer.WriteStartElement("Day");
					writer.WriteAttributeString("Name", "Thu");
					// add possible marks
					possibleMarks = returnPossibleSessionMarks(5);
					weekTotalAM = weekTotalAM + possibleMarks[0];
					weekTotalPM = weekTotalPM + possibleMarks[1];
					// AM
					if (isSessionWorking(6))
					{
						writer.WriteAttributeString("AM", writeValue(possibleMarks[0]));
					}
					else
					{
						writer.WriteAttributeString("AM", string.Empty);
					}
					// PM
					if (isSessionWorking(7))
					{
						writer.WriteAttributeString("PM", writeValue(possibleMarks[1]));
					}
					else
					{
						writer.WriteAttributeString("PM", string.Empty);
					}
					
					writer.WriteEndElement();
				}
	
				if (isDayWorking(8)) // fri
				{
					writer.WriteStartElement("Day");
					writer.WriteAttributeString("Name", "Fri");
					// add possible marks
					possibleMarks = returnPossibleSessionMarks(6);
					weekTotalAM = weekTotalAM + possibleMarks[0];
					weekTotalPM = weekTotalPM + possibleMarks[1];
					// AM
					if (isSessionWorking(8))
					{
						writer.WriteAttributeString("AM", writeValue(possibleMarks[0]));
					}
					else
					{
						writer.WriteAttributeString("AM", string.Empty);
					}
					// PM
					if (isSessionWorking(9))
					{
						writer.WriteAttributeString("PM", writeValue(possibleMarks[1]));
					}
					else
					{
						writer.WriteAttributeString("PM", string.Empty);
					}
					
					writer.WriteEndElement();
				}
	
				if (isDayWorking(10)) // sat
				{
					writer.WriteStartElement("Day");
					writer.WriteAttributeString("Name", "Sat");
					// add possible marks
					possibleMarks = returnPossibleSessionMarks(7);
					weekTotalAM = weekTotalAM + possibleMarks[0];
					weekTotalPM = weekTotalPM + possibleMarks[1];
					// AM
					if (isSessionWorking(10))
					{
						writer.WriteAttributeString("AM", writeValue(possibleMarks[0]));
					}
					else
					{
						writer.WriteAttributeString("AM", string.Empty);
					}
					// PM
					if (isSessionWorking(11))
					{
						writer.WriteAttributeString("PM", writeValue(possibleMarks[1]));
					}
					else
					{
						writer.WriteAttributeString("PM", string.Empty);
					}
					
					writer.WriteEndElement();
				}
	
				if (isDayWorking(12)) // sun
				{
					writer.WriteStartElement("Day");
					writer.WriteAttributeString("Name", "Sun");
					// add possible marks
					possibleMarks = returnPossibleSessionMarks(1);
					weekTotalAM = weekTotalAM + possibleMarks[0];
					weekTotalPM = weekTotalPM + possibleMarks[1];
					// AM
					if (isSessionWorking(12))
					{
						writer.WriteAttributeString("AM", writeValue(possibleMarks[0]));
					}
					else
					{
						writer.WriteAttributeString("AM", string.Empty);
					}
					// PM
					if (isSessionWorking(13))
					{
						writer.WriteAttributeString("PM", writeValue(possibleMarks[1]));
					}
					else
					{
						writer.WriteAttributeString("PM", string.Empty);
					}
					
					writer.WriteEndElement();
				}

				// if data should be shown as percentages the week total MUST be 100%
				if (m_ReportParams.ShowDataAsNumbers == false)
				{
					// In percentage mode each session's possible figure is a share of the week, so
					// the total column is fixed at 100 rather than summed. This replaces whatever
					// was added up above.
					weekTotalAM = 100;					
					weekTotalPM = 100;
				}

				// add in all week total
				writer.WriteStartElement("Day");
				writer.WriteAttributeString("Name", "All Week");
				writer.WriteAttributeString("AM", writeValue(weekTotalAM));
				writer.WriteAttributeString("PM", writeValue(weekTotalPM));
				writer.WriteEndElement();

				writer.WriteEndElement();
			}
		}

		/// <summary>
		/// This sets up the attributes for the AM/PM sessions which are used by the XSL.
		/// </summary>
		/// <param name="writer"></param>
		private void generateDayDetails(XmlTextWriter writer)
		{
			// only do this if we have an expected pattern returned - should always be the case
			if (m_WeeklyPattern != null && m_WeeklyPattern.WeeklyPattern.Length == 14)
			{
				// There is one Day element per working day plus a final one for the All Week
				// column. The count must equal the Day elements under Days.
				writer.WriteStartElement("DayDetails");
	
				if (isDayWorking(0)) // mon
				{
					writer.WriteStartElement("Day");
					// AM
					writer.WriteAttributeString("AM", "AM");
					// PM
					writer.WriteAttributeString("PM", "PM");
					writer.WriteEndElement();
				}

				if (isDayWorking(2)) // tues
				{
					writer.WriteStartElement("Day");
					// AM
					writer.WriteAttributeString("AM", "AM");
					// PM
					writer.WriteAttributeString("PM", "PM");
					writer.WriteEndElement();
				}

				if (isDayWorking(4)) // wed
				{
					writer.WriteStartElement("Day");
					// AM
					writer.WriteAttributeString("AM", "AM");
					// PM
					writer.WriteAttributeString("PM", "PM");
					writer.WriteEndElement();
				}

				if (isDayWorking(6)) // thurs
				{
					writer.WriteStartElement("Day");
					// AM
					writer.WriteAttributeString("AM", "AM");
					// PM
					writer.WriteAttributeString("PM", "PM");
					writer.WriteEndElement();
				}

				if (isDayWorking(8)) // fri
				{
					writer.WriteStartElement("Day");
					// AM
					writer.WriteAttributeString("AM", "AM");
					// PM
					writer.WriteAttributeString("PM", "PM");
					writer.WriteEndElement();
				}

				if (isDayWorking(10)) // sat
				{
					writer.WriteStartElement("Day");
					// AM
					writer.WriteAttributeString("AM", "AM");
					// PM
					writer.WriteAttributeString("PM", "PM");
					writer.WriteEndElement();
				}

				if (isDayWorking(12)) // sun
				{
					writer.WriteStartElement("Day");
					// AM
					writer.WriteAttributeString("AM", "AM");
					// PM
					writer.WriteAttributeString("PM", "PM");
					writer.WriteEndElement();
				}

				// This element is written unconditionally for the All Week column, which always
				// appears.
				writer.WriteStartElement("Day");
				// AM
				writer.WriteAttributeString("AM", "AM");
				// PM
				writer.WriteAttributeString("PM", "PM");
				writer.WriteEndElement();

				writer.WriteEndElement();
			}
		}

		/// <summary>
		/// Returns an array of 2 for AM and PM possible session marks for each day.
		/// </summary>
		/// <param name="dayoftheweek">Sunday = 1 ... Saturday = 7</param>
		/// <returns></returns>
		private double[] returnPossibleSessionMarks(int dayoftheweek)
		{
			// this will hold the values to return
			double[] values = new double[2];

			// loop through possible session marks, set values if dayoftheweek is what we want
			foreach (DayOfWeekSummary possiblemarks in m_PossibleSessions.Value)
			{
				// DayOfWeek is converted to an integer and compared against Sunday = 1 … Saturday
				// = 7.
				if (dayoftheweek == Convert.ToInt32(possiblemarks.DayOfWeek))
				{
					// If no row matches, both values stay 0, so a missing day counts as zero
					// possible sessions.
					values[0] = possiblemarks.AMPossible;
					values[1] = possiblemarks.PMPossible;
					// The first row for a day wins, and any duplicates for that day are ignored.
					break;
				} // end of if block
			} // end of foreach block 

			return values;
		} // end of method returnPossibleSessionMarks

		/// <summary>
		/// Is the day working.
		/// </summary>
		/// <param name="dayofweek">Mon = 0 to Sun = 12, index of the day's AM session</param>
		/// <returns></returns>
		private bool isDayWorking(int dayofweek)
		{
			// if either session AM or session PM is working then a day is working
			// MA | MP | TA | TP | WA | WP | HA | HP | FA | FP | SA | SP | UA | UP |
			//  0    1    2    3    4    5    6    7    8    9   10   11   12   13
			if (m_WeeklyPattern != null && (m_WeeklyPattern.WeeklyPattern.Substring(dayofweek, 1) == "S" || m_WeeklyPattern.WeeklyPattern.Substring(dayofweek + 1, 1) == "S"))
			{
				// dayofweek must be the even AM index (0, 2, … 12), because index + 1 is read as
				// the PM session. An odd value would pair PM with the next day's AM.
				return true;
			}
			else
			{
				return false;
			} // end of if block
		} // end of method isDayWorking
		
		/// <summary>
		/// Is the session working.
		/// </summary>
		/// <param name="session">session 0 to 13</param>
		/// <returns></returns>
		private bool isSessionWorking(int session)
		{
			// this is used to determine, for a given working day whether a session is working or not

			if (m_WeeklyPattern.WeeklyPattern.Substring(session, 1) == "S")
			{
				// Only the character "S" counts as working. Any other character, in any case,
				// means the session is not working.
				return true;
			}
			else
			{
				return false;
			} // end of if block
		} // end of method isSessionWorking

		/// <summary>
		/// writeParameters(), This method handles the writing out the XML required for the search params and scope used by the report.
		/// </summary>
		/// <param name="writer"></param>
		private void writeParameters(XmlTextWriter writer)
		{
			// write the xml
			writer.WriteStartElement("Parameter");
			// Dates are fixed to dd/MM/yyyy for display, so 3 March 2008 is written as
			// "03/03/2008", whatever the culture.
			writer.WriteAttributeString("StartDate", m_ReportParams.DateRange.StartDate.ToString("dd/MM/yyyy"));
			writer.WriteAttributeString("EndDate", m_ReportParams.DateRange.EndDate.ToString("dd/MM/yyyy"));
			writer.WriteAttributeString("Title", m_ReportParams.ReportTitle.ToString());
			writer.WriteAttributeString("ShowHouse", AttendanceCache.Instance.AtwSetup.ShowHouseAfterNameAttribute.ToString());
			// Despite the attribute name, this holds the chosen mark categories, not the group
			// scope.
			writer.WriteAttributeString("ScopeSelected", sessionsSelected());
			writer.WriteEndElement();
		} // end of method writeParameters

		/// <summary>
		/// Write out marks for the missing marks report info.
		/// </summary>
		/// <param name="missingMarks"></param>
		/// <param name="writer"></param>
		private void writeMissingMarks(ATWReportGroups missingMarks, XmlTextWriter writer)
		{
			// value to output
			int missingMarkCount = 0;

			// assign value from params to our info object
			if (missingMarks.Count > 0)
			{
				// Only the first row is used, as a single count for the whole section.
				missingMarkCount = missingMarks[0].MissingMarkCount;
			} // end of if block

			// create xml nodes
			writer.WriteStartElement("MissingMarks");
			// write the value or an empty string
			if (missingMarkCount > 0)
			{
				// A zero count is written as an empty element, so the XSL can hide the line.
				writer.WriteString(missingMarkCount.ToString());
			}
			else
			{
				writer.WriteString(string.Empty);
			} // end of if block
			writer.WriteEndElement();
		} // end of method writeMissingMarks

		/// <summary>
		/// Prints the scope selected and the cohorts for the report.
		/// </summary>
		/// <param name="writer"></param>
		private void writeSelectedBrowserGroups(XmlTextWriter writer)
		{
			// Whole School is recognised by its description text. Any other wording is treated as
			// a group scope.
			if (m_ReportParams.DateRange.SelectedScope.Description == "Whole School")
			{
				writer.WriteAttributeString("Scope", m_ReportParams.DateRange.SelectedScope.Description);
			}
			else
			{
				// get the scope selected for the title
				StringBuilder sb = new StringBuilder();
				// scope
				sb.Append(m_ReportParams.DateRange.SelectedScope.Description.ToString() + SPACE);

				// if selected browser groups have been passed in
				if (m_ReportParams.DateRange.SelectedBrowserGroups is ATWBaseGroups)
				{
					// The result is the scope description, two spaces, then the short names joined
					// with "+". For example, "Year  7A+7B". The final "+" is trimmed off.
					foreach (ATWBaseGroup item in m_ReportParams.DateRange.SelectedBrowserGroups)
					{
						sb.Append(item.ShortName + "+");
					} // end of foreach block 
					// add cohorts but trim off last +
					writer.WriteAttributeString("Scope", sb.ToString().TrimEnd('+'));
				} // end of if block 
			} // end of if block 
		} // end of method writeSelectedBrowserGroups

		/// <summary>
		/// Writes the mark value.
		/// </summary>
		/// <param name="mark"></param>
		private string writeValue(double mark)
		{
			// show marks without a decimal
			if (m_ReportParams.ShowDataAsNumbers)
			{
				// Numbers use the default ToString, so 12 is written as "12". Fractional values
				// still show their decimals.
				return mark.ToString();
			}
			else // show marks with a decimal
			{
				// Percentages always show one decimal place, for example 87.456 becomes "87.5" and
				// 100 becomes "100.0".
				return mark.ToString("0.0");
			} // end of if block
		} // end of method writeValue

		#endregion Private Methods
	} // end of class GroupAnalysisBySessionInWeekProcess 
} // end of namespace Symetro.Processes
