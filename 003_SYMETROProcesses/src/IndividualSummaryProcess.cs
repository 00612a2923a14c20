/*
 * Builds the XML for the individual session summary report. Populate runs one stored procedure,
 * passing the date range and scope as XML, and loads three result tables: attendee details,
 * per-person attendance analysis and per-person missing-mark counts. GenerateXml then writes a
 * Header element holding one BaseGroup per selected group, or a single group for individual scope.
 * Each BaseGroup nests its students' summary figures and missing marks, and a Parameter element
 * follows the Header. Populate must run before GenerateXml, because the writers read the
 * collections it fills. PredefinedReports picks the English or Welsh stylesheet and must run
 * before PredefinedReport loads that embedded stylesheet.
 */
using System;
using System.Xml;
using System.Data;
using System.Xml.Xsl;
using System.IO;
using System.Reflection;
using SYMETRO.Entities;

namespace SYMETRO.Processes
{
	internal class IndividualSummaryProcess : ATWAbstractXMLReport
	{
	
	    // Data that needs to passed to the DOM for transformation
		SYMETRO.Entities.RegistrationCertificateReportParams	m_ReportParams = null;
		/// <summary>
		/// Filled from result table 0. Its GroupID values decide which StudentDetails elements
		/// appear under each BaseGroup.
		/// </summary>
		ATWReportAttendeeDetailCollection				m_ReportAttendeeDetails;
		/// <summary>
		/// Filled from result table 1. Each entry's ID is matched against a student's person ID to
		/// find that student's missing-mark count.
		/// </summary>
		SYMETRO.Entities.ATWReportGroups						m_ReportGroups; 
		/// <summary>
		/// Filled from result table 2. Every entry whose PersonID matches a student is written
		/// under that student's Summary.
		/// </summary>
		AttendeeLateMarkAnalysisCollection				m_LateMarkAnalysis;
		
		/// <summary>
		/// Set by setXSLName and then copied into m_Reports by PredefinedReports.
		/// </summary>
		string m_XslName = null;

		const string	INDIVIDUAL_SUMMARY_LOAD	= "symetro.att_pix_IndividualSummary_Populate";
		const string	NO_RECORDS		= "No records found for the selected scope.";
		const string	MISSING_MARKS_MESSAGE = "Missing marks have been found.";
		const string	SCOPE_NULL		= "Date Range and scope is null";

		/// <summary>
		/// Positions of the result sets in the DataSet the stored procedure returns. The order is
		/// set by the procedure, not by these names.
		/// </summary>
		const int	TABLE_ATTENDEES		= 0;
		const int	TABLE_MISSING_MARK	= 1;
		const int	TABLE_ANALYSIS		= 2;
		const string	REPORT_NAME				= "Individual Session Summary";
					
		const string	NO_ACAD_YEAR	= "No Academic Year defined for the selected dates.";
		private const string INDIDUAL_SUMMARY_XSL			= "IndividualSummaryReport.xsl";
		private const string INDIDUAL_SUMMARY_WELSH_XSL		= "IndividualSummaryReportWelsh.xsl";

		string m_ReportNames;
		/// <summary>
		/// Embedded stylesheet file name. It is set only by PredefinedReports and read by
		/// PredefinedReport, so PredefinedReports must be called first.
		/// </summary>
		string m_Reports;
		public IndividualSummaryProcess()
		{ 
			
		}

		public AttendeeLateMarkAnalysisCollection MarkSummary
		{
			get
			{
				return m_LateMarkAnalysis;
			}
		}
		public ATWReportAttendeeDetailCollection ReportAttendees
		{
			get
			{
				return m_ReportAttendeeDetails;
			}
		}
		public ATWReportGroups ReportGroups
		{
			get
			{
				return m_ReportGroups;
			}
		}

