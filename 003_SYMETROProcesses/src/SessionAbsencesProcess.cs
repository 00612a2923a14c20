/*
 * Builds a session absences report: Populate runs a stored procedure and loads its result tables
 * into collections, and GenerateXml turns those collections into XML for an embedded XSL
 * stylesheet. Populate must run first, because it sets m_ReportParams and the collections that
 * every XML writer method reads. PredefinedReports must run before PredefinedReport, because it
 * sets the stylesheet name in m_Reports. During XML generation, the checkStudents flag is shared:
 * writeStudentDetails sets it and GenerateXml reads it to decide what to write for each group.
 * Elements and attributes are written to the XmlTextWriter in a strict order, because an attribute
 * cannot follow a child element.
 */
using System;
using System.Data;
using System.IO;
using System.Xml;
using System.Xml.Xsl;
using System.Reflection;

using SYMETRO.Entities;
using SYMETRO.XMLServices;

namespace SYMETRO.Processes
{
	// Summary:
	//	Report process for session absences
	internal class SessionAbsencesProcess : ATWAbstractXMLReport, IXmlReport
	{
		#region[State Queries]
		private const string PROC_SESSION_ABSENCE_REPORT = "symetro.att_pix_SessionAbsences_Populate";
		private const string REPORT_NAME		 = "Session Absences";
		private const string XSL_NAME			 = "SessionAbsence.xsl";
		private const string NO_RECORDS_EXIST    = "No records for any of the students exists in the selected scope.";
		private const string DRAS_ISNULL		 = "Date Range and scope is null";
		/// <summary>
		/// Positions of the procedure's result tables in the returned DataSet: report groups at 0,
		/// attendees at 1, session marks at 2, and code group totals at 3.
		/// </summary>
		private const int TABLE_ATTENDEES        = 1;
		private const int TABLE_SESSION_MARKS    = 2;
		private const int TABLE_REPORT_GROUPS    = 0;
		private const int TABLE_CODE_GROUP_TOTAL = 3;
		/// <summary>
		/// This is a field rather than a constant because Populate reassigns it between 3 and 4,
		/// depending on the value range and the session column flag.
		/// </summary>
		private int TABLE_PARENTAL_CONTACTS		 = 4;
		#endregion

		#region Private Variables
		private StudentSessionMarks m_SessionMarks;
		private ATWReportGroups m_ReportGroups;
		private CodeGroupTotals m_CodeGroupTotals;
		private AttendeeParentalInformationCollection m_ParentalInformation;
		private ATWReportAttendeeDetailCollection m_AttendeeDetailCollection;
		/// <summary>
		/// Set to true by writeStudentDetails whenever it writes at least one student, and reset to
		/// false by GenerateXml before each group so the flag describes only that group.
		/// </summary>
		private bool checkStudents=false;
		/// <summary>
		/// Assigned in Populate and read by every XML writer method, so GenerateXml depends on
		/// Populate having run first.
		/// </summary>
		private SessionAbsencesReportParams m_ReportParams;

        private string m_ReportNames;
		private string m_Reports;
	
		#endregion
		
	#region Properties

		public ATWReportAttendeeDetailCollection  Atttendees
		{
			get{return m_AttendeeDetailCollection;}
		}

		public StudentSessionMarks SessionMarks
		{
			get{return m_SessionMarks;}
		}

		public ATWReportGroups ReportGroups
		{
			get{return m_ReportGroups;}
		}

		public CodeGroupTotals CodeGroupTotals
		{
			get{return m_CodeGroupTotals;}
		}

		public AttendeeParentalInformationCollection ParentalInformations
		{
			get{return m_ParentalInformation;}
		}

		#endregion

		#region Constructor Logic
			
		public SessionAbsencesProcess()
		{}

		#endregion

		#region Methods

