/*
 * Runs a stored procedure that lists students with unauthorised absences for a scope, codes and
 * week range, then loads its one result table into report attendees. GenerateXml writes a Header
 * with one BaseGroup per selected group, or one for an individual student, followed by a Parameter
 * element that carries the chosen codes. Populate must run first: it sets m_ReportParams and the
 * week-beginning dates that GenerateXml writes. PredefinedReports sets the stylesheet name that
 * PredefinedReport loads.
 */
using System;
using System.Xml;
using System.Xml.Xsl;
using System.Reflection;
using System.IO;
using System.Data;
using System.Runtime.CompilerServices;
using SYMETRO.Entities;

namespace SYMETRO.Processes
{
	/// <summary>
	/// Summary description for UnauthorisedAbsenceReportProcess.
	/// </summary>

	sealed class UnauthorisedAbsenceReportProcess : ATWAbstractXMLReport
	{
		private ATWReportAttendees m_ReportAttendees;
		private const string NO_RECORDS = "No records found for the selected scope.";
		private ChosenCodeMarks m_ChosenCodeMarks;
		private UnauthorisedAbsenceReportParams m_ReportParams;
		private string m_ReportNames;
		private string m_Reports;
		private string m_ValueRange;

		/// <summary>
		/// Bound to Populate through its DatabaseCommand attribute, which supplies the procedure
		/// name.
		/// </summary>
		private const string NO_OF_UNAUTHORISED_ABSENCES_SPECIFIED_IN_ALERTS = "symetro.att_pix_Unauthorised_Absences_specified_in_Alerts_report";
		private const string REPORT_NAME = "No. of Unauthorised Absences Specified in Alerts";
		private const string XSL_NAME = "NoofUnauthorisedAbsencesSpecifiedinAlerts.xsl";
		
		/// <summary>
		/// The procedure must return exactly one table; Populate throws on any other count.
		/// </summary>
		private const int TABLE_REPORT_UNAUTHABS = 0;
		private const int EXPECTED_TABLE_COUNT = 1;
		private const string INVALID_TABLES_MESSAGE = "Invalid number of tables returned from database.";
		public UnauthorisedAbsenceReportProcess()
		{
		}

		#region Properties

		public ATWReportAttendees ReportAttendees
		{
			get
			{
				return m_ReportAttendees;
			}
		}

		public ChosenCodeMarks ChosenCodeSessions
		{
			get
			{
				return m_ChosenCodeMarks;
			}
		}
		#endregion
		#region Populate

