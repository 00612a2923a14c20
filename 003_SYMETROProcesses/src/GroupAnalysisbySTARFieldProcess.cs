/*
 * Loads an attendance analysis for pastoral groups from a stored procedure and writes it as XML
 * for an XSL report embedded in the assembly. The analysis covers whole groups, or boys and girls
 * separately. PopulateAddtionalReportCriteria fills the session lists and star field choices on
 * the report params. Populate reads those params, runs the analysis procedure, and fills the group
 * list and either the whole-group collection or the boys and girls collections. It also posts
 * status messages about empty results and missing marks. PredefinedReports sets the XSL file name
 * that PredefinedReport turns into a resource name. GenerateXml then walks each group and its
 * matching detail rows, so it needs Populate to have run first with the same separate-genders
 * setting.
 */
using System ;
using System.Xml;
using System.Xml.Xsl ;
using System.IO ;
using System.Reflection ;
using System.Data;
using System.Data.SqlClient ;
using SYMETRO.Entities ;

namespace SYMETRO.Processes
{
	/// <summary>
	/// Report process built on ATWAbstractXMLReport. All the state below is filled by its Populate
	/// methods and then read by the XML and XSL methods.
	/// </summary>
	internal sealed class GroupAnalysisbySTARFieldProcess: ATWAbstractXMLReport
	{
		/// <summary>
		/// Typed view of the base ReportParams, assigned at the start of both Populate methods.
		/// GenerateXml and writeParameters read it without checking, so one of those methods must
		/// run first.
		/// </summary>
		private GroupAnalysisByStarFieldReportParams m_ReportParams ;
		/// <summary>
		/// Report display name returned by PredefinedReports.
		/// </summary>
		private string m_ReportNames;
		/// <summary>
		/// XSL file name set by PredefinedReports; PredefinedReport appends it to the resource
		/// prefix, so it stays null until PredefinedReports has run.
		/// </summary>
		private string m_Reports;
		/// <summary>
		/// Detail rows for all pupils, filled by Populate only when boys and girls are not shown
		/// separately. In the other mode it keeps whatever value it had before.
		/// </summary>
		private GroupAnalysisByStarFieldDetailCollection m_GroupAnalysisByStarFieldDetailCollection;
		/// <summary>
		/// Girls detail rows, filled by Populate only in separate-genders mode.
		/// </summary>
		private GroupAnalysisByStarFieldDetailCollection m_GroupAnalysisByStarFieldDetailCollectionGirls;
		/// <summary>
		/// Boys detail rows, filled by Populate only in separate-genders mode.
		/// </summary>
		private GroupAnalysisByStarFieldDetailCollection m_GroupAnalysisByStarFieldDetailCollectionBoys;
		/// <summary>
		/// Group list, rebuilt by every Populate that gets past the table count check. Its order is
		/// the order of the Group elements in GenerateXml.
		/// </summary>
		private ATWReportGroups m_PastoralGroups;

		///////////////////////////////////////////
		// Sql Procedures used by this class

		private const String GROUP_ANALYSIS_BY_STAR_FIELD_REPORT_LOAD = "symetro.att_pix_Group_Analysis_by_Star_Field"; 

		/// <summary>
		/// Status text posted when the person counts in the result add up to zero.
		/// </summary>
		private const String NO_RECORDS	= "No records found for the selected scope."; 
		private const String SCOPE_NULL	= "Date Range and scope is null"; 
		private const String REPORT_NAME = "Group Analysis by STAR Field"  ;
		private const String XSL_NAME = "GroupAnalysisbySTARField.xsl" ;
		private const String MISSING_MARKS_MESSAGE	= "Missing marks have been found." ; 
		/// <summary>
		/// Table count expected from the analysis procedure when genders are combined: the group
		/// list, then the whole-group details.
		/// </summary>
		private const int EXPECTED_TABLE_COUNT_FOR_GROUP = 2;
		/// <summary>
		/// Table count expected when genders are separate: the group list, the boys details and the
		/// girls details.
		/// </summary>
		private const int EXPECTED_TABLE_COUNT_FOR_GENDER = 3;
		private const String INVALID_TABLES_MESSAGE	= "Invalid number of tables returned from database." ; 
		private const String NO_RECORDS_EXIST = "No records found for the selected scope.";
		private const String MSG_MISSING_MARKS = "Missing marks have been found";
		private const String MSG_MISSING_MARK = "Missing mark has been found";
		/// <summary>
		/// Positions of the three tables returned by the criteria procedure: start sessions, end
		/// sessions, then star fields.
		/// </summary>
		private const int TABLE_AM_SESSIONS = 0;
		private const int TABLE_PM_SESSIONS = 1;
		private const int TABLE_STAR_FIELDS = 2;
		/// <summary>
		/// Positions in the analysis result. Index 1 holds different data depending on the mode:
		/// whole-group details when combined, boys details when separate.
		/// </summary>
		private const int TABLE_PASTORAL_ORDER = 0;
		private const int TABLE_STAR_FIELD_WHOLE = 1;
        private const int TABLE_BOYS = 1;
        private const int TABLE_GIRLS = 2;
		/// <summary>
		/// Criteria procedure, bound by attribute to PopulateAddtionalReportCriteria.
		/// </summary>
		private const String GROUP_ANALYSIS_BY_STAR_FIELD_PARAMS = "symetro.att_pix_GroupAnalysisByStarField_PopulateAddtionalReportCriteria";