		[DatabaseCommandCreator.DatabaseCommand(INDIVIDUAL_SUMMARY_LOAD)]
		public override bool Populate()
		{
			string scopeXml = null;
			// Precondition: ReportParams must be a RegistrationCertificateReportParams, since the
			// as-cast gives null for any other type.
			m_ReportParams = ReportParams as RegistrationCertificateReportParams;
			DateRangeAndScope dateRange = m_ReportParams.DateRange;
			dateRange.SessionsOnly = true;
			
			if (dateRange!=null)
			{
				scopeXml = dateRange.ToXML().OuterXml;
			}
			
			using (IDbCommand cmd = createDatabaseCommandFromAttribute())
			{
				cmd.CommandType = CommandType.StoredProcedure;
				addCommandParameter(cmd, "@scope_xml", scopeXml) ;
				using (DataSet resultsSet= Cache.CurrentDatabase.RetrieveDataSet(cmd))
				{
					// Each collection is recreated on every call, so an earlier Populate leaves
					// nothing behind. An empty table leaves its collection empty rather than null.
					m_ReportAttendeeDetails = new ATWReportAttendeeDetailCollection();

					if (resultsSet.Tables[TABLE_ATTENDEES].Rows.Count > 0)
					{
						m_ReportAttendeeDetails.Populate(resultsSet.Tables[TABLE_ATTENDEES],InformationDomainEnum.AttendanceAdmin);
							
						// Clears any earlier status text when rows exist; otherwise the user sees
						// the no-records message.
						Cache.StatusMessage(String.Empty, UserMessageEventEnum.None);
					}
					else
					{
						Cache.StatusMessage(NO_RECORDS, UserMessageEventEnum.None);
					}
					m_LateMarkAnalysis = new AttendeeLateMarkAnalysisCollection();

					if (resultsSet.Tables[TABLE_ANALYSIS].Rows.Count > 0)
					{
						m_LateMarkAnalysis.Populate(resultsSet.Tables[TABLE_ANALYSIS],InformationDomainEnum.AttendanceAdmin);
					}

					m_ReportGroups = new ATWReportGroups();

					if (resultsSet.Tables[TABLE_MISSING_MARK].Rows.Count > 0)
					{
						m_ReportGroups.Populate(resultsSet.Tables[TABLE_MISSING_MARK],
							InformationDomainEnum.AttendanceAdmin);
					}
				}

				// Replaces the status set above: when there are attendees and at least one
				// missing-mark row, the user is told that missing marks exist.
				if ((m_ReportAttendeeDetails != null && m_ReportAttendeeDetails.Count>0) && (m_ReportGroups.Count > 0))
				{
					Cache.StatusMessage(MISSING_MARKS_MESSAGE, UserMessageEventEnum.None);
				}

				// Success needs at least one attendee row. The analysis and missing-mark tables
				// may be empty without causing a failure.
				return ((m_ReportAttendeeDetails != null) && (m_ReportAttendeeDetails.Count > 0));
			}
		}

		public override void GenerateXml(XmlTextWriter writer)
		{
			// Stays 0 for individual scope, so in that case only attendees whose GroupID is 0 are
			// written.
			int iBaseGroupID= 0;
			writer.WriteStartElement("Header");
			// Any scope other than individual writes one BaseGroup per selected browser group. The
			// cast requires SelectedBrowserGroups to be an ATWBaseGroups.
			if ((m_ReportParams.DateRange.SelectedScope.Code != "INDIVL"))
			{
				foreach (ATWBaseGroup group in (ATWBaseGroups)m_ReportParams.DateRange.SelectedBrowserGroups)
				{
					iBaseGroupID = group.BaseGroupID;

					writer.WriteStartElement("BaseGroup");
					
					
					writer.WriteAttributeString("BaseGroupID", group.BaseGroupID.ToString());
					writer.WriteAttributeString("Description", group.Description);

					WriteStudentDetails(iBaseGroupID, writer);

					writer.WriteEndElement();
				}
			}
			else 
			{
				// Individual scope has no group list, so one BaseGroup with ID 0, labelled with
				// the scope description, is written.
				writer.WriteStartElement("BaseGroup");
				
				
				writer.WriteAttributeString("BaseGroupID", iBaseGroupID.ToString());
				writer.WriteAttributeString("Description", m_ReportParams.DateRange.SelectedScope.Description);

				WriteStudentDetails(iBaseGroupID, writer);

				writer.WriteEndElement();

			}
			writer.WriteEndElement();
			// Parameter is written after Header closes, so it sits beside Header in the output
			// rather than inside it.
			writeParameters(writer);
		}

