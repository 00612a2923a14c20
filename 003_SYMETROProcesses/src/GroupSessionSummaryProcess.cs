/*
 * Builds the Group Session Summary attendance report as XML for an embedded XSL layout. Populate
 * runs a stored procedure over the selected date range and scope. It then fills either one
 * combined per-group collection or separate girls and boys collections, plus a collection of
 * groups that have missing marks. GenerateXml walks the groups selected in the parameters and
 * writes the detail rows whose BaseGroupID matches each one, then a Parameters block. State passes
 * through fields, so Populate must run before GenerateXml, and PredefinedReports must run before
 * PredefinedReport.
 */
namespace SYMETRO.Processes{
	using System;
	using System.Data;
	using System.Xml;
	using System.Xml.Xsl;
	using System.IO;
	using System.Reflection;
	using System.Runtime.CompilerServices;

	using SYMETRO.Entities;


	/// <summary>
	/// Overrides the data loading, XML writing and layout lookup of ATWAbstractXMLReport, keeping
	/// results in instance fields between those calls.
	/// </summary>
	internal sealed class GroupSessionSummaryProcess : ATWAbstractXMLReport
	{
		#region Local Variables

		/// <summary>
		/// Combined per-group totals, assigned only when ShowSeparately is false; a separate-mode
		/// Populate leaves whatever it held before.
		/// </summary>
		private GroupSessionSummaryDetailCollection		m_GroupSessionSummaryDetailCollection	= null;
		/// <summary>
		/// Per-group totals read from table 0 when girls and boys are reported separately.
		/// </summary>
		private GroupSessionSummaryDetailCollection		m_GroupSessionSummaryDetailCollectionGirls	= null;
		/// <summary>
		/// Per-group totals read from table 1 when girls and boys are reported separately.
		/// </summary>
		private GroupSessionSummaryDetailCollection		m_GroupSessionSummaryDetailCollectionBoys	= null;
		/// <summary>
		/// Groups with missing marks, recreated on every Populate; filled from table 1 in combined
		/// mode and table 2 in separate mode.
		/// </summary>
		private ATWReportGroups							m_ATWReportGroups	= null;
		private SchoolProspectusAnalysisParams			m_ReportParams	= null;
		/// <summary>
		/// Sum of MissingMarkCount across m_ATWReportGroups, reset to zero on each Populate; it
		/// only selects the singular or plural status message.
		/// </summary>
		private int m_TotalMissingMarks;
		private string m_ReportNames;
		/// <summary>
		/// Stylesheet file name set by PredefinedReports and read by PredefinedReport to build the
		/// resource name.
		/// </summary>
		private string m_Reports;
		
		#endregion
	
		#region Constants

		/// <summary>
		/// Stored procedure named through the DatabaseCommandAttribute on Populate, which
		/// createDatabaseCommandFromAttribute builds the command from.
		/// </summary>
		private const string	GROUP_SESSION_SUMMARY = "symetro.att_pix_Group_Session_Summary_Report";

		private const string	REPORT_NAME	= "Group Session Summary";
		private const string	XSL_NAME	= "GroupSessionSummary.xsl";
		private const string	NO_RECORDS_EXIST = "No records found for the selected scope.";

		private const string MSG_MISSING_MARKS	= "Missing marks have been found";
		private const string MSG_MISSING_MARK	= "Missing mark has been found";
		private const string MSG_INVALID_NUMBER_OF_TABLES		   = "Invalid number of tables returned from database.";