		[DatabaseCommandAttribute(PROC_SESSION_ABSENCE_REPORT)]
		public override bool Populate()
		{  
			string dateRangeXML=null;
			m_ReportParams = this.ReportParams as SessionAbsencesReportParams;

			// The explicit cast passes a null DateRange through to the check below, which reports
			// an error and stops.
			DateRangeAndScope dras = (DateRangeAndScope)m_ReportParams.DateRange;
			if (dras == null)
			{
				Cache.StatusMessage(DRAS_ISNULL, UserMessageEventEnum.Error);
				return false;
			}
			else
			{
                //set sessions only to true to get sessions for the class
                // using this dataset to get dates.
                if (dras != null)
                {
                    dras.SessionsOnly = true;

                        // The serialized scope, with SessionsOnly set, becomes the @scope_xml
                        // parameter.
                        dateRangeXML = dras.ToXML().OuterXml;
                }

				using (IDbCommand cmd = createDatabaseCommandFromAttribute())
				{
					cmd.CommandType = CommandType.StoredProcedure;
					// IDbCommand.CommandTimeout is measured in seconds.
					cmd.CommandTimeout = 500;
					addCommandParameter(cmd, "@scope_xml", dateRangeXML);
					// The three boolean report options are sent to the procedure as "T" or "F"
					// strings.
					addCommandParameter(cmd, "@SessionColumn", m_ReportParams.ShowSessionColumn ? "T" : "F");
					addCommandParameter(cmd, "@PhoneAddressColumn", m_ReportParams.ShowPhoneAddressColumn ? "T" : "F");
					addCommandParameter(cmd, "@ParentalContacts", m_ReportParams.ShowParentalContacts ? "T" : "F");
					addCommandParameter(cmd, "@ValueRange", m_ReportParams.ValueRange);
					addCommandParameter(cmd, "@MinValueRange", m_ReportParams.ValueRangeMin);
					using (DataSet resultsDataSet = Cache.CurrentDatabase.RetrieveDataSet(cmd))
					{
						// If the attendees table is empty, nothing else is loaded and Populate
						// returns false.
						if (resultsDataSet.Tables[TABLE_ATTENDEES].Rows.Count > 0)
						{
							m_AttendeeDetailCollection = new ATWReportAttendeeDetailCollection();
							m_AttendeeDetailCollection.Populate(resultsDataSet.Tables[TABLE_ATTENDEES], InformationDomainEnum.Attendance);
							if (m_ReportParams.ShowSessionColumn)
							{
								// The marks collection is created even when its table has no rows,
								// so writeSessionDetails can loop over an empty collection.
								m_SessionMarks = new StudentSessionMarks(InformationDomainEnum.Attendance);
                                if (resultsDataSet.Tables[TABLE_SESSION_MARKS].Rows.Count > 0)
                                {
                                    m_SessionMarks.Populate(resultsDataSet.Tables[TABLE_SESSION_MARKS]);
								}
                                if (Convert.ToInt32(m_ReportParams.ValueRange) == 0)//because code group only available in absent range
								{
									m_CodeGroupTotals = new CodeGroupTotals();
									if (resultsDataSet.Tables[TABLE_CODE_GROUP_TOTAL].Rows.Count > 0)
									{
										m_CodeGroupTotals.Populate(resultsDataSet.Tables[TABLE_CODE_GROUP_TOTAL], InformationDomainEnum.Attendance);
									}
								}
							}

                            // Chooses the table index for parental contacts. With the session
                            // column shown and ValueRange 0, the index is 4. With ValueRange 2, it
                            // is 3. If the session column is hidden, the later check sets it to 3
                            // whatever the range.
                            if (Convert.ToInt32(m_ReportParams.ValueRange) != 0)
                            {

                                TABLE_PARENTAL_CONTACTS = 3;
                            }
                            if (Convert.ToInt32(m_ReportParams.ValueRange) == 0)
                            {
                                TABLE_PARENTAL_CONTACTS = 4;
                            }
						
							if (!m_ReportParams.ShowSessionColumn)
							{
								TABLE_PARENTAL_CONTACTS = 3;
							}

							if (m_ReportParams.ShowParentalContacts && resultsDataSet.Tables[TABLE_PARENTAL_CONTACTS].Rows.Count > 0 && m_ReportParams.ShowParentalContacts)
							{
								m_ParentalInformation = new AttendeeParentalInformationCollection();
								m_ParentalInformation.Populate(resultsDataSet.Tables[TABLE_PARENTAL_CONTACTS], InformationDomainEnum.Attendance);
							}

							// The report groups collection is always created once attendees exist,
							// so the loop in GenerateXml has a collection to walk, even an empty
							// one.
							m_ReportGroups = new ATWReportGroups();
							if (resultsDataSet.Tables[TABLE_REPORT_GROUPS].Rows.Count > 0)
							{
								m_ReportGroups.Populate(resultsDataSet.Tables[TABLE_REPORT_GROUPS], InformationDomainEnum.Attendance);
							} 
						}
						else
							return false;
					}
				}
			}

			// Reaching this line means the attendee collection was created, so the result here is
			// true.
			return m_AttendeeDetailCollection != null;
		}