		protected void writeParameters(XmlTextWriter writer)
		{
			writer.WriteStartElement("Parameter");
			// we deliberately want to exaggerate the start/end dates to be a full day not half-day
			writer.WriteAttributeString("StartSession", m_ReportParams.DateRange.StartDate.ToString("dd/MM/yyyy") + " AM");
			writer.WriteAttributeString("EndSession", m_ReportParams.DateRange.EndDate.ToString("dd/MM/yyyy") + " PM");
			writer.WriteAttributeString("ReportTitle", m_ReportParams.ReportTitle);
			writer.WriteAttributeString("ShowHouse", AttendanceCache.Instance.AtwSetup.ShowHouseAfterName.ToString());
			writer.WriteAttributeString("ShowPrefferedForename", AttendanceCache.Instance.AtwSetup.ShowPreferredForeName.ToString());
			writer.WriteEndElement();
		}

		/// <summary>
		/// Always writes a Summary element, which stays empty when no analysis entry matches the
		/// person. Each figure is a Value/Percentage pair, and percentages use "0.00", so 87.5
		/// becomes "87.50" with the current culture's decimal separator. Possible carries an empty
		/// Percentage.
		/// </summary>
		private void writeSummaryMarks(int personId, XmlTextWriter writer)
		{
			writer.WriteStartElement("Summary");

			foreach (AttendeeLateMarkAnalysis summaryAnalysis in m_LateMarkAnalysis)
			{
				if (summaryAnalysis.PersonID == personId)
				{
					writer.WriteStartElement("Attendances");
					writer.WriteAttributeString("Value", summaryAnalysis.Present.ToString());
					writer.WriteAttributeString("Percentage", summaryAnalysis.PercentPresent.ToString("0.00"));
					writer.WriteEndElement();

					writer.WriteStartElement("AuthorisedAbsence");
					writer.WriteAttributeString("Value", summaryAnalysis.Authorised.ToString());
					writer.WriteAttributeString("Percentage", summaryAnalysis.PercentAuthorised.ToString("0.00"));
					writer.WriteEndElement();

					writer.WriteStartElement("UnauthorisedAbsence");
					writer.WriteAttributeString("Value", summaryAnalysis.Unauthorised.ToString());
					writer.WriteAttributeString("Percentage", summaryAnalysis.PercentUnauthorised.ToString("0.00"));
					writer.WriteEndElement();

					writer.WriteStartElement("Possible");
					writer.WriteAttributeString("Value", summaryAnalysis.PossibleAttendance.ToString());
					writer.WriteAttributeString("Percentage", string.Empty);
					writer.WriteEndElement();

					writer.WriteStartElement("AEA");
					writer.WriteAttributeString("Value", summaryAnalysis.AEA.ToString());
					writer.WriteAttributeString("Percentage", summaryAnalysis.PercentAEA.ToString("0.00"));
					writer.WriteEndElement();

					writer.WriteStartElement("LateBeforeRegClosed");
					writer.WriteAttributeString("Value", summaryAnalysis.LateBeforeRegClosed.ToString());
					writer.WriteAttributeString("Percentage", summaryAnalysis.LateBeforeRegClosedPercent.ToString("0.00"));
					writer.WriteEndElement();

					writer.WriteStartElement("LateAfterRegClosed");
					writer.WriteAttributeString("Value", summaryAnalysis.LateAfterRegClosed.ToString());
					writer.WriteAttributeString("Percentage", summaryAnalysis.LateAfterRegClosedPercent.ToString("0.00"));
					writer.WriteEndElement();

					writer.WriteStartElement("UnexplainedAbsences");
					writer.WriteAttributeString("Value", summaryAnalysis.UnexplainedAbsence.ToString());
					// This percentage is read through an attribute wrapper's Value, unlike the
					// plain properties used for the other figures.
					writer.WriteAttributeString("Percentage", summaryAnalysis.PercentUnexplainedAbsencesAttribute.Value.ToString("0.00"));
					writer.WriteEndElement();
				}
			}
			
			writer.WriteEndElement();
		}

