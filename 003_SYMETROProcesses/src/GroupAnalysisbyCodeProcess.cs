/*
 * Builds the "Group Analysis by Code" attendance report. Populate runs one stored procedure and
 * checks that it returned 7 result tables, or 13 when boys and girls are reported separately, then
 * loads the tables into per-group collections and raises status warnings. GenerateXml then writes
 * a Header element holding the code columns, per-group marks and code totals, followed by the key
 * to codes and the report parameters, and PredefinedReport supplies the XSL that turns this XML
 * into the printed report. Populate must run before GenerateXml, and PredefinedReports before
 * PredefinedReport, because each later call reads fields that the earlier one sets. All code loops
 * keep only session codes whose effective window contains the report's start or end date.
 */
using System;
using System.Data;
using System.Xml;
using System.Xml.Xsl;
using System.Reflection;
using SYMETRO.Entities;

namespace SYMETRO.Processes
{
	/// <summary>
	/// Report process whose fields are filled by Populate and read by the XML writers; the female
	/// fields are only assigned when boys and girls are reported separately.
	/// </summary>
	internal sealed class GroupAnalysisbyCodeProcess : ATWAbstractXMLReport
	{
		/// <summary>
		/// Groups from result table 0; their order sets the order of Group elements and the group
		/// names in the scope text.
		/// </summary>
		private ATWReportGroups m_GroupNames;
		/// <summary>
		/// Per-group figures for boys, and the only figures when the report is not split by gender;
		/// the writers read each entry's PossibleAttendance value.
		/// </summary>
		private GroupMarkAnalysiss m_PossibleAttendanceMale;
		private GroupMarkAnalysiss m_PossibleAttendanceFemale;
		private GroupMarkAnalysiss m_TotalAttendanceMale;
		private GroupMarkAnalysiss m_TotalAttendanceFemale;
		/// <summary>
		/// The female sets are only filled from tables 7 to 12, in split mode.
		/// </summary>
		private GroupMarkAnalysiss m_NotRequiredAttendanceFemale;
		private GroupMarkAnalysiss m_NotRequiredAttendanceMale;
		/// <summary>
		/// Per-code marks, looked up by base group ID and code text; each entry gives both a count
		/// and a percentage.
		/// </summary>
		private GroupAnalysisbyAttendanceCodeCollection m_AttendanceCodeMale;
		private GroupAnalysisbyAttendanceCodeCollection m_AttendanceCodeFemale;
		/// <summary>
		/// Totals across groups, looked up with base group ID 0 in the code-totals writers.
		/// </summary>
		private GroupAnalysisbyAttendanceCodeCollection m_TotalsMale;
		private GroupAnalysisbyAttendanceCodeCollection m_TotalsFemale;
		/// <summary>
		/// Built from the first row of the missing-marks table; Populate does not reset it, so with
		/// an empty table it keeps its previous value (null on a first run).
		/// </summary>
		private ATWReportGroup m_MissingMarksMale;
		private ATWReportGroup m_MissingMarksFemale;
		/// <summary>
		/// Session codes loaded in the constructor and walked by writeKeyToCodes.
		/// </summary>
		private SessionCodes m_KeyToCodes;
		private GroupReportParams m_ReportParams;
		/// <summary>
		/// Both set by PredefinedReports; m_Reports is the XSL file name that PredefinedReport
		/// appends to the resource prefix.
		/// </summary>
		private string m_ReportNames;
		private string m_Reports;

		/// <summary>
		/// Stored procedure name carried by the DatabaseCommand attribute on Populate.
		/// </summary>
		private const string GROUP_ANALYSIS_BY_CODE_REPORT_LOAD = "symetro.att_pix_Group_Analysis_by_Code_Report";
		private const string NO_RECORDS = "No records found for the selected scope.";
		private const string SCOPE_NULL = "Date Range and scope is null";

		private const string REPORT_NAME = "Group Analysis by Code";
		private const string XSL_NAME = "GroupAnalysisbyCode.xsl";

		private const string MISSING_MARKS_MESSAGE = "Missing marks have been found.";

