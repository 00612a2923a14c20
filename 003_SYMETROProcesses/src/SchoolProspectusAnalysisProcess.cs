/*
 * Runs the school prospectus analysis as an attendance report and turns its results into XML for a
 * stylesheet. Populate must run first. It calls the stored procedure with the date range, scope
 * and filter options. It keeps two result sets: the per-group figures and the missing-mark groups.
 * PredefinedReports supplies the report name and records the stylesheet file name, which
 * PredefinedReport later uses to load the embedded XSL. GenerateXml writes a header from the same
 * parameters, then nests each matching analysis row under its missing-mark group.
 */
using System;
using System.Data;
using System.Runtime.CompilerServices;
using System.Text;
using System.Xml;
using System.Xml.Xsl;
using SYMETRO.Entities;
using SYMETRO.XMLServices;

namespace SYMETRO.Processes
{
	/// <summary>
	///  Treats school prospectus analysis report as an attendance report. Presents a class
	///  containing the required attendance reporting elements.
	/// </summary>
	internal class SchoolProspectusAnalysisProcess : ATWAbstractXMLReport, IXmlReport
	{
		/// <summary>
		/// Several variables required for stored procedure
		/// </summary>
		private const string PROC_SCHOOL_PROSPECTUS_ANALYSIS_REPORT = "symetro.att_pix_School_Prospectus_Analysis_Report";
		private const string REPORT_NAME = "School Prospectus Analysis";
		private const string XSL_NAME    = "SchoolProspectusAnalysis.xsl";
		private const string NO_RECORDS_EXIST = "No records found for the selected scope.";
		private const string DRAS_ISNULL = "Date Range and scope is null.";
		
		private const string MISSING_MARKS_MESSAGE = "Missing marks have been found.";
		private const string MISSING_MARK_MESSAGE = "Missing mark has been found.";
		
		private const string INVALID_TABLES_MESSAGE = "Invalid number of tables returned from database.";
		/// <summary>
		/// Positions of the two result sets in the DataSet the stored procedure returns; Populate
		/// rejects any other table count.
		/// </summary>
		private const int TABLE_SCHOOL_PROSPECTUS = 0;
		private const int TABLE_MISSING_MARKS = 1;
		private const int EXPECTED_TABLE_COUNT = 2;
		
		/// <summary>
		/// Both collections are filled only by Populate and read by GenerateXml, so GenerateXml
		/// depends on a successful Populate.
		/// </summary>
		private ATWReportGroups m_MissingMarks;
		private SchoolProspectusAnalysisParams m_ReportParams;
		private SchoolProspectusAnalysisCollection m_SchoolProspectusAnalysisCollection;
		/// <summary>
		/// Set by PredefinedReports; PredefinedReport reads m_Reports, so PredefinedReports must be
		/// called before it.
		/// </summary>
		private string m_ReportNames = null;
		private string m_Reports = null;

		/// <summary>
		/// constructor for <c>SchoolProspectusAnalysisProcess</c> class.
		/// </summary>
		public SchoolProspectusAnalysisProcess()
		{
		}