		[MethodImpl(MethodImplOptions.NoInlining)]
		[DatabaseCommandCreator.DatabaseCommand(NO_OF_UNAUTHORISED_ABSENCES_SPECIFIED_IN_ALERTS)]
		public override bool Populate()
		{
			string scopeXml	= null;
			// ReportParams must be an UnauthorisedAbsenceReportParams, since its members are read
			// straight after the cast.
			m_ReportParams  = ReportParams as UnauthorisedAbsenceReportParams;
			DateRangeAndScope scope = m_ReportParams.DateRange;

			// to restrict to sessions only, when no of unauth alerts are generated
			scope.SessionsOnly = true;
			//create db command
			if (scope != null)
			{
				scopeXml = scope.ToXML().OuterXml;
			}

			using (IDbCommand dbcmd = createDatabaseCommandFromAttribute())
			{
				dbcmd.CommandType = CommandType.StoredProcedure;
				dbcmd.CommandTimeout = 500;
				//addparams

				DatabaseCommandCreator.addCommandParameter(dbcmd, "@scope_xml"				, scopeXml);
				// The codes, effective date, week count and absence threshold are passed as they
				// are held on the parameters object.
				DatabaseCommandCreator.addCommandParameter(dbcmd, "@codes_xml"				, m_ReportParams.CodesXml);
				DatabaseCommandCreator.addCommandParameter(dbcmd, "@effective_date"		, m_ReportParams.EffectiveDate);
				DatabaseCommandCreator.addCommandParameter(dbcmd, "@no_of_weeks"			, m_ReportParams.NoOfWeeks);
				DatabaseCommandCreator.addCommandParameter(dbcmd, "@no_of_unauth_abs"		, m_ReportParams.Noofunauthabs);

				//get dataset
				using (DataSet ds = Cache.CurrentDatabase.RetrieveDataSet(dbcmd))
				{
					if (ds.Tables.Count != EXPECTED_TABLE_COUNT)
					{
						throw new InvalidOperationException(INVALID_TABLES_MESSAGE);
					}


					// Created before the row check, so ReportAttendees is an empty collection
					// rather than null when nothing is found.
					m_ReportAttendees = new ATWReportAttendees();

					if(ds.Tables[TABLE_REPORT_UNAUTHABS].Rows.Count > 0)
					{
						m_ReportAttendees.Populate(ds.Tables[TABLE_REPORT_UNAUTHABS],InformationDomainEnum.VIEWING);
						// Both week-beginning dates come from the first row only and are parsed
						// with the current culture. They are stored on the parameters object so
						// writeParametersToXML can print them.
						m_ReportParams.DateFromWB = DateTime.Parse( ds.Tables[TABLE_REPORT_UNAUTHABS].Rows[0]["Date_from_wb"].ToString() );
						m_ReportParams.DateToWB = DateTime.Parse( ds.Tables[TABLE_REPORT_UNAUTHABS].Rows[0]["Date_to_wb"].ToString() );
						return true;
					}
					else
					{
						// No rows shows a status message and returns false.
						Cache.StatusMessage(NO_RECORDS, UserMessageEventEnum.Processing);
						return false;
					}
				} // using dataset 
			} //using command
		}
        #endregion
		/// <summary>
		/// Always a single report name and stylesheet, independent of parameters.
		/// </summary>
		public override string[] PredefinedReports()
		{
			string[] reportNames;
			m_ReportNames = null;
			m_Reports = null;
			m_ReportNames	=REPORT_NAME;
			m_Reports		=XSL_NAME;
			reportNames = new string[]{m_ReportNames};
			return reportNames;
		}
		public override XslTransform PredefinedReport(int iIndex)
		{

			//get the assembly
			Assembly theAssembly = this.GetType().Assembly;
			//get the stream from the assembly.
			Stream theStream = theAssembly.GetManifestResourceStream("SYMETRO.Processes.Reports." + m_Reports);
			//load the xslt
			XslTransform theSheet = new XslTransform();
			// Loads the embedded stylesheet named by PredefinedReports; iIndex is not used.
			theSheet.Load(new XmlTextReader(theStream), null, theAssembly.Evidence);

			return theSheet	;
		}
        #region GenerateXml
		//
		//This where we build the xml being passed to the transform.   If you want
		//the data on the report to be sortable, filterable, and grouped, then you 
		//can use the xsl features of your Xml Reader to do it.  If they are fixed,
		//then you can do it before your raise the event.
		public override void GenerateXml(System.Xml.XmlTextWriter writer)
        {
                // Stays 0 in the individual-student branch, so writeStudentDetails there matches
                // only attendees whose GroupID is 0.
                int baseGrId = 0;
			writer.WriteStartElement("Header");

			// The scope code "INDIVL" writes one BaseGroup described by the scope; every other
			// scope writes one BaseGroup per selected browser group.
			if (m_ReportParams.DateRange.SelectedScope.Code != "INDIVL")
			{
			foreach(ATWBaseGroup selectedBaseGroup in (ATWBaseGroups)m_ReportParams.DateRange.SelectedBrowserGroups)
			{
				baseGrId = selectedBaseGroup.BaseGroupID;
				writer.WriteStartElement("BaseGroup");

				writer.WriteAttributeString("BaseGroupID", selectedBaseGroup.BaseGroupID.ToString());
				// The "SCHOOL" scope uses the group's full Description; all others use its
				// ShortName.
				if(m_ReportParams.DateRange.SelectedScope.Code != "SCHOOL")
				{
					writer.WriteAttributeString("Description", selectedBaseGroup.ShortName);
				}
				else
				{
					writer.WriteAttributeString("Description", selectedBaseGroup.Description);
				}
				// get the students in that basegroup - output that
				writeStudentDetails(baseGrId, writer);
				writer.WriteEndElement();
			}
			}
			else	//individual student selected
			{
				writer.WriteStartElement("BaseGroup");
				writer.WriteAttributeString("BaseGroupID", baseGrId.ToString());
				writer.WriteAttributeString("Description", m_ReportParams.DateRange.SelectedScope.Description);
				writeStudentDetails(baseGrId, writer);
				writer.WriteEndElement();
			}

			// Header is closed before Parameter is written, so the two are sibling elements.
			writer.WriteEndElement();

			//write the report parameters
			writeParametersToXML(writer);		

		}
		//breaks out a method to write the student attributes to xml

