using System;
using System.Data;
using System.IO;
using System.Reflection;
using System.Xml;
using System.Xml.Xsl;
using SYMETRO.Entities;

namespace SYMETRO.Processes
{
	/// <summary>
	/// Process to produce the group analysis by vulnerability report.
	/// </summary>
	internal sealed class GroupAnalysisbyVulnerabilityProcess : ATWAbstractXMLReport
	{
		#region Constructor

		public GroupAnalysisbyVulnerabilityProcess()
			: base()
		{
		}
		
		#region Public Properties
		/// <summary>
		/// The pastoral groups the report is grouped by.
		/// </summary>
		public ATWReportGroups ATWReportGroups
		{
			// This is null until Populate has run.
			get
			{
				return m_PastoralGroups;
			}
		}

		/// <summary>
		/// The star field details for all pupils.
		/// </summary>
		public GroupAnalysisByStarFieldDetailCollection GroupAnalysisByStarFieldDetailCollection
		{
			// This is filled only when boys and girls are not split, and otherwise stays null.
			get
			{
				return m_GroupAnalysisByStarFieldDetailCollection;
			}
		}

		/// <summary>
		/// The star field details for the boys.
		/// </summary>
		public GroupAnalysisByStarFieldDetailCollection GroupAnalysisByStarFieldDetailCollectionBoys
		{
			// This is filled only when boys and girls are split.
			get
			{
				return m_GroupAnalysisByStarFieldDetailCollectionBoys;
			}
		}

		/// <summary>
		/// The star field details for the girls.
		/// </summary>
		public GroupAnalysisByStarFieldDetailCollection GroupAnalysisByStarFieldDetailCollectionGirls
		{
			get
			{
				return m_GroupAnalysisByStarFieldDetailCollectionGirls;
			}
		}
		#endregion