		/// <summary>
		/// populate school prospectus analysis report and fill with entities
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[DatabaseCommandAttribute(PROC_SCHOOL_PROSPECTUS_ANALYSIS_REPORT)]
		public override bool Populate()
		{
			string strScope = null;

			// ReportParams must be a SchoolProspectusAnalysisParams; with any other type the `as`
			// cast yields null and the next line throws.
			m_ReportParams = ReportParams as SchoolProspectusAnalysisParams;
			DateRangeAndScope dateRangeScope = m_ReportParams.DateRange;
			
			if (dateRangeScope == null)
			{
				Cache.StatusMessage(DRAS_ISNULL, UserMessageEventEnum.Error);
				return false;
			}
			if (dateRangeScope != null)
			{
				// The flag is set before ToXML so that the serialised scope sent as @scope_xml
				// carries it.
				dateRangeScope.SessionsOnly = true;
				strScope = dateRangeScope.ToXML().OuterXml;
			}
			
			using(IDbCommand cmd = createDatabaseCommandFromAttribute())
			{
				cmd.CommandType = CommandType.StoredProcedure;
				// CommandTimeout is in seconds, so the procedure may run for up to 500 seconds.
				cmd.CommandTimeout = 500;
				DatabaseCommandCreator.addCommandParameter(cmd, "@scope_xml", strScope);
				// The procedure takes flags as "T"/"F" strings; @Gender carries whether boys and
				// girls are shown separately.
				DatabaseCommandCreator.addCommandParameter(cmd, "@Gender", (m_ReportParams.ShowSeparately ? "T" : "F"));
				DatabaseCommandCreator.addCommandParameter(cmd, "@RestrictByDOB", (m_ReportParams.RestrictByDOBRange ? "T" : "F"));

				// The DOB bounds are added only when restricting, so the procedure must treat them
				// as optional.
				if (m_ReportParams.RestrictByDOBRange)
				{
					DatabaseCommandCreator.addCommandParameter(cmd, "@EarliestDOB", m_ReportParams.StartDateOfBirth);
					DatabaseCommandCreator.addCommandParameter(cmd, "@LatestDOB", m_ReportParams.EndDateOfBirth);
				}
				
				using(DataSet ds = Cache.CurrentDatabase.RetrieveDataSet(cmd))
				{
					if(ds.Tables.Count != EXPECTED_TABLE_COUNT)
					{
						throw new InvalidOperationException(INVALID_TABLES_MESSAGE);
					}

					m_SchoolProspectusAnalysisCollection = new SchoolProspectusAnalysisCollection();
					// An empty analysis table ends the run with false and a "no records" status,
					// and the missing-marks table is never read.
					if(ds.Tables[TABLE_SCHOOL_PROSPECTUS].Rows.Count > 0)
					{
						m_SchoolProspectusAnalysisCollection.Populate(ds.Tables[TABLE_SCHOOL_PROSPECTUS], InformationDomainEnum.PupilInformation);
						Cache.StatusMessage(" ", UserMessageEventEnum.Information);
					}
					else
					{
						Cache.StatusMessage(NO_RECORDS_EXIST, UserMessageEventEnum.Information);
						return false;
					}
					
					// A fresh collection on each call, so a repeated Populate does not add to
					// earlier groups.
					m_MissingMarks = new ATWReportGroups();
					
					// Sums MissingMarkCount over all groups to choose the message; for example,
					// groups with 0, 2 and 1 total 3, giving the plural message, while a total of
					// 1 gives the singular one and 0 gives none.
					int MissingMarkCount = 0;
					if(ds.Tables[TABLE_MISSING_MARKS].Rows.Count > 0)
					{
						m_MissingMarks.Populate(ds.Tables[TABLE_MISSING_MARKS], InformationDomainEnum.PupilInformation);
						foreach (ATWReportGroup item in m_MissingMarks)
						{
							MissingMarkCount += item.MissingMarkCount;
						}
						
						if(MissingMarkCount > 0)
						{
							if(MissingMarkCount > 1)
							{
								Cache.StatusMessage(MISSING_MARKS_MESSAGE, UserMessageEventEnum.Information);
							}
							else
							{
								Cache.StatusMessage(MISSING_MARK_MESSAGE, UserMessageEventEnum.Information);
							}
						}
					}
					else
					{
						// An empty missing-marks table also returns false, even though the
						// analysis collection was filled above.
						Cache.StatusMessage(NO_RECORDS_EXIST, UserMessageEventEnum.Information);
						return false;
					}
				}
			}
			
			if(m_SchoolProspectusAnalysisCollection == null)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		///  Attendance collection information.
		/// </summary>
		public SchoolProspectusAnalysisCollection SchoolProspectusAnalysisCollection
		{
			get { return m_SchoolProspectusAnalysisCollection; }
		}

		/// <summary>
		/// collecting Predefined Reports
		/// </summary>
		public override string[] PredefinedReports()
		{
			string[] array = null;
			m_ReportNames = null;
			m_Reports = null;

			m_ReportNames = REPORT_NAME;
			m_Reports = XSL_NAME;

			// A single report is offered, so the index passed to PredefinedReport can only be 0.
			array = new string[1]{m_ReportNames};
			return array;
		}

		/// <summary>
		/// supplies PredefinedReport transforms
		/// </summary>
		public override XslTransform PredefinedReport(int iIndex)
		{
			System.Reflection.Assembly assembly = this.GetType().Assembly;
			// The resource name is the fixed namespace prefix plus m_Reports, e.g.
			// "SYMETRO.Processes.Reports.SchoolProspectusAnalysis.xsl".
			System.IO.Stream stream = assembly.GetManifestResourceStream("SYMETRO.Processes.Reports." + m_Reports);
			XslTransform transforms = new XslTransform();
			// XslTransform.Load reads the stylesheet through an XmlTextReader over the resource
			// stream, passing the assembly's Evidence as the security evidence for the loaded
			// stylesheet.
			transforms.Load(new XmlTextReader(stream), null, assembly.Evidence);
			
			return transforms;
		}

		/// <summary>
		///  Generates xml for the School Prospectus Analysis Report
		/// </summary>
		/// <param name="writer">The XmlWriter to append this report to.</param>
		public override void GenerateXml(XmlTextWriter writer)
		{
			string Gender = string.Empty;
			
			// The Header element comes before the root Group element as a sibling, so the writer
			// must already be inside a containing element for the output to be well-formed.
			WriteParametersToXML(writer);
			writer.WriteStartElement("Group");
			// Each missing-mark group becomes one BaseGroup. Its BaseGroupName is written as the
			// Gender attribute and used as the key that selects analysis rows.
			foreach (ATWReportGroup MissingMarkGroup in m_MissingMarks)
			{
				writer.WriteStartElement("BaseGroup");
				writer.WriteAttributeString("BaseGroupId", MissingMarkGroup.ID.ToString());
				writer.WriteAttributeString("Gender", MissingMarkGroup.BaseGroupName.ToString());
				writer.WriteAttributeString("MissingMark", MissingMarkGroup.MissingMarkCount.ToString());
				
				Gender = MissingMarkGroup.BaseGroupName.ToString();
				
				// The whole analysis collection is scanned for every group. A row appears under
				// each group whose name equals its Gender string exactly, and under none if no
				// group name matches.
				foreach(SchoolProspectusAnalysis schoolProspectusAnalysisCollection in m_SchoolProspectusAnalysisCollection)
				{
					if(schoolProspectusAnalysisCollection.Gender == Gender)
					{
						writer.WriteStartElement("Groups");
						
						writer.WriteStartElement("GroupName");
						writer.WriteString(schoolProspectusAnalysisCollection.Description);
						writer.WriteEndElement();
						
						writer.WriteStartElement("BaseGroupId");
						writer.WriteString(schoolProspectusAnalysisCollection.BaseGroupID.ToString());
						writer.WriteEndElement();
						
						writer.WriteStartElement("TotalPupils");
						writer.WriteString(schoolProspectusAnalysisCollection.TotalPupilCount.ToString());
						writer.WriteEndElement();
						
						writer.WriteStartElement("Gender");
						writer.WriteString(schoolProspectusAnalysisCollection.Gender);
						writer.WriteEndElement();
						
						writer.WriteStartElement("PossibleSessionsCount");
						writer.WriteString(schoolProspectusAnalysisCollection.TotalPossibleSessions.ToString());
						writer.WriteEndElement();
						
						// Authorised and unauthorised figures are each wrapped in a parent element
						// holding the pupil count and the session count.
						writer.WriteStartElement("AuthorisedAbsences");
						writer.WriteStartElement("AuthorisedStudentCount");
						writer.WriteString(schoolProspectusAnalysisCollection.TotalAuthPupil.ToString());
						writer.WriteEndElement();

						writer.WriteStartElement("AuthorisedSessionsCount");
						writer.WriteString(schoolProspectusAnalysisCollection.TotalAuthCount.ToString());
						writer.WriteEndElement();
						writer.WriteEndElement();

						writer.WriteStartElement("UnauthorisedAbsences");
						writer.WriteStartElement("UnauthorisedStudentCount");
						writer.WriteString(schoolProspectusAnalysisCollection.TotalUnauthPupil.ToString());
						writer.WriteEndElement();

						writer.WriteStartElement("UnauthorisedSessionsCount");
						writer.WriteString(schoolProspectusAnalysisCollection.TotalUnauthCount.ToString());
						writer.WriteEndElement();
						writer.WriteEndElement();
						
						writer.WriteStartElement("MissingMarks");
						writer.WriteString(schoolProspectusAnalysisCollection.MissingMarkCount.ToString());
						writer.WriteEndElement();
						
						writer.WriteEndElement();
					}
				}
				// Closes BaseGroup; the WriteEndElement after the loop closes the root Group
				// element.
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
		}
		
		/// <summary>
		/// Writes the Header element: the title, the two "T"/"F" flags, the scope text, the date
		/// period and, when the DOB restriction is on, the DOB range.
		/// </summary>
		private void WriteParametersToXML(XmlWriter writer)
		{
			StringBuilder selectedScope = new StringBuilder();
			writer.WriteStartElement("Header");
			writer.WriteStartElement("ReportTitle");
			writer.WriteString(m_ReportParams.ReportTitle);
			writer.WriteEndElement();
			writer.WriteStartElement("ShowBoysAndGirlsSeparately");
			writer.WriteString((m_ReportParams.ShowSeparately ? "T" : "F"));
			writer.WriteEndElement();
			writer.WriteStartElement("RestrictDOB");
			writer.WriteString((m_ReportParams.RestrictByDOBRange ? "T" : "F"));
			writer.WriteEndElement();

			// Individual groups are listed only when the scope is not the whole school; the
			// selected browser groups are cast to ATWBaseGroups.
			if(m_ReportParams.DateRange.SelectedScope.Code != "SCHOOL")
			{
				foreach(ATWBaseGroup atwBaseGroup in (ATWBaseGroups)m_ReportParams.DateRange.SelectedBrowserGroups)
				{
					selectedScope.Append(atwBaseGroup.ShortName + " + ");
				}
			}
			// The builder holds names in the form "7A + 7B + ". Dropping the last two characters
			// leaves "7A + 7B ", so GroupType becomes the scope text, " - ", then that list. With
			// no groups, only the scope text is written.
			if(selectedScope.ToString() != string.Empty && selectedScope.ToString().EndsWith("+ "))
			{
				writer.WriteStartElement("GroupType");
				writer.WriteString(m_ReportParams.DateRange.SelectedScope.ToString() + " - " + selectedScope.ToString().Substring(0,selectedScope.ToString().Length - 2));
				writer.WriteEndElement();
			}
			else
			{
				writer.WriteStartElement("GroupType");
				writer.WriteString(m_ReportParams.DateRange.SelectedScope.ToString());
				writer.WriteEndElement();
			}

			writer.WriteStartElement("Period");
			writer.WriteStartElement("Start");
			// Dates are formatted with ToShortDateString, so their layout follows the current
			// culture.
			writer.WriteString(m_ReportParams.DateRange.StartDate.ToShortDateString());
			writer.WriteEndElement();
			writer.WriteStartElement("End");
			writer.WriteString(m_ReportParams.DateRange.EndDate.ToShortDateString());
			writer.WriteEndElement();
			writer.WriteEndElement();

			if(m_ReportParams.RestrictByDOBRange == true)
			{
				writer.WriteStartElement("DOBRange");
				writer.WriteStartElement("EarliestDOB");
				writer.WriteString(m_ReportParams.StartDateOfBirth.ToShortDateString());
				writer.WriteEndElement();
				writer.WriteStartElement("LatestDOB");
				writer.WriteString(m_ReportParams.EndDateOfBirth.ToShortDateString());
				writer.WriteEndElement();
				writer.WriteEndElement();
			}

			writer.WriteEndElement();
		}
		
	}
}
