/*
 * Builds the pupils' school career attendance report from a stored procedure. Populate sends an
 * effective date and a sessions-only scope as XML, then loads table 0 into both pupil details and
 * per-pupil session mark analyses, and table 1 into per-group missing-mark totals, posting status
 * messages along the way. GenerateXml then writes a Header element from those collections and the
 * report parameters: pupils are grouped under each selected browser group, or listed directly when
 * the scope code is "INDIVL". PredefinedReports must run before PredefinedReport, because it
 * stores the stylesheet name. Populate must run before GenerateXml, because it sets m_ReportParams
 * and the collections.
 */
using System;
using System.Xml;
using System.IO;
using System.Data;
using System.Reflection;
using System.Runtime.CompilerServices;

using SYMETRO.Entities;
using SYMETRO.Processes;


namespace SYMETRO.Processes
{
	/// <summary>
	/// Implements both the abstract XML report base and IXmlReport, so the host can fetch data, the
	/// stylesheet and the XML through the overrides below.
	/// </summary>
	internal class PupilsSchoolCareerAttendanceProcess : ATWAbstractXMLReport, SYMETRO.XMLServices.IXmlReport
	{
		/// <summary>
		/// Stored procedure named in the DatabaseCommand attribute on Populate.
		/// </summary>
		private const string PUPILS_SCH_CAREER_ATT_REPORT = "symetro.att_pix_PupilsSchoolCareerAttendance_Populate";
		private const string REPORT_NAME = "Pupils' School Career Attendance";
		private const string XSL_NAME = "PupilsSchoolCareerAttendanceReport.xsl";
		private const string NO_RECORDS_EXIST = "No records for any of the students in the selected scope.";

		/// <summary>
		/// Pupil detail rows from table 0; GenerateXml pairs each one with an entry of
		/// m_SessionMarkAnalysiss by PersonID.
		/// </summary>
		private ATWReportAttendeeDetailCollection m_ATWReportAttendeeInformations;
		/// <summary>
		/// Per-group rows from table 1; MissingMarkCount feeds both the status message and each
		/// group's TotalMissingMarks element.
		/// </summary>
		private ATWReportGroups m_ATWReportGroups;
		/// <summary>
		/// Built from the same table 0 as m_ATWReportAttendeeInformations, so every pupil row also
		/// yields its attendance counts.
		/// </summary>
		private SessionMarkAnalysiss m_SessionMarkAnalysiss;
		private PupilsSchoolCareerAttendanceReportParams m_ReportParams;
		/// <summary>
		/// Set by PredefinedReports; m_Reports holds the stylesheet file name that PredefinedReport
		/// reads.
		/// </summary>
		private string m_ReportNames;
		private string m_Reports;

		public PupilsSchoolCareerAttendanceProcess()
		{
		}


		public SessionMarkAnalysiss SessionMarkAnalysiss
		{
			get { return m_SessionMarkAnalysiss; }
		}