		public override string[] PredefinedReports()
		{
			string[] predefinedReports = null;
			m_ReportNames = null;
			m_Reports = null;

            m_ReportNames = REPORT_NAME;
            m_Reports = XSL_NAME;
            // Only one report is offered, and its XSL file name is kept in m_Reports for
            // PredefinedReport to use.
            predefinedReports = new string[]{m_ReportNames};

			return predefinedReports;
		}


		public override XslTransform PredefinedReport(int iIndex)
		{
			// iIndex is not read. The resource name is built from m_Reports, for example
			// "SYMETRO.Processes.Reports.SessionAbsence.xsl", so PredefinedReports must have set
			// m_Reports first.
			Assembly assembly = this.GetType().Assembly;

			// Retrieve the XSL from our assembly's resource file.
			Stream s = assembly.GetManifestResourceStream("SYMETRO.Processes.Reports." + m_Reports);

			// Load the XSL
			XslTransform t = new XslTransform();
			t.Load(new XmlTextReader(s), null, assembly.Evidence);

			return t;
		}


		public override void GenerateXml(System.Xml.XmlTextWriter writer)
		{
            int id = 0;
			writer.WriteStartElement("Header");
			// Any scope other than INDIVL writes one BaseGroup for each report group. For INDIVL,
			// writeStudentDetails writes one BaseGroup per attendee itself.
			if (m_ReportParams.DateRange.SelectedScope.Code != "INDIVL")
			{
				foreach (ATWReportGroup reportGroup in m_ReportGroups)
				{
					
					id = reportGroup.ID;
					checkStudents = false;
					 
					writer.WriteStartElement("BaseGroup");
					writer.WriteAttributeString("BaseGroupID", reportGroup.ID.ToString());
					// REGGRP and HOUSE scopes prefix the group name with the scope description.
					// Other scopes use the group name alone.
					if(m_ReportParams.DateRange.SelectedScope.Code== "REGGRP")
					{
						writer.WriteAttributeString("Description", m_ReportParams.DateRange.SelectedScope.Description + " " + reportGroup.BaseGroupName);
					}
					else if(m_ReportParams.DateRange.SelectedScope.Code== "HOUSE")
					{
						writer.WriteAttributeString("Description", m_ReportParams.DateRange.SelectedScope.Description + " " + reportGroup.BaseGroupName);
					}
					else
					{
						writer.WriteAttributeString("Description", reportGroup.BaseGroupName);
					}

					// MissingMark has to be written here, before writeStudentDetails adds child
					// elements, because XmlTextWriter cannot add attributes to an element once
					// children have been written.
					writer.WriteAttributeString("MissingMark", reportGroup.MissingMarkCount.ToString());
                    //Section for writing each student details from the 
                    //group
                    writeStudentDetails(id, writer);
					
					// checkStudents is true only if writeStudentDetails found an attendee whose
					// GroupID matched this group. Otherwise the group is marked with Nostudents
					// "Y".
					if(checkStudents)
					{
					writer.WriteStartElement("Nostudents");
					writer.WriteString("N");
					writer.WriteEndElement();
					
						// Code group totals are written only when the session column is shown,
						// ValueRange is 0 and there is at least one total. These match the
						// conditions under which Populate loads them.
						if (m_ReportParams.ShowSessionColumn && Convert.ToInt32(m_ReportParams.ValueRange) == 0 && m_CodeGroupTotals.Count > 0)
						{
							writer.WriteStartElement("CodeGroup");
							writer.WriteString("Y");
							writer.WriteEndElement();
							writeCodeGroupTotals(id, writer);
						}
					}
					else
					{
					writer.WriteStartElement("Nostudents");
					writer.WriteString("Y");
					writer.WriteEndElement();
					}
					writer.WriteEndElement();
				}

			}
			else //This else condition is for individual students without "Base Group" writting in XML
			{

				// id is still 0 here, so each individual BaseGroup written by writeStudentDetails
				// gets BaseGroupID 0.
				writeStudentDetails(id, writer);
			}

			writer.WriteEndElement();
			// The Parameter element is written after Header has been closed, so it becomes a
			// sibling of Header rather than a child.
			writeParameters(writer);
		}