		#region Abstract Methods Implementation
		/// <summary>
		/// Executes the query associated with the database command.
		/// </summary>
		/// <returns></returns>
		[DatabaseCommand("symetro.att_pix_Group_Analysis_by_Vulnerability")]
		public override bool Populate()
		{
			string xmlDateRange = null;
			// The as cast yields null when ReportParams is of another type, and the next line then
			// dereferences it, so callers must supply GroupAnalysisByStarFieldReportParams.
			this.m_ReportParams = this.ReportParams as GroupAnalysisByStarFieldReportParams;
			DateRangeAndScope dateRange = m_ReportParams.DateRange;
			// SessionsOnly is set before ToXML so that the scope XML sent to the procedure carries
			// it.
			dateRange.SessionsOnly = true;
			if (dateRange != null)
			{
				xmlDateRange = dateRange.ToXML().OuterXml;
			}
			using (System.Data.IDbCommand selectCommand = this.createDatabaseCommandFromAttribute())
			{
				selectCommand.CommandType = CommandType.StoredProcedure;
				// The timeout is in seconds, so the procedure may run for up to 500 seconds before
				// the command fails.
				selectCommand.CommandTimeout = 500;
				// When the date range is null, xmlDateRange stays null and is passed as the scope
				// parameter as it is.
				DatabaseCommandCreator.addCommandParameter(selectCommand, "@scope_xml", xmlDateRange);
				DatabaseCommandCreator.addCommandParameter(selectCommand, "@ShowBoysGirlsSeparate", m_ReportParams.ShowBoysandGirlsSeperately);
				DatabaseCommandCreator.addCommandParameter(selectCommand, "@Shownumbers", m_ReportParams.ShowDataAsNumbers);
				DatabaseCommandCreator.addCommandParameter(selectCommand, "@StartSession", m_ReportParams.StartSessionType);
				DatabaseCommandCreator.addCommandParameter(selectCommand, "@EndSession", m_ReportParams.EndSessionType);
				DatabaseCommandCreator.addCommandParameter(selectCommand, "@selectedCode1", m_ReportParams.SelectedCode1);
				DatabaseCommandCreator.addCommandParameter(selectCommand, "@selectedCode2", m_ReportParams.SelectedCode2);
				DatabaseCommandCreator.addCommandParameter(selectCommand, "@starfields_xml", m_ReportParams.StarFieldsXML);
				using (DataSet dataSet = Cache.CurrentDatabase.RetrieveDataSet(selectCommand))
				{
					int pupilCount;
					int alerts;

					// The procedure returns 2 tables for the whole-cohort layout (pastoral order,
					// details) and 3 for the split layout (pastoral order, boys, girls). Any other
					// count for the chosen mode stops the report before a table index is read.
					if (dataSet.Tables.Count != EXPECTED_TABLE_COUNT_FOR_GROUP && !m_ReportParams.ShowBoysandGirlsSeperately)
					{
						throw new System.InvalidOperationException(INVALID_TABLES_MESSAGE);
					}
					if (dataSet.Tables.Count != EXPECTED_TABLE_COUNT_FOR_GENDER && m_ReportParams.ShowBoysandGirlsSeperately)
					{
                        throw new System.InvalidOperationException(INVALID_TABLES_MESSAGE);
					}
					// A new empty collection is always assigned, so GenerateXml can iterate it
					// even when the first table has no rows.
					this.m_PastoralGroups = new ATWReportGroups();
					if (dataSet.Tables[TABLE_PASTORAL_ORDER].Rows.Count > 0)
					{
						// Populate is only called when rows exist, so an empty table leaves an
						// empty collection rather than a failed load.
						this.m_PastoralGroups.Populate(dataSet.Tables[TABLE_PASTORAL_ORDER], InformationDomainEnum.ReadWrite);
					}
					if (m_ReportParams.ShowBoysandGirlsSeperately)
					{
						this.m_GroupAnalysisByStarFieldDetailCollectionBoys = new GroupAnalysisByStarFieldDetailCollection();
						if (dataSet.Tables[TABLE_BOYS].Rows.Count > 0)
						{
							this.m_GroupAnalysisByStarFieldDetailCollectionBoys.Populate(dataSet.Tables[TABLE_BOYS], InformationDomainEnum.ReadWrite);
						}

						// The totals are summed over every detail row of every group, so a pupil
						// count of 0 means no group had any pupils at all.
						pupilCount = 0;
						alerts = 0;
						foreach (GroupAnalysisByStarFieldDetail detail in m_GroupAnalysisByStarFieldDetailCollectionBoys)
						{
							pupilCount += detail.PersonCount;
							alerts += detail.MissingMarks;
						}
						this.m_GroupAnalysisByStarFieldDetailCollectionGirls = new GroupAnalysisByStarFieldDetailCollection();
						if (dataSet.Tables[TABLE_GIRLS].Rows.Count > 0)
						{
							this.m_GroupAnalysisByStarFieldDetailCollectionGirls.Populate(dataSet.Tables[TABLE_GIRLS], InformationDomainEnum.ReadWrite);
						}
						int pupilCount1 = 0;
						int alerts1 = 0;
						foreach (GroupAnalysisByStarFieldDetail star in m_GroupAnalysisByStarFieldDetailCollectionGirls)
						{
							pupilCount1 += star.PersonCount;
							alerts1 += star.MissingMarks;
						}
						// The report is abandoned only when both boys and girls are empty. One
						// empty side still produces a report.
						if (pupilCount == 0 && pupilCount1 == 0)
						{
							Cache.StatusMessage(NO_RECORDS_EXIST, UserMessageEventEnum.Message);
							return false;
						}
						else
						{
							int missingMarks = 0;
							// Missing marks from both sexes are added together, so the warning
							// appears when either side has any, for example 1 for the boys and 2
							// for the girls gives 3 and the plural message.
							missingMarks = alerts + alerts1;

							if (missingMarks > 0)
							{
								// A single missing mark gets the singular message and any count
								// above 1 gets the plural one. Neither message stops the report.
								if (missingMarks == 1)
								{
									Cache.StatusMessage(MSG_MISSING_MARK, UserMessageEventEnum.Message);
								}
								else if (missingMarks > 1)
								{
									Cache.StatusMessage(MSG_MISSING_MARKS, UserMessageEventEnum.Message);
								}
							}
							if (this.m_GroupAnalysisByStarFieldDetailCollectionBoys != null
								&& this.m_GroupAnalysisByStarFieldDetailCollectionGirls != null)
							{
								// True when at least one side has pupils, matching the empty check
								// above.
								return pupilCount > 0 || pupilCount1 > 0;
							}
							return false;
						}
					}
					else
					{
						// In this mode TABLE_STAR_FIELD_WHOLE and TABLE_BOYS share index 1, so
						// which collection table 1 fills depends only on
						// ShowBoysandGirlsSeperately.
						this.m_GroupAnalysisByStarFieldDetailCollection = new GroupAnalysisByStarFieldDetailCollection();
						if (dataSet.Tables[TABLE_STAR_FIELD_WHOLE].Rows.Count > 0)
						{
							this.m_GroupAnalysisByStarFieldDetailCollection.Populate(dataSet.Tables[TABLE_STAR_FIELD_WHOLE], InformationDomainEnum.ReadWrite);
						}
						pupilCount = 0;
						alerts = 0;
						foreach (GroupAnalysisByStarFieldDetail detail in m_GroupAnalysisByStarFieldDetailCollection)
						{
							pupilCount += detail.PersonCount;
							alerts += detail.MissingMarks;
						}
						if (pupilCount == 0)
						{
							Cache.StatusMessage(NO_RECORDS_EXIST, UserMessageEventEnum.Message);
							return false;
						}
						if (alerts > 0)
						{
							if (alerts == 1)
							{
								Cache.StatusMessage(MSG_MISSING_MARK, UserMessageEventEnum.Message);
							}
							else if (alerts > 1)
							{
								Cache.StatusMessage(MSG_MISSING_MARKS, UserMessageEventEnum.Message);
							}
						}
						// Reached only with pupilCount above 0, after any missing-mark message has
						// been raised.
						return this.m_GroupAnalysisByStarFieldDetailCollection != null && pupilCount > 0;
					}
				}
			}
		}