		/// <summary>
		/// Does nothing; all state is set later by the Populate methods.
		/// </summary>
		public GroupAnalysisbySTARFieldProcess()
		{
		}

		/// <summary>
		/// Read Only Property to return the Pastoral Groups
		/// </summary>
		public ATWReportGroups ATWReportGroups
		{
			// Null until Populate has run.
			get
			{
				return m_PastoralGroups ;
			}
		}

		/// <summary>
		/// Read Only Property to return GroupAnalysisByStarFieldDetailCollection
		/// </summary>
		public GroupAnalysisByStarFieldDetailCollection GroupAnalysisByStarFieldDetailCollection
		{
			// Null unless Populate has run with genders combined.
			get
			{
				return m_GroupAnalysisByStarFieldDetailCollection ;
			}
		}

		/// <summary>
		/// Read Only Property to return GroupAnalysisByStarFieldDetailCollectionBoys
		/// </summary>
		public GroupAnalysisByStarFieldDetailCollection GroupAnalysisByStarFieldDetailCollectionBoys
		{
			// Null unless Populate has run with genders shown separately.
			get
			{
				return m_GroupAnalysisByStarFieldDetailCollectionBoys ;
			}
		}

		/// <summary>
		/// Read Only Property to return GroupAnalysisByStarFieldDetailCollectionGirls
		/// </summary>
		public GroupAnalysisByStarFieldDetailCollection GroupAnalysisByStarFieldDetailCollectionGirls
		{
			// Null unless Populate has run with genders shown separately.
			get
			{
				return m_GroupAnalysisByStarFieldDetailCollectionGirls ;
			}
		}