		#region XML WRIT AS DETAILS TO XML WRITER
		/// <summary>
		/// Writes the MissingMark attribute on the currently open element for each report group
		/// whose ID equals id. In the individual branch, the id passed in is a person ID.
		/// </summary>
		private void writeMissingMarks(int id, System.Xml.XmlTextWriter writer)
		{
			string displayName = string.Empty;
			foreach (ATWReportGroup reportGroup in m_ReportGroups)
			{
				if (reportGroup.ID == id)
				writer.WriteAttributeString("MissingMark", reportGroup.MissingMarkCount.ToString());
			}
		}
		/// <summary>
		/// Writes a StudentDetails element for each attendee in the group, or, for INDIVL scope, a
		/// complete BaseGroup for each attendee. Each entry gets optional session, phone and
		/// address, and parental contact children, depending on the report flags.
		/// </summary>
		private void writeStudentDetails(int baseGroupId, System.Xml.XmlTextWriter writer)
		{
			string displayName = string.Empty;
			//for individualStudentsCheck
			if (m_ReportParams.DateRange.SelectedScope.Code != "INDIVL")
           {
				int personID = 0;
				foreach (ATWReportAttendeeDetail attendee in m_AttendeeDetailCollection)
				{
					// This is a linear scan of every attendee for each group, so the cost grows
					// with the number of groups times the number of attendees.
					if (attendee.GroupID == baseGroupId)
					{
						personID = attendee.PersonID;
						checkStudents = true;
						writer.WriteStartElement("StudentDetails");
						writer.WriteAttributeString("PersonIDAttribute", personID.ToString());
						writer.WriteAttributeString("ForenameAttribute", attendee.Forename);
						writer.WriteAttributeString("SurnameAttribute", attendee.Surname);
						writer.WriteAttributeString("LegalSurnameAttribute", attendee.LegalSurname);
						writer.WriteAttributeString("ChosenNameAttribute", attendee.LegalForename);
						writer.WriteAttributeString("RegGroup", attendee.CurrentRegistrationGroup);
						writer.WriteAttributeString("House", attendee.House);
						writer.WriteAttributeString("SessionCount", attendee.SessionCount.ToString());
					
						// Altering the display name based on the config settings
						displayName = attendee.Surname;

						// Display name rule: surname S with forename F gives "S, F". If the setup
						// prefers chosen forenames and LegalForename L is not empty, it gives "S,
						// L". With no forename, it is just S.
						if (attendee.Forename != "")
						{
							displayName = attendee.Surname + "," + " " + attendee.Forename;
						}
						if (AttendanceCache.Instance.AtwSetup.ShowPreferredForeName && attendee.LegalForename != "")
						{
							displayName = attendee.Surname + "," + " " + attendee.LegalForename;
						}

						// DisplayName is written before any child element opens, as the
						// XmlTextWriter ordering requires.
						writer.WriteAttributeString("DisplayName", displayName);

						if (m_ReportParams.ShowSessionColumn)
						{
							writer.WriteStartElement("SessionDetails");
							writeSessionDetails(personID, writer);
							writer.WriteEndElement();
						}
						if (m_ReportParams.ShowPhoneAddressColumn)
						{
							writer.WriteStartElement("PhoneAndAddress");
							// Both address lines are built by the helpers below. The remaining
							// address parts are written as stored.
							writer.WriteAttributeString("Phone", attendee.StudentTelephone.ToString());
							writer.WriteAttributeString("AddressLineOneAttribute", getAddressLineOne(attendee.AddressAttribute));
							writer.WriteAttributeString("AddressLineTwoAttribute", getAddressLineTwo(attendee.AddressAttribute));
							writer.WriteAttributeString("DistrictAttribute", attendee.AddressAttribute.District);
							writer.WriteAttributeString("TownAttribute", attendee.AddressAttribute.Town);
							writer.WriteAttributeString("CountyAttribute", attendee.AddressAttribute.County);
							writer.WriteAttributeString("CountryAttribute", attendee.AddressAttribute.Country);
							writer.WriteAttributeString("PostCodeAttribute", attendee.AddressAttribute.PostCode);
							writer.WriteEndElement();
						}
						if (m_ReportParams.ShowParentalContacts)							{
							writer.WriteStartElement("ParentalContact");
							writeParentalContactDetails(personID, writer);
							writer.WriteEndElement();
						}
						writer.WriteEndElement();
					}
				}
			}
			else  //This else condition is for individual students without "Base Group" writting in XML
			{
               
				int personID = 0;
				
				foreach (ATWReportAttendeeDetail attendee in m_AttendeeDetailCollection)
				{
					// Each attendee becomes its own BaseGroup with the fixed description
					// "Individual Students". No check against a group ID is made in this branch.
					personID = attendee.PersonID;
						
					displayName = attendee.Surname;
					if (attendee.Forename != "")
					{
						displayName = attendee.Surname + "," + " " + attendee.Forename;

					}
					if (AttendanceCache.Instance.AtwSetup.ShowPreferredForeName && attendee.LegalForename != "")
						{
							displayName = attendee.Surname + "," + " " + attendee.LegalForename;
						}
					checkStudents = true;			
					writer.WriteStartElement("BaseGroup");
					writer.WriteAttributeString("BaseGroupID", baseGroupId.ToString());
					writer.WriteAttributeString("Description", "Individual Students");
					// MissingMark has to be written before StudentDetails opens, while BaseGroup
					// can still take attributes.
					writeMissingMarks(personID, writer);
					writer.WriteStartElement("StudentDetails");
					writer.WriteAttributeString("PersonIDAttribute", personID.ToString());
					writer.WriteAttributeString("ForenameAttribute", attendee.Forename);
					writer.WriteAttributeString("SurnameAttribute", attendee.Surname);
					writer.WriteAttributeString("LegalSurnameAttribute", attendee.LegalSurname);
					writer.WriteAttributeString("ChosenNameAttribute", attendee.LegalForename);
					writer.WriteAttributeString("RegGroup", attendee.CurrentRegistrationGroup);
					writer.WriteAttributeString("House", attendee.House);
					writer.WriteAttributeString("SessionCount", attendee.SessionCount.ToString());
			
					writer.WriteAttributeString("DisplayName", displayName);

					if (m_ReportParams.ShowSessionColumn)
					{
						writer.WriteStartElement("SessionDetails");
						writeSessionDetails(personID, writer);
						writer.WriteEndElement();
					}
					if (m_ReportParams.ShowPhoneAddressColumn)
					{
						writer.WriteStartElement("PhoneAndAddress");
						writer.WriteAttributeString("Phone", attendee.StudentTelephone.ToString());
						writer.WriteAttributeString("AddressLineOneAttribute", getAddressLineOne(attendee.AddressAttribute));
						writer.WriteAttributeString("AddressLineTwoAttribute", getAddressLineTwo(attendee.AddressAttribute));
						writer.WriteAttributeString("DistrictAttribute", attendee.AddressAttribute.District);
						writer.WriteAttributeString("TownAttribute", attendee.AddressAttribute.Town);
						writer.WriteAttributeString("CountyAttribute", attendee.AddressAttribute.County);
						writer.WriteAttributeString("CountryAttribute", attendee.AddressAttribute.Country);
						writer.WriteAttributeString("PostCodeAttribute", attendee.AddressAttribute.PostCode);
						writer.WriteEndElement();
					}
                    // Parental contacts attributes here
					if (m_ReportParams.ShowParentalContacts)							{
						writer.WriteStartElement("ParentalContact");
						writeParentalContactDetails(personID, writer);
						writer.WriteEndElement();
					}
					writer.WriteEndElement();
					
						// Code group totals are filtered by person ID here, whereas the group
						// branch filters them by report group ID.
						if (m_ReportParams.ShowSessionColumn && Convert.ToInt32(m_ReportParams.ValueRange) == 0 && m_CodeGroupTotals.Count > 0)
						{
							writer.WriteStartElement("CodeGroup");
							writer.WriteString("Y");
							writer.WriteEndElement();
							writeCodeGroupTotals(personID, writer);
						}
					
						// Nostudents is always "N" here, because each element is written for an
						// attendee that exists.
						writer.WriteStartElement("Nostudents");
						writer.WriteString("N");
						writer.WriteEndElement();

					// Closes the per-attendee BaseGroup opened above.
					writer.WriteEndElement();
					
				}

						
				}
		}