		/// <summary>
		/// Result-set positions: table 0 holds group names, 1 to 6 the combined or male sets, and 7
		/// to 12 the female sets in split mode.
		/// </summary>
		private const int TABLE_GROUP_NAMES = 0;
		private const int TABLE_POSSIBLE_MALE = 1;
		private const int TABLE_TOTAL_MALE = 2;
		private const int TABLE_NOT_REQUIRED_MALE = 3;
		private const int TABLE_ATTENDANCE_MALE = 4;
		private const int TABLE_TOTALS_MALE = 5;
		private const int TABLE_MISSING_MARKS_MALE = 6;
		private const int TABLE_POSSIBLE_FEMALE = 7;
		private const int TABLE_TOTAL_FEMALE = 8;
		private const int TABLE_NOT_REQUIRED_FEMALE = 9;
		private const int TABLE_ATTENDANCE_FEMALE = 10;
		private const int TABLE_TOTALS_FEMALE = 11;
		private const int TABLE_MISSING_MARKS_FEMALE = 12;
		/// <summary>
		/// 7 tables cover indexes 0 to 6 for a combined report; 13 cover 0 to 12 when split by
		/// gender.
		/// </summary>
		private const int EXPECTED_TABLE_COUNT_FOR_GROUP = 7;
		private const int EXPECTED_TABLE_COUNT_FOR_GENDER = 13;

		private const string INVALID_TABLES_MESSAGE = "Invalid number of tables returned from database.";

		/// <summary>
		/// Fills the shared attendance cache first, because the session codes stored for the key to
		/// codes are read from that cache.
		/// </summary>
		public GroupAnalysisbyCodeProcess()
		{
			AttendanceCacheProcess.Instance.PopulateAttendanceCache();
			m_KeyToCodes = new SessionCodes();

			m_KeyToCodes = AttendanceCacheProcess.Instance.GetAllSessionCodes();
			m_KeyToCodes.GetDistinctCodes();
		}

		#region private properties
		/// <summary>
		/// Used by the group-mark writers and by writeParametersToXML to walk groups in result
		/// order.
		/// </summary>
		private ATWReportGroups GroupNames
		{
			get { return m_GroupNames; }
		}
		#endregion private properties

		#region public properties
		/// <summary>
		/// Read-only access to data loaded by Populate; each is null until Populate has assigned
		/// it.
		/// </summary>
		public GroupMarkAnalysiss PossibleAttendanceMale
		{
			get { return m_PossibleAttendanceMale; }
		}

		public GroupMarkAnalysiss PossibleAttendanceFemale
		{
			get { return m_PossibleAttendanceFemale; }
		}

		public GroupMarkAnalysiss TotalAttendanceMale
		{
			get { return m_TotalAttendanceMale; }
		}

		public GroupMarkAnalysiss TotalAttendanceFemale
		{
			get { return m_TotalAttendanceFemale; }
		}

		public GroupMarkAnalysiss NotRequiredAttendanceFemale
		{
			get { return m_NotRequiredAttendanceFemale; }
		}


		public GroupMarkAnalysiss NotRequiredAttendanceMale
		{
			get { return m_NotRequiredAttendanceMale; }
		}

		/// <summary>
		/// Wraps m_AttendanceCodeMale; the male writers test group membership and fetch per-code
		/// marks through it.
		/// </summary>
		public GroupAnalysisbyAttendanceCodeCollection MarksMale
		{
			get { return m_AttendanceCodeMale; }
		}

		public GroupAnalysisbyAttendanceCodeCollection MarksFemale
		{
			get { return m_AttendanceCodeFemale; }
		}

		public GroupAnalysisbyAttendanceCodeCollection TotalsMale
		{
			get { return m_TotalsMale; }
		}

		public GroupAnalysisbyAttendanceCodeCollection TotalsFemale
		{
			get { return m_TotalsFemale; }
		}

		public ATWReportGroup MissingMarksMale
		{
			get { return m_MissingMarksMale; }
		}

		public ATWReportGroup MissingMarksFemale
		{
			get { return m_MissingMarksFemale; }
		}		

		/// <summary>
		/// Codes stored by the constructor, filtered by date range in writeKeyToCodes.
		/// </summary>
		public SessionCodes KeyToCodes
		{
			get { return m_KeyToCodes; }
		}
		#endregion public properties