		/// <summary>
		/// Populates to PreDefinedReport
		/// </summary>
		[DatabaseCommandCreator.DatabaseCommand(GROUP_ANALYSIS_BY_STAR_FIELD_REPORT_LOAD)]
		public override bool Populate()
		{
			// Stays null when the params have no DateRange, and is then passed as the @scope_xml
			// value unchanged.
			String	scopeXML = null;
			
			// The `as` cast gives null when ReportParams is another type, and the next line then
			// throws, so the params must be GroupAnalysisByStarFieldReportParams.
			m_ReportParams = ReportParams as GroupAnalysisByStarFieldReportParams;

			DateRangeAndScope scope = m_ReportParams.DateRange;

			if ( scope != null )
			{
				// This sets SessionsOnly on the DateRange object held by the params, so the flag
				// stays set after this call. It is set before ToXML so the serialised scope
				// carries it.
				scope.SessionsOnly = true;
				scopeXML = scope.ToXML().OuterXml;
			}
		
			// The command is built from the procedure named in this method's attribute, and it is
			// disposed when the block ends.
			using ( IDbCommand cmd = createDatabaseCommandFromAttribute () )
			{
				/////////////
				// Set up the command 

				cmd.CommandType = CommandType.StoredProcedure;
				// CommandTimeout is in seconds, so the procedure may run for up to 500 seconds
				// before the call fails.
				cmd.CommandTimeout = 500 ;					

				DatabaseCommandCreator.addCommandParameter( cmd, "@scope_xml", scopeXML );
				// This flag also decides how many tables come back and what they mean, which is
				// why the checks below test the count against the same flag.
				DatabaseCommandCreator.addCommandParameter( cmd, "@ShowBoysGirlsSeparate", m_ReportParams.ShowBoysandGirlsSeperately);
				DatabaseCommandCreator.addCommandParameter( cmd, "@Shownumbers", m_ReportParams.ShowDataAsNumbers);
				DatabaseCommandCreator.addCommandParameter( cmd, "@StarTypeCode", m_ReportParams.StarTypeCode);
				DatabaseCommandCreator.addCommandParameter( cmd, "@StartSession", m_ReportParams.StartSessionType);	
				DatabaseCommandCreator.addCommandParameter( cmd, "@EndSession", m_ReportParams.EndSessionType);
				DatabaseCommandCreator.addCommandParameter( cmd, "@selectedCode1", m_ReportParams.SelectedCode1);	
				DatabaseCommandCreator.addCommandParameter( cmd, "@selectedCode2", m_ReportParams.SelectedCode2);	

				/////////////
				// Retrieve the data

				using( DataSet groupGraphDataSet = Cache.CurrentDatabase.RetrieveDataSet( cmd ) )
				{
					// The two checks together require exactly 2 tables when genders are combined
					// and exactly 3 when separate. On a mismatch the exception is thrown before
					// any group or detail collection is replaced, so the earlier collections
					// remain.
					if(groupGraphDataSet.Tables.Count !=  EXPECTED_TABLE_COUNT_FOR_GROUP && !m_ReportParams.ShowBoysandGirlsSeperately)
					{
						throw new InvalidOperationException(INVALID_TABLES_MESSAGE) ;
					}
					if(groupGraphDataSet.Tables.Count !=  EXPECTED_TABLE_COUNT_FOR_GENDER && m_ReportParams.ShowBoysandGirlsSeperately)
					{
						throw new InvalidOperationException(INVALID_TABLES_MESSAGE) ;
					}

					// Populate the groups
					m_PastoralGroups = new ATWReportGroups();
					// With an empty group table the list stays empty, and GenerateXml then writes
					// no Group elements even if detail rows exist.
					if ( groupGraphDataSet.Tables[TABLE_PASTORAL_ORDER].Rows.Count > 0 )
					{
						m_PastoralGroups.Populate ( groupGraphDataSet.Tables[TABLE_PASTORAL_ORDER], 
							InformationDomainEnum.SYMETRO);
					}

					// Separate-genders path: fill boys from table 1 and girls from table 2, then
					// total each collection.
					if (m_ReportParams.ShowBoysandGirlsSeperately)
					{
						m_GroupAnalysisByStarFieldDetailCollectionBoys = new GroupAnalysisByStarFieldDetailCollection() ;						
						// An empty boys table leaves an empty collection rather than null, so the
						// loop below and GenerateXml can still enumerate it.
						if ( groupGraphDataSet.Tables[TABLE_BOYS].Rows.Count > 0 )
						{
							m_GroupAnalysisByStarFieldDetailCollectionBoys.Populate(groupGraphDataSet.Tables[TABLE_BOYS], InformationDomainEnum.SYMETRO);
						}
						// Totals run across every row of every group. For example, boys rows with
						// PersonCount 10 and 12 and MissingMarks 1 and 0 give 22 persons and 1
						// missing mark.
						int boysMissMarkCount = 0;
						int boysPersonCount = 0;
						foreach(GroupAnalysisByStarFieldDetail gSFD in m_GroupAnalysisByStarFieldDetailCollectionBoys)
						{
							boysPersonCount += gSFD.PersonCount;
							boysMissMarkCount += gSFD.MissingMarks;
						}
						m_GroupAnalysisByStarFieldDetailCollectionGirls = new GroupAnalysisByStarFieldDetailCollection() ;
						if ( groupGraphDataSet.Tables[TABLE_GIRLS].Rows.Count > 0 )
						{
							m_GroupAnalysisByStarFieldDetailCollectionGirls.Populate(groupGraphDataSet.Tables[TABLE_GIRLS], InformationDomainEnum.SYMETRO);
						}

						int girlsMissMarkCount = 0;
						int girlsPersonCount = 0;
						foreach(GroupAnalysisByStarFieldDetail gSFD in m_GroupAnalysisByStarFieldDetailCollectionGirls)
						{
							girlsPersonCount += gSFD.PersonCount;
							girlsMissMarkCount += gSFD.MissingMarks;
						}

						// The report is treated as empty only when neither gender has anyone. Both
						// collections have already been replaced at this point.
						if(boysPersonCount == 0 && girlsPersonCount == 0)
						{
							Cache.StatusMessage(NO_RECORDS, UserMessageEventEnum.StatusMessage);
							return false;
						}
						int totalMissingMarks = 0;
						totalMissingMarks = boysMissMarkCount + girlsMissMarkCount;
						// The message depends on the combined total. For example, boys 1 plus
						// girls 2 gives 3, so the plural message is posted. A total of 0 posts
						// nothing, and missing marks never stop the method from returning a
						// result.
						if(totalMissingMarks > 0)
						{
							if(totalMissingMarks == 1)
							{
								Cache.StatusMessage(MSG_MISSING_MARK, UserMessageEventEnum.StatusMessage);
							}
							else if(totalMissingMarks > 1)
							{
								Cache.StatusMessage(MSG_MISSING_MARKS, UserMessageEventEnum.StatusMessage);
							}
						}
						// Both collections were just created, and the zero-persons case has
						// already returned, so this expression is true whenever it is reached.
						return  ((m_GroupAnalysisByStarFieldDetailCollectionBoys	!= null) && 
							(m_GroupAnalysisByStarFieldDetailCollectionGirls != null) && 
							((boysPersonCount > 0) || (girlsPersonCount > 0))) ;
					}
					else
					{
						// Combined path: fill from table 1 and total persons and missing marks
						// across all rows.
						m_GroupAnalysisByStarFieldDetailCollection = new GroupAnalysisByStarFieldDetailCollection() ;						
						if ( groupGraphDataSet.Tables[TABLE_STAR_FIELD_WHOLE].Rows.Count > 0 )
						{
							m_GroupAnalysisByStarFieldDetailCollection.Populate(groupGraphDataSet.Tables[TABLE_STAR_FIELD_WHOLE], InformationDomainEnum.SYMETRO);
						}

						int personCount = 0;
						int missMarkCount = 0;
						foreach(GroupAnalysisByStarFieldDetail gSFD in m_GroupAnalysisByStarFieldDetailCollection)
						{
							personCount += gSFD.PersonCount;
							missMarkCount += gSFD.MissingMarks;
						}
						// A zero total, including an empty detail table, posts the no-records
						// status and reports failure.
						if(personCount == 0)
						{
							Cache.StatusMessage(NO_RECORDS, UserMessageEventEnum.StatusMessage);
							return false;
						}
						// Exactly 1 posts the singular message and 2 or more the plural one. For
						// example, rows with 0, 2 and 1 missing marks total 3, so the plural is
						// posted.
						if(missMarkCount > 0)
						{
							if(missMarkCount == 1)
							{
								Cache.StatusMessage(MSG_MISSING_MARK, UserMessageEventEnum.StatusMessage);
							}
							else if(missMarkCount > 1)
							{
								Cache.StatusMessage(MSG_MISSING_MARKS, UserMessageEventEnum.StatusMessage);
							}
						}
						// The collection was created above and personCount is above zero here, so
						// this evaluates to true.
						return ((m_GroupAnalysisByStarFieldDetailCollection != null) && (personCount>0));
					}
				}
			}
		}

