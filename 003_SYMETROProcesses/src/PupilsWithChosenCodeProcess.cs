/*
 * Produces the Pupils With Chosen Code report. Populate passes the scope, selected codes, value
 * range, ordering and code category to a stored procedure that must return exactly three tables:
 * attendees, per-person chosen-code totals, and per-group missing-mark counts. GenerateXml turns
 * the value range into a phrase, then writes a Header holding one BaseGroup per selected group, or
 * a single BaseGroup for individual scope. Each BaseGroup holds StudentDetails elements carrying a
 * Totals attribute, followed by MissingMarks elements. A Parameter element describing the run and
 * the chosen codes is written after Header. Populate must precede GenerateXml, and
 * PredefinedReports must precede PredefinedReport.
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
	internal sealed class PupilsWithChosenCodeProcess : ATWAbstractXMLReport
	{		
		private ATWReportAttendees m_ReportAttendees;
		private ChosenCodeMarks m_ChosenCodeMarks;
		private ATWReportGroups m_MissingMarks;		
		private PupilsWithChosenCodeParams m_ReportParams;
		private string m_ReportNames;
		private string m_Reports;
		/// <summary>
		/// Phrase built in GenerateXml and read by writeParametersToXML within the same call.
		/// </summary>
		private string m_ValueRange;
		
		private const string PUPILS_WITH_CHOSEN_CODE_REPORT = "symetro.att_pix_pupils_with_chosen_code_report";
		private const string NO_RECORDS = "No records found for the selected scope.";
		private const string SCOPE_NULL = "Date Range and scope is null";	
		private const string REPORT_NAME = "Pupils With Chosen Code";
		private const string XSL_NAME = "PupilswithChosenCode.xsl";
		private const string MISSING_MARKS_MESSAGE = "Missing marks have been found.";
		/// <summary>
		/// Table positions in the procedure's result; they must match the order in which the
		/// procedure returns its tables.
		/// </summary>
		private const int TABLE_REPORT_ATTENDEES = 0;
		private const int TABLE_CHOSEN_CODE_MARKS = 1;	
		private const int TABLE_MISSING_MARKS = 2;	
		private const int EXPECTED_TABLE_COUNT = 3;
		private const string INVALID_TABLES_MESSAGE = "Invalid number of tables returned from database.";
		private const string ANY_SESSIONS = "Any sessions";
		private const string AT_LEAST = "At least ";
		private const string EXACTLY = "Exactly ";
		private const string LESS_THAN = "Less than ";
		
		public PupilsWithChosenCodeProcess()			  
		{
		}
		
		public ATWReportAttendees ReportAttendees
		{
			get { return m_ReportAttendees; }
		}

		public ChosenCodeMarks ChosenCodeSessions
		{
			get { return m_ChosenCodeMarks; }
		}

		public ATWReportGroups MissingMarks
		{
			get { return m_MissingMarks; }
		}

		/// <summary>
		/// Returns true only when chosen-code rows exist. An empty attendee or missing-mark table
		/// does not by itself make it fail.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[DatabaseCommand(PUPILS_WITH_CHOSEN_CODE_REPORT)]
		public override bool Populate()
		{
			string scopeXml = null;
					
			//Cast the params to the required type
			m_ReportParams = this.ReportParams as PupilsWithChosenCodeParams;
			
			DateRangeAndScope dateRangeAndScope = m_ReportParams.DateRange;

			//the scope selcted should only include sessions 
			dateRangeAndScope.SessionsOnly = true;

			if(dateRangeAndScope != null)
			{
				scopeXml = dateRangeAndScope.ToXML().OuterXml;
			}
			
			using (IDbCommand command = createDatabaseCommandFromAttribute())
			{
				command.CommandType = CommandType.StoredProcedure;			
				//Arbitrarily high value for 500 seconds timeout
				command.CommandTimeout = 500;
				
				DatabaseCommandCreator.addCommandParameter(command, "@scope_xml", scopeXml);
				DatabaseCommandCreator.addCommandParameter(command, "@codes_xml", this.m_ReportParams.CodesXml);
				DatabaseCommandCreator.addCommandParameter(command, "@value_range", this.m_ReportParams.ValueRange);
				DatabaseCommandCreator.addCommandParameter(command, "@value_range_min", this.m_ReportParams.ValueRangeMin);
				DatabaseCommandCreator.addCommandParameter(command, "@order_by", this.m_ReportParams.OrderBy);
				DatabaseCommandCreator.addCommandParameter(command, "@code_category", this.m_ReportParams.CodeCategory);
				using (DataSet pupilsdataSet = Cache.CurrentDatabase.RetrieveDataSet(command))
				{
					// A table count other than three raises an exception instead of returning
					// false.
					if(pupilsdataSet.Tables.Count != EXPECTED_TABLE_COUNT)
					{
						throw new System.InvalidOperationException(INVALID_TABLES_MESSAGE);
					}
					
					this.m_ReportAttendees = new ATWReportAttendees();
					if(pupilsdataSet.Tables[TABLE_REPORT_ATTENDEES].Rows.Count > 0)
					{
						this.m_ReportAttendees.Populate( pupilsdataSet.Tables[TABLE_REPORT_ATTENDEES], InformationDomainEnum.DefaultDomain);
					}
						
					
					this.m_ChosenCodeMarks = new ChosenCodeMarks();
					if(pupilsdataSet.Tables[TABLE_CHOSEN_CODE_MARKS].Rows.Count > 0)
					{
						this.m_ChosenCodeMarks.Populate( pupilsdataSet.Tables[TABLE_CHOSEN_CODE_MARKS], InformationDomainEnum.DefaultDomain);
					}
					else
					{
						// Posted when no pupil has the chosen codes, even if attendee rows came
						// back.
						Cache.StatusMessage(NO_RECORDS, UserMessageEventEnum.None);
					}
					
					this.m_MissingMarks = new ATWReportGroups();
					if(pupilsdataSet.Tables[TABLE_MISSING_MARKS].Rows.Count > 0)
					{
						this.m_MissingMarks.Populate(pupilsdataSet.Tables[TABLE_MISSING_MARKS], InformationDomainEnum.DefaultDomain);
					}					
				}
			}

			// The missing-marks message is posted only when there are chosen-code rows as well as
			// missing-mark rows.
			if (this.ChosenCodeSessions != null && this.ChosenCodeSessions.Count > 0 &&
				this.MissingMarks != null && this.MissingMarks.Count > 0)
			{
				Cache.StatusMessage(MISSING_MARKS_MESSAGE, UserMessageEventEnum.None);
			}

			return (this.ChosenCodeSessions != null) && (this.ChosenCodeSessions.Count > 0);
		}
		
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

			Stream reportStream = currentAssembly.GetManifestResourceStream("SYMETRO.Processes.Reports." + m_Reports);

			System.Xml.Xsl.XslTransform xslDoc = new System.Xml.Xsl.XslTransform();
			xslDoc.Load(new XmlTextReader(reportStream), null, currentAssembly.Evidence);
			
			return xslDoc;
		}
		
		public override void GenerateXml(XmlTextWriter writer)
		{
			int Id = 0;
			
			// The postfix depends only on ValueRangeMin: 1 gives "At least 1 session", while 3
			// gives "Exactly 3 sessions".
			string postfix = " sessions";

			//If the value is last session, it should be displayed as singular,
			//Otherwise display using plural
			if(m_ReportParams.ValueRangeMin== 1)
			{
				postfix = " session";
			}

			// For Any, the minimum is not shown. A value outside these four cases leaves
			// m_ValueRange as it was, which is null on the first call.
			switch(m_ReportParams.ValueRange)
			{
				case ReportValueRangeEnum.Any:
					m_ValueRange = ANY_SESSIONS;
					break;

				case ReportValueRangeEnum.AtLeast:
					m_ValueRange = AT_LEAST + m_ReportParams.ValueRangeMin.ToString()+  postfix;
					break;

				case ReportValueRangeEnum.Exactly:
					m_ValueRange = EXACTLY + m_ReportParams.ValueRangeMin.ToString()+ postfix;
					break;

				case ReportValueRangeEnum.LessThan:
					m_ValueRange = LESS_THAN + m_ReportParams.ValueRangeMin.ToString()+ postfix;
					break;
			}
					
			writer.WriteStartElement("Header");
			
			//Scope is not individual
			if(m_ReportParams.DateRange.SelectedScope.Code != "INDIVL" )
			{
				//Groupname iteration
				foreach (ATWBaseGroup aATWGroup in (ATWBaseGroups)m_ReportParams.DateRange.SelectedBrowserGroups)
				{
					Id = aATWGroup.BaseGroupID;
					writer.WriteStartElement("BaseGroup");
					writer.WriteAttributeString("BaseGroupID", aATWGroup.BaseGroupID.ToString());
					
					//If School is selected then take the description obj
					if(m_ReportParams.DateRange.SelectedScope.Code != "SCHOOL")
					{
						writer.WriteAttributeString("Description", aATWGroup.ShortName);
					}
					else
					{
						writer.WriteAttributeString("Description", aATWGroup.Description);
					}

					//PersonDetails Iteration
					writeStudentDetails(Id, writer);

					//MissingMarks Iteration

					writeMissingMarks(Id, writer);
					writer.WriteEndElement();
				}
			}
			//Individual scope iteration
			else
			{
				// Id stays 0 here, so only attendee and missing-mark rows whose group ID is 0 are
				// written under this BaseGroup.
				writer.WriteStartElement("BaseGroup");
				writer.WriteAttributeString("BaseGroupID", Id.ToString());
				writer.WriteAttributeString("Description", m_ReportParams.DateRange.SelectedScope.Description);
				
				writeStudentDetails(Id, writer); 

				writeMissingMarks(Id, writer);
				writer.WriteEndElement();
			}

			writer.WriteEndElement();

			// Written after Header is closed, so Parameter is a sibling of Header rather than a
			// child.
			writeParametersToXML(writer);
		}

		/// <summary>
		/// Writes one StudentDetails element for each attendee whose GroupID equals baseGroupId, in
		/// collection order.
		/// </summary>
		private void writeStudentDetails(int baseGroupId, XmlTextWriter writer)
		{
			int personId = 0;

			foreach (ATWReportAttendee pupilsAdapter in m_ReportAttendees)
			{
				if (pupilsAdapter.GroupID == baseGroupId)
				{
					personId = pupilsAdapter.StudentIDAttribute.Value;

					writer.WriteStartElement("StudentDetails");
					writer.WriteAttributeString("PersonIDAttribute",personId.ToString());
					writer.WriteAttributeString("DisplayNameAttribute", pupilsAdapter.DisplayName);
					writer.WriteAttributeString("RegGroup", pupilsAdapter.CurrentRegistrationGroup);
					writer.WriteAttributeString("House", pupilsAdapter.House);
										
					//Iterate throughSessions
					writeSessionTotals(personId, writer);
					writer.WriteEndElement();
				}
			}
		}

		/// <summary>
		/// Adds Totals from the first chosen-code row for this person. If there is no row, the
		/// attribute is left out.
		/// </summary>
		private void writeSessionTotals(int personId, XmlTextWriter writer)
		{
			foreach (ChosenCodeMark chosenCodeSessions in ChosenCodeSessions)
			{
				if (chosenCodeSessions.PersonID == personId)
				{
					writer.WriteAttributeString("Totals", chosenCodeSessions.Total.ToString());
					
					break;
				}
			}
		}	

		/// <summary>
		/// Unlike writeSessionTotals, this loop does not break, so every row with a matching ID
		/// produces its own MissingMarks element.
		/// </summary>
		private void writeMissingMarks(int Id, XmlTextWriter writer)
		{
			foreach (ATWReportGroup reportGroup in m_MissingMarks)
			{
				if (reportGroup.ID == Id)
				{
					writer.WriteStartElement("MissingMarks");
					writer.WriteAttributeString("MissingMark", reportGroup.MissingMarkCount.ToString());
		
					writer.WriteEndElement();
				}
			}
		}
		
		private void writeParametersToXML(XmlTextWriter writer)
		{
			writer.WriteStartElement("Parameter");
			writer.WriteAttributeString("Title", this.m_ReportParams.ReportTitle.ToString());
			// The "/" in a custom format string is replaced by the culture's date separator, so
			// the output is not always slash-separated.
			writer.WriteAttributeString("StartDate", this.m_ReportParams.DateRange.StartDate.ToString("dd/MM/yyyy"));
			writer.WriteAttributeString("EndDate", this.m_ReportParams.DateRange.EndDate.ToString("dd/MM/yyyy"));
			writer.WriteAttributeString("ScopeType", this.m_ReportParams.DateRange.SelectedScope.Description);
			//7.3 Add show house
			writer.WriteAttributeString("ShowHouse", AttendanceCache.Instance.AtwSetup.ShowHouseAfterName.ToString());
			writer.WriteAttributeString("ValueRange", this.m_ValueRange);
			writer.WriteAttributeString("CodeCategory", this.m_ReportParams.CodeCategory);
			this.writeSelectedCodes(writer);
			writer.WriteEndElement();
		}

		/// <summary>
		/// Parses ExternalCodesXml and turns each "row" element into a Code element. Attribute
		/// names are case-sensitive: "description" is read for group codes, and "code" plus
		/// "Description" for all others. A missing attribute throws NullReferenceException.
		/// </summary>
		private void writeSelectedCodes(XmlWriter writer)
		{
			XmlDocument doc =  new XmlDocument();
			doc.LoadXml(this.m_ReportParams.ExternalCodesXml.ToString());
			
			writer.WriteStartElement("Codes");
			
			XmlNodeList nodelist = doc.GetElementsByTagName("row");
			// This is an exact, case-sensitive string match. Group codes are labelled "All " +
			// description + " codes", so a description of "Absent" gives "All Absent codes".
			if (this.m_ReportParams.CodeCategory == "Group Codes")
			{
				foreach(XmlNode nodeSelectedGroupCode in nodelist)
				{
					//7.3 Display remain "Codes" for the group code category because it is Time based
					writer.WriteStartElement("Code");
					writer.WriteAttributeString("Code", "All " + nodeSelectedGroupCode.Attributes["description"].Value.ToString() + " codes");
					writer.WriteEndElement();
				}
			}
			else
			{
				foreach(XmlNode nodeSelectedGroupCode in nodelist)
				{
					writer.WriteStartElement("Code");
					writer.WriteAttributeString("Code", nodeSelectedGroupCode.Attributes["code"].Value.ToString());
					writer.WriteAttributeString("Description", nodeSelectedGroupCode.Attributes["Description"].Value.ToString());
					writer.WriteEndElement();
				}
			}
			writer.WriteEndElement();
		}
	}
}
