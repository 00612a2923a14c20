/*
 * Builds the Unexplained Absences report. Populate runs a stored procedure with the report
 * parameters and loads its result tables into collections of attendees, absence summaries,
 * missing-mark counts and parental contacts. GenerateXml then walks those collections to write the
 * report XML, which an embedded XSL stylesheet renders. PopulateAddtionalReportCriteria is a
 * separate query that fills the parameters' start and end session lists for their date range.
 * State carries between calls: m_ReportParams is set by either populate method and read by
 * GenerateXml, m_Reports is set by PredefinedReports and read by PredefinedReport, and
 * m_ValueRange is set in GenerateXml and read by writeParameters.
 */
using System;
using System.IO;
using System.Data;
using SYMETRO.Entities;
using System.Xml;
using System.Xml.Xsl;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace SYMETRO.Processes
{
	/// <summary>
	/// Holds the results of the last Populate call so that the XML writers below can read them;
	/// every write method iterates these collections, so Populate must succeed before GenerateXml
	/// runs.
	/// </summary>
	class UnexplainedAbsencesProcess:ATWAbstractXMLReport 
	{
		#region Class Fields

		/// <summary>
		/// Cast from the base ReportParams in both populate methods and dereferenced without a null
		/// check, so ReportParams must actually be an UnexplainedAbsencesReportParams.
		/// </summary>
		private UnexplainedAbsencesReportParams m_ReportParams;
		private ATWReportAttendeeDetailCollection m_ReportAttendees;
		private AttendeeParentalInformationCollection m_AttendeeContacts;
		/// <summary>
		/// One summary per row of result table 1; its Id is compared with a person id, and
		/// PresentCount, DateRecorded and SessionType are written out for the matching student.
		/// </summary>
		private RegistrationMarkSummaryCollection m_Totals;
		/// <summary>
		/// Missing-mark counts keyed by group ID from result table 2; its Count also decides
		/// whether Populate shows the missing-marks status message.
		/// </summary>
		private ATWReportGroups m_MissingMarks;
		private string m_ReportNames;
		/// <summary>
		/// Stylesheet file name appended to the resource namespace in PredefinedReport; it stays
		/// null until PredefinedReports has run.
		/// </summary>
		private string m_Reports;
		/// <summary>
		/// Text such as "At least 3 absences", built in GenerateXml and written by writeParameters;
		/// it keeps its previous value, initially null, if ValueRange matches none of the four
		/// cases.
		/// </summary>
		private string m_ValueRange;

		private const string UNEXPLAINED_ABSENCES_LOAD = "symetro.att_pix_UnexplainedAbsences_Populate";
		private const string UNEXPLAINED_ABSENCES_PARAMS = "symetro.att_pix_UnexplainedAbsences_PopulateAddtionalReportCriteria";
		private const string NO_RECORDS = "No records found for the selected scope.";
		private const string MSG_PLS_SELECT_ANY_RECORD = "Please select a record.";
		private const string SCOPE_NULL = "Date Range and scope is null";
		/// <summary>
		/// Positions of the result sets returned by the populate procedure;
		/// PopulateAddtionalReportCriteria reuses positions 0 and 1 for its start and end session
		/// tables.
		/// </summary>
		private const int TABLE_ATTENDEES = 0;
		private const int TABLE_UNEXPLAINED_ABSENCES = 1;
		private const int TABLE_MISSING_MARKS = 2;
		private const int TABLE_PARENTAL_CONTACTS = 3;
		private const string REPORT_NAME = "Unexplained Absences";
		private const string XSL_NAME = "UnexplainedAbsences.xsl";
		private const string MISSING_MARKS_MESSAGE = "Missing marks have been found.";
		/// <summary>
		/// Combined in GenerateXml with the minimum and a unit word, e.g. EXACTLY with minimum 2
		/// gives "Exactly 2 absences".
		/// </summary>
		private const string ANY_ABSENCES = "Any absences";
		private const string AT_LEAST = "At least ";
		private const string EXACTLY = "Exactly ";
		private const string LESS_THAN = "Less than ";

		#endregion
		#region Constructor

		public UnexplainedAbsencesProcess()
		{
		}

		#endregion
		#region Properties

		/// <summary>
		/// Returns the details of students
		/// </summary>
		public ATWReportAttendeeDetailCollection ReportAttendees
		{
			get { return m_ReportAttendees;}
		}
	
		/// <summary>
		/// Returns the details of the parent/guardian
		/// </summary>
		public AttendeeParentalInformationCollection ParentalContacts
		{
			get { return m_AttendeeContacts;}
		}

		/// <summary>
		/// Returns the collection of loadMark and attendee
		/// </summary>
		public RegistrationMarkSummaryCollection UnexplainedAbsencesMarks
		{
			get { return m_Totals;}
		}

		/// <summary>
		/// Returns the collection of missing marks and associated group id
		/// </summary>
		public ATWReportGroups MissingMarks
		{
			get { return m_MissingMarks;}
		}

		#endregion
		#region Populate methods

		/// <summary>
		/// Populates the main data.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[DatabaseCommandAttribute(UNEXPLAINED_ABSENCES_LOAD)]
		public override bool Populate()
		{
			string strScopeXml = null;
			m_ReportParams = this.ReportParams as UnexplainedAbsencesReportParams;

			DateRangeAndScope filteredScope = m_ReportParams.DateRange;
			//always force this process to only select sessions
			//trips and curriculum sessions are not represented for this process
			filteredScope.SessionsOnly = true;

			if (filteredScope != null)
			{
				strScopeXml = filteredScope.ToXML().OuterXml;
			}
			using (IDbCommand cmd = createDatabaseCommandFromAttribute())
			{
				cmd.CommandType = CommandType.StoredProcedure;
				// ADO.NET measures CommandTimeout in seconds, so the procedure may run for up to
				// 500 seconds before the call fails.
				cmd.CommandTimeout = 500;
				// Null is passed when there is no date range.
				DatabaseCommandCreator.addCommandParameter(cmd, "@scope_xml", strScopeXml);
				DatabaseCommandCreator.addCommandParameter(cmd, "@start_session", m_ReportParams.StartSessionType);
				DatabaseCommandCreator.addCommandParameter(cmd, "@end_session", m_ReportParams.EndSessionType);
				DatabaseCommandCreator.addCommandParameter(cmd, "@value_range", m_ReportParams.ValueRange);
				DatabaseCommandCreator.addCommandParameter(cmd, "@value_range_min", m_ReportParams.ValueRangeMin);
                // The two flags are passed as 1 or 0.
                DatabaseCommandCreator.addCommandParameter(cmd, "@show_phone_and_address", m_ReportParams.ShowPhoneAddressColumn ? 1 : 0);
                DatabaseCommandCreator.addCommandParameter(cmd, "@show_parental_contacts", m_ReportParams.ShowParentalContacts ? 1 : 0);


				// Tables are read by position, so their order must match the TABLE_ constants.
				using (DataSet resultSet = SYMETRO.Entities.Cache.CurrentDatabase.RetrieveDataSet(cmd))
				{
					this.m_ReportAttendees = new ATWReportAttendeeDetailCollection();
					// An empty attendee table ends the method with false and a status message
					// before the other collections are rebuilt, so m_Totals, m_MissingMarks and
					// m_AttendeeContacts keep whatever an earlier run left.
					if (resultSet.Tables[TABLE_ATTENDEES].Rows.Count > 0)
					{
						this.m_ReportAttendees.Populate(resultSet.Tables[TABLE_ATTENDEES], InformationDomainEnum.AttendanceReports);
					}
					else
					{
						Cache.StatusMessage(NO_RECORDS, UserMessageEventEnum.Information);
						return false;
					}

					// Empty result tables still leave empty, non-null collections, which the Count
					// check below and the writers' foreach loops rely on.
					this.m_Totals = new RegistrationMarkSummaryCollection();
					if (resultSet.Tables[TABLE_UNEXPLAINED_ABSENCES].Rows.Count > 0)
					{
						this.m_Totals.Populate(resultSet.Tables[TABLE_UNEXPLAINED_ABSENCES], InformationDomainEnum.AttendanceReports);
					}

					this.m_MissingMarks = new ATWReportGroups();
					if (resultSet.Tables[TABLE_MISSING_MARKS].Rows.Count > 0)
					{
						this.m_MissingMarks.Populate(resultSet.Tables[TABLE_MISSING_MARKS], InformationDomainEnum.AttendanceReports);
					}

					// Table 3 is read only when contacts are requested; otherwise
					// m_AttendeeContacts is not replaced. writeParentalContacts is only called
					// under the same flag.
					if (m_ReportParams.ShowParentalContacts)
                    {
                        this.m_AttendeeContacts = new AttendeeParentalInformationCollection();
                        if (resultSet.Tables[TABLE_PARENTAL_CONTACTS].Rows.Count > 0)
                        {
                            this.m_AttendeeContacts.Populate(resultSet.Tables[TABLE_PARENTAL_CONTACTS], InformationDomainEnum.AttendanceReports);
                        }
                    }

                }
			}

			// The missing-marks message is only informational and does not change the return
			// value.
			if (m_ReportAttendees != null && m_ReportAttendees.Count > 0 && m_MissingMarks.Count > 0)
			{
				Cache.StatusMessage(MISSING_MARKS_MESSAGE, UserMessageEventEnum.Information);
			}

			// Returns true only if the attendee collection ended up non-empty.
			if (m_ReportAttendees != null)
			{
				return m_ReportAttendees.Count > 0;
			}
			else
			{
				return false;
			}

		}

		/// <summary>
		/// Fills StartSessions and EndSessions for the parameter date range; when DateRange is
		/// null, both lists are left untouched.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[DatabaseCommandAttribute(UNEXPLAINED_ABSENCES_PARAMS)]
		public override void PopulateAddtionalReportCriteria()
		{
			m_ReportParams = this.ReportParams as UnexplainedAbsencesReportParams;

			DateRangeAndScope dateRange = m_ReportParams.DateRange;
			if (dateRange != null)
			{
				using (IDbCommand cmd = createDatabaseCommandFromAttribute())
				{
					cmd.CommandType = CommandType.StoredProcedure;
					DatabaseCommandCreator.addCommandParameter(cmd, "@start_date", dateRange.StartDate);
					DatabaseCommandCreator.addCommandParameter(cmd, "@end_date", dateRange.EndDate);

					using (DataSet resultSet = SYMETRO.Entities.Cache.CurrentDatabase.RetrieveDataSet(cmd))
					{
						// Each list is replaced with a new empty list before filling, so an empty
						// table yields an empty list rather than the previous one.
						m_ReportParams.StartSessions = new TTSessions(InformationDomainEnum.AttendanceReports);
						if (resultSet.Tables[TABLE_ATTENDEES].Rows.Count > 0)
						{
							m_ReportParams.StartSessions.Populate(resultSet.Tables[TABLE_ATTENDEES]);
						}

						m_ReportParams.EndSessions = new TTSessions(InformationDomainEnum.AttendanceReports);
						if (resultSet.Tables[TABLE_UNEXPLAINED_ABSENCES].Rows.Count > 0)
						{
							m_ReportParams.EndSessions.Populate(resultSet.Tables[TABLE_UNEXPLAINED_ABSENCES]);
						}
					}
				}
			}
		}

		#endregion
		#region Predefined Reports Methods
		/// <summary>
		/// Offers exactly one report and records the stylesheet name that PredefinedReport needs,
		/// so this must be called first.
		/// </summary>
		public override string[] PredefinedReports()
		{
			string[] reports = null;
			this.m_ReportNames = null;
			this.m_Reports = null;

			this.m_ReportNames = REPORT_NAME;
			this.m_Reports = XSL_NAME;

			reports = new string[] {this.m_ReportNames};

			return reports;
		}

		public override XslTransform PredefinedReport(int iIndex)
		{
			Assembly currentAssembly = this.GetType().Assembly;
			// With XSL_NAME this resolves to the resource
			// "SYMETRO.Processes.Reports.UnexplainedAbsences.xsl" in the assembly that defines
			// this class.
			Stream reportStream = currentAssembly.GetManifestResourceStream("SYMETRO.Processes.Reports." + this.m_Reports);
			XslTransform xslt = new XslTransform();
			// Load the stylesheet
			XmlTextReader reportReader = new XmlTextReader(reportStream);
			// The stylesheet is loaded with a null XmlResolver and the assembly's evidence.
			xslt.Load(reportReader, null, currentAssembly.Evidence);
			return xslt;
		}

		#endregion
		#region Xml report generator
		/// <summary>
		/// Emits a Header element holding BaseGroup elements, each with StudentDetails and
		/// MissingMarks children, followed by a sibling Parameter element. It reads m_ReportParams,
		/// so Populate must run first.
		/// </summary>
		public override void GenerateXml(XmlTextWriter writer)
		{
			int baseGroupId = 0;
			string valueRangeText = " absences";

			// The unit is singular only when the minimum is exactly 1, e.g. "At least 1 absence"
			// but "Less than 5 absences".
			if (m_ReportParams.ValueRangeMin == 1)
			{
				valueRangeText = " absence";
			}
			switch (m_ReportParams.ValueRange)
			{
				// Any ignores the minimum entirely.
				case ReportValueRangeEnum.Any:
					this.m_ValueRange = ANY_ABSENCES;
					break;
				case ReportValueRangeEnum.AtLeast:
					this.m_ValueRange = AT_LEAST + m_ReportParams.ValueRangeMin.ToString() + valueRangeText;
					break;
				case ReportValueRangeEnum.Exactly:
					this.m_ValueRange = EXACTLY + m_ReportParams.ValueRangeMin.ToString() + valueRangeText;
					break;
				case ReportValueRangeEnum.LessThan:
					this.m_ValueRange = LESS_THAN + m_ReportParams.ValueRangeMin.ToString() + valueRangeText;
					break;
			}
			writer.WriteStartElement("Header");
			
			// For group scopes, SelectedBrowserGroups is cast to ATWBaseGroups; each selected
			// group gets one BaseGroup element holding its students, matched by GroupID, and its
			// missing-mark count.
			if (m_ReportParams.DateRange.SelectedScope.Code != "INDIVL")
            {
				foreach (ATWBaseGroup baseGroup in (ATWBaseGroups)m_ReportParams.DateRange.SelectedBrowserGroups)
				{
					baseGroupId = baseGroup.BaseGroupID;
					writer.WriteStartElement("BaseGroup");
					writer.WriteAttributeString("BaseGroupID", baseGroup.BaseGroupID.ToString());
					writer.WriteAttributeString("Description", baseGroup.Description);
					writeStudentDetails(baseGroupId, writer);
					this.writeMissingMarks(baseGroupId, writer);
					writer.WriteEndElement();
				}
			}
			else
            {
				// For scope code "INDIVL", the selection is cast to ATWAttendees and a single
				// BaseGroup is written, with ID 0 and the scope description.
				writer.WriteStartElement("BaseGroup");
				writer.WriteAttributeString("BaseGroupID", baseGroupId.ToString());
				writer.WriteAttributeString("Description", m_ReportParams.DateRange.SelectedScope.Description);
				foreach (ATWAttendee student in (ATWAttendees)this.m_ReportParams.DateRange.SelectedBrowserGroups)
				{
					int iPersonId = student.StudentIDAttribute.Value;
					// Every report row whose student ID matches the selected attendee is written,
					// so duplicate rows give duplicate StudentDetails, and a selected student with
					// no rows gives none.
					foreach (ATWReportAttendeeDetail reportStudent in m_ReportAttendees)
					{
						if (reportStudent.StudentIDAttribute.Value == iPersonId)
						{
							writer.WriteStartElement("StudentDetails");
							writer.WriteAttributeString("PersonIDAttribute", iPersonId.ToString());
							writer.WriteAttributeString("DisplayNameAttribute", reportStudent.DisplayName);
							writer.WriteAttributeString("RegGroup", reportStudent.CurrentRegistrationGroup);
							writer.WriteAttributeString("House", reportStudent.House);
							// Must stay before any child element is opened, because XmlTextWriter
							// cannot add an attribute to StudentDetails once a child element has
							// been written.
							writeSessionTotals(iPersonId, writer);
							
							if (m_ReportParams.ShowPhoneAddressColumn)
							{
								writer.WriteStartElement("PhoneAndAddress");
								writer.WriteAttributeString("Phone", reportStudent.StudentTelephone);
								writer.WriteAttributeString("Address", getAddress(reportStudent.AddressAttribute, this.getAddressLineOne(reportStudent.AddressAttribute), getAddressLineTwo(reportStudent.AddressAttribute)));
								writer.WriteEndElement();
							}
							
							if (m_ReportParams.ShowParentalContacts)
							{
								this.writeParentalContacts(iPersonId, writer);
							}

							if (m_ReportParams.ShowSessionColumn)
							{
								this.writeSessionColumn(iPersonId, writer);
							}
							writer.WriteEndElement();
						}
					}
				}
				// baseGroupId is still 0 here, so only missing-mark groups whose ID is 0 are
				// written.
				this.writeMissingMarks(baseGroupId, writer);
				writer.WriteEndElement();		
			}
			writer.WriteEndElement();
			// Parameter is written after Header closes, which makes it a sibling element, and it
			// uses m_ValueRange set at the top of this method.
			writeParameters(writer);
		}

        private void writeStudentDetails(int baseGroupId, XmlTextWriter writer)
		{
			// Writes the same StudentDetails layout as the individual branch of GenerateXml, but
			// selects students by GroupID rather than by a selected person list.
			int personId = 0;
			foreach (ATWReportAttendeeDetail reportStudent in m_ReportAttendees)
			{
				if (reportStudent.GroupID == baseGroupId)
				{
					personId = reportStudent.StudentIDAttribute.Value;
					writer.WriteStartElement("StudentDetails");
					writer.WriteAttributeString("PersonIDAttribute", personId.ToString());
					writer.WriteAttributeString("DisplayNameAttribute", reportStudent.DisplayName);
					writer.WriteAttributeString("RegGroup", reportStudent.CurrentRegistrationGroup);
					writer.WriteAttributeString("House", reportStudent.House);
					writeSessionTotals(personId, writer);
					
					if (m_ReportParams.ShowPhoneAddressColumn)
					{
						writer.WriteStartElement("PhoneAndAddress");
						writer.WriteAttributeString("Phone", reportStudent.StudentTelephone);
						writer.WriteAttributeString("Address", getAddress(reportStudent.AddressAttribute, this.getAddressLineOne(reportStudent.AddressAttribute), getAddressLineTwo(reportStudent.AddressAttribute)));
						writer.WriteEndElement();
					}
					
					if (m_ReportParams.ShowParentalContacts)
					{
						this.writeParentalContacts(personId, writer);
					}

					if (m_ReportParams.ShowSessionColumn)
					{
						this.writeSessionColumn(personId, writer);
					}
					writer.WriteEndElement();
				}
			}
		}

		/// <summary>
		/// 1st line of address
		/// </summary>
		/// <param name="attendeeAddress">the attendee address</param>
		/// <returns></returns>
		private string getAddressLineOne(ATWReportAddress attendeeAddress)
		{
			// Joins Apartment and HouseName with ", " only when both are non-empty: "A" and "B"
			// give "A, B", only "B" gives "B", and both empty give an empty string.
			string lineOne = string.Empty;
			const string DELIMITER = ", ";
			string addressLine = DELIMITER + attendeeAddress.HouseName;
			
			
			if (attendeeAddress.Apartment != string.Empty)
			{
				lineOne += attendeeAddress.Apartment;
			}

			if (attendeeAddress.HouseName != string.Empty)
			{
				if (attendeeAddress.Apartment != string.Empty)
				{
					lineOne += addressLine;
				}
				else
				{
					lineOne += attendeeAddress.HouseName;
				}
			}
			return lineOne;
		}

		/// <summary>
		/// 2nd line of address
		/// </summary>
		/// <param name="attendeeAddress">the attendee address</param>
		/// <returns></returns>
		private string getAddressLineTwo(ATWReportAddress attendeeAddress)
		{
			
			// Joins HouseNumber and StreetDescription in the same way: "12" and "S" give "12, S",
			// while an empty HouseNumber gives just "S".
			string lineTwo = string.Empty;
			const string DELIMITER = ", ";
			string addressLine = DELIMITER + attendeeAddress.StreetDescription;
			
			if (attendeeAddress.HouseNumber != string.Empty)
			{
				lineTwo += attendeeAddress.HouseNumber;
			}

			if (attendeeAddress.StreetDescription != string.Empty)
			{
				if (attendeeAddress.HouseNumber != string.Empty)
				{
					lineTwo += addressLine;
				}
				else
				{
					lineTwo += attendeeAddress.StreetDescription;
				}
			}
			return lineTwo;
		}

		/// <summary>
		/// Address line
		/// </summary>
		/// <param name="attendeeAddress">Returns the attendee address</param>
		/// <param name="addressLineOne">Returns the first line of the address</param>
		/// <param name="addressLineTwo">Returns the second line of the address</param>
		/// <returns></returns>
		private string getAddress(ATWReportAddress attendeeAddress, string addressLineOne, string addressLineTwo)
		{
			// Appends line one, line two, district, town, county and post code in that order,
			// skipping empty parts and adding ", " only when text is already present. For example,
			// an empty line one, line two "12, S", town "T" and post code "P" give "12, S, T, P".
			string address = string.Empty;

			const string DELIMITER = ", ";
			string districtStr = DELIMITER + attendeeAddress.District;
			string townStr = DELIMITER + attendeeAddress.Town;
			string countyStr = DELIMITER + attendeeAddress.County;
			string postCodeStr = DELIMITER + attendeeAddress.PostCode;
			
			if (addressLineOne != string.Empty)
			{
				address += addressLineOne;
			}

			if (addressLineTwo != string.Empty)
			{
				if (address != string.Empty)
				{
					address = address + ", " + addressLineTwo;
				}
				else
				{
					address += addressLineTwo;
				}
			}
			
			if (attendeeAddress.District != string.Empty)
			{
				if (address != string.Empty)
				{
					address += districtStr;
				}
				else
				{
					address += attendeeAddress.District;
				}
			}

			if (attendeeAddress.Town != string.Empty)
			{
				if (address != string.Empty)
				{
					address += townStr;
				}
				else
				{
					address += attendeeAddress.Town;
				}
			}

			if (attendeeAddress.County != string.Empty)
			{
				if (address != string.Empty)
				{
					address += countyStr;
				}
				else
				{
					address += attendeeAddress.County;
				}
			}

			if (attendeeAddress.PostCode != string.Empty)
			{
				if (address != string.Empty)
				{
					address += postCodeStr;
				}
				else
				{
					address += attendeeAddress.PostCode;
				}
			}
			
			return address;
		}

		/// <summary>
		/// Session Totals
		/// </summary>
		/// <param name="personId">Returns the person id</param>
		/// <param name="writer">Return the xml writer</param>
		private void writeSessionTotals(int personId, XmlTextWriter writer)
		{
			// Adds a Totals attribute to the open StudentDetails from the first summary whose Id
			// matches; if nothing matches, no attribute is written. The value is taken from
			// PresentCount.
			foreach (RegistrationMarkSummary markSummary in this.UnexplainedAbsencesMarks)
			{
				if (markSummary.Id == personId)
				{
					writer.WriteAttributeString("Totals", markSummary.PresentCount.ToString());
					break;
				}
			}
		}

		/// <summary>
		/// Session column
		/// </summary>
		/// <param name="personId">Returns the founded personId</param>
		/// <param name="writer">Return the xml writer</param>
		private void writeSessionColumn(int personId, XmlTextWriter writer)
		{
			// Always writes a SessionDetails element, even an empty one. Matching summaries are
			// numbered from 0 in collection order, and each date is written as
			// day/month/four-digit year, a space, then the session type.
			int count = 0;
			writer.WriteStartElement("SessionDetails");
			foreach (RegistrationMarkSummary markSummary in this.UnexplainedAbsencesMarks)
			{
				if (markSummary.Id == personId)
				{
					writer.WriteStartElement("Session");
					writer.WriteAttributeString("Column", count.ToString());
					writer.WriteAttributeString("SessionDate", markSummary.DateRecorded.ToString("dd/MM/yyyy") + " " + markSummary.SessionType);
					writer.WriteEndElement();
					count++;
				}
			}
			writer.WriteEndElement();
		}

		/// <summary>
		/// Parents/Guardian
		/// </summary>
		/// <param name="personId">Returns the person id</param>
		/// <param name="writer">Return the xml writer</param>
		private void writeParentalContacts(int personId, XmlTextWriter writer)
		{
			// Contact columns start at 1, unlike session columns, which start at 0. An empty
			// ParentalContact element is still written when no contact matches.
			int count = 1;
			
			writer.WriteStartElement("ParentalContact");

			foreach (AttendeeParentalInformation parentalContent in this.ParentalContacts)
			{
				if (parentalContent.PersonId == personId)
				{
					writer.WriteStartElement("ContactInfo");
					writer.WriteAttributeString("Column", count.ToString());
					writer.WriteAttributeString("ContactName", parentalContent.DisplayName);
					writer.WriteAttributeString("ContactRel", parentalContent.RelationCode);
					writer.WriteAttributeString("ContactPhone", parentalContent.TelephoneNumber);
					writer.WriteEndElement();
					count++;
				}
			}
			
			writer.WriteEndElement();
		}
        
		/// <summary>
		/// Missing marks
		/// </summary>
		/// <param name="Id">Returns the id</param>
		/// <param name="writer">Return the xml writer</param>
		private void writeMissingMarks(int Id, XmlTextWriter writer)
		{
			// Writes one MissingMarks element for each group whose ID matches, and nothing when
			// none match.
			foreach (ATWReportGroup group in this.MissingMarks)
			{
				if (group.ID == Id)
				{
					writer.WriteStartElement("MissingMarks");
					writer.WriteAttributeString("MissingMark", group.MissingMarkCount.ToString());
					writer.WriteEndElement();
				}
			}
		}

		/// <summary>
		/// Writing the parameter valies
		/// </summary>
		/// <param name="writer">XMl tectwriter object</param>
		protected void writeParameters(XmlTextWriter writer)
		{
			// Dates use the dd/MM/yyyy pattern and booleans are written through bool.ToString as
			// "True" or "False". ShowHouse comes from the shared attendance setup rather than from
			// the report parameters.
			writer.WriteStartElement("Parameter");
			writer.WriteAttributeString("StartDate", this.m_ReportParams.DateRange.StartDate.ToString("dd/MM/yyyy"));
			writer.WriteAttributeString("EndDate", this.m_ReportParams.DateRange.EndDate.ToString("dd/MM/yyyy"));
			writer.WriteAttributeString("StartSession", this.m_ReportParams.StartSessionType.ToString());
			writer.WriteAttributeString("EndSession", this.m_ReportParams.EndSessionType.ToString());
			writer.WriteAttributeString("ShowSessionColumn", this.m_ReportParams.ShowSessionColumn.ToString());
			writer.WriteAttributeString("ShowPhoneAddress", this.m_ReportParams.ShowPhoneAddressColumn.ToString());
			writer.WriteAttributeString("ShowParentalContacts", this.m_ReportParams.ShowParentalContacts.ToString());
			writer.WriteAttributeString("ScopeType", this.m_ReportParams.DateRange.SelectedScope.Description);
			writer.WriteAttributeString("ReportTitle", this.m_ReportParams.ReportTitle);
			writer.WriteAttributeString("ShowHouse", AttendanceCache.Instance.AtwSetup.ShowHouseAfterName.ToString());

			// Carries the text built by GenerateXml; if this method is called on its own, it
			// writes whatever value the last GenerateXml left.
			writer.WriteAttributeString("ValueRange", m_ValueRange);
			writer.WriteEndElement();
		}
		#endregion
	}
}