		/// <summary>
		/// The indexes overlap because the two result layouts differ: combined mode returns group
		/// totals (0) and missing marks (1), and separate mode returns girls (0), boys (1) and
		/// missing marks (2).
		/// </summary>
		private const int	TABLE_GROUP_INFO			= 0;
		private const int	TABLE_GROUP_GIRLS_INFO		= 0;
		private const int	TABLE_GROUP_BOYS_INFO		= 1;
		private const int	TABLE_MISSING_MARKS			= 1;
		private const int	TABLE_MISSING_MARKS_SEPERATELY	= 2;
		
		
		/// <summary>
		/// A table count that does not match the mode throws InvalidOperationException before any
		/// collection field is replaced.
		/// </summary>
		private const int	EXPECTED_TABLE_COUNT_SEPARATE	   = 3;
		private const int	EXPECTED_TABLE_COUNT_WHOLE	       = 2;
		
		#endregion
		
		#region Class Constructor
		public GroupSessionSummaryProcess()
		{
			
		}
		#endregion

		#region Properties
		/// <summary>
		/// Exposes only the combined collection; the girls and boys collections have no accessor
		/// here.
		/// </summary>
		public GroupSessionSummaryDetailCollection GroupSessionSummaryDetailCollection
		{
			get {return m_GroupSessionSummaryDetailCollection;}
		}

		public ATWReportGroups ATWReportGroups
		{
			get {return m_ATWReportGroups;}
		}
		
		public SchoolProspectusAnalysisParams SchoolProspectusAnalysisParams
		{
			get {return m_ReportParams;}
		}
		#endregion

		#region Overridden Methods