				/// <summary>
				/// Writes one Session element for each mark whose PersonID matches. The date format
				/// gives day/month/year followed by the culture's AM/PM designator, with no time
				/// digits.
				/// </summary>
				private void writeSessionDetails(int personId, System.Xml.XmlTextWriter writer)
				{
					foreach(StudentSessionMark sessionMark in m_SessionMarks)
					{
						if(sessionMark.PersonID == personId)
						{
							writer.WriteStartElement("Session");
							writer.WriteAttributeString("SessionDate", sessionMark.SessionDate.ToString("dd/MM/yyyy tt"));
							writer.WriteAttributeString("Mark", sessionMark.Mark);
							writer.WriteEndElement();
						}
					}
				}

				private void writeParentalContactDetails(int personId, System.Xml.XmlTextWriter writer)
				{
					// The parental collection exists only when parental contacts were requested
					// and their table had rows. Otherwise the caller's ParentalContact element
					// stays empty.
					if (m_ParentalInformation != null)
					{
						foreach(AttendeeParentalInformation parent in m_ParentalInformation)
						{
							if(parent.PersonId == personId)
							{
								writer.WriteStartElement("ContactInfo");
								// The title, forename and surname are joined with single spaces,
								// so an empty part leaves extra spaces in the name.
								writer.WriteAttributeString("ContactName", parent.Title + " " + parent.Forename + " " + parent.Surname);
								writer.WriteAttributeString("ContactRel", parent.RelationCode);
								writer.WriteAttributeString("ContactPhone", parent.TelephoneNumber.ToString());
								writer.WriteEndElement();
							}
						}
					}
				}