		/// <summary>
		/// Populates the additional report criteria for display against the report.
		/// </summary>
		[DatabaseCommandCreator.DatabaseCommand (GROUP_ANALYSIS_BY_STAR_FIELD_PARAMS)]
		public override void PopulateAddtionalReportCriteria ()
		{
			// Get all the report params.
			m_ReportParams = ReportParams as GroupAnalysisByStarFieldReportParams;

			// Get date range and scope
			DateRangeAndScope scope = m_ReportParams.DateRange;

			// Without a DateRange nothing is queried, and the session and star field lists on the
			// params keep their earlier values.
			if ( scope != null )
			{
				// The command comes from the criteria procedure named in this method's attribute.
				using ( IDbCommand cmd = createDatabaseCommandFromAttribute () )
				{
					// Set up the Store Procedure command
					cmd.CommandType = CommandType.StoredProcedure;

					// add parameters
					DatabaseCommandCreator.addCommandParameter( cmd, "@start_date", scope.StartDate );
					// The session and star field lists are limited only by the start and end dates
					// of the scope.
					DatabaseCommandCreator.addCommandParameter( cmd, "@end_date", scope.EndDate );
	
					
					// Retrieve the data
					using( DataSet dataset = Cache.CurrentDatabase.RetrieveDataSet( cmd ) )
					{
						// Populate AM Sessions
						m_ReportParams.StartSessions = new TTSessions ( InformationDomainEnum.SYMETRO);
						// Reading table 2 below needs the procedure to return at least three
						// tables. Each list is first replaced by an empty one, so an empty table
						// gives an empty list, not a stale one.
						if ( dataset.Tables[0].Rows.Count > 0 )
						{
							m_ReportParams.StartSessions.Populate( dataset.Tables[0] );
						}
						// Populate PM Sessions
						m_ReportParams.EndSessions = new TTSessions ( InformationDomainEnum.SYMETRO);
						// The second table fills the end-session choices.
						if ( dataset.Tables[1].Rows.Count > 0 )
						{
							m_ReportParams.EndSessions.Populate( dataset.Tables[1] );
						}
						// Populate Star Fields
						m_ReportParams.StarFieldCollection = new StatisticalMeanings() ;
						// The empty StatisticalMeanings is replaced by one built from the table
						// only when the table has rows.
						if ( dataset.Tables[2].Rows.Count > 0 )
						{
							m_ReportParams.StarFieldCollection = new StatisticalMeanings( dataset.Tables[2] ) ;
						}
					}
				}		
			}
		}


		/// <summary>
		/// Predefined Reports
		/// </summary>
		public override string[] PredefinedReports()
		{
			// Define the variables that will be used
			String[] rtnValue = null;
			// Both fields are cleared and then set each time. m_Reports is what later lets
			// PredefinedReport find the embedded XSL.
			m_ReportNames = null;
			m_Reports = null;

			// Set the report names
			m_ReportNames = REPORT_NAME;
			m_Reports = XSL_NAME;

			// Create the return value
			rtnValue = new String[]{m_ReportNames};
			// A single-entry array, so this process offers exactly one report.
			return rtnValue;
		}

		/// <summary>
		/// PredefinedReport
		/// </summary>
		public override XslTransform PredefinedReport(int iIndex)
		{
			// The XSL is embedded in the assembly that defines this class, not in the calling
			// assembly.
			Assembly assm = this.GetType().Assembly ;
			// The resource name is the namespace prefix plus the XSL file name, for example
			// "SYMETRO.Processes.Reports.GroupAnalysisbySTARField.xsl". If no resource has that
			// name, stm is null.
			Stream stm = assm.GetManifestResourceStream("SYMETRO.Processes.Reports." + m_Reports) ;
			// The stylesheet is parsed from the resource stream, and the assembly's Evidence is
			// passed as the security evidence for the loaded XSL.
			XslTransform xslt = new XslTransform();      
			xslt.Load(new XmlTextReader(stm), null, assm.Evidence);
			return xslt;
		}