		[MethodImpl(MethodImplOptions.NoInlining)]
		[DatabaseCommandCreator.DatabaseCommandAttribute(GROUP_SESSION_SUMMARY)]
		public override bool Populate()
		{
			string scopeXml = null;
			
			// Kept in a field because GenerateXml and writeParameters read the same parameters
			// after Populate returns.
			m_ReportParams = ReportParams as SchoolProspectusAnalysisParams;
			
			DateRangeAndScope selectionXML = m_ReportParams.DateRange;
			// DateRange is a reference type, so this flag stays set on the object held in
			// m_ReportParams after Populate returns.
			selectionXML.SessionsOnly = true;

			if (selectionXML != null)
			{
				// The scope travels to the procedure as the XML text in @scope_xml.
				scopeXml = selectionXML.ToXML().OuterXml;
			}
			
			using (IDbCommand command = createDatabaseCommandFromAttribute())
			{
				command.CommandType = CommandType.StoredProcedure;
				// ADO.NET counts CommandTimeout in seconds, so this allows 500 seconds instead of
				// the 30-second default.
				command.CommandTimeout = 500;
				// "T" requests gender-split results and "F" combined ones, and this must agree
				// with the branch below, which expects 3 or 2 tables.
				addCommandParameter(command, "@Gender", m_ReportParams.ShowSeparately?"T":"F");
				addCommandParameter(command, "@scope_xml", scopeXml);
				// retrieve the data
				using (DataSet dataSet = Cache.CurrentDatabase.RetrieveDataSet(command))
				{
				
					if (m_ReportParams.ShowSeparately == false)
					{
						// ensure dataset has correct number of tables
						if (dataSet.Tables.Count != EXPECTED_TABLE_COUNT_WHOLE)
						{
							throw new InvalidOperationException(MSG_INVALID_NUMBER_OF_TABLES);
						}

						//Create a new collection of Attendance Groups and give a status message if there are missing marks.
						m_ATWReportGroups = new ATWReportGroups();
						m_TotalMissingMarks = 0;
					
						// When no group has missing marks, the groups collection stays empty but
						// is still assigned, and no status message is shown.
						if(dataSet.Tables[TABLE_MISSING_MARKS].Rows.Count > 0)
						{
							// populate the collection
							m_ATWReportGroups.Populate(dataSet.Tables[TABLE_MISSING_MARKS], InformationDomainEnum.Attendance);

							// For example, groups with 2 and 0 missing marks total 2, which gives
							// the plural message; exactly 1 gives the singular message.
							foreach(ATWReportGroup reportGroup in m_ATWReportGroups)
							{
								m_TotalMissingMarks += reportGroup.MissingMarkCount;
							}
							if(m_TotalMissingMarks == 1)
							{
							    Cache.StatusMessage(MSG_MISSING_MARK, UserMessageEventEnum.Information);
							}
							else if(m_TotalMissingMarks > 1)
							{
								Cache.StatusMessage(MSG_MISSING_MARKS, UserMessageEventEnum.Information);
							}
						}

						m_GroupSessionSummaryDetailCollection = new GroupSessionSummaryDetailCollection();
						// An empty totals table ends Populate with false after the status message,
						// even when a missing-marks message has already been shown.
						if (dataSet.Tables[TABLE_GROUP_INFO].Rows.Count > 0)
						{
							m_GroupSessionSummaryDetailCollection.Populate(dataSet.Tables[TABLE_GROUP_INFO], InformationDomainEnum.Attendance);
						}
						else
						{
							Cache.StatusMessage(NO_RECORDS_EXIST, UserMessageEventEnum.Information);
							return false;
						}
					
						// Both collections were created just above, so this expression evaluates
						// to true.
						return (m_GroupSessionSummaryDetailCollection != null && m_ATWReportGroups != null);
					}
					else if(m_ReportParams.ShowSeparately == true)
					{
						// ensure dataset has correct number of tables
						if (dataSet.Tables.Count != EXPECTED_TABLE_COUNT_SEPARATE)
						{
							throw new InvalidOperationException(MSG_INVALID_NUMBER_OF_TABLES);
						}
						
						//Create a new collection of Attendance Groups and give a status message if there are missing marks.
						m_ATWReportGroups = new ATWReportGroups();
						m_TotalMissingMarks = 0;

						// The missing-marks handling matches the combined branch and differs only
						// in reading table 2.
						if(dataSet.Tables[TABLE_MISSING_MARKS_SEPERATELY].Rows.Count > 0)
						{
							// populate the collection
							m_ATWReportGroups.Populate(dataSet.Tables[TABLE_MISSING_MARKS_SEPERATELY], InformationDomainEnum.Attendance);

							foreach(ATWReportGroup reportGroup in m_ATWReportGroups)
							{
								m_TotalMissingMarks += reportGroup.MissingMarkCount;
							}
							if(m_TotalMissingMarks == 1)
							{
								Cache.StatusMessage(MSG_MISSING_MARK, UserMessageEventEnum.Information);
							}
							else if(m_TotalMissingMarks > 1)
							{
								Cache.StatusMessage(MSG_MISSING_MARKS, UserMessageEventEnum.Information);
							}
						}
					
						m_GroupSessionSummaryDetailCollectionGirls = new GroupSessionSummaryDetailCollection();
						// An empty girls table is not an error by itself; the collection then
						// stays empty.
						if (dataSet.Tables[TABLE_GROUP_GIRLS_INFO].Rows.Count > 0)
						{
							m_GroupSessionSummaryDetailCollectionGirls.Populate(dataSet.Tables[TABLE_GROUP_GIRLS_INFO], InformationDomainEnum.Attendance);
						}
						
						m_GroupSessionSummaryDetailCollectionBoys = new GroupSessionSummaryDetailCollection();
						if (dataSet.Tables[TABLE_GROUP_BOYS_INFO].Rows.Count > 0)
						{
							m_GroupSessionSummaryDetailCollectionBoys.Populate(dataSet.Tables[TABLE_GROUP_BOYS_INFO], InformationDomainEnum.Attendance);
						}
						else if(dataSet.Tables[TABLE_GROUP_BOYS_INFO].Rows.Count == 0 && dataSet.Tables[TABLE_GROUP_GIRLS_INFO].Rows.Count == 0)
						{
							// This is reached only when both gender tables are empty; an empty
							// boys table with girls present falls through and returns true.
							Cache.StatusMessage(NO_RECORDS_EXIST, UserMessageEventEnum.Information);
							return false;
						}
						// Both gender collections were assigned above, so this is true whenever it
						// is reached.
						return ((m_GroupSessionSummaryDetailCollectionGirls != null || m_GroupSessionSummaryDetailCollectionBoys != null)
							&& m_ATWReportGroups != null);
					}
				}
			}
			// Reached only when neither ShowSeparately comparison above matched.
			return true;
		}

