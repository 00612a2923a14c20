/*
 * Builds the missing session marks report. Populate runs a stored procedure limited to sessions
 * and loads its two result tables into an attendee collection and a missing-mark collection.
 * GenerateXml then walks those collections to write the XML that the embedded stylesheet renders.
 * PredefinedReports has to run before PredefinedReport, because it sets the stylesheet resource
 * name that PredefinedReport loads. GenerateXml reads the parameters and both collections that a
 * successful Populate stored. For group scopes, pupils and their marks are matched by group as
 * well as person; for the individual scope they are matched by person only.
 */
using SYMETRO.Entities;
using System;
using System.Data;
using System.IO;
using System.Reflection;
using System.Xml;
using System.Xml.Xsl;

namespace SYMETRO.Processes
	{

	/// <summary>
	/// Creates the missing session marks report.
	/// </summary>
	internal class SessionMissingMarksProcess : ATWAbstractXMLReport
		{
		#region Database source.
		
		/// <summary>
		/// Named in the DatabaseCommandAttribute on Populate, and Populate builds its command
		/// through createDatabaseCommandFromAttribute.
		/// </summary>
		private const string MISSING_SESSION_MARKS_REPORTS = "symetro.att_pix_SessionMissingMarks_Populate";
		
		private const string REPORT_NAME = "Missing Session Marks";

		/// <summary>
		/// PredefinedReport prefixes this with "SYMETRO.Processes.Reports." to find the embedded
		/// stylesheet.
		/// </summary>
		private const string XSL_NAME = "MissingSessionMarks.xsl";

		/// <summary>
		/// Shown when either result table comes back with no rows.
		/// </summary>
		private const string NO_RECORDS_EXIST = "No records found for the selected scope.";

		/// <summary>
		/// Indexes into the returned DataSet: attendees are expected in table 0 and missing marks
		/// in table 1.
		/// </summary>
		private const int TABLE_ATTENDEE_INFO = 0;

		private const int TABLE_MISSING_MARKS = 1;

		#endregion

		#region Private Classes variables

		/// <summary>
		/// Filled by Populate from table 0 and read by GenerateXml; it stays null until Populate
		/// reaches the step that creates it.
		/// </summary>
		private ATWReportAttendeeDetailCollection m_ATWReportAttendeeInformations;
		
		private SessionMissingMarkAnalysisDetailCollection m_SessionMissingMarkAnalysisDetailCollection;

		/// <summary>
		/// Stored by Populate and read by GenerateXml, so GenerateXml depends on Populate having
		/// run first.
		/// </summary>
		private SessionMissingMarksParams m_ReportParams;

		private string m_ReportNames;

		/// <summary>
		/// Set by PredefinedReports and read by PredefinedReport to choose the stylesheet resource;
		/// it is null until PredefinedReports has run.
		/// </summary>
		private string	m_Reports;

		#endregion

		/// <summary>
		/// Constructor
		/// </summary>
		public SessionMissingMarksProcess()
			{
			}

		#region Public Classes Variables

	    public SessionMissingMarkAnalysisDetailCollection SessionMissingMarkAnalysisDetailCollection
		{
			get { return m_SessionMissingMarkAnalysisDetailCollection; }
		}

        /// <summary>
        /// The attendee details for the session missing marks report
        /// </summary>
	    public ATWReportAttendeeDetailCollection ATWReportAttendeeDetailCollection
		{
			get { return m_ATWReportAttendeeInformations; }
		}


		#endregion

		/// <summary>
		/// The missing marks report is made up of two parts:
		///		1) A "population" of two tables that contains attendee and missing mark records
		///		2) An xml report that uses the populated collections to print results.
		/// </summary>
		[DatabaseCommandCreator.DatabaseCommandAttribute(MISSING_SESSION_MARKS_REPORTS)]
		public override bool Populate()
			{
			string  strDateRange = null;
			
			this.m_ReportParams = ReportParams as SessionMissingMarksParams;

			DateRangeAndScope l_DateRange = this.m_ReportParams.DateRange;
			
			// Report is to be run against sessions only.
            l_DateRange.SessionsOnly = true;

			if ( l_DateRange != null )
				{
				// The scope, including the sessions-only flag set above, reaches the procedure as
				// an XML string.
				strDateRange = l_DateRange.ToXML().OuterXml; 
				}

			using (IDbCommand cmd = createDatabaseCommandFromAttribute())
				{
				cmd.CommandType = CommandType.StoredProcedure;
				// ADO.NET measures CommandTimeout in seconds.
				cmd.CommandTimeout = 500;
				// Count only has meaning with a ValueRange other than Any; GenerateXml writes
				// Count under the same condition.
				DatabaseCommandCreator.addCommandParameter(cmd, "@Count", this.m_ReportParams.Count);
				DatabaseCommandCreator.addCommandParameter(cmd, "@ValueCount", this.m_ReportParams.ValueRange);
				DatabaseCommandCreator.addCommandParameter(cmd, "@scope_xml", strDateRange);

				// return 2 sets of data
					using (DataSet ds = Cache.CurrentDatabase.RetrieveDataSet(cmd))
					{
					// With no tables, the method returns false without a status message and leaves
					// the collections as they were.
					if (ds.Tables.Count == 0)
						{
						return false;
						}
					else
						{
						// Each run creates new collections, which replaces the results of any
						// earlier run.
						this.m_ATWReportAttendeeInformations = new ATWReportAttendeeDetailCollection();
						this.m_SessionMissingMarkAnalysisDetailCollection = new SessionMissingMarkAnalysisDetailCollection();

						// Both tables must have rows; if either is empty, the new collections stay
						// empty and the user is told that no records exist.
						if ((ds.Tables[TABLE_ATTENDEE_INFO].Rows.Count > 0) && (ds.Tables[TABLE_MISSING_MARKS].Rows.Count > 0))
							{
							this.m_ATWReportAttendeeInformations.Populate(ds.Tables[TABLE_ATTENDEE_INFO], InformationDomainEnum.Person);
							this.m_SessionMissingMarkAnalysisDetailCollection.Populate(ds.Tables[TABLE_MISSING_MARKS], InformationDomainEnum.Person);
							// Writes a single space to clear the earlier status text.
							Cache.StatusMessage(" ", UserMessageEventEnum.None);
							}
						else
							{
							Cache.StatusMessage(NO_RECORDS_EXIST, UserMessageEventEnum.None);
							return false;
							}
						}
					}
				}
		
			// On the success path both fields were just assigned, so this returns true.
			if (this.m_ATWReportAttendeeInformations != null && this.m_SessionMissingMarkAnalysisDetailCollection != null)
				return true;
			else
				return false;
			}


		/// <summary>
		/// Enumerates the file names of predefined reports.
		/// </summary>
		/// <returns>Names of wired reports.</returns>
		public override string[] PredefinedReports()
			{
			string[] strArray = null;
			m_ReportNames	= null;
			m_Reports	= null;

			// Only one report exists, and it is paired with the single stylesheet name.
			m_ReportNames = REPORT_NAME;
			m_Reports = XSL_NAME;
			strArray= new string[]
				{
				m_ReportNames
				};
			return strArray; 
			}


		/// <summary>
		/// Creates a stylesheet from within this component binary and returns it to the
		/// calling process.
		/// </summary>
		/// <param name="iIndex">Which of the reports to select.</param>
		/// <returns>XslTransform object made up of the XSL stylesheet.</returns>
		public override XslTransform PredefinedReport(int iIndex)
			{
			Assembly assembly = GetType().Assembly;
			// With the constants above, this resolves to
			// "SYMETRO.Processes.Reports.MissingSessionMarks.xsl".
			Stream stream = assembly.GetManifestResourceStream("SYMETRO.Processes.Reports." + m_Reports);
			XslTransform transform = new XslTransform();
			// The null resolver means any external references in the stylesheet are not resolved.
			transform.Load(new XmlTextReader(stream), null, assembly.Evidence);
			return transform; 
			}


		/// <summary>
		/// Generates an XML string based on data queries and returns it to the calling process.
		/// </summary>
		/// <param name="writer">The calling XMLTextWriter process.</param>
		public override void GenerateXml(XmlTextWriter writer)
			{

			// Every element written below sits inside this Header, which closes at the end of the
			// method.
			writer.WriteStartElement("Header");

			writer.WriteStartElement("ShowHouseName");
			// The same setting also decides whether each pupil gets a HouseName element.
			writer.WriteString(AttendanceCache.Instance.AtwSetup.ShowHouseAfterName ? "T" : "F");
			writer.WriteEndElement();

			writer.WriteStartElement("ValueRange");
			writer.WriteString(this.m_ReportParams.ValueRange.ToString());
			writer.WriteEndElement();

			// With the Any range there is no threshold, so Count is left out.
			if (this.m_ReportParams.ValueRange != ReportValueRangeEnum.Any)
				{
				writer.WriteStartElement("Count");
				writer.WriteString(this.m_ReportParams.Count.ToString());
				writer.WriteEndElement();
				}
							
			writer.WriteStartElement("ReportTitle");
			writer.WriteString(m_ReportParams.ReportTitle);
			writer.WriteEndElement();
																						  
			writer.WriteStartElement("Period");

			writer.WriteStartElement("Start");
			// The text is the short start date, a space, and the first two characters of the
			// session type description; that description must be at least two characters long, or
			// Substring throws.
			writer.WriteString(m_ReportParams.DateRange.StartDateToShortString + " " + this.m_ReportParams.DateRange.StartSessionTypeAttribute.Value.Description.Substring(0,2));
			writer.WriteEndElement();

			writer.WriteStartElement("End");
			writer.WriteString(m_ReportParams.DateRange.EndDateToShortString + " " + this.m_ReportParams.DateRange.EndSessionTypeAttribute.Value.Description.Substring(0,2));
			writer.WriteEndElement();

			writer.WriteEndElement();


			// Every scope other than INDIVL lists pupils grouped under the selected groups.
			if (this.m_ReportParams.DateRange.SelectedScope.Code != "INDIVL")
				{
				writer.WriteStartElement("SelectedScope");
				writer.WriteString(this.m_ReportParams.DateRange.SelectedScope.Code);

				writer.WriteEndElement();

				writer.WriteStartElement("SelectedScopeDescription");
				writer.WriteString(this.m_ReportParams.DateRange.SelectedScope.Description);
				writer.WriteEndElement();

				writer.WriteStartElement("Groups");


				// List the groups selected
				foreach (ATWBaseGroup group in this.m_ReportParams.DateRange.SelectedBrowserGroups)
					{
					writer.WriteStartElement("Group");

				writer.WriteStartElement("GroupName");
					writer.WriteString(group.Description);
					writer.WriteEndElement();

					
					// The whole attendee collection is scanned once per group, so the work grows
					// with groups times attendees.
					foreach (ATWReportAttendeeDetail l_PupilDetailMissingMarks in this.m_ATWReportAttendeeInformations)
						{
						int l_CurrentPersonID = l_PupilDetailMissingMarks.PersonID;

						if (l_PupilDetailMissingMarks.GroupID == group.BaseGroupID)
							{
							writer.WriteStartElement("PupilInformation");
							writer.WriteStartElement("FullName");
							writer.WriteString(l_PupilDetailMissingMarks.DisplayName);
							writer.WriteEndElement();

							if (AttendanceCache.Instance.AtwSetup.ShowHouseAfterName)
								{
								writer.WriteStartElement("HouseName");
								writer.WriteString(l_PupilDetailMissingMarks.House);
								writer.WriteEndElement();
								}

							writer.WriteStartElement("YearReg");
							writer.WriteString(l_PupilDetailMissingMarks.CurrentRegistrationGroup);
							writer.WriteEndElement();

							// The group-aware overload keeps the total and the session list to
							// rows for this group.
							writeMissingMarks(l_CurrentPersonID, l_PupilDetailMissingMarks.GroupID, writer);
							writer.WriteEndElement();
							}
						}
					// Closes Group.
					writer.WriteEndElement();
					}
				// Closes Groups.
				writer.WriteEndElement();
				}
			
			// When the individual selection is used use the att reeport attendees directly
			else if (this.m_ReportParams.DateRange.SelectedScope.Code == "INDIVL")
				{

				writer.WriteStartElement("SelectedScope");
				writer.WriteString(this.m_ReportParams.DateRange.SelectedScope.Code);
				writer.WriteEndElement();

				writer.WriteStartElement("SelectedScopeDescription");
				writer.WriteString(this.m_ReportParams.DateRange.SelectedScope.Description);
				writer.WriteEndElement();
			

				// In the individual scope, pupils are written straight under Header with no Group
				// wrapper.
				foreach (ATWReportAttendeeDetail l_PupilDetailMissingMarks in this.m_ATWReportAttendeeInformations)
					{
					int l_CurrentPersonID = l_PupilDetailMissingMarks.PersonID;
						
					writer.WriteStartElement("PupilInformation");
					writer.WriteStartElement("FullName");
					writer.WriteString(l_PupilDetailMissingMarks.DisplayName);
					writer.WriteEndElement();

					if (AttendanceCache.Instance.AtwSetup.ShowHouseAfterName)
						{
						writer.WriteStartElement("HouseName");
						writer.WriteString(l_PupilDetailMissingMarks.House);
						writer.WriteEndElement();
						}

					writer.WriteStartElement("YearReg");
					writer.WriteString(l_PupilDetailMissingMarks.CurrentRegistrationGroup);
					writer.WriteEndElement();

					// The person-only overload includes missing marks from every group for this
					// person.
					writeMissingMarks(l_CurrentPersonID, writer);
					writer.WriteEndElement();
					}
				}
			writer.WriteEndElement();
			}

		/// <summary>
		/// Writes the person's total, then a MissingSessionDetails element holding one Session for
		/// each matching row.
		/// </summary>
		private void writeMissingMarks(int personId, XmlTextWriter writer)
			{
			// The total comes from a stored SessionsCount value and is not counted from the rows
			// listed below.
			writeTotalMissingMarks(personId, writer);

			writer.WriteStartElement("MissingSessionDetails");
			// Cycle through the collection for the correct person
			foreach (SessionMissingMarkAnalysisDetail l_SessionDetailMissingMark in this.m_SessionMissingMarkAnalysisDetailCollection)
				{
				if (l_SessionDetailMissingMark.PersonID == personId)
					{
					writer.WriteStartElement("Session");
					// Each entry is the short session date, a space and the session type, in the
					// order the collection yields them.
					writer.WriteString(l_SessionDetailMissingMark.SessoinDate.ToShortDateString() + " " + l_SessionDetailMissingMark.SessionType);
					writer.WriteEndElement();
					}
				}
			writer.WriteEndElement();
			}


		/// <summary>
		/// Uses only the first row for the person; for example, rows with SessionsCount 3, 3, 3
		/// produce a single "3". If no row matches, no TotalMissingMarks element is written.
		/// </summary>
		private void writeTotalMissingMarks(int personId, XmlTextWriter writer)
			{
			// Cycle through the collection for the correct person
			foreach (SessionMissingMarkAnalysisDetail l_SessionDetailMissingMark in this.m_SessionMissingMarkAnalysisDetailCollection)
				{
				if (l_SessionDetailMissingMark.PersonID == personId)
					{
					writer.WriteStartElement("TotalMissingMarks");
					writer.WriteString(l_SessionDetailMissingMark.SessionsCount.ToString());
					writer.WriteEndElement();
					return;
					}
				}
			}



		/// <summary>
		/// Same as the person-only version, except that rows must also match the given group.
		/// </summary>
		private void writeMissingMarks(int personId, int baseGroupID, XmlTextWriter writer)
			{
			writeTotalMissingMarks(personId, baseGroupID, writer);

			writer.WriteStartElement("MissingSessionDetails");
			// Cycle through the collection for the correct person
			foreach (SessionMissingMarkAnalysisDetail l_SessionDetailMissingMark in this.m_SessionMissingMarkAnalysisDetailCollection)
				{
				if (l_SessionDetailMissingMark.PersonID == personId && l_SessionDetailMissingMark.BaseGroupID == baseGroupID)
					{
					writer.WriteStartElement("Session");
					writer.WriteString(l_SessionDetailMissingMark.SessoinDate.ToShortDateString() + " " + l_SessionDetailMissingMark.SessionType);
					writer.WriteEndElement();
					}
				}
			writer.WriteEndElement();
			}

		/// <summary>
		/// Takes the first row matching both person and group; if none matches, the total element
		/// is left out.
		/// </summary>
		private void writeTotalMissingMarks(int personId, int baseGroupID, XmlTextWriter writer)
			{
			// Cycle through the collection for the correct person
			foreach (SessionMissingMarkAnalysisDetail l_SessionDetailMissingMark in this.m_SessionMissingMarkAnalysisDetailCollection)
				{
				if (l_SessionDetailMissingMark.PersonID == personId && l_SessionDetailMissingMark.BaseGroupID == baseGroupID)
					{
					writer.WriteStartElement("TotalMissingMarks");
					writer.WriteString(l_SessionDetailMissingMark.SessionsCount.ToString());
					writer.WriteEndElement();
					return;
					}
				}
			}
		}
	}