		/// <summary>
		/// Executes the query associated with the database command.
		/// </summary>
		/// <returns></returns>
		[DatabaseCommand("symetro.att_pix_GroupAnalysisByStarField_PopulateAddtionalReportCriteria")]
		public override void PopulateAddtionalReportCriteria()
		{
			// This procedure returns sessions and star fields, not report data, so its tables use
			// the TABLE_AM_SESSIONS group of indexes.
			this.m_ReportParams = this.ReportParams as GroupAnalysisByStarFieldReportParams;
			DateRangeAndScope dateRange = m_ReportParams.DateRange;
			// With no date range nothing is queried, and the session and star field collections
			// keep whatever they already held.
			if (dateRange != null)
			{
				using (System.Data.IDbCommand selectCommand = this.createDatabaseCommandFromAttribute())
				{
					selectCommand.CommandType = CommandType.StoredProcedure;
					DatabaseCommandCreator.addCommandParameter(selectCommand, "@start_date", dateRange.StartDate);
					DatabaseCommandCreator.addCommandParameter(selectCommand, "@end_date", dateRange.EndDate);
					// The value 1 asks the shared criteria procedure for the vulnerability
					// grouping.
					DatabaseCommandCreator.addCommandParameter(selectCommand, "@group_by_vulnerability", 1);
					
					using (DataSet dataSet = Cache.CurrentDatabase.RetrieveDataSet(selectCommand))
					{
						// Each criteria collection is replaced with an empty one first, so the
						// choices are never left over from an earlier date range.
						this.m_ReportParams.StartSessions = new TTSessions(InformationDomainEnum.ReadWrite);
						if (dataSet.Tables[TABLE_AM_SESSIONS].Rows.Count > 0)
						{
							this.m_ReportParams.StartSessions.Populate(dataSet.Tables[TABLE_AM_SESSIONS]);
						}
						this.m_ReportParams.EndSessions = new TTSessions(InformationDomainEnum.ReadWrite);
						if (dataSet.Tables[TABLE_PM_SESSIONS].Rows.Count > 0)
						{
							this.m_ReportParams.EndSessions.Populate(dataSet.Tables[TABLE_PM_SESSIONS]);
						}
						this.m_ReportParams.StarFieldCollection = new StatisticalMeanings();
						if (dataSet.Tables[TABLE_STAR_FIELDS].Rows.Count > 0)
						{
							// The empty StatisticalMeanings assigned above is replaced only when
							// star field rows exist.
							this.m_ReportParams.StarFieldCollection = new StatisticalMeanings(dataSet.Tables[TABLE_STAR_FIELDS]);
						}
					}
				}
			}
		}
		#endregion