				/// <summary>
				/// Always writes a CodeGroups wrapper, even when no total matches id, and adds one
				/// CodeGroup for each total whose BaseGroupID equals id.
				/// </summary>
				private void writeCodeGroupTotals(int id,System.Xml.XmlTextWriter writer)
				{
					writer.WriteStartElement("CodeGroups");
					foreach (CodeGroupTotal groupCode in m_CodeGroupTotals)
					{
						if (id == groupCode.BaseGroupID)
						{
							writer.WriteStartElement("CodeGroup");
							writer.WriteAttributeString("Code", groupCode.Code.ToString());
							writer.WriteAttributeString("Desc", groupCode.Description);
							writer.WriteAttributeString("Total", groupCode.Total.ToString());
							writer.WriteEndElement();
						}
				}
					writer.WriteEndElement();
			}

				/// <summary>
				/// Joins Apartment and HouseName with " , ". For example, Apartment "Flat 2" and
				/// HouseName "Rose Villa" give "Flat 2 , Rose Villa". HouseName alone gives "Rose
				/// Villa", and if both are empty the result is "".
				/// </summary>
				private string getAddressLineOne(ATWReportAddress attendeeAddress)
		{
			string line = string.Empty;
			string commaString = " , " + attendeeAddress.HouseName;
			if (attendeeAddress.Apartment != string.Empty)
			{
				line += attendeeAddress.Apartment;
			}
			if (attendeeAddress.HouseName != string.Empty)
			{
				if (attendeeAddress.Apartment != string.Empty)
				{
					line += commaString;
				}
				else
				{
					line += attendeeAddress.HouseName;
				}
			}
			return line;
		}