		#region ATWAbstractXMLReport members
		/// <summary>
		/// NoInlining keeps Populate from being inlined into its callers; the attribute beside it
		/// carries the stored procedure name for createDatabaseCommandFromAttribute.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[DatabaseCommandCreator.DatabaseCommandAttribute(GROUP_ANALYSIS_BY_CODE_REPORT_LOAD)]
		public override bool Populate()
		{
			// Stays null when there is no date range, and is passed as the scope parameter as it
			// stands.
			string parameterString = null;			


			// The rest of the method reads m_ReportParams directly, so ReportParams must be a
			// GroupReportParams that carries a DateRange.
			m_ReportParams = ReportParams as GroupReportParams;

			DateRangeAndScope dateparms = (DateRangeAndScope)m_ReportParams.DateRange;	
			// Set before serialising, so the scope XML sent to the procedure carries the
			// sessions-only flag.
			dateparms.SessionsOnly = true;	
			if (dateparms != null)
			{
				parameterString = dateparms.ToXML().OuterXml;
			}

            using (IDbCommand command = createDatabaseCommandFromAttribute())
            {
                command.CommandType = CommandType.StoredProcedure;
                // The timeout is 500 seconds, for a long-running stored procedure.
                command.CommandTimeout = 500;

                // Add the parameters
                DatabaseCommandCreator.addCommandParameter(command, "@scope_xml", parameterString);
                // Flags go as strings: the two display options as "1" or "0", the date-of-birth
                // restriction as "T" or "F".
                DatabaseCommandCreator.addCommandParameter(command, "@show_boys_and_girls_seperately", m_ReportParams.ShowGirlsandBoysSeperately ? "1" : "0");
                DatabaseCommandCreator.addCommandParameter(command, "@show_values_as_percentages", m_ReportParams.ShowPercentages ? "1" : "0");
				DatabaseCommandCreator.addCommandParameter(command, "@RestrictByDOB", m_ReportParams.RestrictByDOBRange ? "T" : "F");
				DatabaseCommandCreator.addCommandParameter(command, "@StartDateOfBirth", m_ReportParams.StartDateOfBirthAttribute);
				DatabaseCommandCreator.addCommandParameter(command, "@EndDateOfBirth", m_ReportParams.EndDateOfBirthAttribute);

                using (DataSet results = Cache.CurrentDatabase.RetrieveDataSet(command))
                {
                    // The table count must match the mode. A combined request needs exactly 7
                    // tables and a split request exactly 13; for example, a split request that
                    // gets 7 tables back throws before any field is replaced.
                    if (results.Tables.Count != EXPECTED_TABLE_COUNT_FOR_GROUP && !m_ReportParams.ShowGirlsandBoysSeperately)
                    {
                        throw new InvalidOperationException(INVALID_TABLES_MESSAGE);
                    }

                    if (results.Tables.Count != EXPECTED_TABLE_COUNT_FOR_GENDER && m_ReportParams.ShowGirlsandBoysSeperately)
                    {
                        throw new InvalidOperationException(INVALID_TABLES_MESSAGE);
                    }

    				// Each collection is created fresh and filled only when its table has rows, so
    				// an empty table leaves an empty collection rather than null.
    				m_GroupNames = new ATWReportGroups();
	    			if (results.Tables[TABLE_GROUP_NAMES].Rows.Count > 0)
		    		{
			    		m_GroupNames.Populate(results.Tables[TABLE_GROUP_NAMES], (InformationDomainEnum)InformationDomain.LessonMonitor);
				    }

                    m_PossibleAttendanceMale = new GroupMarkAnalysiss();
                    if (results.Tables[TABLE_POSSIBLE_MALE].Rows.Count > 0)
                    {
                        m_PossibleAttendanceMale.Populate(results.Tables[TABLE_POSSIBLE_MALE], (InformationDomainEnum)InformationDomain.LessonMonitor);
                    }

                    m_TotalAttendanceMale = new GroupMarkAnalysiss();
                    if (results.Tables[TABLE_TOTAL_MALE].Rows.Count > 0)
                    {
                        m_TotalAttendanceMale.Populate(results.Tables[TABLE_TOTAL_MALE], (InformationDomainEnum)InformationDomain.LessonMonitor);
                    }

                    m_NotRequiredAttendanceMale = new GroupMarkAnalysiss();
                    if (results.Tables[TABLE_NOT_REQUIRED_MALE].Rows.Count > 0)
                    {
                        m_NotRequiredAttendanceMale.Populate(results.Tables[TABLE_NOT_REQUIRED_MALE], (InformationDomainEnum)InformationDomain.LessonMonitor);
                    }

                    m_AttendanceCodeMale = new GroupAnalysisbyAttendanceCodeCollection();
                    if (results.Tables[TABLE_ATTENDANCE_MALE].Rows.Count > 0)
                    {
                        m_AttendanceCodeMale.Populate(results.Tables[TABLE_ATTENDANCE_MALE], (InformationDomainEnum)InformationDomain.LessonMonitor);
                    }

                    m_TotalsMale = new GroupAnalysisbyAttendanceCodeCollection();
                    if (results.Tables[TABLE_TOTALS_MALE].Rows.Count > 0)
                    {
                        m_TotalsMale.Populate(results.Tables[TABLE_TOTALS_MALE], (InformationDomainEnum)InformationDomain.LessonMonitor);
                    }

                    // Only the first row is read; it supplies the MissingMarkCount used by the
                    // warnings and the Parameters element.
                    if (results.Tables[TABLE_MISSING_MARKS_MALE].Rows.Count > 0)
                    {
                        m_MissingMarksMale = new ATWReportGroup(results.Tables[TABLE_MISSING_MARKS_MALE].Rows[0], (InformationDomainEnum)InformationDomain.LessonMonitor);
                    }

                    // Tables 7 to 12 exist only in split mode, so the female fields keep their
                    // earlier values otherwise.
                    if (m_ReportParams.ShowGirlsandBoysSeperately)
                    {
                        // populate the Female data
                        m_PossibleAttendanceFemale = new GroupMarkAnalysiss();
                        if (results.Tables[TABLE_POSSIBLE_FEMALE].Rows.Count > 0)
                        {
                            m_PossibleAttendanceFemale.Populate(results.Tables[TABLE_POSSIBLE_FEMALE], (InformationDomainEnum)InformationDomain.LessonMonitor);
                        }

                        m_TotalAttendanceFemale = new GroupMarkAnalysiss();
                        if (results.Tables[TABLE_TOTAL_FEMALE].Rows.Count > 0)
                        {
                            m_TotalAttendanceFemale.Populate(results.Tables[TABLE_TOTAL_FEMALE], (InformationDomainEnum)InformationDomain.LessonMonitor);
                        }

                        m_NotRequiredAttendanceFemale = new GroupMarkAnalysiss();
                        if (results.Tables[TABLE_NOT_REQUIRED_FEMALE].Rows.Count > 0)
                        {
                            m_NotRequiredAttendanceFemale.Populate(results.Tables[TABLE_NOT_REQUIRED_FEMALE], (InformationDomainEnum)InformationDomain.LessonMonitor);
                        }

                        m_AttendanceCodeFemale = new GroupAnalysisbyAttendanceCodeCollection();
                        if (results.Tables[TABLE_ATTENDANCE_FEMALE].Rows.Count > 0)
                        {
                            m_AttendanceCodeFemale.Populate(results.Tables[TABLE_ATTENDANCE_FEMALE], (InformationDomainEnum)InformationDomain.LessonMonitor);
                        }

                        m_TotalsFemale = new GroupAnalysisbyAttendanceCodeCollection();
                        if (results.Tables[TABLE_TOTALS_FEMALE].Rows.Count > 0)
                        {
                            m_TotalsFemale.Populate(results.Tables[TABLE_TOTALS_FEMALE], (InformationDomainEnum)InformationDomain.LessonMonitor);
                        }


                        if (results.Tables[TABLE_MISSING_MARKS_FEMALE].Rows.Count > 0)
                        {
                            m_MissingMarksFemale = new ATWReportGroup(results.Tables[TABLE_MISSING_MARKS_FEMALE].Rows[0], (InformationDomainEnum)InformationDomain.LessonMonitor);
                        }
                    }
                }
            }

			// No-records warning: in a combined report it fires when the male code table is empty;
			// in split mode it fires when either gender's code table is empty.
			if (! m_ReportParams.ShowGirlsandBoysSeperately)
			{
				if (m_AttendanceCodeMale != null && m_AttendanceCodeMale.Count <= 0)
				{
					Cache.StatusMessage(NO_RECORDS, UserMessageEventEnum.WarningMessage);
				}
			}
			else
			{
				if ((m_AttendanceCodeMale != null && m_AttendanceCodeMale.Count <= 0 ) ||
                    (m_AttendanceCodeFemale!=null && m_AttendanceCodeFemale.Count<=0))
				{
					Cache.StatusMessage(NO_RECORDS, UserMessageEventEnum.WarningMessage);
				}
			}

			// Missing-marks warning for a gender fires only when that gender has code marks and a
			// missing-mark count above zero; in split mode one gender is enough.
			if (! m_ReportParams.ShowGirlsandBoysSeperately)
			{
				if(( m_AttendanceCodeMale != null &&
					m_AttendanceCodeMale.Count > 0) &&
					( m_MissingMarksMale  != null &&
					m_MissingMarksMale.MissingMarkCount > 0 ))
				{
					Cache.StatusMessage(MISSING_MARKS_MESSAGE, UserMessageEventEnum.WarningMessage);
				}
			}
			else
			{
				if((( m_AttendanceCodeMale != null &&
					m_AttendanceCodeMale.Count > 0) &&
					( m_MissingMarksMale  != null &&
					m_MissingMarksMale.MissingMarkCount > 0 )) ||

					(( m_AttendanceCodeFemale != null &&
					m_AttendanceCodeFemale.Count > 0 )&&
					( m_MissingMarksFemale  != null &&
					m_MissingMarksFemale.MissingMarkCount > 0 )))
				{
					Cache.StatusMessage(MISSING_MARKS_MESSAGE, UserMessageEventEnum.WarningMessage);
				}
			}

			// Returns true when at least one code-mark row was loaded, for either gender in split
			// mode. For example, 0 male rows and 5 female rows return true, although the
			// no-records warning above was still raised.
			if (! m_ReportParams.ShowGirlsandBoysSeperately)
			{
				return ( m_AttendanceCodeMale != null && m_AttendanceCodeMale.Count > 0);
			}
			else
			{
				return (( m_AttendanceCodeMale != null && m_AttendanceCodeMale.Count > 0) ||( m_AttendanceCodeFemale!=null && m_AttendanceCodeFemale.Count>0));
			}
		}