		#region Overridden Virtual Methods Implementation
		/// <summary>
		/// Returns the list of reports which this process supports.
		/// </summary>
		/// <returns></returns>
		public override string[] PredefinedReports()
		{
			string[] predefinedReports = null;
			m_ReportNames = null;
			m_Reports = null;

			// This process supports one report only. m_Reports is set here, and PredefinedReport
			// reads it, so PredefinedReports must run first.
			m_ReportNames = REPORT_NAME;
			m_Reports = XSL_NAME;
			predefinedReports = new string[] { m_ReportNames };
			return predefinedReports;
		}

		/// <summary>
		/// Returns the Report's XSL.
		/// </summary>
		/// <param name="iIndex"></param>
		/// <returns></returns>
		public override System.Xml.Xsl.XslTransform PredefinedReport(int iIndex)
		{
			// iIndex is not used, because only one report is offered.
			System.Reflection.Assembly assembly = this.GetType().Assembly;
			// The resource name is the namespace prefix plus the XSL file name. If they do not
			// match, the stream is null.
			System.IO.Stream stream = assembly.GetManifestResourceStream("SYMETRO.Processes.Reports." + m_Reports);
			System.Xml.Xsl.XslTransform report = new System.Xml.Xsl.XslTransform();
			// The XSL is loaded with the evidence of this assembly, which sets the permissions the
			// transform runs under.
			report.Load(new System.Xml.XmlTextReader(stream), null, assembly.Evidence);
			return report;
		}