		/// <summary>
		/// Offers exactly one report name and records XSL_NAME in m_Reports as a side effect that
		/// PredefinedReport depends on.
		/// </summary>
		public override string[] PredefinedReports()
		{
			string[] retvals = null;
			m_ReportNames = null;
			m_Reports = null;
			m_ReportNames = REPORT_NAME;
			m_Reports = XSL_NAME;
			retvals = new string[] { m_ReportNames };
			return retvals;
		}

		/// <summary>
		/// Loads the embedded layout whatever the index is, since only one report is offered. With
		/// XSL_NAME the resource name is "SYMETRO.Processes.Reports.GroupSessionSummary.xsl".
		/// Renaming the file or its namespace folder breaks this lookup.
		/// </summary>
		public override XslTransform PredefinedReport(int iIndex)
		{
			Assembly assembly = this.GetType().Assembly;

			// If m_Reports has not been set, or the name matches no embedded resource,
			// GetManifestResourceStream returns null.
			Stream stream = assembly.GetManifestResourceStream("SYMETRO.Processes.Reports."+m_Reports);

			XslTransform xslt = new XslTransform();
			// With a null resolver, xsl:import and xsl:include cannot be resolved, so the
			// stylesheet must be self-contained; the assembly's evidence governs what the
			// transform may do.
			xslt.Load(new XmlTextReader(stream), null, assembly.Evidence);
			return xslt;
		}

		#endregion                

		#region Generate XML