		/// <summary>
		/// Generate the XML
		/// </summary>
		public override void GenerateXml ( XmlTextWriter writer )
		{
			// Write the Group Analysis data for each group
			int iMissingMarks = 0 ;
			// Header and Groups are opened here. Each group then adds one Group element, whose
			// content depends on the separate-genders flag.
			writer.WriteStartElement( "Header" ) ;
			writer.WriteStartElement( "Groups" ) ;

			// Loop through the pastoral groups
			foreach ( ATWReportGroup group in m_PastoralGroups )
			{
				// Reset per group so one group's whole-day missing count does not carry into the
				// next.
				iMissingMarks = 0 ;
				writer.WriteStartElement( "Group" ) ;
				writer.WriteStartElement( "GroupName" ) ;
				writer.WriteString(group.BaseGroupName) ;
				writer.WriteEndElement() ;// end GroupName

				// This must match the flag used in the last Populate call. Otherwise the
				// collection read below may be null or belong to an earlier run.
				if(!m_ReportParams.ShowBoysandGirlsSeperately)
				{
					// Loop through the group analysis collection
					foreach ( GroupAnalysisByStarFieldDetail gStarField in m_GroupAnalysisByStarFieldDetailCollection )
					{
						// The whole collection is scanned once per group and only rows whose
						// BaseGroupID matches are written. Rows whose group is missing from the
						// group list are never output.
						if ( gStarField.BaseGroupID == group.ID )
						{
							writer.WriteStartElement( "GroupInformation" ) ;
							writer.WriteStartElement( "StarGroupCode" ) ;
							// Each GroupInformation element holds the group code, that row's own
							// missing-mark count, and then counts or percentages.
							writer.WriteString(gStarField.GroupCode.ToString()) ;
							writer.WriteEndElement() ;// end StarGroupCode

							writer.WriteStartElement( "Missing" ) ;
							writer.WriteString(gStarField.MissingMarks.ToString()) ;
							writer.WriteEndElement() ;// end Missing

							// Counts are written with default integer formatting. Percentages use
							// "0.0", which rounds to one decimal (93.46 becomes "93.5") and uses
							// the current culture's decimal separator.
							if(m_ReportParams.ShowDataAsNumbers)
							{
								writer.WriteStartElement( "Attendances" ) ;
								writer.WriteString(gStarField.Present.ToString()) ;
								writer.WriteEndElement() ;// end Attendances

								writer.WriteStartElement( "Authorised" ) ;
								writer.WriteString(gStarField.Authorised.ToString()) ;
								writer.WriteEndElement() ;// end Authorised

								writer.WriteStartElement( "Unauthorised" ) ;
								writer.WriteString(gStarField.Unauthorised.ToString()) ;
								writer.WriteEndElement() ;// end Unauthorised
							
								writer.WriteStartElement( "LateBefore" ) ;
								writer.WriteString(gStarField.LateBeforeRegClosed.ToString()) ;
								writer.WriteEndElement() ;// end LateBefore

								writer.WriteStartElement( "LateAfter" ) ;
								writer.WriteString(gStarField.LateAfterRegClosed.ToString()) ;
								writer.WriteEndElement() ;// end LateAfter

								writer.WriteStartElement( "ExtraCodeOne" ) ;
								writer.WriteString(gStarField.ExtraCodeOne.ToString()) ;
								writer.WriteEndElement() ;// end ExtraCodeOne

								writer.WriteStartElement( "ExtraCodeTwo" ) ;
								writer.WriteString(gStarField.ExtraCodeTwo.ToString()) ;
								writer.WriteEndElement() ;// end ExtraCodeTwo

								writer.WriteStartElement( "PupilCount" ) ;
								writer.WriteString(gStarField.PersonCount.ToString()) ;
								writer.WriteEndElement() ;// end PupilCount

								// iMissingMarks takes the MissingMarks of the last WholeDay row
								// written. It is reset at the start of each group, so a group with
								// no WholeDay row writes 0.
								if(gStarField.StarTypeID == (int)StarField.WholeDay)
								{
									iMissingMarks = gStarField.MissingMarks;
								}
							}
							else
							{
								writer.WriteStartElement( "Attendances" ) ;
								writer.WriteString(gStarField.PercentPresent.ToString("0.0")) ;
								writer.WriteEndElement() ; // end Attendances
							
								writer.WriteStartElement( "Authorised" ) ;
								writer.WriteString(gStarField.PercentAuthorised.ToString("0.0")) ;
								writer.WriteEndElement() ; // end Authorised
							
								writer.WriteStartElement( "Unauthorised" ) ;
								writer.WriteString(gStarField.PercentUnauthorised.ToString("0.0")) ;
								writer.WriteEndElement() ; // end Unauthorised

								writer.WriteStartElement( "LateBefore" ) ;
								writer.WriteString(gStarField.LateBeforeRegClosedPercentage.ToString("0.0")) ;
								writer.WriteEndElement() ; // end LateBefore

								writer.WriteStartElement( "LateAfter" ) ;
								writer.WriteString(gStarField.LateAfterRegClosedPercentage.ToString("0.0")) ;
								writer.WriteEndElement() ; // end LateAfter

								writer.WriteStartElement( "ExtraCodeOne" ) ;
								writer.WriteString(gStarField.ExtraCodeOnePercentage.ToString("0.0")) ;
								writer.WriteEndElement() ; // end ExtraCodeOne

								writer.WriteStartElement( "ExtraCodeTwo" ) ;
								writer.WriteString(gStarField.ExtraCodeTwoPercentage.ToString("0.0")) ;
								writer.WriteEndElement() ; // end ExtraCodeTwo

								writer.WriteStartElement( "PupilCount" ) ;
								writer.WriteString(gStarField.PersonCount.ToString()) ;
								writer.WriteEndElement() ; // end PupilCount

								// Same WholeDay capture as in the counts branch, so the
								// group-level Missing value does not depend on the display mode.
								if(gStarField.StarTypeID == (int)StarField.WholeDay)
								{
									iMissingMarks = gStarField.MissingMarks;
								}
							}
							writer.WriteEndElement() ; // end GroupInformation
						}
					}	
					// This group-level Missing is separate from the per-row ones. For example, if
					// a group's rows are an AM row with 1 missing and a WholeDay row with 3, it
					// writes 3.
					writer.WriteStartElement( "Missing" ) ;
					writer.WriteString(iMissingMarks.ToString()) ;
					writer.WriteEndElement() ;// end Missing
				}
				else
				{	// ShowBoysandGirlsSeperately = TRUE
					// Loop through the group analysis collection
					foreach ( GroupAnalysisByStarFieldDetail gStarField in m_GroupAnalysisByStarFieldDetailCollectionGirls )
					{
						if ( gStarField.BaseGroupID == group.ID )
						{
							writer.WriteStartElement( "GirlsInformation" ) ;
							writer.WriteStartElement( "StarGroupCode" ) ;
							writer.WriteString(gStarField.GroupCode.ToString()) ;
							writer.WriteEndElement() ;// end StarGroupCode

							writer.WriteStartElement( "Missing" ) ;
							writer.WriteString(gStarField.MissingMarks.ToString()) ;
							writer.WriteEndElement() ;// end Missing

							if(m_ReportParams.ShowDataAsNumbers)
							{
								writer.WriteStartElement( "Attendances" ) ;
								writer.WriteString(gStarField.Present.ToString()) ;
								writer.WriteEndElement() ;// end Attendances

								writer.WriteStartElement( "Authorised" ) ;
								writer.WriteString(gStarField.Authorised.ToString()) ;
								writer.WriteEndElement() ;// end Authorised

								writer.WriteStartElement( "Unauthorised" ) ;
								writer.WriteString(gStarField.Unauthorised.ToString()) ;
								writer.WriteEndElement() ;// end Unauthorised
							
								writer.WriteStartElement( "LateBefore" ) ;
								writer.WriteString(gStarField.LateBeforeRegClosed.ToString()) ;
								writer.WriteEndElement() ;// end LateBefore

								writer.WriteStartElement( "LateAfter" ) ;
								writer.WriteString(gStarField.LateAfterRegClosed.ToString()) ;
								writer.WriteEndElement() ;// end LateAfter

								writer.WriteStartElement( "ExtraCodeOne" ) ;
								writer.WriteString(gStarField.ExtraCodeOne.ToString()) ;
								writer.WriteEndElement() ;// end ExtraCodeOne

								writer.WriteStartElement( "ExtraCodeTwo" ) ;
								writer.WriteString(gStarField.ExtraCodeTwo.ToString()) ;
								writer.WriteEndElement() ;// end ExtraCodeTwo

								writer.WriteStartElement( "PupilCount" ) ;
								writer.WriteString(gStarField.PersonCount.ToString()) ;
								writer.WriteEndElement() ;// end PupilCount

								// Captures the girls' whole-day missing count for the
								// GirlsMissingMarks element written after this loop.
								if(gStarField.StarTypeID == (int)StarField.WholeDay)
								{
									iMissingMarks = gStarField.MissingMarks;
								}
							}
							else
							{
								writer.WriteStartElement( "Attendances" ) ;
								writer.WriteString(gStarField.PercentPresent.ToString("0.0")) ;
								writer.WriteEndElement() ; // end Attendances
							
								writer.WriteStartElement( "Authorised" ) ;
								writer.WriteString(gStarField.PercentAuthorised.ToString("0.0")) ;
								writer.WriteEndElement() ; // end Authorised
							
								writer.WriteStartElement( "Unauthorised" ) ;
								writer.WriteString(gStarField.PercentUnauthorised.ToString("0.0")) ;
								writer.WriteEndElement() ; // end Unauthorised

								writer.WriteStartElement( "LateBefore" ) ;
								writer.WriteString(gStarField.LateBeforeRegClosedPercentage.ToString("0.0")) ;
								writer.WriteEndElement() ; // end LateBefore

								writer.WriteStartElement( "LateAfter" ) ;
								writer.WriteString(gStarField.LateAfterRegClosedPercentage.ToString("0.0")) ;
								writer.WriteEndElement() ; // end LateAfter

								writer.WriteStartElement( "ExtraCodeOne" ) ;
								writer.WriteString(gStarField.ExtraCodeOnePercentage.ToString("0.0")) ;
								writer.WriteEndElement() ; // end ExtraCodeOne

								writer.WriteStartElement( "ExtraCodeTwo" ) ;
								writer.WriteString(gStarField.ExtraCodeTwoPercentage.ToString("0.0")) ;
								writer.WriteEndElement() ; // end ExtraCodeTwo

								writer.WriteStartElement( "PupilCount" ) ;
								writer.WriteString(gStarField.PersonCount.ToString()) ;
								writer.WriteEndElement() ; // end PupilCount

								if(gStarField.StarTypeID == (int)StarField.WholeDay)
								{
									iMissingMarks = gStarField.MissingMarks;
								}
							}
							writer.WriteEndElement() ; // end GirlsInformation
						}
					}	
					// Written after the girls rows using the same iMissingMarks, which is then
					// reset before the boys section below.
					writer.WriteStartElement( "GirlsMissingMarks" ) ;
					writer.WriteString(iMissingMarks.ToString()) ;
					writer.WriteEndElement() ;// end GirlsMissingMarks
					iMissingMarks = 0 ;
					////////////////////Boys Data
					foreach ( GroupAnalysisByStarFieldDetail gStarField in m_GroupAnalysisByStarFieldDetailCollectionBoys )
					{
						if ( gStarField.BaseGroupID == group.ID )
						{
							writer.WriteStartElement( "BoysInformation" ) ;
							writer.WriteStartElement( "StarGroupCode" ) ;
							writer.WriteString(gStarField.GroupCode.ToString()) ;
							writer.WriteEndElement() ;// end StarGroupCode

							writer.WriteStartElement( "Missing" ) ;
							writer.WriteString(gStarField.MissingMarks.ToString()) ;
							writer.WriteEndElement() ;// end Missing

							if(m_ReportParams.ShowDataAsNumbers)
							{
								writer.WriteStartElement( "Attendances" ) ;
								writer.WriteString(gStarField.Present.ToString()) ;
								writer.WriteEndElement() ;// end Attendances

								writer.WriteStartElement( "Authorised" ) ;
								writer.WriteString(gStarField.Authorised.ToString()) ;
								writer.WriteEndElement() ;// end Authorised

								writer.WriteStartElement( "Unauthorised" ) ;
								writer.WriteString(gStarField.Unauthorised.ToString()) ;
								writer.WriteEndElement() ;// end Unauthorised
							
								writer.WriteStartElement( "LateBefore" ) ;
								writer.WriteString(gStarField.LateBeforeRegClosed.ToString()) ;
								writer.WriteEndElement() ;// end LateBefore

								writer.WriteStartElement( "LateAfter" ) ;
								writer.WriteString(gStarField.LateAfterRegClosed.ToString()) ;
								writer.WriteEndElement() ;// end LateAfter

								writer.WriteStartElement( "ExtraCodeOne" ) ;
								writer.WriteString(gStarField.ExtraCodeOne.ToString()) ;
								writer.WriteEndElement() ;// end ExtraCodeOne

								writer.WriteStartElement( "ExtraCodeTwo" ) ;
								writer.WriteString(gStarField.ExtraCodeTwo.ToString()) ;
								writer.WriteEndElement() ;// end ExtraCodeTwo

								writer.WriteStartElement( "PupilCount" ) ;
								writer.WriteString(gStarField.PersonCount.ToString()) ;
								writer.WriteEndElement() ;// end PupilCount

								if(gStarField.StarTypeID == (int)StarField.WholeDay)
								{
									iMissingMarks = gStarField.MissingMarks;
								}
							}
							else
							{
								writer.WriteStartElement( "Attendances" ) ;
								writer.WriteString(gStarField.PercentPresent.ToString("0.0")) ;
								writer.WriteEndElement() ; // end Attendances
							
								writer.WriteStartElement( "Authorised" ) ;
								writer.WriteString(gStarField.PercentAuthorised.ToString("0.0")) ;
								writer.WriteEndElement() ; // end Authorised
							
								writer.WriteStartElement( "Unauthorised" ) ;
								writer.WriteString(gStarField.PercentUnauthorised.ToString("0.0")) ;
								writer.WriteEndElement() ; // end Unauthorised

								writer.WriteStartElement( "LateBefore" ) ;
								writer.WriteString(gStarField.LateBeforeRegClosedPercentage.ToString("0.0")) ;
								writer.WriteEndElement() ; // end LateBefore

								writer.WriteStartElement( "LateAfter" ) ;
								writer.WriteString(gStarField.LateAfterRegClosedPercentage.ToString("0.0")) ;
								writer.WriteEndElement() ; // end LateAfter

								writer.WriteStartElement( "ExtraCodeOne" ) ;
								writer.WriteString(gStarField.ExtraCodeOnePercentage.ToString("0.0")) ;
								writer.WriteEndElement() ; // end ExtraCodeOne

								writer.WriteStartElement( "ExtraCodeTwo" ) ;
								writer.WriteString(gStarField.ExtraCodeTwoPercentage.ToString("0.0")) ;
								writer.WriteEndElement() ; // end ExtraCodeTwo

								writer.WriteStartElement( "PupilCount" ) ;
								writer.WriteString(gStarField.PersonCount.ToString()) ;
								writer.WriteEndElement() ; // end PupilCount

								if(gStarField.StarTypeID == (int)StarField.WholeDay)
								{
									iMissingMarks = gStarField.MissingMarks;
								}
							}
							writer.WriteEndElement() ; // end BoysInformation
						}
					}	
					// Uses the value left by the last WholeDay boys row of this group, or 0 if
					// there is none.
					writer.WriteStartElement( "BoysMissingMarks" ) ;
					writer.WriteString(iMissingMarks.ToString()) ;
					writer.WriteEndElement() ;// end BoysMissingMarks
				}
				// Closes the Group opened at the top of this loop pass.
				writer.WriteEndElement() ; // end Group
			}
			// This ends the innermost open element, which is Groups. The Parameters block that
			// follows is therefore written inside Header, after Groups, and the next
			// WriteEndElement ends Header.
			writer.WriteEndElement() ; // end Header
			// Written after all groups, so the stylesheet finds the selection details after the
			// group data.
			writeParameters ( writer ) ;
			writer.WriteEndElement() ; // end root
		}

