/*
 * Builds the Registration Certificate report. Populate runs one stored procedure, passing the date
 * range and scope as XML, and loads its result tables by fixed index into fields: attendee,
 * agency, weekly mark, academic year, late-mark analysis and missing-mark collections. GenerateXml
 * then walks those fields to write a Header of base groups, each holding its students with their
 * weekly marks, optional summary and missing-mark count, followed by the key to codes and a
 * Parameter element read by the XSL. Populate must run before GenerateXml, because the writing
 * methods read the parameters and collections it sets. PredefinedReports picks the English or
 * English-Welsh stylesheet and must run before PredefinedReport, which loads that stylesheet from
 * the assembly's embedded resources.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Xml;
using System.Xml.XPath;
using System.Xml.Schema;
using System.Xml.Xsl;
using System.Data;
using System.ComponentModel;
using System.IO;

using SYMETRO.Entities;


namespace SYMETRO.Processes
{
	/// <summary>
	/// This report is for the Registration Certificate Report.
	/// </summary>
	class RegistrationCertificateReportProcess : ATWAbstractXMLReport
	{
		/// <summary>
		/// Set from ReportParams at the start of Populate and read by every writing method, so
		/// GenerateXml relies on Populate having run first.
		/// </summary>
		private RegistrationCertificateReportParams m_ReportParams;
		/// <summary>
		/// Loaded from the attendance cache in the constructor; writeKeyToCodes lists those of its
		/// codes that are accepted for the report's date range.
		/// </summary>
		private SessionCodes m_KeyToCodes;
		/// <summary>
		/// Replaced by a new collection on every Populate call; its Count decides Populate's return
		/// value, and WriteStudentDetails writes one element per entry whose GroupID matches the
		/// base group.
		/// </summary>
		private ATWReportAttendeeDetailCollection m_ReportAttendeeDetails;
		/// <summary>
		/// Agency rows matched to students by PersonID; several rows for one student are joined
		/// into comma-separated attributes.
		/// </summary>
		private AttendeeAgencyDetailsCollection m_ReportAttendeeAgencyDetails;
		/// <summary>
		/// Weekly rows of daily marks, filtered per student with FindbyPerson when the WeekColumn
		/// elements are written.
		/// </summary>
		private RegistrationCertificateMarkCollection m_RegistrationCertificateMarks;
		/// <summary>
		/// Built from the first row of the academic year table, and only when that table has rows;
		/// writeParameters takes the start and end years from it.
		/// </summary>
		private ATWAttendanceYear m_AcadYear;
		/// <summary>
		/// Created only when ShowAnalysis is set, which is also the only case in which
		/// writeSummaryMarks is called.
		/// </summary>
		private AttendeeLateMarkAnalysisCollection m_LateMarkAnalysis;
		/// <summary>
		/// Each group's ID is compared with a student's person id in writeMissingMarks.
		/// </summary>
		private ATWReportGroups m_MissingMarks;
		/// <summary>
		/// Embedded stylesheet file name chosen by setXSLName.
		/// </summary>
		private string m_XslName;

		#region Attedance Mark Constants

		#region stored procedure name

		/// <summary>
		/// Named by the DatabaseCommandAttribute on Populate, from which
		/// createDatabaseCommandFromAttribute builds the command.
		/// </summary>
		private const string REGISTRATION_CERTIFICATE_LOAD  = "symetro.att_pix_RegistrationCertificate_Populate";

		#endregion stored procedure name

		private const string NO_RECORDS = "No records for any of the students in the selected scope.";
		private const string MISSING_MARKS_MESSAGE = "Missing marks have been found.";
		private const string SCOPE_NULL = "Date Range and scope is null";

		#region Enumerators

		#region TableName List

		/// <summary>
		/// This is the order of how the data returns with the data set from the database.
		/// </summary>
		private const int TABLE_ATTENDEES = 0;
		private const int TABLE_AGENCYDETAILS = 1;
		private const int TABLE_REGISTRATION_MARKS = 2;
		private const int TABLE_ACAD_YEAR = 3;
		private const int TABLE_MISSING_MARKS = 4;
		/// <summary>
		/// The analysis table is read only when ShowAnalysis is set; the other tables are read on
		/// every Populate call.
		/// </summary>
		private const int TABLE_ANALYSIS = 5;


		#endregion TableName List

		private const string REPORT_NAME = "Registration Certificate";
		private const string ENGLISH_XSL_NAME = "RegistrationCertificateReport.xsl";
		/// <summary>
		/// Chosen only in a Welsh region, and only when the report parameters ask for English and
		/// Welsh.
		/// </summary>
		private const string WELSH_XSL_NAME = "RegistrationCertificateReportEnglishWelsh.xsl";

		/// <summary>
		/// Both are set by PredefinedReports; m_Reports carries the stylesheet file name that
		/// PredefinedReport turns into a resource name.
		/// </summary>
		private string m_ReportNames;
		private string m_Reports;

		#endregion Enumerators


		#endregion Attendance Mark Constants

		/// <summary>
		/// Default constructor
		/// </summary>
		public RegistrationCertificateReportProcess()
		{
            // The cache is filled here before the session codes are read from it below.
            AttendanceCacheProcess.Instance.PopulateAttendanceCache();
            // Registers three exception types with DatabaseException before any database call this
            // class makes.
            DatabaseException.RegisteredDatabaseExceptions.Add(typeof(MoreThanOneWeeklyPatternException));
            DatabaseException.RegisteredDatabaseExceptions.Add(typeof(AttendanceYearNotFoundException));
			DatabaseException.RegisteredDatabaseExceptions.Add(typeof(AttendanceYearOutofBoundsException));

			m_KeyToCodes = new SessionCodes();
			// The set loaded from the cache replaces the empty one created above, and
			// GetDistinctCodes is then called on it.
			m_KeyToCodes = AttendanceCacheProcess.Instance.GetAllSessionCodes();
			m_KeyToCodes.GetDistinctCodes();
		}

		#region Properties

		/// <summary>
		/// Property for the attendees
		/// </summary>
		public ATWReportAttendeeDetailCollection ReportAttendees
		{
			get { return m_ReportAttendeeDetails; }
		}
		/// <summary>
		/// Property for the marks for the session.
		/// </summary>
		public RegistrationCertificateMarkCollection SessionMarks
		{
			get { return m_RegistrationCertificateMarks; }
		}
		/// <summary>
		/// Property for the Key To Codes.
		/// </summary>
		public SessionCodes KeyToCodes
		{
			get { return m_KeyToCodes; }
		}
		/// <summary>
		/// List of the Late Marks summary for each student for the Registration Certificate Report
		/// </summary>
		public AttendeeLateMarkAnalysisCollection MarkSummary
		{
			get { return m_LateMarkAnalysis; }
		}
		/// <summary>
		/// List of missing marks
		/// </summary>
		public ATWReportGroups MissingMarks
		{
			get { return m_MissingMarks; }
		}
		#endregion Properties
		
		#region Populate Method

		/// <summary>
		/// Fetches the report data sets from the database.
		/// </summary>
		/// <returns>True if any attendees were found.</returns>
		[DatabaseCommandAttribute(REGISTRATION_CERTIFICATE_LOAD)]
		public override bool Populate()
		{
			// Stays null when no date range is set, and is passed to the stored procedure as the
			// scope parameter.
			string sRegisterCertScopeXml = null;
			m_ReportParams = this.ReportParams as RegistrationCertificateReportParams;
			DateRangeAndScope dAndS = m_ReportParams.DateRange;
			//Setting the sessionsonly property to true so that the
			//scope and date range will return sessions only.
			dAndS.SessionsOnly = true;
			if (dAndS != null)
			{
				//The scope and date range as xml.
				sRegisterCertScopeXml = dAndS.ToXML().OuterXml;
			}
			using (IDbCommand cmd = createDatabaseCommandFromAttribute())
			{
				cmd.CommandType = CommandType.StoredProcedure;
				// ADO.NET counts CommandTimeout in seconds, so the procedure may run for up to 500
				// seconds.
				cmd.CommandTimeout = 500;
				addCommandParameter(cmd, "@scope_xml", sRegisterCertScopeXml);
				// Booleans go to the procedure as 1 or 0; the same flags later decide which tables
				// are read and which attributes are written.
				addCommandParameter(cmd, "@show_summary", m_ReportParams.ShowAnalysis ? 1 : 0);
				addCommandParameter(cmd, "@show_personal_details", m_ReportParams.ShowPersonalDetails ? 1 : 0);

				// The data set holds up to six tables in the order given by the TABLE_ constants.
				// Each collection is created empty first, so the writing methods can loop over it
				// even when its table has no rows.
				using (DataSet ds = Cache.CurrentDatabase.RetrieveDataSet(cmd))
				{
					//List of attendees in the scope selected
					m_ReportAttendeeDetails = new ATWReportAttendeeDetailCollection();
					if(ds.Tables[TABLE_ATTENDEES].Rows.Count > 0)
					{
						m_ReportAttendeeDetails.Populate(ds.Tables[TABLE_ATTENDEES], InformationDomainEnum.Attendance);
						// An empty message is sent when attendees are found; NO_RECORDS is sent
						// when the attendee table is empty.
						Cache.StatusMessage(string.Empty, UserMessageEventEnum.Information);
					}
					else
					{
						Cache.StatusMessage(NO_RECORDS, UserMessageEventEnum.Information);
					}

					m_ReportAttendeeAgencyDetails = new AttendeeAgencyDetailsCollection();
					if (ds.Tables[TABLE_AGENCYDETAILS].Rows.Count > 0)
						m_ReportAttendeeAgencyDetails.Populate(ds.Tables[TABLE_AGENCYDETAILS], InformationDomainEnum.Attendance);

					m_RegistrationCertificateMarks = new RegistrationCertificateMarkCollection();
					if (ds.Tables[TABLE_REGISTRATION_MARKS].Rows.Count > 0)
						m_RegistrationCertificateMarks.Populate(ds.Tables[TABLE_REGISTRATION_MARKS], InformationDomainEnum.Attendance);

					if (ds.Tables[TABLE_ACAD_YEAR].Rows.Count > 0)
					m_AcadYear = new ATWAttendanceYear(ds.Tables[TABLE_ACAD_YEAR].Rows[0],InformationDomainEnum.Attendance);

					// Without ShowAnalysis the analysis table is not read and m_LateMarkAnalysis
					// is not replaced.
					if (m_ReportParams.ShowAnalysis)
					{
						m_LateMarkAnalysis = new AttendeeLateMarkAnalysisCollection();
						if (ds.Tables[TABLE_ANALYSIS].Rows.Count > 0)
							m_LateMarkAnalysis.Populate(ds.Tables[TABLE_ANALYSIS], InformationDomainEnum.Attendance);
					}

					m_MissingMarks = new ATWReportGroups();
					if (ds.Tables[TABLE_MISSING_MARKS].Rows.Count > 0)
						m_MissingMarks.Populate(ds.Tables[TABLE_MISSING_MARKS], InformationDomainEnum.Attendance);
				}
			}

			// The missing-marks notice is raised only when there are attendees, and it comes after
			// the attendee status message sent above.
			if (m_ReportAttendeeDetails != null && m_ReportAttendeeDetails.Count > 0 && m_MissingMarks.Count > 0)
				Cache.StatusMessage(MISSING_MARKS_MESSAGE, UserMessageEventEnum.Information);

			// True only when at least one attendee row was loaded; missing marks on their own do
			// not make the report succeed.
			return m_ReportAttendeeDetails != null && m_ReportAttendeeDetails.Count > 0;
		}
		#endregion Populate Method

		/// <summary>
		/// Generates the XML results: each base group with its students, their marks,
		/// optional summary and missing marks, followed by the key to codes and the parameters.
		/// </summary>
		/// <param name="writer">The writer, which writes the each of the data sets to the XML file for the XSL.</param>
		public override void GenerateXml(XmlTextWriter writer)
		{
			// Stays 0 in the individual scope, so in that branch only attendees whose GroupID is 0
			// are written.
			int iBaseGroupIdAttribute = 0;
			#region Header

			writer.WriteStartElement("Header");
			// For any scope other than INDIVL, one BaseGroup element is written per selected
			// browser group, holding only the students whose GroupID equals that group's ID; a
			// student in none of the selected groups is not written.
			if (m_ReportParams.DateRange.SelectedScope.Code != "INDIVL")
			{
				foreach (ATWBaseGroup aBaseGroups in m_ReportParams.DateRange.SelectedBrowserGroups)
				{
					iBaseGroupIdAttribute = aBaseGroups.BaseGroupID;
					writer.WriteStartElement("BaseGroup");
					writer.WriteAttributeString("BaseGroupID", aBaseGroups.BaseGroupID.ToString());
					writer.WriteAttributeString("Description", aBaseGroups.Description);
					WriteStudentDetails(iBaseGroupIdAttribute, writer);
					writer.WriteEndElement();
				}
			}
			else
			{
				// The individual scope gets a single BaseGroup with ID 0, described by the scope
				// itself.
				writer.WriteStartElement("BaseGroup");
				writer.WriteAttributeString("BaseGroupID", iBaseGroupIdAttribute.ToString());
				writer.WriteAttributeString("Description", m_ReportParams.DateRange.SelectedScope.Description);
				WriteStudentDetails(iBaseGroupIdAttribute, writer);
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
			
			#endregion Header

			// The key and the parameters are written after the Header element has been closed.
			writeKeyToCodes(writer);
			writeParameters(writer);
		}

		/// <summary>
		/// Writes each student attendance details.
		/// </summary>
		/// <param name="baseGroupId">The base group for the student placement.</param>
		/// <param name="writer">The XML writer.</param>
		private void WriteStudentDetails(int baseGroupId, XmlTextWriter writer)
		{
			// Taken from the attendee's StudentIDAttribute and reused below to match agency rows,
			// marks, summary and missing marks.
			int iPersonIDAttribute = 0;
			foreach (ATWReportAttendeeDetail aReportAttendees in m_ReportAttendeeDetails)
			{
				// Every attendee is checked for each base group, and is written under the group
				// whose ID matches its GroupID.
				if (aReportAttendees.GroupID == baseGroupId)
				{
					iPersonIDAttribute = aReportAttendees.StudentIDAttribute.Value;
					writer.WriteStartElement("StudentDetails");
					writer.WriteAttributeString("PersonIDAttribute", iPersonIDAttribute.ToString() );
					writer.WriteAttributeString("ForenameAttribute", aReportAttendees.LegalForename);
					writer.WriteAttributeString("SurnameAttribute", aReportAttendees.LegalSurname);
                    writer.WriteAttributeString("DisplayName", aReportAttendees.DisplayName);
					writer.WriteAttributeString("ChosenNameAttribute", aReportAttendees.Forename);
                    writer.WriteAttributeString("RegGroup", aReportAttendees.CurrentRegistrationGroup);
                    writer.WriteAttributeString("House", aReportAttendees.House);

					// Personal details, agency details and address are written only when
					// ShowPersonalDetails is set; otherwise the element carries just the name,
					// group and house attributes.
					if(m_ReportParams.ShowPersonalDetails)
					{
						writer.WriteAttributeString("MiddleNameAttribute", aReportAttendees.MiddleName);
						writer.WriteAttributeString("DateofBirthAttribute", aReportAttendees.DateOFBirth.ToString("dd/MM/yyyy"));
						writer.WriteAttributeString("TravelAttribute", aReportAttendees.Travel);
						writer.WriteAttributeString("RouteAttribute", aReportAttendees.Route);
						StringBuilder strAgencyNameAttribute = new StringBuilder();
						StringBuilder strAgencyTelephone = new StringBuilder();
						// Each agency row for this student that has a non-empty name or telephone
						// adds that value followed by ', '.
						foreach (AttendeeAgencyDetail aDetail in m_ReportAttendeeAgencyDetails)
						{
							if (aDetail.PersonID == iPersonIDAttribute)
							{
								if (!aDetail.AgencyName.Equals(string.Empty))
								{
									strAgencyNameAttribute.Append(aDetail.AgencyName + ", ");
								}
								if (!aDetail.AgencyTelephone.Equals(string.Empty))
								{
									strAgencyTelephone.Append(aDetail.AgencyTelephone + ", ");
								}
							}
						}
						// Removes the final ', ': for names A and B the builder holds 'A, B, ' and
						// becomes 'A, B', while an empty builder is left as it is.
						if (strAgencyNameAttribute.Length > 2)
						{
							strAgencyNameAttribute.Remove(strAgencyNameAttribute.Length - 2, 2);
						}
						if (strAgencyTelephone.Length > 2)
						{
							strAgencyTelephone.Remove(strAgencyTelephone.Length - 2, 2);
						}
						writer.WriteAttributeString("AgencyNameAttribute", strAgencyNameAttribute.ToString());
						writer.WriteAttributeString("AgencyTelephone", strAgencyTelephone.ToString());
						writer.WriteAttributeString("TutorAttribute", aReportAttendees.Tutor);
						writer.WriteAttributeString("ParentsAttribute", aReportAttendees.Parent);
						writer.WriteAttributeString("ResidenceTelephone", aReportAttendees.StudentTelephone);
						writer.WriteAttributeString("PriorityContactAttribute", aReportAttendees.PriorityContact);
						// The first two address lines are composed from several address parts by
						// the helpers below; the remaining parts are copied as they are.
						writer.WriteAttributeString("AddressLineOneAttribute", getAddressLineOne(aReportAttendees.AddressAttribute));
						writer.WriteAttributeString("AddressLineTwoAttribute", getAddressLineTwo(aReportAttendees.AddressAttribute));
						writer.WriteAttributeString("DistrictAttribute", aReportAttendees.AddressAttribute.District);
						writer.WriteAttributeString("TownAttribute", aReportAttendees.AddressAttribute.Town);
						writer.WriteAttributeString("CountyAttribute", aReportAttendees.AddressAttribute.County);
						writer.WriteAttributeString("CountryAttribute", aReportAttendees.AddressAttribute.Country);
						writer.WriteAttributeString("PostCodeAttribute", aReportAttendees.AddressAttribute.PostCode);
					}
					
					// Marks, summary and missing marks are written inside the StudentDetails
					// element before it is closed.
					WriteRegistrationMarks(iPersonIDAttribute, writer);
					writer.WriteEndElement();
				}
			}
		}

		/// <summary>
		/// To fetch the address information of the attendee.
		/// </summary>
		/// <param name="attendeeAddress">Atw Address</param>
		/// <returns>The address for line one of the student address.</returns>
		private string getAddressLineOne(ATWReportAddress attendeeAddress)
		{
			// Joins apartment and house name with ' , ' when both are present, so 'Flat 2' and
			// 'Oak House' give 'Flat 2 , Oak House'. One value alone gives just that value, and
			// both empty give an empty string.
			string returnAddress =  string.Empty;
			// The separator is prefixed here and used only when an apartment is also present.
			string strhouse = " , " + attendeeAddress.HouseName;
			if (attendeeAddress.Apartment != string.Empty)
				returnAddress += attendeeAddress.Apartment;
			if (attendeeAddress.HouseName != string.Empty)
			{
				if (attendeeAddress.Apartment != string.Empty)
					returnAddress += strhouse;
				else
					returnAddress += attendeeAddress.HouseName;
			}
			return returnAddress;
		}

		/// <summary>
		/// To fetch the address information of the attendee.
		/// </summary>
		/// <param name="attendeeAddress">Atw Address</param>
		/// <returns>The address for line two of the student address.</returns>
		private string getAddressLineTwo(ATWReportAddress attendeeAddress)
		{
			// Follows the same pattern as getAddressLineOne with house number and street
			// description, so '12' and 'High Street' give '12 , High Street'.
			string returnAddress = string.Empty;
			string strStreetDesc = " , " + attendeeAddress.StreetDescription;
			if (attendeeAddress.HouseNumber != string.Empty)
				returnAddress += attendeeAddress.HouseNumber;
			if (attendeeAddress.StreetDescription != string.Empty)
			{
				if (attendeeAddress.HouseNumber != string.Empty)
					returnAddress += strStreetDesc;
				else
					returnAddress += attendeeAddress.StreetDescription;
			}
			return returnAddress;
		}

		/// <summary>
		/// Writes each attendees Registration Marks against the attendee details.
		/// </summary>
		/// <param name="personId">The person id of the student.</param>
		/// <param name="writer">The XML writer.</param>
		private void WriteRegistrationMarks(int personId, XmlTextWriter writer)
		{
			// FindbyPerson gives the weekly rows for this student; each becomes one WeekColumn
			// with the week start date and seven day attributes.
			RegistrationCertificateMarkCollection marks = m_RegistrationCertificateMarks.FindbyPerson(personId);
			foreach (RegistrationCertificateMark markList in marks)
			{
				writer.WriteStartElement("WeekColumn");
				writer.WriteAttributeString("WeekStart", markList.AttWeekDate.ToString("dd/MM/yyyy"));
				// Each day value is a comma-separated list of internal codes, converted to
				// external codes before it is written.
				writer.WriteAttributeString("MonReg", GetExternalCodesString(markList.MonReg));
				writer.WriteAttributeString("TueReg", GetExternalCodesString(markList.TueReg));
				writer.WriteAttributeString("WedReg", GetExternalCodesString(markList.WedReg));
				writer.WriteAttributeString("ThursReg", GetExternalCodesString(markList.Thurseg));
				writer.WriteAttributeString("FriReg", GetExternalCodesString(markList.FriReg));
				writer.WriteAttributeString("SatReg", GetExternalCodesString(markList.SatReg));
				writer.WriteAttributeString("SunReg", GetExternalCodesString(markList.SunReg));
				writer.WriteEndElement();
			}
			// The summary is written only with ShowAnalysis, which is also the only case in which
			// the analysis collection is created.
			if (m_ReportParams.ShowAnalysis)
			{
				writeSummaryMarks(personId, writer);
			}
			// Missing marks are written whatever the flags are, after the weeks and the summary.
			writeMissingMarks(personId, writer);
		}
        /// <summary>
        /// Takes a comma separated string of internal session codes and converts it into the 
        /// external codes.
        /// </summary>
        /// <param name="sMarks">The marks from the stored procs.</param>
        /// <returns>The string of the external codes.</returns>
        private string GetExternalCodesString(string sMarks)
        {
            // Reads the session codes from the cache on each call rather than using m_KeyToCodes.
            SessionCodes allCodes = AttendanceCacheProcess.Instance.GetAllSessionCodes();
            StringBuilder strBldr = new StringBuilder();
            SessionCode sessionCode = null;
            // Splits on commas, trims each part and drops blank ones, so ' X, ,Z ' yields X and Z,
            // and an input with no non-blank parts yields nothing.
            List<string> splitXmlStringsList = new List<string>(sMarks.Split(','))
                .Select(e => e.Trim()).Where(e => !string.IsNullOrWhiteSpace(e)).ToList();

            // Parts are joined with no separator, and a part with no matching code is copied
            // unchanged. If X maps to external code Y and Z has no match, 'X,Z' gives 'YZ'.
            foreach (string splitXmlString in splitXmlStringsList)
            {
                sessionCode = allCodes.GetExternalCodeByCode(splitXmlString); 
                if (sessionCode != null)
                {
                    strBldr.Append(sessionCode.ExternalCode.ToString());
                }
                else
                {
                    strBldr.Append(splitXmlString);
                }
            }
            // Empty when the input has no non-blank parts.
            return strBldr.ToString();
        }

        /// <summary>
		/// Once the marks have been fetched, write the new element for the xml to be piped to XSL.
		/// </summary>
		/// <param name="personId">Individual person id.</param>
		/// <param name="writer">The Xml text writer.</param>
		private void writeSummaryMarks(int personId, XmlTextWriter writer)
		{
			// The Summary element is opened for the student even when no analysis row matches, in
			// which case it is written empty.
			writer.WriteStartElement("Summary");
			foreach (AttendeeLateMarkAnalysis aLateMarkAnalysis in m_LateMarkAnalysis)
			{
                // Each matching analysis row writes eight child elements, each with a count and a
                // percentage formatted to two decimal places.
                if (aLateMarkAnalysis.PersonID == personId)
                {
                    writer.WriteStartElement("Attendances");
                    writer.WriteAttributeString("Value", aLateMarkAnalysis.Present.ToString());
                    writer.WriteAttributeString("Percentage", aLateMarkAnalysis.PercentPresent.ToString("0.00"));
                    writer.WriteEndElement();
                    writer.WriteStartElement("AuthorisedAbsence");
                    writer.WriteAttributeString("Value", aLateMarkAnalysis.Authorised.ToString());
                    writer.WriteAttributeString("Percentage", aLateMarkAnalysis.PercentAuthorised.ToString("0.00"));
                    writer.WriteEndElement();
                    writer.WriteStartElement("UnauthorisedAbsence");
                    writer.WriteAttributeString("Value", aLateMarkAnalysis.Unauthorised.ToString());
                    writer.WriteAttributeString("Percentage", aLateMarkAnalysis.PercentUnauthorised.ToString("0.00"));
                    writer.WriteEndElement();
                    writer.WriteStartElement("Possible");
                    writer.WriteAttributeString("Value", aLateMarkAnalysis.PossibleAttendance.ToString());
                    // Possible attendance carries only a count; its percentage is written as an
                    // empty string.
                    writer.WriteAttributeString("Percentage", string.Empty);
                    writer.WriteEndElement();
                    writer.WriteStartElement("AEA");
                    writer.WriteAttributeString("Value", aLateMarkAnalysis.AEA.ToString());
                    writer.WriteAttributeString("Percentage", aLateMarkAnalysis.PercentAEA.ToString("0.00"));
                    writer.WriteEndElement();
                    writer.WriteStartElement("LateBeforeRegClosed");
                    writer.WriteAttributeString("Value", aLateMarkAnalysis.LateBeforeRegClosed.ToString());
                    writer.WriteAttributeString("Percentage", aLateMarkAnalysis.LateBeforeRegClosedPercent.ToString("0.00"));
                    writer.WriteEndElement();
                    writer.WriteStartElement("LateAfterRegClosed");
                    writer.WriteAttributeString("Value", aLateMarkAnalysis.LateAfterRegClosed.ToString());
                    writer.WriteAttributeString("Percentage", aLateMarkAnalysis.LateAfterRegClosedPercent.ToString("0.00"));
                    writer.WriteEndElement();
                    writer.WriteStartElement("UnexplainedAbsences");
                    writer.WriteAttributeString("Value", aLateMarkAnalysis.UnexplainedAbsence.ToString());
                    // This percentage is read through its attribute's Value, unlike the others.
                    writer.WriteAttributeString("Percentage", aLateMarkAnalysis.PercentUnexplainedAbsencesAttribute.Value.ToString("0.00"));
                    writer.WriteEndElement();
                }
			}
			writer.WriteEndElement();
		}
		/// <summary>
		/// Missing marks for student.
		/// </summary>
		/// <param name="personId">The person id of the student.</param>
		/// <param name="writer">The XML writer.</param>
		private void writeMissingMarks(int personId, XmlTextWriter writer)
		{
			// Writes one MissingMarks element for each group whose ID equals the person id; none
			// is written when no group matches.
			foreach (ATWReportGroup aReportGroup in m_MissingMarks)
			{
				if (aReportGroup.ID == personId)
				{
					writer.WriteStartElement("MissingMarks");
					writer.WriteAttributeString("Value", aReportGroup.MissingMarkCount.ToString());
					writer.WriteEndElement();
				}
			}
		}
		/// <summary>
		/// Writes the key of all the external description to the attendance marks.
		/// </summary>
		/// <param name="writer">The XML writer.</param>
		private void writeKeyToCodes(XmlTextWriter writer)
		{
			// Without ShowKeyToCodes no KeyToCodes element is written at all.
			if (m_ReportParams.ShowKeyToCodes)
			{
				writer.WriteStartElement("KeyToCodes");
				foreach (SessionCode aCode in m_KeyToCodes)
				{
					// isKeyToCodeValid receives the report's start and end as strings, and only
					// the codes it accepts are listed with their external code and description.
					if (m_KeyToCodes.isKeyToCodeValid(aCode, m_ReportParams.DateRange.StartDateTimeAttribute.ToString(), m_ReportParams.DateRange.EndDateTimeAttribute.ToString()))
					{
						writer.WriteStartElement("Code");
						writer.WriteAttributeString("Id", aCode.ExternalCode.ToString());
						writer.WriteAttributeString("Description", aCode.ExternalDescriptionAttribute.Value);
						writer.WriteEndElement();
					}
				}
				writer.WriteEndElement();
			}
		}

		/// <summary>
		/// Writes the parameters that have been set for modifying the XML reports within the XSL template.
		/// </summary>
		/// <param name="writer">The Xml TextWriter.</param>
		protected void writeParameters(XmlTextWriter writer)
		{
			writer.WriteStartElement("Parameter");
			// Only the four-digit years of the academic year are written.
			writer.WriteAttributeString("AcademicYearStart", m_AcadYear.AttYearStart.ToString("yyyy"));
			writer.WriteAttributeString("AcademicYearEnd", m_AcadYear.AttYearEnd.ToString("yyyy"));
			// The range is shown from the morning session of the start date to the afternoon
			// session of the end date.
			writer.WriteAttributeString("StartSession", m_ReportParams.DateRange.StartDate.ToString("dd/MM/yyyy") + " AM");
			writer.WriteAttributeString("EndSession", m_ReportParams.DateRange.EndDate.ToString("dd/MM/yyyy") + " PM");
			writer.WriteAttributeString("ShowKeyToCodes", m_ReportParams.ShowKeyToCodes.ToString());
			writer.WriteAttributeString("ShowAnalysis", m_ReportParams.ShowAnalysis.ToString());
			writer.WriteAttributeString("ShowPersonalDetails", m_ReportParams.ShowPersonalDetails.ToString());
			writer.WriteAttributeString("ScopeType", m_ReportParams.DateRange.SelectedScope.Description);
			writer.WriteAttributeString("ReportTitle", m_ReportParams.ReportTitle);
			writer.WriteAttributeString("ShowPrefferedForename", AttendanceCache.Instance.AtwSetup.ShowPreferredForeName.ToString());
			writer.WriteAttributeString("ShowHouse", AttendanceCache.Instance.AtwSetup.ShowHouseAfterName.ToString()); 

			// ShowEnglishAndWelsh is written only in a Welsh region, which is the same condition
			// setXSLName uses for the bilingual stylesheet.
			if (AttendanceCache.Instance.AtwSetup.IsWelshRegion)
				writer.WriteAttributeString("ShowEnglishAndWelsh", ((RegistrationCertificateReportParams)ReportParams).ShowReportAsEnglishWelsh ? "True" : "False" );
			writer.WriteEndElement();
		}

		/// <summary>
		/// Set the XSL name for use in retriving the correct XSL.
		/// </summary>
		private void setXSLName()
		{
			// English is the default; the bilingual stylesheet needs both a Welsh region and the
			// ShowReportAsEnglishWelsh parameter.
			m_XslName = ENGLISH_XSL_NAME;
			if (AttendanceCache.Instance.AtwSetup.IsWelshRegion && ((RegistrationCertificateReportParams)ReportParams).ShowReportAsEnglishWelsh)
			{
				m_XslName = WELSH_XSL_NAME;
			}
		}

		/// <summary>
		/// Returns a single report name and stores the chosen stylesheet name in m_Reports, which
		/// PredefinedReport needs, so this must be called first.
		/// </summary>
		public override string[] PredefinedReports()
		{
			this.setXSLName();
			string[] vals = null;
			m_ReportNames = null;
			m_Reports = null;
			m_ReportNames = REPORT_NAME;
			m_Reports = m_XslName;
			vals = new string[] { m_ReportNames };
			return vals;
		}
		/// <summary>
		/// Loads the embedded stylesheet named 'SYMETRO.Processes.Reports.' plus m_Reports from
		/// this class's assembly, using that assembly's evidence; the index argument does not
		/// change which stylesheet is loaded.
		/// </summary>
		public override XslTransform  PredefinedReport(int iIndex)
		{
			Assembly codeAssembly = this.GetType().Assembly;
			Stream xslStream = codeAssembly.GetManifestResourceStream("SYMETRO.Processes.Reports." + m_Reports);
			XslTransform xslt = new XslTransform();
			xslt.Load(new XmlTextReader(xslStream), null, codeAssembly.Evidence);
			return xslt;
		}
	}
}