		/// <summary>
		/// Generates the xml output for the query.
		/// </summary>
		/// <param name="writer"></param>
		public override void GenerateXml(System.Xml.XmlTextWriter writer)
		{
			// This holds the MissingMarks of the most recent matching row whose StarTypeID is 0,
			// and it is written after each detail loop.
			int missingMarks = 0;
			writer.WriteStartElement("Header");
			#region "write out group analysis"
			writer.WriteStartElement("Groups");
			// Groups are written in the order of the pastoral order table, and each one is matched
			// to its detail rows by BaseGroupID.
			foreach (ATWReportGroup group in this.m_PastoralGroups)
			{
				missingMarks = 0;
				writer.WriteStartElement("Group");
				writer.WriteStartElement("GroupName");
				writer.WriteString(group.BaseGroupName);
				writer.WriteEndElement();
				if (!m_ReportParams.ShowBoysandGirlsSeperately)
				{
					foreach (GroupAnalysisByStarFieldDetail detail in m_GroupAnalysisByStarFieldDetailCollection)
					{
						// Every detail row is scanned for every group, so a row whose BaseGroupID
						// matches no pastoral group is never written.
						if (detail.BaseGroupID == group.ID)
						{
							writer.WriteStartElement("GroupInformation");
							writer.WriteStartElement("StarGroupCode");
							writer.WriteString(detail.GroupCode.ToString());
							writer.WriteEndElement();
							writer.WriteStartElement("Missing");
							writer.WriteString(detail.MissingMarks.ToString());
							writer.WriteEndElement();
							// Numbers and percentages use the same element names, so the XSL reads
							// one set of tags and ShowDataAsNumbers tells it how to label them.
							if (m_ReportParams.ShowDataAsNumbers)
							{
								writer.WriteStartElement("Attendances");
								writer.WriteString(detail.Present.ToString());
								writer.WriteEndElement();
								writer.WriteStartElement("Authorised");
								writer.WriteString(detail.Authorised.ToString());
								writer.WriteEndElement();
								writer.WriteStartElement("Unauthorised");
								writer.WriteString(detail.Unauthorised.ToString());
								writer.WriteEndElement();
								writer.WriteStartElement("LateBefore");
								writer.WriteString(detail.LateBeforeRegClosed.ToString());
								writer.WriteEndElement();
								writer.WriteStartElement("LateAfter");
								writer.WriteString(detail.LateAfterRegClosed.ToString());
								writer.WriteEndElement();
								writer.WriteStartElement("ExtraCodeOne");
								writer.WriteString(detail.ExtraCodeOne.ToString());
								writer.WriteEndElement();
								writer.WriteStartElement("ExtraCodeTwo");
								writer.WriteString(detail.ExtraCodeTwo.ToString());
								writer.WriteEndElement();
								writer.WriteStartElement("PupilCount");
								writer.WriteString(detail.PersonCount.ToString());
								writer.WriteEndElement();
								// The row with StarTypeID 0 supplies the per-group Missing total
								// written after the loop.
								if (detail.StarTypeID == 0)
								{
									missingMarks = detail.MissingMarks;
								}
							}
							else
							{
								writer.WriteStartElement("Attendances");
								// The "0.00" format rounds to two places in the current culture,
								// for example 93.456 becomes "93.46".
								writer.WriteString(detail.PercentPresent.ToString("0.00"));
								writer.WriteEndElement();
								writer.WriteStartElement("Authorised");
								writer.WriteString(detail.PercentAuthorised.ToString("0.00"));
								writer.WriteEndElement();
								writer.WriteStartElement("Unauthorised");
								writer.WriteString(detail.PercentUnauthorised.ToString("0.00"));
								writer.WriteEndElement();
								writer.WriteStartElement("LateBefore");
								writer.WriteString(detail.LateBeforeRegClosedPercentage.ToString("0.00"));
								writer.WriteEndElement();
								writer.WriteStartElement("LateAfter");
								writer.WriteString(detail.LateAfterRegClosedPercentage.ToString("0.00"));
								writer.WriteEndElement();
								writer.WriteStartElement("ExtraCodeOne");
								writer.WriteString(detail.ExtraCodeOnePercentage.ToString("0.00"));
								writer.WriteEndElement();
								writer.WriteStartElement("ExtraCodeTwo");
								writer.WriteString(detail.ExtraCodeTwoPercentage.ToString("0.00"));
								writer.WriteEndElement();
								writer.WriteStartElement("PupilCount");
								writer.WriteString(detail.PersonCount.ToString());
								writer.WriteEndElement();
								if (detail.StarTypeID == 0)
								{
									missingMarks = detail.MissingMarks;
								}
							}
							writer.WriteEndElement(); // group end
						}
					}
					// The group-level Missing element follows all GroupInformation elements of
					// that group.
					writer.WriteStartElement("Missing");
					writer.WriteString(missingMarks.ToString());
					writer.WriteEndElement();


				}
				else
				{
					// Girls are written before boys. The same missingMarks variable is then reused
					// for the boys loop, so GirlsMissingMarks must be written before that loop
					// starts.
					foreach (GroupAnalysisByStarFieldDetail detail in m_GroupAnalysisByStarFieldDetailCollectionGirls)
					{
						if (detail.BaseGroupID == group.ID)
						{
							writer.WriteStartElement("GirlsInformation");
							writer.WriteStartElement("StarGroupCode");
							writer.WriteString(detail.GroupCode.ToString());
							writer.WriteEndElement();
							writer.WriteStartElement("Missing");
							writer.WriteString(detail.MissingMarks.ToString());
							writer.WriteEndElement();
							if (m_ReportParams.ShowDataAsNumbers)
							{
								writer.WriteStartElement("Attendances");
								writer.WriteString(detail.Present.ToString());
								writer.WriteEndElement();
								writer.WriteStartElement("Authorised");
								writer.WriteString(detail.Authorised.ToString());
								writer.WriteEndElement();
								writer.WriteStartElement("Unauthorised");
								writer.WriteString(detail.Unauthorised.ToString());
								writer.WriteEndElement();
								writer.WriteStartElement("LateBefore");
								writer.WriteString(detail.LateBeforeRegClosed.ToString());
								writer.WriteEndElement();
								writer.WriteStartElement("LateAfter");
								writer.WriteString(detail.LateAfterRegClosed.ToString());
								writer.WriteEndElement();
								writer.WriteStartElement("ExtraCodeOne");
								writer.WriteString(detail.ExtraCodeOne.ToString());
								writer.WriteEndElement();
								writer.WriteStartElement("ExtraCodeTwo");
								writer.WriteString(detail.ExtraCodeTwo.ToString());
								writer.WriteEndElement();
								writer.WriteStartElement("PupilCount");
								writer.WriteString(detail.PersonCount.ToString());
								writer.WriteEndElement();
								if (detail.StarTypeID == 0)
								{
									missingMarks = detail.MissingMarks;
								}
							}
							else
							{
								writer.WriteStartElement("Attendances");
								writer.WriteString(detail.PercentPresent.ToString("0.00"));
								writer.WriteEndElement();
								writer.WriteStartElement("Authorised");
								writer.WriteString(detail.PercentAuthorised.ToString("0.00"));
								writer.WriteEndElement();
								writer.WriteStartElement("Unauthorised");
								writer.WriteString(detail.PercentUnauthorised.ToString("0.00"));
								writer.WriteEndElement();
								writer.WriteStartElement("LateBefore");
								writer.WriteString(detail.LateBeforeRegClosedPercentage.ToString("0.00"));
								writer.WriteEndElement();
								writer.WriteStartElement("LateAfter");
								writer.WriteString(detail.LateAfterRegClosedPercentage.ToString("0.00"));
								writer.WriteEndElement();
								writer.WriteStartElement("ExtraCodeOne");
								writer.WriteString(detail.ExtraCodeOnePercentage.ToString("0.00"));
								writer.WriteEndElement();
								writer.WriteStartElement("ExtraCodeTwo");
								writer.WriteString(detail.ExtraCodeTwoPercentage.ToString("0.00"));
								writer.WriteEndElement();
								writer.WriteStartElement("PupilCount");
								writer.WriteString(detail.PersonCount.ToString());
								writer.WriteEndElement();
								if (detail.StarTypeID == 0)
								{
									missingMarks = detail.MissingMarks;
								}
							}
							writer.WriteEndElement(); // group end
						}
					}
					// This is written between the girls and boys loops so that it holds the girls'
					// value.
					writer.WriteStartElement("GirlsMissingMarks");
					writer.WriteString(missingMarks.ToString());
					writer.WriteEndElement();
					missingMarks = 0;
					foreach (GroupAnalysisByStarFieldDetail detail in m_GroupAnalysisByStarFieldDetailCollectionBoys)
					{
						if (detail.BaseGroupID == group.ID)
						{
							writer.WriteStartElement("BoysInformation");
							writer.WriteStartElement("StarGroupCode");
							writer.WriteString(detail.GroupCode.ToString());
							writer.WriteEndElement();
							writer.WriteStartElement("Missing");
							writer.WriteString(detail.MissingMarks.ToString());
							writer.WriteEndElement();
							if (m_ReportParams.ShowDataAsNumbers)
							{
								writer.WriteStartElement("Attendances");
								writer.WriteString(detail.Present.ToString());
								writer.WriteEndElement();
								writer.WriteStartElement("Authorised");
								writer.WriteString(detail.Authorised.ToString());
								writer.WriteEndElement();
								writer.WriteStartElement("Unauthorised");
								writer.WriteString(detail.Unauthorised.ToString());
								writer.WriteEndElement();
								writer.WriteStartElement("LateBefore");
								writer.WriteString(detail.LateBeforeRegClosed.ToString());
								writer.WriteEndElement();
								writer.WriteStartElement("LateAfter");
								writer.WriteString(detail.LateAfterRegClosed.ToString());
								writer.WriteEndElement();
								writer.WriteStartElement("ExtraCodeOne");
								writer.WriteString(detail.ExtraCodeOne.ToString());
								writer.WriteEndElement();
								writer.WriteStartElement("ExtraCodeTwo");
								writer.WriteString(detail.ExtraCodeTwo.ToString());
								writer.WriteEndElement();
								writer.WriteStartElement("PupilCount");
								writer.WriteString(detail.PersonCount.ToString());
								writer.WriteEndElement();
								if (detail.StarTypeID == 0)
								{
									missingMarks = detail.MissingMarks;
								}
							}
							else
							{
								writer.WriteStartElement("Attendances");
								writer.WriteString(detail.PercentPresent.ToString("0.00"));
								writer.WriteEndElement();
								writer.WriteStartElement("Authorised");
								writer.WriteString(detail.PercentAuthorised.ToString("0.00"));
								writer.WriteEndElement();
								writer.WriteStartElement("Unauthorised");
								writer.WriteString(detail.PercentUnauthorised.ToString("0.00"));
								writer.WriteEndElement();
								writer.WriteStartElement("LateBefore");
								writer.WriteString(detail.LateBeforeRegClosedPercentage.ToString("0.00"));
								writer.WriteEndElement();
								writer.WriteStartElement("LateAfter");
								writer.WriteString(detail.LateAfterRegClosedPercentage.ToString("0.00"));
								writer.WriteEndElement();
								writer.WriteStartElement("ExtraCodeOne");
								writer.WriteString(detail.ExtraCodeOnePercentage.ToString("0.00"));
								writer.WriteEndElement();
								writer.WriteStartElement("ExtraCodeTwo");
								writer.WriteString(detail.ExtraCodeTwoPercentage.ToString("0.00"));
								writer.WriteEndElement();
								writer.WriteStartElement("PupilCount");
								writer.WriteString(detail.PersonCount.ToString());
								writer.WriteEndElement();
								if (detail.StarTypeID == 0)
								{
									missingMarks = detail.MissingMarks;
								}
							}
							writer.WriteEndElement(); // group end
						}
					}
					writer.WriteStartElement("BoysMissingMarks");
					writer.WriteString(missingMarks.ToString());
					writer.WriteEndElement();
				}
				// This closes the Group element opened for this pastoral group.
				writer.WriteEndElement();
			}
			writer.WriteEndElement(); // groups end

            #endregion

            // Parameters are written inside Header after all groups, before the root element
            // closes.
            writeParameters(writer);
			writer.WriteEndElement(); // root end
		}
		#endregion
		#endregion 
		#region Private
		/// <summary>
		/// Writes the report's parameters to the XML stream.
		/// </summary>
		/// <param name="writer">The XML writer.</param>
		private void writeParameters(XmlTextWriter writer)
		{
			string reason = string.Empty;
			writer.WriteStartElement("Parameters");
			writer.WriteStartElement("ReportTitle");
			writer.WriteString(m_ReportParams.ReportTitle);
			writer.WriteEndElement();

			// StarField is always written empty, so the XSL receives the element with no text.
			writer.WriteStartElement("StarField");
			writer.WriteString("");
			writer.WriteEndElement();

			// This counts how many of the two codes were chosen. With only code 2 chosen, it is
			// shown as Code1 and Code2 is left empty, so the XSL always fills Code1 first. For
			// example, SelectedCode1 "" and SelectedCode2 "X" give Code1 = MarkCode("X").
			int selectedCode = 0;
			// A null SelectedCode1 or SelectedCode2 would throw here, so both must be at least
			// empty strings.
			if (m_ReportParams.SelectedCode1.Length > 0)
				selectedCode++;
			if (m_ReportParams.SelectedCode2.Length > 0)
				selectedCode++;

			if (selectedCode == 0)
			{
				writer.WriteStartElement("Code1");
				writer.WriteString(string.Empty);
				writer.WriteEndElement();
				writer.WriteStartElement("Code2");
				writer.WriteString(string.Empty);
				writer.WriteEndElement();
			}
			else if (selectedCode == 1)
			{
				writer.WriteStartElement("Code1");
				if (m_ReportParams.SelectedCode1.Length > 0)
					writer.WriteString(MarkCode(m_ReportParams.SelectedCode1.ToString()));
				else
					writer.WriteString(MarkCode(m_ReportParams.SelectedCode2.ToString()));
				writer.WriteEndElement();

				writer.WriteStartElement("Code2");
				writer.WriteString(string.Empty);
				writer.WriteEndElement();
			}
			else if (selectedCode == 2)
			{
				writer.WriteStartElement("Code1");
				writer.WriteString(MarkCode(m_ReportParams.SelectedCode1.ToString()));
				writer.WriteEndElement();

				writer.WriteStartElement("Code2");
				writer.WriteString(MarkCode(m_ReportParams.SelectedCode2.ToString()));
				writer.WriteEndElement();
			}

			writer.WriteStartElement("ShowHouseName");
			// This comes from the global attendance setup, not from the report parameters.
			writer.WriteString(AttendanceCache.Instance.AtwSetup.ShowHouseAfterName.ToString());
			writer.WriteEndElement();

			writer.WriteStartElement("ShowDataAsNumbers");
			writer.WriteString(m_ReportParams.ShowDataAsNumbers.ToString());
			writer.WriteEndElement();
			writer.WriteStartElement("SelectedScope");
			// SelectedScope must be set on the date range, because its Code and Description are
			// read without a null check.
			writer.WriteString(m_ReportParams.DateRange.SelectedScope.Code);
			writer.WriteEndElement();
			writer.WriteStartElement("SelectedScopeDescription");
			writer.WriteString(m_ReportParams.DateRange.SelectedScope.Description);
			writer.WriteEndElement();
			writer.WriteStartElement("Period");
			writer.WriteStartElement("Start");
			// The null-conditional leaves the date part empty when there is no short date string,
			// giving " " followed by the session type.
			writer.WriteString(m_ReportParams.DateRange.StartDateToShortString?.ToString() + " " + m_ReportParams.StartSessionType);
			writer.WriteEndElement();
			writer.WriteStartElement("End");
			writer.WriteString(m_ReportParams.DateRange.EndDateToShortString?.ToString() + " " + m_ReportParams.EndSessionType);
			writer.WriteEndElement();
			writer.WriteEndElement();
			writer.WriteStartElement("ShowBoysAndGirlsSeparately");
			writer.WriteString(this.m_ReportParams.ShowBoysandGirlsSeperately.ToString());
			writer.WriteEndElement();
			writer.WriteEndElement();
		}
		/// <summary>
		/// Returns the external code of the given mark code, or the code itself if none is found.
		/// </summary>
		/// <param name="Mark"></param>
		/// <returns></returns>
		public string MarkCode(string Mark)
		{
			// The mark is looked up among all session codes. When no entry is found, the mark
			// itself is returned unchanged for display.
			SessionCode reason;
			SessionCodes reasons = AttendanceCache.Instance.AllSessionCodes;
			reason = reasons.GetExternalCodeByCode(Mark);

			if (reason != null)
			{
                return reason.ExternalCode.ToString();
			}
			return Mark;
		}
		private const string XSL_NAME = "GroupAnalysisbySTARField.xsl";
		private const string REPORT_NAME = "Group Analysis by Vulnerability";