		private void writeStudentDetails(int baseGroupId, XmlTextWriter writer)
		{
			int personIdAttribute = 0;
			// Scans all attendees for each group, so an attendee appears under every written group
			// whose id equals its GroupID.
			foreach(ATWReportAttendee reportAttendee in m_ReportAttendees)
			{
										
				if (reportAttendee.GroupID == baseGroupId)
				{
					personIdAttribute = reportAttendee.StudentIDAttribute.Value;
					writer.WriteStartElement("StudentDetails");
					writer.WriteAttributeString("PersonIDAttribute", personIdAttribute.ToString());
					writer.WriteAttributeString("Surname", reportAttendee.Surname);
					writer.WriteAttributeString("ChosenForename", reportAttendee.Forename);
					writer.WriteAttributeString("RegGroup", reportAttendee.CurrentRegistrationGroup);
					writer.WriteAttributeString("No_of_Unauthorised_Absences", reportAttendee.NoOfUnauthAbsAttribute.ToString());
					writer.WriteAttributeString("Date_from_wb", reportAttendee.DateFromWBAttribute.ToString());
					writer.WriteAttributeString("Date_to_wb", reportAttendee.DateToWBAttribute.ToString());
					writer.WriteAttributeString("AM", reportAttendee.AMAttribute.ToString());
					writer.WriteAttributeString("PM", reportAttendee.PMAttribute.ToString());
					writer.WriteEndElement();
				}
			}
		}

		//breaks out a method to write the parameters to xml
		private void writeParametersToXML(XmlTextWriter writer)
		{
			writer.WriteStartElement("Parameter");
			writer.WriteAttributeString("Title", m_ReportParams.ReportTitle.ToString());
			writer.WriteAttributeString("Date_from_wb",m_ReportParams.DateFromWB.ToString("dd/MM/yyyy"));
			writer.WriteAttributeString("Date_to_wb",m_ReportParams.DateToWB.ToString("dd/MM/yyyy"));
			writer.WriteAttributeString("ScopeType",m_ReportParams.DateRange.SelectedScope.Description);
			writer.WriteAttributeString("No_of_Unauthorised_Absences",m_ReportParams.Noofunauthabs.ToString());
			writer.WriteAttributeString("No_of_Weeks",m_ReportParams.NoOfWeeks.ToString());
			// "a" is copied as-is and "\t" is an escaped t, so the text reads as the date, then
			// "at", then the 24-hour time.
			writer.WriteAttributeString("Report_Run_date",DateTime.Now.ToString("dd/MM/yyyy a\\t HH:mm"));
			writer.WriteAttributeString("Report_Run_By",Cache.CurrentUser.Login.ToString());
			writeSelectedCodes(writer);
			writer.WriteEndElement();
			
		}
		private void writeSelectedCodes(XmlWriter writer)
		{
			XmlDocument outputDoc = new XmlDocument();
			// CodesXml must be well-formed XML. Each "row" element becomes a Code element, and
			// every row needs both "code" and "CodeDescription" attributes, since a missing one
			// yields null and .Value then throws.
			outputDoc.LoadXml(m_ReportParams.CodesXml.ToString());
			
			writer.WriteStartElement("Codes");
			XmlNodeList selCodes = outputDoc.GetElementsByTagName("row");
			
			foreach (XmlNode row in selCodes)
			{
				writer.WriteStartElement("Code");
				writer.WriteAttributeString("Code", row.Attributes["code"].Value.ToString());
				writer.WriteAttributeString("CodeDescription", row.Attributes["CodeDescription"].Value.ToString());
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
		}
        #endregion
	}
}