		public override void GenerateXml(XmlTextWriter writer) 
		{
			// The output shape is Header > Groups > Group*, and each Group holds GroupName plus
			// matching detail blocks; Parameters follows Groups inside Header.
			writer.WriteStartElement("Header");
			writer.WriteStartElement("Groups");

				// Output order follows SelectedBrowserGroups, and a selected group with no
				// matching detail row still gets a Group element containing only its name.
				foreach(SYMETRO.Entities.ATWBaseGroup atwBaseGroup in m_ReportParams.DateRange.SelectedBrowserGroups) 
				{
					writer.WriteStartElement("Group");
					writer.WriteStartElement("GroupName");
					writer.WriteString(atwBaseGroup.ShortName);
					writer.WriteEndElement();

					if (m_ReportParams.ShowSeparately == false)
					{
					
						// Each group scans the whole collection, and every row with a matching
						// BaseGroupID writes its own GroupInformation element, so duplicate IDs
						// give repeated blocks.
						foreach (GroupSessionSummaryDetail groupSessionSummary in m_GroupSessionSummaryDetailCollection)
						{
							if (groupSessionSummary.BaseGroupID == atwBaseGroup.BaseGroupID)
							{
								writer.WriteStartElement("GroupInformation");
								writer.WriteStartElement("Attendances");
								writer.WriteString(groupSessionSummary.Present.ToString());
								writer.WriteEndElement();
								writer.WriteStartElement("AttendancesPercent");
								// "0.00" rounds to two places using the current culture's
								// separator, e.g. 93.456 becomes "93.46".
								writer.WriteString(groupSessionSummary.PercentPresent.ToString("0.00"));						
								writer.WriteEndElement();
								writer.WriteStartElement("Authorised");
								writer.WriteString(groupSessionSummary.Authorised.ToString());						
								writer.WriteEndElement();
								writer.WriteStartElement("AuthorisedPercent");
								writer.WriteString(groupSessionSummary.PercentAuthorised.ToString("0.00"));						
								writer.WriteEndElement();
								writer.WriteStartElement("Unauthorised");
								writer.WriteString(groupSessionSummary.Unauthorised.ToString());						
								writer.WriteEndElement();
								writer.WriteStartElement("UnauthorisedPercent");
								writer.WriteString(groupSessionSummary.PercentUnauthorised.ToString("0.00"));						
								writer.WriteEndElement();
								writer.WriteStartElement("Possible");
								writer.WriteString(groupSessionSummary.PossibleAttendance.ToString());						
								writer.WriteEndElement();
								writer.WriteStartElement("AEA");
								writer.WriteString(groupSessionSummary.AEA.ToString());						
								writer.WriteEndElement();
								writer.WriteStartElement("AEAPercent");
								writer.WriteString(groupSessionSummary.PercentAEA.ToString("0.00"));						
								writer.WriteEndElement();
								writer.WriteStartElement("LatesBefore");
								writer.WriteString(groupSessionSummary.LateBeforeRegClosed.ToString());						
								writer.WriteEndElement();
								writer.WriteStartElement("LatesBeforePercent");
								writer.WriteString(groupSessionSummary.LateBeforeRegClosedPercentage.ToString("0.00"));						
								writer.WriteEndElement();
								writer.WriteStartElement("LatesAfter");
								writer.WriteString(groupSessionSummary.LateAfterRegClosed.ToString());						
								writer.WriteEndElement();
								writer.WriteStartElement("LatesAfterPercent");
								writer.WriteString(groupSessionSummary.LateAfterRegClosedPercentage.ToString("0.00"));						
								writer.WriteEndElement();
								writer.WriteStartElement("Unexplained");
								writer.WriteString(groupSessionSummary.UnexplainedAbsences.ToString());						
								writer.WriteEndElement();
								writer.WriteStartElement("UnexplainedPercent");
								writer.WriteString(groupSessionSummary.UnexplainedAbsencesPercentage.ToString("0.00"));						
								writer.WriteEndElement();
								writer.WriteStartElement("GroupMissingMarks");
								// The combined block names its count GroupMissingMarks, while the
								// gender blocks use GirlsMissingMarks and BoysMissingMarks; the
								// XSL must match these names.
								writer.WriteString(groupSessionSummary.MissingMarks.ToString());						
								writer.WriteEndElement();
								writer.WriteEndElement();
							}
						}
					}
					else if(m_ReportParams.ShowSeparately == true)
					{
						// Matching works as in combined mode, but the wrapper is GirlsInformation;
						// the child element names are the same apart from the missing-marks one.
						foreach (GroupSessionSummaryDetail groupSessionSummaryGirls in m_GroupSessionSummaryDetailCollectionGirls)
						{
							if (groupSessionSummaryGirls.BaseGroupID == atwBaseGroup.BaseGroupID)
							{
								writer.WriteStartElement("GirlsInformation");
								writer.WriteStartElement("Attendances");
								writer.WriteString(groupSessionSummaryGirls.Present.ToString());
								writer.WriteEndElement();
								writer.WriteStartElement("AttendancesPercent");
								writer.WriteString(groupSessionSummaryGirls.PercentPresent.ToString("0.00"));						
								writer.WriteEndElement();
								writer.WriteStartElement("Authorised");
								writer.WriteString(groupSessionSummaryGirls.Authorised.ToString());						
								writer.WriteEndElement();
								writer.WriteStartElement("AuthorisedPercent");
								writer.WriteString(groupSessionSummaryGirls.PercentAuthorised.ToString("0.00"));						
								writer.WriteEndElement();
								writer.WriteStartElement("Unauthorised");
								writer.WriteString(groupSessionSummaryGirls.Unauthorised.ToString());						
								writer.WriteEndElement();
								writer.WriteStartElement("UnauthorisedPercent");
								writer.WriteString(groupSessionSummaryGirls.PercentUnauthorised.ToString("0.00"));						
								writer.WriteEndElement();
								writer.WriteStartElement("Possible");
								writer.WriteString(groupSessionSummaryGirls.PossibleAttendance.ToString());						
								writer.WriteEndElement();
								writer.WriteStartElement("AEA");
								writer.WriteString(groupSessionSummaryGirls.AEA.ToString());						
								writer.WriteEndElement();
								writer.WriteStartElement("AEAPercent");
								writer.WriteString(groupSessionSummaryGirls.PercentAEA.ToString("0.00"));						
								writer.WriteEndElement();
								writer.WriteStartElement("LatesBefore");
								writer.WriteString(groupSessionSummaryGirls.LateBeforeRegClosed.ToString());						
								writer.WriteEndElement();
								writer.WriteStartElement("LatesBeforePercent");
								writer.WriteString(groupSessionSummaryGirls.LateBeforeRegClosedPercentage.ToString("0.00"));						
								writer.WriteEndElement();
								writer.WriteStartElement("LatesAfter");
								writer.WriteString(groupSessionSummaryGirls.LateAfterRegClosed.ToString());						
								writer.WriteEndElement();
								writer.WriteStartElement("LatesAfterPercent");
								writer.WriteString(groupSessionSummaryGirls.LateAfterRegClosedPercentage.ToString("0.00"));						
								writer.WriteEndElement();
								writer.WriteStartElement("Unexplained");
								writer.WriteString(groupSessionSummaryGirls.UnexplainedAbsences.ToString());						
								writer.WriteEndElement();
								writer.WriteStartElement("UnexplainedPercent");
								writer.WriteString(groupSessionSummaryGirls.UnexplainedAbsencesPercentage.ToString("0.00"));						
								writer.WriteEndElement();
								writer.WriteStartElement("GirlsMissingMarks");
								writer.WriteString(groupSessionSummaryGirls.MissingMarks.ToString());						
								writer.WriteEndElement();
								writer.WriteEndElement();
							}
						}
					
						// Boys blocks are written after girls blocks within the same Group, under
						// a BoysInformation wrapper.
						foreach (GroupSessionSummaryDetail groupSessionSummaryBoys in m_GroupSessionSummaryDetailCollectionBoys)
						{
							if (groupSessionSummaryBoys.BaseGroupID == atwBaseGroup.BaseGroupID)
							{
								writer.WriteStartElement("BoysInformation");
								writer.WriteStartElement("Attendances");
								writer.WriteString(groupSessionSummaryBoys.Present.ToString());
								writer.WriteEndElement();
								writer.WriteStartElement("AttendancesPercent");
								writer.WriteString(groupSessionSummaryBoys.PercentPresent.ToString("0.00"));						
								writer.WriteEndElement();
								writer.WriteStartElement("Authorised");
								writer.WriteString(groupSessionSummaryBoys.Authorised.ToString());						
								writer.WriteEndElement();
								writer.WriteStartElement("AuthorisedPercent");
								writer.WriteString(groupSessionSummaryBoys.PercentAuthorised.ToString("0.00"));						
								writer.WriteEndElement();
								writer.WriteStartElement("Unauthorised");
								writer.WriteString(groupSessionSummaryBoys.Unauthorised.ToString());						
								writer.WriteEndElement();
								writer.WriteStartElement("UnauthorisedPercent");
								writer.WriteString(groupSessionSummaryBoys.PercentUnauthorised.ToString("0.00"));						
								writer.WriteEndElement();
								writer.WriteStartElement("Possible");
								writer.WriteString(groupSessionSummaryBoys.PossibleAttendance.ToString());						
								writer.WriteEndElement();
								writer.WriteStartElement("AEA");
								writer.WriteString(groupSessionSummaryBoys.AEA.ToString());						
								writer.WriteEndElement();
								writer.WriteStartElement("AEAPercent");
								writer.WriteString(groupSessionSummaryBoys.PercentAEA.ToString("0.00"));						
								writer.WriteEndElement();
								writer.WriteStartElement("LatesBefore");
								writer.WriteString(groupSessionSummaryBoys.LateBeforeRegClosed.ToString());						
								writer.WriteEndElement();
								writer.WriteStartElement("LatesBeforePercent");
								writer.WriteString(groupSessionSummaryBoys.LateBeforeRegClosedPercentage.ToString("0.00"));						
								writer.WriteEndElement();
								writer.WriteStartElement("LatesAfter");
								writer.WriteString(groupSessionSummaryBoys.LateAfterRegClosed.ToString());						
								writer.WriteEndElement();
								writer.WriteStartElement("LatesAfterPercent");
								writer.WriteString(groupSessionSummaryBoys.LateAfterRegClosedPercentage.ToString("0.00"));						
								writer.WriteEndElement();
								writer.WriteStartElement("Unexplained");
								writer.WriteString(groupSessionSummaryBoys.UnexplainedAbsences.ToString());						
								writer.WriteEndElement();
								writer.WriteStartElement("UnexplainedPercent");
								writer.WriteString(groupSessionSummaryBoys.UnexplainedAbsencesPercentage.ToString("0.00"));						
								writer.WriteEndElement();
								writer.WriteStartElement("BoysMissingMarks");
								writer.WriteString(groupSessionSummaryBoys.MissingMarks.ToString());						
								writer.WriteEndElement();
								writer.WriteEndElement();
							}
						}
					}
					// Closes the Group element opened for this selected group.
					writer.WriteEndElement();
				}
				// Closes Groups before Parameters is written, so Parameters is a sibling of Groups
				// under Header.
				writer.WriteEndElement();


			writeParameters(writer);
			// Closes Header, the outermost element this method writes.
			writer.WriteEndElement();
		}