		/// <summary>
		/// The name of the stored procedure used to retrieve the report's data set.
		/// </summary>
		private const string GROUP_ANALYSIS_BY_VULNERABILITY_REPORT_LOAD = "symetro.att_pix_Group_Analysis_by_Vulnerability";

		/// <summary>
		/// This matches the whole-cohort layout: the pastoral order table and one detail table.
		/// </summary>
		private const int EXPECTED_TABLE_COUNT_FOR_GROUP = 2;
		/// <summary>
		/// This matches the split layout: the pastoral order table, boys and girls.
		/// </summary>
		private const int EXPECTED_TABLE_COUNT_FOR_GENDER = 3;
        private const string INVALID_TABLES_MESSAGE = "Invalid number of tables returned from database.";
		private const string NO_RECORDS_EXIST = "No records found for the selected scope.";

		private const string MSG_MISSING_MARKS = "Missing marks have been found";
		private const string MSG_MISSING_MARK = "Missing mark has been found";

		// Tables for the sessions and star fields.
		private const int TABLE_AM_SESSIONS = 0;
		private const int TABLE_PM_SESSIONS = 1;
		private const int TABLE_STAR_FIELDS = 2;

		// Tables for the groups and the gender.
		private const int TABLE_PASTORAL_ORDER = 0;
		private const int TABLE_STAR_FIELD_WHOLE = 1;// if show girls & boys are sperately wasn't set
		private const int TABLE_BOYS = 1;
		private const int TABLE_GIRLS = 2;
		/// <summary>
		/// This is the same procedure name as the attribute on PopulateAddtionalReportCriteria. The
		/// attribute is what the command is built from.
		/// </summary>
		private const string GROUP_ANALYSIS_BY_STAR_FIELD_PARAMS = "symetro.att_pix_GroupAnalysisByStarField_PopulateAddtionalReportCriteria";

		/// <summary>
		/// The group analysisparameters.
		/// </summary>
		private GroupAnalysisByStarFieldReportParams m_ReportParams;
		private string m_ReportNames;
		private string m_Reports;
		private GroupAnalysisByStarFieldDetailCollection m_GroupAnalysisByStarFieldDetailCollection;
		private GroupAnalysisByStarFieldDetailCollection m_GroupAnalysisByStarFieldDetailCollectionGirls;
		private GroupAnalysisByStarFieldDetailCollection m_GroupAnalysisByStarFieldDetailCollectionBoys;
		private ATWReportGroups m_PastoralGroups;
		#endregion
	}
}