		/// <summary>
		/// Same joining rule for HouseNumber and StreetDescription. For example, "12" and "High
		/// Street" give "12 , High Street", and either part alone is returned unchanged.
		/// </summary>
		private string getAddressLineTwo(ATWReportAddress attendeeAddress)
		{
			string line = string.Empty;
			string commaString = " , " + attendeeAddress.StreetDescription;
			if (attendeeAddress.HouseNumber != string.Empty)
			{
				line += attendeeAddress.HouseNumber;
			}
			if (attendeeAddress.StreetDescription != string.Empty)
			{
				if (attendeeAddress.HouseNumber != string.Empty)
				{
					line += commaString;
				}
				else
				{
					line += attendeeAddress.StreetDescription;
				}
			}
			return line;
		}

		protected void writeParameters(XmlTextWriter writer)
		{
			string valueDesc = string.Empty;
			writer.WriteStartElement("Parameter");
			// Each session boundary is written as the date in dd/MM/yyyy form, a space, and the
			// session type code.
			writer.WriteAttributeString("StartSession", m_ReportParams.DateRange.StartDate.ToString("dd/MM/yyyy") + " " + m_ReportParams.DateRange.StartSessionTypeAttribute.Value.Code.ToString());
			writer.WriteAttributeString("EndSession", m_ReportParams.DateRange.EndDate.ToString("dd/MM/yyyy") + " " + m_ReportParams.DateRange.EndSessionTypeAttribute.Value.Code.ToString());
			writer.WriteAttributeString("ShowSession", m_ReportParams.ShowSessionColumn.ToString());
			writer.WriteAttributeString("ShowPhoneAddress", m_ReportParams.ShowPhoneAddressColumn.ToString());
			writer.WriteAttributeString("ShowParentalInformation", m_ReportParams.ShowParentalContacts.ToString());
			writer.WriteAttributeString("ReportTitle", m_ReportParams.ReportTitle);
			writer.WriteAttributeString("ShowHouse", AttendanceCache.Instance.AtwSetup.ShowHouseAfterName.ToString());
			writer.WriteAttributeString("ShowPrefferedForename", AttendanceCache.Instance.AtwSetup.ShowPreferredForeName.ToString());
			// The ValueRange attribute carries ValueRangeMin, the threshold number. The range mode
			// itself is expressed only through ValueDescription.
			writer.WriteAttributeString("ValueRange", m_ReportParams.ValueRangeMin.ToString());
			valueDesc = valueDescription(Convert.ToInt32( m_ReportParams.ValueRange), m_ReportParams.ValueRangeMin);
			writer.WriteAttributeString("ValueDescription", valueDesc);
			writer.WriteAttributeString("Scope", m_ReportParams.DateRange.SelectedScope.Description.ToString());
			writer.WriteEndElement();
		}

		/// <summary>
		/// Maps the range mode to text using the threshold. For example, mode 1 with a minimum of 5
		/// gives "At least 5 absences", and mode 3 gives "Less than 5 absences". Mode 0 ignores the
		/// minimum, and any mode other than 0 to 3 yields an empty string.
		/// </summary>
		private string valueDescription(int valueRange,int valueRangeMin)
		{
			string valueRuleDescription = string.Empty;
			if (valueRange == 0)
			{
				valueRuleDescription = "Any Absences";
			}
					else if (valueRange == 1)
			{
				valueRuleDescription = "At least " + valueRangeMin.ToString() + " absences";
			}
			else if (valueRange == 2)
			{
				valueRuleDescription = "Exactly " + valueRangeMin.ToString() + " absences";
			}
			else if (valueRange == 3)
			{
				valueRuleDescription = "Less than " + valueRangeMin.ToString() + " absences";
			}

			return valueRuleDescription;
		}
		#endregion
		#endregion

	}

}