		/// <summary>
		/// Parameters output for the selection within the ATW APP
		/// </summary>
		private void writeParameters ( XmlTextWriter writer )
		{
			///write Parameters
			writer.WriteStartElement( "Parameters" ) ;
			// Each value comes from m_ReportParams, so Populate or the criteria method must have
			// assigned it.
			writer.WriteStartElement( "ReportTitle" ) ;
			writer.WriteString(m_ReportParams.ReportTitle) ;
			writer.WriteEndElement() ;// end ReportTitle

			writer.WriteStartElement( "StarField" ) ;
			// The star type code is written as passed to the procedure, without the MarkCode
			// translation used for the selected codes.
			writer.WriteString(m_ReportParams.StarTypeCode) ;
			writer.WriteEndElement() ;// end StarField

			// Counts how many of the two selected codes are non-empty, giving 0 to 2. Both codes
			// must be non-null for the Length checks.
			int markCountFlag = 0;
			if(m_ReportParams.SelectedCode1.Length > 0)
			{
				markCountFlag++;
			}
			if(m_ReportParams.SelectedCode2.Length > 0)
			{
				markCountFlag++;
			}
			// The three cases below always write both Code1 and Code2, so the stylesheet can rely
			// on both elements existing.
			if(markCountFlag == 0)
			{				
				writer.WriteStartElement( "Code1" ) ;
				writer.WriteString(String.Empty) ;
				writer.WriteEndElement() ;// end Code1
				writer.WriteStartElement( "Code2" ) ;
				writer.WriteString(String.Empty) ;
				writer.WriteEndElement() ;// end Code2
			}
			else if(markCountFlag == 1)
			{
				// With one code, the non-empty one is moved into Code1 whichever slot it came
				// from. For example, an empty SelectedCode1 and a set SelectedCode2 puts the
				// translated SelectedCode2 in Code1 and leaves Code2 empty.
				writer.WriteStartElement( "Code1" ) ;				
				if(m_ReportParams.SelectedCode1.Length > 0)
				{					
					writer.WriteString(MarkCode(m_ReportParams.SelectedCode1.ToString())) ;
				}
				else
				{
					writer.WriteString(MarkCode(m_ReportParams.SelectedCode2.ToString())) ;
				}
				writer.WriteEndElement() ;// end Code1
				writer.WriteStartElement( "Code2" ) ;
				writer.WriteString(String.Empty) ;
				writer.WriteEndElement() ;// end Code2
			}
			else if(markCountFlag == 2)
			{
				// Both set: each is translated through MarkCode and kept in its own slot.
				writer.WriteStartElement( "Code1" ) ;
				writer.WriteString(MarkCode(m_ReportParams.SelectedCode1.ToString())) ;
				writer.WriteEndElement() ;// end Code1
				writer.WriteStartElement( "Code2" ) ;
				writer.WriteString(MarkCode(m_ReportParams.SelectedCode2.ToString())) ;
				writer.WriteEndElement() ;// end Code2
			}
			
			
			
			writer.WriteStartElement( "ShowHouseName" ) ;
			// Comes from the cached global setup, not from the report params, so it is the same
			// for every run of this report.
			writer.WriteString(AttendanceCache.Instance.AtwSetup.ShowHouseAfterName.ToString()) ;
			writer.WriteEndElement() ;// end ShowHouseName

			writer.WriteStartElement( "ShowDataAsNumbers" ) ;
			writer.WriteString(m_ReportParams.ShowDataAsNumbers.ToString()) ;
			writer.WriteEndElement() ;// end ShowDataAsNumbers

			writer.WriteStartElement( "SelectedScope" ) ;
			// Unlike Populate, this dereferences DateRange directly, so DateRange and its
			// SelectedScope must be set by the time XML is generated.
			writer.WriteString(m_ReportParams.DateRange.SelectedScope.Code) ;
			writer.WriteEndElement() ;// end scope

			writer.WriteStartElement( "SelectedScopeDescription" ) ;
			writer.WriteString(m_ReportParams.DateRange.SelectedScope.Description) ;
			writer.WriteEndElement() ;// end scope description

			writer.WriteStartElement( "Period" ) ;
			writer.WriteStartElement( "Start" ) ;
			// Each end of the period is the short date, a space, then the session type. For
			// example, a start date followed by the chosen start session.
			writer.WriteString(m_ReportParams.DateRange.StartDateToShortString + " " + m_ReportParams.StartSessionType) ;
			writer.WriteEndElement() ;// end start
			writer.WriteStartElement( "End" ) ;
			writer.WriteString(m_ReportParams.DateRange.EndDateToShortString + " " + m_ReportParams.EndSessionType) ;
			writer.WriteEndElement() ;// end end
			writer.WriteEndElement() ;// end period

			// Lets the stylesheet choose between the combined Group layout and the girls and boys
			// layout.
			writer.WriteStartElement( "ShowBoysAndGirlsSeparately" ) ;
			writer.WriteString(m_ReportParams.ShowBoysandGirlsSeperately.ToString()) ;
			writer.WriteEndElement() ;// end ShowBoysAndGirlsSeparately

			// Closes Parameters.
			writer.WriteEndElement() ;	
		}


		/// <summary>
		/// Marks the Code
		/// </summary>
		/// <returns></returns>
		public String MarkCode(string Mark)
		{
			// Looks the given code up in the cached list of all session codes. It returns that
			// entry's external code when one is found, and otherwise returns the input unchanged,
			// so unknown codes still print as entered.
			SessionCode sc;
			SessionCodes sessionCodes = AttendanceCache.Instance.AllSessionCodes  ;
			sc = sessionCodes.GetExternalCodeByCode(Mark);
			if(sc != null)
			{
				return sc.ExternalCode.ToString();
			}
			return Mark;
		}
	}
}