		private void writeParameters(XmlTextWriter writer)
		{
			writer.WriteStartElement("Parameters");
			writer.WriteStartElement("ReportTitle");
			// Values come from the parameters Populate stored, so calling this before Populate has
			// no parameters to read.
			writer.WriteString(m_ReportParams.ReportTitle);
			writer.WriteEndElement();
			writer.WriteStartElement("ShowHouseName");
			// A global setup flag rather than a report parameter, written as its ToString text.
			writer.WriteString(AttendanceCache.Instance.AtwSetup.ShowHouseAfterName.ToString());
			writer.WriteEndElement();
			writer.WriteStartElement("SelectedScope");
			// The scope code and description are written as separate elements so the layout can
			// use either one.
			writer.WriteString(m_ReportParams.DateRange.SelectedScope.Code);
			writer.WriteEndElement();
			writer.WriteStartElement("SelectedScopeDescription");
			writer.WriteString(m_ReportParams.DateRange.SelectedScope.Description);
			writer.WriteEndElement();
			writer.WriteStartElement("Period");
			writer.WriteStartElement("Start");
			// Each period end gets the short date plus the first two characters of its session
			// type description, e.g. "PM session" gives "PM"; a description shorter than two
			// characters makes Substring throw.
			writer.WriteString(m_ReportParams.DateRange.StartDateToShortString + " " + m_ReportParams.DateRange.StartSessionTypeAttribute.Value.Description.Substring(0,2));
			writer.WriteEndElement();
			writer.WriteStartElement("End");
			writer.WriteString(m_ReportParams.DateRange.EndDateToShortString + " " + m_ReportParams.DateRange.EndSessionTypeAttribute.Value.Description.Substring(0,2));
			writer.WriteEndElement();
			writer.WriteEndElement();
			writer.WriteStartElement("ShowBoysAndGirlsSeparately");
			// Written as text so the layout can choose between the combined and the gender-split
			// columns.
			writer.WriteString(m_ReportParams.ShowSeparately.ToString());
			writer.WriteEndElement();
			
			writer.WriteEndElement();
		}


		#endregion
	}
}