		/// <summary>
		/// Returns false only when the database returns no tables. Otherwise it replaces the
		/// collections on every call and returns true, even when table 0 is empty and the
		/// collections hold no items.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[DatabaseCommand(PUPILS_SCH_CAREER_ATT_REPORT)]
		public override bool Populate()
		{
			string scopeXml = null;

			//cast the params to the required type
			m_ReportParams = ReportParams as PupilsSchoolCareerAttendanceReportParams;

			DateRangeAndScope dateRangeAndScope = m_ReportParams.DateRange;

			//the scope selcted should only include sessions 
			dateRangeAndScope.SessionsOnly = true;

			if(dateRangeAndScope != null)
			{
				// scopeXml stays null when there is no date range, and it is passed as @scope_xml
				// in that state.
				scopeXml = dateRangeAndScope.ToXML().OuterXml;
			}

			using (IDbCommand command = createDatabaseCommandFromAttribute())
			{
				command.CommandType = CommandType.StoredProcedure;
				//Arbitrarily high value for 500 seconds timeout
				command.CommandTimeout = 500;
				
				// The effective date goes to the procedure as given; the scope XML carries the
				// date range and the chosen groups.
				DatabaseCommandCreator.addCommandParameter(command, "@effective_date", m_ReportParams.EffectiveDate);
				DatabaseCommandCreator.addCommandParameter(command, "@scope_xml", scopeXml);

				using (DataSet dataSet = Cache.CurrentDatabase.RetrieveDataSet(command))
				{
					if (dataSet.Tables.Count == 0) 
						return false;

					//Populated Group Entity
					this.m_ATWReportGroups = new ATWReportGroups();
					// Table 1 is read without checking Tables.Count beyond zero, so the procedure
					// is expected to return at least two tables.
					if (dataSet.Tables[1].Rows.Count > 0)
					{
						this.m_ATWReportGroups.Populate(dataSet.Tables[1], InformationDomainEnum.DefaultDomain);
					}
					
					//populated Pupils
					m_ATWReportAttendeeInformations = new ATWReportAttendeeDetailCollection();
					m_SessionMarkAnalysiss = new SessionMarkAnalysiss();
					if(dataSet.Tables[0].Rows.Count > 0)
					{
						m_ATWReportAttendeeInformations.Populate( dataSet.Tables[0], InformationDomainEnum.DefaultDomain);
						// Both collections read the same rows: one row gives one pupil detail and
						// one session analysis with the same PersonID.
						m_SessionMarkAnalysiss.Populate( dataSet.Tables[0], InformationDomainEnum.DefaultDomain);
						if (dataSet.Tables[1].Rows.Count > 0)
						{
							foreach (ATWReportGroup reportGroup in m_ATWReportGroups)
							{
								// Only one message is posted however many groups have missing
								// marks, because the loop breaks at the first group with a count
								// above zero.
								if (reportGroup.MissingMarkCount > 0)
								{
									Cache.StatusMessage("Mising marks have been found", UserMessageEventEnum.None);
									break;
								}
							}
						}
						else
						{
							// With pupils found but no group rows, an empty status message is
							// posted.
							Cache.StatusMessage(string.Empty, UserMessageEventEnum.None);
						}
					}
					else
					{
						// Reached when table 0 has no rows; both collections stay empty but not
						// null.
						Cache.StatusMessage(NO_RECORDS_EXIST, UserMessageEventEnum.None);
					}
				}
			}
			
			if (m_ATWReportAttendeeInformations == null || m_SessionMarkAnalysiss == null)
				return false;
			
			return true;		
		}

		/// <summary>
		/// Returns a single-element array, so index 0 is the only report the host can pick. The
		/// stylesheet name is stored as a side effect.
		/// </summary>
		public override string[] PredefinedReports()
		{
			string[] reportNameArray = null;

			m_ReportNames = null;
			m_Reports = null;

			m_ReportNames = REPORT_NAME;
			m_Reports = XSL_NAME;

			reportNameArray = new string[] {m_ReportNames};
			
			return reportNameArray;
		}

		public override System.Xml.Xsl.XslTransform PredefinedReport(int iIndex)
		{
			Assembly currentAssembly = GetType().Assembly;

			// The resource name is the namespace plus the file name, so the stylesheet must be
			// embedded under SYMETRO.Processes.Reports. If PredefinedReports has not run, m_Reports
			// is null and no stream is found.
			Stream reportStream = currentAssembly.GetManifestResourceStream("SYMETRO.Processes.Reports." + m_Reports);

			System.Xml.Xsl.XslTransform xslDoc = new System.Xml.Xsl.XslTransform();
			// A null resolver means the stylesheet's imports and external documents are not
			// fetched; the assembly's evidence is applied to the loaded transform.
			xslDoc.Load(new XmlTextReader(reportStream), null, currentAssembly.Evidence);
			
			return xslDoc;
		}