		public override string[] PredefinedReports()
		{
			// Offers a single report and records its XSL file name for PredefinedReport.
			string[] reportList = null;
			m_ReportNames = null;
			m_Reports = null; 
			m_ReportNames = REPORT_NAME;
			m_Reports = XSL_NAME;

			reportList = new string[] { m_ReportNames };
			return reportList;
		}

		// The master XML file was retrieved from the Group Analysis by Code report.
		// We will now transform it into the one we require for this report
		public override XslTransform PredefinedReport(int iIndex)
		{
			// iIndex is not used; the XSL is read from the embedded resource
			// "SYMETRO.Processes.Reports." plus m_Reports, so PredefinedReports must run first to
			// set m_Reports.
			Assembly assem = this.GetType().Assembly;
			System.IO.Stream xslStream = assem.GetManifestResourceStream("SYMETRO.Processes.Reports." + m_Reports);

            XslTransform xslt = new XslTransform();
			// Loads the stylesheet with a null resolver and the assembly's evidence, so the
			// transform runs under that assembly's evidence.
			xslt.Load(new XmlTextReader(xslStream), null, assem.Evidence);
			return xslt;
		}

		public override void GenerateXml(XmlTextWriter writer)
		{
			// Male elements are written in both modes and female ones only in split mode;
			// KeyToCodes and Parameters follow as siblings after Header closes. The writers read
			// m_ReportParams and the collections, so Populate must have run first.
			writer.WriteStartElement("Header");
			writeHeaderCodes(writer);		
			if ( ! m_ReportParams.ShowGirlsandBoysSeperately )
			{
				writeMaleGroupMarksToXML(writer);
				writeCodeTotalsForMale(writer);
			}
			else
			{				
				writeMaleGroupMarksToXML(writer);
				writeCodeTotalsForMale(writer);
				writeFemaleGroupMarksToXML(writer);
				writeCodeTotalsForFemale(writer);
			}
			writer.WriteEndElement();
			writeKeyToCodes(writer);
			writeParametersToXML(writer);		
		}		
		#endregion ATWAbstractXMLReport members