		/// <summary>
		/// Writes one MissingMarks element from the first group whose ID equals the person ID, then
		/// stops. A person with no entry gets no MissingMarks element.
		/// </summary>
		private void WriteMissingMarks(int personId, XmlTextWriter writer)
		{
			foreach (ATWReportGroup group in m_ReportGroups )
			{
				if (group.ID == personId)
				{
					writer.WriteStartElement("MissingMarks");
					writer.WriteAttributeString("MissingMark", group.MissingMarkCount.ToString());
					writer.WriteEndElement();
					return;
				}
			}
		}
		/// <summary>
		/// Called once per base group, it scans every attendee and writes those whose GroupID
		/// matches. The person ID from StudentIDAttribute is the key that joins each student to the
		/// analysis and missing-mark collections.
		/// </summary>
		private void WriteStudentDetails(int baseGroupId, XmlTextWriter writer)
		{
			int personID = 0;

			foreach (ATWReportAttendeeDetail attendee in m_ReportAttendeeDetails)
			{
				if (attendee.GroupID  == baseGroupId)
				{
					personID = attendee.StudentIDAttribute.Value;

					writer.WriteStartElement("StudentDetails");
					writer.WriteAttributeString("ForenameAttribute", attendee.Forename);
					writer.WriteAttributeString("SurnameAttribute", attendee.Surname);
					writer.WriteAttributeString("LegalSurnameAttribute", attendee.LegalSurname);
					// The stylesheet receives LegalForename under the ChosenNameAttribute name.
					writer.WriteAttributeString("ChosenNameAttribute", attendee.LegalForename);
					writer.WriteAttributeString("RegGroup", attendee.CurrentRegistrationGroup);
					writer.WriteAttributeString("House", attendee.House);
					writer.WriteAttributeString("DisplayName", attendee.DisplayName);

					writeSummaryMarks(personID, writer);
					WriteMissingMarks(personID, writer);

					writer.WriteEndElement();
				}
			}
		}

		/// <summary>
		/// The Welsh stylesheet is used only when the setup marks a Welsh region and the report
		/// parameters ask for English/Welsh output; otherwise the English one is used.
		/// </summary>
		private void setXSLName ()
		{
			m_XslName = INDIDUAL_SUMMARY_XSL;						
			if (AttendanceCache.Instance.AtwSetup.IsWelshRegion &&
				((RegistrationCertificateReportParams)(ReportParams)).ShowReportAsEnglishWelsh)
			{								
				m_XslName = INDIDUAL_SUMMARY_WELSH_XSL;
			}
		}

		public override string[] PredefinedReports()
		{
			setXSLName ();
			
			string[] reports = null;

			m_ReportNames = null;
			m_Reports = null;

			m_ReportNames = REPORT_NAME;
			m_Reports = m_XslName;
								
			reports = new string [] {m_ReportNames};
			
			return reports;
		}

		public override XslTransform PredefinedReport(int iIndex)
		{
			Assembly assembly = GetType().Assembly;
			// The resource name is the fixed prefix plus the file name chosen in
			// PredefinedReports, e.g. "SYMETRO.Processes.Reports.IndividualSummaryReport.xsl".
			Stream stream = assembly.GetManifestResourceStream ("SYMETRO.Processes.Reports." + m_Reports);
			XslTransform transform = new XslTransform ();
			transform.Load (new XmlTextReader (stream), null, assembly.Evidence);
			return transform;
		}
	}
}