		public override void GenerateXml(XmlTextWriter writer)
		{
			// Everything below, including groups and pupils, nests inside Header, which is closed
			// at the end of the method.
			writer.WriteStartElement("Header");		

			//7.3 add ShowHouseName
			writer.WriteStartElement("ShowHouseName");
			// Written as "T" or "F" for the stylesheet. The same setting decides below whether
			// each pupil gets a HouseName element.
			writer.WriteString(AttendanceCache.Instance.AtwSetup.ShowHouseAfterName ? "T" : "F");
			writer.WriteEndElement();
			
			writer.WriteStartElement("ReportTitle");
			writer.WriteString(m_ReportParams.ReportTitle);
			writer.WriteEndElement();


			writer.WriteStartElement("EffectiveDate");
			// ToShortDateString formats with the current culture, so the text differs by machine
			// locale.
			writer.WriteString(m_ReportParams.EffectiveDate.ToShortDateString());
			writer.WriteEndElement();

			// Any scope other than individual writes the scope code and description, then one
			// Group element per selected browser group.
			if  (m_ReportParams.DateRange.SelectedScope.Code != "INDIVL")
			{
				//ID Scope selected
				writer.WriteStartElement("SelectedScope");
				writer.WriteString(m_ReportParams.DateRange.SelectedScope.Code);
				writer.WriteEndElement();

				//Scope Description
				writer.WriteStartElement("SelectedScopeDescription");
				writer.WriteString(m_ReportParams.DateRange.SelectedScope.Description);
				writer.WriteEndElement();
				
				#region Groups

				writer.WriteStartElement("Groups");
				
				foreach(ATWBaseGroup atwGroup in m_ReportParams.DateRange.SelectedBrowserGroups)
				{
					writer.WriteStartElement("Group");
					writer.WriteStartElement("GroupName");
					writer.WriteString(atwGroup.Description);
					writer.WriteEndElement();
						
					//Mark
					writer.WriteStartElement("TotalMissingMarks");
					// Linear search for this group's totals row. If no row has a matching ID,
					// TotalMissingMarks is written empty.
					foreach (ATWReportGroup atwReportGroup in m_ATWReportGroups)
					{
						if (atwReportGroup.ID == atwGroup.BaseGroupID)
						{
							writer.WriteString(atwReportGroup.MissingMarkCount.ToString());
							break;
						}
					}
					writer.WriteEndElement();

					// For each pupil, only the first analysis with the same PersonID is written,
					// and only if the pupil belongs to this group. The cost is pupils × analyses
					// for every group: 3 groups, 30 pupils and 30 analyses give up to 2,700
					// comparisons.
					foreach(ATWReportAttendeeDetail pupil in m_ATWReportAttendeeInformations)
					{	
						foreach(SessionMarkAnalysis pupilSessionsAnalysis in m_SessionMarkAnalysiss)
						{
							if (pupil.PersonID == pupilSessionsAnalysis.PersonID && pupil.GroupID == atwGroup.BaseGroupID)
							{	
								writer.WriteStartElement("PupilInformation");
				
								writer.WriteStartElement("FullName");
								writer.WriteString(pupil.DisplayName);
								writer.WriteEndElement();

								//7.3 Add House
								if (AttendanceCache.Instance.AtwSetup.ShowHouseAfterName)
								{
									writer.WriteStartElement("HouseName");
									writer.WriteString(pupil.House);
									writer.WriteEndElement();
								}
				
								writer.WriteStartElement("DateOfBirth");
								writer.WriteString(pupil.DateOFBirth.ToShortDateString());
								writer.WriteEndElement();
				
								writer.WriteStartElement("DateOfAdmission");
								writer.WriteString(pupil.DateOfAdmission.ToShortDateString());
								writer.WriteEndElement();

								writer.WriteStartElement("DateOfLeave");
								
								// DateTime.MinValue marks a pupil with no leave date; the element
								// is then written empty instead of with a date.
								if (pupil.DateOfLeave == DateTime.MinValue) 
								{
									writer.WriteString(string.Empty);
								}
								else
								{
									writer.WriteString(pupil.DateOfLeave.ToShortDateString());
								}

								writer.WriteEndElement();
								
								writer.WriteStartElement("Attendances");
								writer.WriteString(pupilSessionsAnalysis.Present.ToString());
								writer.WriteEndElement();

								writer.WriteStartElement("AuthorisedAbsences");
								writer.WriteString(pupilSessionsAnalysis.Authorised.ToString());
								writer.WriteEndElement();

								writer.WriteStartElement("UnauthorisedAbsences");
								writer.WriteString(pupilSessionsAnalysis.Unauthorised.ToString());
								writer.WriteEndElement();

								writer.WriteStartElement("MaxPossible");
								writer.WriteString(pupilSessionsAnalysis.PossibleAttendance.ToString());
								writer.WriteEndElement();

								writer.WriteStartElement("PercAttended");
								// The percentage is written with default ToString formatting, so
								// its decimal places and separator depend on the value type and
								// the culture.
								writer.WriteString(pupilSessionsAnalysis.AttendancePercent.ToString());
								writer.WriteEndElement();
				
								writer.WriteStartElement("MissingMarks");
								writer.WriteString(pupilSessionsAnalysis.MissingMarks.ToString());
								writer.WriteEndElement();
							
								writer.WriteEndElement();

								// Stops at the first matching analysis, so a pupil is written at
								// most once per group.
								break;		
							}					
						}
					}
					writer.WriteEndElement();
				}
							
				writer.WriteEndElement();
				
				#endregion
			}
			else if (m_ReportParams.DateRange.SelectedScope.Code == "INDIVL")
			{
				//ID Scope selected
				writer.WriteStartElement("SelectedScope");
				writer.WriteString(m_ReportParams.DateRange.SelectedScope.Code);
				writer.WriteEndElement();

				foreach(ATWReportAttendeeDetail pupil in m_ATWReportAttendeeInformations)
				{	
					//BUG:90169 Incorrect display of missing mark
					//Get the correct pupil session analysis from the pupilSessionsAnalysises
					foreach(SessionMarkAnalysis pupilSessionsAnalysis in m_SessionMarkAnalysiss)
					{
						// Matches on PersonID alone, with no group filter, and takes the first
						// analysis found for each pupil.
						if (pupil.PersonID == pupilSessionsAnalysis.PersonID)
						{	
							writer.WriteStartElement("PupilInformation");
				
							writer.WriteStartElement("FullName");
							writer.WriteString(pupil.DisplayName);
							writer.WriteEndElement();

							//7.3 Add House
							if (AttendanceCache.Instance.AtwSetup.ShowHouseAfterName)
							{
								writer.WriteStartElement("HouseName");
								writer.WriteString(pupil.House);
								writer.WriteEndElement();
							}
				
							writer.WriteStartElement("DateOfBirth");
							writer.WriteString(pupil.DateOFBirth.ToShortDateString());
							writer.WriteEndElement();
				
							writer.WriteStartElement("DateOfAdmission");
							writer.WriteString(pupil.DateOfAdmission.ToShortDateString());
							writer.WriteEndElement();

							writer.WriteStartElement("DateOfLeave");
								
							if (pupil.DateOfLeave == DateTime.MinValue) 
							{
								writer.WriteString(string.Empty);
							}
							else
							{
								writer.WriteString(pupil.DateOfLeave.ToShortDateString());
							}

							writer.WriteEndElement();
								
							writer.WriteStartElement("Attendances");
							writer.WriteString(pupilSessionsAnalysis.Present.ToString());
							writer.WriteEndElement();

							writer.WriteStartElement("AuthorisedAbsences");
							writer.WriteString(pupilSessionsAnalysis.Authorised.ToString());
							writer.WriteEndElement();

							writer.WriteStartElement("UnauthorisedAbsences");
							writer.WriteString(pupilSessionsAnalysis.Unauthorised.ToString());
							writer.WriteEndElement();

							writer.WriteStartElement("MaxPossible");
							writer.WriteString(pupilSessionsAnalysis.PossibleAttendance.ToString());
							writer.WriteEndElement();

							writer.WriteStartElement("PercAttended");
							writer.WriteString(pupilSessionsAnalysis.AttendancePercent.ToString());
							writer.WriteEndElement();
				
							writer.WriteStartElement("MissingMarks");
							writer.WriteString(pupilSessionsAnalysis.MissingMarks.ToString());
							writer.WriteEndElement();
							
							
							writer.WriteEndElement();

							break;		
						}							
					}
				}
			}
			
			writer.WriteEndElement(); //Header
		}
		
	}
}