		#region writeXML methods
		// Write the Group Analysis by Code XML
		private void writeHeaderCodes(XmlTextWriter writer)
		{
			// Header columns show the trimmed ExternalCode, while GroupMark and total elements use
			// Code; all these loops walk the same GetSessionCodes list with the same filter, so
			// the columns line up by position.
			foreach (SessionCode code in AttendanceCacheProcess.Instance.GetSessionCodes())
			{
				if (isValidSessionCode(code))
				{
					writer.WriteStartElement("HeaderCode");
					writer.WriteAttributeString("Code", code.ExternalCode.ToString().Trim());				
					writer.WriteEndElement();
				}
			}
		}
		/// <summary>
		/// For each group in result order that has male marks, writes a Group element with up to
		/// three GroupPossibleAttendance children, told apart by attribute name, followed by one
		/// GroupMark per valid code.
		/// </summary>
		private void writeMaleGroupMarksToXML(XmlTextWriter writer)
		{
			int baseGroupID = 0;
			string code = string.Empty;

			writer.WriteStartElement("GroupsMale");
			foreach (ATWReportGroup group in GroupNames)
			{
				baseGroupID = group.ID;

				// Groups with no male mark rows are skipped entirely, so they get no Group
				// element.
				if (MarksMale.CheckBaseGroupExists(baseGroupID))
				{
					writer.WriteStartElement("Group");
					writer.WriteAttributeString("GroupName", group.BaseGroupName);

					// The break writes only the first matching entry for the group, and a group
					// with no matching entry gets no element of that kind.
					foreach (GroupMarkAnalysis notrequired in NotRequiredAttendanceMale)
					{
						if (notrequired.BaseGroupID == baseGroupID)
						{
							writer.WriteStartElement("GroupPossibleAttendance");
							writer.WriteAttributeString("NotRequiredAttendance", notrequired.PossibleAttendance.ToString());
							writer.WriteEndElement();
							break;
						}
					}

					foreach (GroupMarkAnalysis possible in PossibleAttendanceMale)
					{
						if (possible.BaseGroupID == baseGroupID)
						{
							writer.WriteStartElement("GroupPossibleAttendance");
							writer.WriteAttributeString("PossibleAttendance", possible.PossibleAttendance.ToString());
							writer.WriteEndElement();
							break;
						}
					}

					// The TotalAttendance attribute is taken from the entry's PossibleAttendance
					// property, as are the other two.
					foreach (GroupMarkAnalysis total in TotalAttendanceMale)
					{
						if (total.BaseGroupID == baseGroupID)
						{
							writer.WriteStartElement("GroupPossibleAttendance");
							writer.WriteAttributeString("TotalAttendance", total.PossibleAttendance.ToString());
							writer.WriteEndElement();
							break;
						}
					}																								


					// now print the marks by attend code
					foreach (SessionCode codeMark in AttendanceCacheProcess.Instance.GetSessionCodes())
					{
						if (isValidSessionCode(codeMark))
						{
							writer.WriteStartElement("GroupMark");
							code = codeMark.Code.ToString();
							writer.WriteAttributeString("Code", code.ToString());
							// Percentages are written with three decimals, so 12.5 becomes
							// "12.500"; counts are written with their default ToString.
							if (m_ReportParams.ShowPercentages)
							{									
								// The lookup result is read straight away, so
								// GetMarkForCodeandBaseGroup must return an object for every group
								// and code pair.
								writer.WriteAttributeString("MarkValue", MarksMale.GetMarkForCodeandBaseGroup(baseGroupID, code).MarkPercent.ToString("0.000"));
							}
							else
							{								
								writer.WriteAttributeString("MarkValue", MarksMale.GetMarkForCodeandBaseGroup(baseGroupID, code).MarkCount.ToString());															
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
		/// Mirror of the male writer over the female collections; GenerateXml calls it only in
		/// split mode, when those collections are set.
		/// </summary>
		private void writeFemaleGroupMarksToXML(XmlTextWriter writer)
		{
			int baseGroupID = 0;
			string code = string.Empty;

			writer.WriteStartElement("GroupsFemale");
			foreach (ATWReportGroup group in GroupNames)
			{
				baseGroupID = group.ID;

				// Groups without female mark rows are left out of GroupsFemale.
				if (MarksFemale.CheckBaseGroupExists(baseGroupID))
				{
					writer.WriteStartElement("Group");
					writer.WriteAttributeString("GroupName", group.BaseGroupName);

					foreach (GroupMarkAnalysis notrequired in NotRequiredAttendanceFemale)
					{
						if (notrequired.BaseGroupID == baseGroupID)
						{
							writer.WriteStartElement("GroupPossibleAttendance");
							writer.WriteAttributeString("NotRequiredAttendance", notrequired.PossibleAttendance.ToString());
							writer.WriteEndElement();
							break;
						}
					}

					foreach (GroupMarkAnalysis possible in PossibleAttendanceFemale)
					{
						if (possible.BaseGroupID == baseGroupID)
						{
							writer.WriteStartElement("GroupPossibleAttendance");
							writer.WriteAttributeString("PossibleAttendance", possible.PossibleAttendance.ToString());
							writer.WriteEndElement();
							break;
						}
					}

					foreach (GroupMarkAnalysis total in TotalAttendanceFemale)
					{
						if (total.BaseGroupID == baseGroupID)
						{
							writer.WriteStartElement("GroupPossibleAttendance");
							writer.WriteAttributeString("TotalAttendance", total.PossibleAttendance.ToString());
							writer.WriteEndElement();
							break;
						}
					}																								


					// now print the marks by attend code
					foreach (SessionCode codeMark in AttendanceCacheProcess.Instance.GetSessionCodes())
					{
						if (isValidSessionCode(codeMark))
						{
							writer.WriteStartElement("GroupMark");
							code = codeMark.Code.ToString();
							writer.WriteAttributeString("Code", code.ToString());
							if (m_ReportParams.ShowPercentages)
							{								
								// The percentage path formats with three decimals, like the male
								// writer.
								writer.WriteAttributeString("MarkValue", MarksFemale.GetMarkForCodeandBaseGroup(baseGroupID,code).MarkPercent.ToString("0.000"));
							}
							else
							{								
								writer.WriteAttributeString("MarkValue", MarksFemale.GetMarkForCodeandBaseGroup(baseGroupID, code).MarkCount.ToString());															
							}
							writer.WriteEndElement();
						}
					}
					writer.WriteEndElement();
				}
			}
			writer.WriteEndElement();
		}

		private void writeCodeTotalsForMale(XmlTextWriter writer)
		{
			// One total per valid code across all groups, taken from the entry with base group ID
			// 0.
			writer.WriteStartElement("GroupTotalsMale");
			foreach (SessionCode code in AttendanceCacheProcess.Instance.GetSessionCodes())
			{
				if (isValidSessionCode(code))
				{
					writer.WriteStartElement("GroupTotalMale");
					writer.WriteAttributeString("Code", code.Code.ToString());
					if (m_ReportParams.ShowPercentages)
					{
						// The lookup uses base group ID 0, which selects the across-group total
						// row for this code.
						writer.WriteAttributeString("Totals", m_TotalsMale.GetMarkForCodeandBaseGroup(0, code.Code.ToString()).MarkPercent.ToString("0.000"));
					}
					else
					{					
						writer.WriteAttributeString("Totals", m_TotalsMale.GetMarkForCodeandBaseGroup(0, code.Code.ToString()).MarkCount.ToString());
					}
					writer.WriteEndElement();
				}
			}
			writer.WriteEndElement();
		}
		private void writeCodeTotalsForFemale(XmlTextWriter writer)
		{
			// Female counterpart of writeCodeTotalsForMale, used only in split mode.
			writer.WriteStartElement("GroupTotalsFemale");
			foreach (SessionCode code in AttendanceCacheProcess.Instance.GetSessionCodes())
			{
				if (isValidSessionCode(code))
				{
					writer.WriteStartElement("GroupTotalFemale");
					writer.WriteAttributeString("Code", code.Code.ToString());
					if (m_ReportParams.ShowPercentages)
					{
						writer.WriteAttributeString("Totals", m_TotalsFemale.GetMarkForCodeandBaseGroup(0, code.Code.ToString()).MarkPercent.ToString("0.000"));
					}
					else
					{					
						writer.WriteAttributeString("Totals", m_TotalsFemale.GetMarkForCodeandBaseGroup(0, code.Code.ToString()).MarkCount.ToString());
					}
					writer.WriteEndElement();
				}
			}
			writer.WriteEndElement();
		}

		
		// Write the Key to Codes XML
		private void writeKeyToCodes(XmlTextWriter writer)
		{
			// Codes valid for the date range get keys 0 to n-1 and are laid out in three columns,
			// filled down each column. For n = 7 there are 3 rows: row 0 holds keys 0, 3 and 6,
			// row 1 holds 1 and 4, and row 2 holds 2 and 5.
			if (m_ReportParams.ShowKeyToCodes)
			{
				writer.WriteStartElement("KeyToCodes");
				int i = 0;

				System.Collections.Hashtable keycodeHT = new System.Collections.Hashtable();
				foreach (SessionCode code in KeyToCodes)
				{
					// Validity is decided by SessionCodes.isKeyToCodeValid, given the range's
					// start and end as strings.
					if (m_KeyToCodes.isKeyToCodeValid(code, m_ReportParams.DateRange.StartDateTimeAttribute.Value.ToString(), m_ReportParams.DateRange.EndDateTimeAttribute.Value.ToString()))
					{
						// Consecutive integer keys, with no gaps, let the column layout below find
						// a code by index arithmetic.
						keycodeHT.Add(i, code);
						i = i + 1;
					}
				}
				
				int noOfElements;
				// Dividing by 3.0 keeps the fraction, so 7 codes give ceil(2.33) = 3 rows; with no
				// valid codes there are zero rows and an empty KeyToCodes.
				noOfElements = Convert.ToInt32(Math.Ceiling(keycodeHT.Count / 3.0));
				for (int j = 0; j < noOfElements; j++)
				{					
					writer.WriteStartElement("Keycode");

					writer.WriteStartElement("Key1");
					writer.WriteAttributeString("code", ((SessionCode)keycodeHT[j]).ExternalCode.ToString());
					writer.WriteAttributeString("description", ((SessionCode)keycodeHT[j]).ExternalDescriptionAttribute.Value);
					writer.WriteEndElement();

					// The ContainsKey checks let the second and third columns be shorter than the
					// first on the last rows.
					if (keycodeHT.ContainsKey(j+noOfElements))
					{
						writer.WriteStartElement("Key2");
						writer.WriteAttributeString("code", ((SessionCode)keycodeHT[j+noOfElements]).ExternalCode.ToString());
						writer.WriteAttributeString("description", ((SessionCode)keycodeHT[j+noOfElements]).ExternalDescriptionAttribute.Value);
						writer.WriteEndElement();
					}

					if (keycodeHT.ContainsKey(j+noOfElements*2))
					{
						writer.WriteStartElement("Key3");
						writer.WriteAttributeString("code", ((SessionCode)keycodeHT[j+2*noOfElements]).ExternalCode.ToString());
						writer.WriteAttributeString("description", ((SessionCode)keycodeHT[j+noOfElements*2]).ExternalDescriptionAttribute.Value);
						writer.WriteEndElement();
					}
					writer.WriteEndElement();
				}
				writer.WriteEndElement();
			}
		}

		private void writeParametersToXML(XmlTextWriter writer)
		{
			// For any scope other than SCHOOL, the group names are joined with "+"; groups A and B
			// give "A+B" and a ScopeType of the scope text followed by " A+B".
			string selectedScope = m_ReportParams.DateRange.SelectedScope.ToString();
			string scopeString = string.Empty;

			if (m_ReportParams.DateRange.SelectedScope.Code != "SCHOOL")
			{
				foreach (ATWReportGroup gr in GroupNames)
				{
					scopeString += gr.BaseGroupName + "+"; 
				}
			}


			// Removes the one trailing "+" added after the last group name.
			if (scopeString != string.Empty && scopeString.EndsWith("+"))
			{
				scopeString = scopeString.Substring(0, scopeString.Length - 1);
			}
			
			writer.WriteStartElement("Parameters");

			writer.WriteAttributeString("Title", m_ReportParams.ReportTitle.ToString());
			// Dates are written in the fixed pattern dd/MM/yyyy.
			writer.WriteAttributeString("StartDate", m_ReportParams.DateRange.StartDate.ToString("dd/MM/yyyy"));
			writer.WriteAttributeString("EndDate", m_ReportParams.DateRange.EndDate.ToString("dd/MM/yyyy"));
			// Date-of-birth bounds are written only when that restriction was applied.
			if(m_ReportParams.RestrictByDOBRange)
			{
				writer.WriteAttributeString("StartDateOfBirth", m_ReportParams.StartDateOfBirth.ToString("dd/MM/yyyy"));
				writer.WriteAttributeString("EndDateOfBirth", m_ReportParams.EndDateOfBirth.ToString("dd/MM/yyyy"));
			}
			if (scopeString != string.Empty)
			{				
				writer.WriteAttributeString("ScopeType", selectedScope + " " + scopeString);
			}
			else
			{
				writer.WriteAttributeString("ScopeType", selectedScope);
			}
			writer.WriteAttributeString("ShowKeyToCodes", m_ReportParams.ShowKeyToCodes.ToString());
			writer.WriteAttributeString("ShowGirlsandBoysSeperately", m_ReportParams.ShowGirlsandBoysSeperately.ToString());
			writer.WriteAttributeString("ShowPercentages", m_ReportParams.ShowPercentages.ToString());

			// Missing-mark attributes appear only when a missing-marks row was loaded, and the
			// female one only in split mode.
			if (m_MissingMarksMale != null)
			{
				writer.WriteAttributeString("MissingMarksMale", m_MissingMarksMale.MissingMarkCount.ToString());
			}
			if (m_ReportParams.ShowGirlsandBoysSeperately)
			{
				if (m_MissingMarksFemale != null)
				{
					writer.WriteAttributeString("MissingMarksFemale", m_MissingMarksFemale.MissingMarkCount.ToString());
				}
			}
			// The upper-cased locale code is passed to the stylesheet.
			writer.WriteAttributeString("RegionCode", SystemConfigurationCache.LocaleCode.ToUpper());

			writer.WriteEndElement();
		}
		#endregion writeXML methods

		/// <summary>
		/// A code is valid when the report's start date or end date lies within the code's
		/// effective window, inclusive and by date only. A window of days 10 to 20 matches a range
		/// of days 15 to 30, but not a range of days 1 to 30, because neither end of that range
		/// falls inside the window.
		/// </summary>
		private bool isValidSessionCode(SessionCode code)
		{
			if ((Convert.ToDateTime(m_ReportParams.DateRange.StartDate).Date >= Convert.ToDateTime(code.EffectiveStartDateAttribute.Value).Date &&
				Convert.ToDateTime(m_ReportParams.DateRange.StartDate).Date <= Convert.ToDateTime(code.EffectiveToDateAttribute.Value).Date) || 
				(Convert.ToDateTime(m_ReportParams.DateRange.EndDate).Date >= Convert.ToDateTime(code.EffectiveStartDateAttribute.Value).Date &&
				 Convert.ToDateTime(m_ReportParams.DateRange.EndDate).Date <= Convert.ToDateTime(code.EffectiveToDateAttribute.Value).Date) )
			{
				return true;
			}
			else
			{
				return false;
			}
		}
	}
}
