/*
 * Loads pupil attendance data for a date range and scope from one stored procedure and turns it
 * into report XML that an embedded XSL stylesheet renders. Populate must run first: it fills the
 * attendee, per-pupil mark, week pattern, possible-session, group-total and missing-mark
 * collections, and GenerateXml and its helpers then read them. GenerateXml writes a Days header of
 * possible marks, a DayDetails row of AM/PM labels, a Header with one block per selected base
 * group (or a single "Individual Students" block), and then the run parameters. Every column row
 * is shaped by the same 14-character week pattern. A day appears only when one of its two sessions
 * is working, and a non-working session inside a working day yields an empty value.
 * PredefinedReports supplies the report name and sets the stylesheet file name that
 * PredefinedReport loads.
 */
using SYMETRO.Entities;
using System;
using System.Xml;
using System.Xml.Xsl;
using System.Data;
using System.Reflection;
using System.IO;

namespace SYMETRO.Processes
{
    /// <summary>
    /// Report process whose state is filled by Populate and consumed by GenerateXml. GenerateXml
    /// dereferences m_ReportParams and the collections, so it depends on a prior Populate call that
    /// got past the attendee check.
    /// </summary>
    internal class PupilAnalysisBySessionInWeekProcess : ATWAbstractXMLReport
	{
        // Member variables.

		private PupilAnalysisBySessionInWeekParams m_ReportParams = null;
		/// <summary>
		/// Attendees written per base group. Populate creates it before any other collection and
		/// returns false when the attendee table is empty.
		/// </summary>
		private ATWReportAttendeeDetailCollection m_ReportAttendees = null;
		/// <summary>
		/// One record per pupil holding per-day AM/PM values and week totals, matched to attendees
		/// by PersonID in writeMarks.
		/// </summary>
		private PupilDaySessionMarkCollection m_PupilSessionMarks = null;
		private ATWReportGroups m_MissingMarks = null;
		private string m_ReportNames = null;
		private string m_Reports = null;
		/// <summary>
		/// Holds a 14-character WeeklyPattern, two characters per day from Monday to Sunday (index
		/// 2d is AM and 2d+1 is PM). An "S" marks a working session. It stays null when the pattern
		/// table has no rows.
		/// </summary>
		private CompositeWeeklyPattern m_CompositeWeekPattern = null;
	    /// <summary>
	    /// Possible AM/PM session counts keyed by a day-of-week number, read only through
	    /// returnPossibleSessionMarks.
	    /// </summary>
	    private DayOfWeekSummarys m_PossibleSessions = null;
		/// <summary>
		/// Per-base-group totals, matched by BaseGroupID in writeTotalMarks. Id 0 selects the
		/// record used for the "Individual Students" block.
		/// </summary>
		private GroupSessionMarkCollection m_GroupSessionMarks = null;
		
		/// <summary>
		/// Stored procedure name bound to Populate through the DatabaseCommand attribute and read
		/// back by createDatabaseCommandFromAttribute.
		/// </summary>
		private const string PUPIL_ANALYSIS_BY_SESSION_IN_WEEK_LOAD = "symetro.att_pix_Pupil_Analysis_By_Session_In_Week_Report";

        private const string REPORT_NAME = "Pupil Analysis by Session in Week";
		private const string XSL_NAME = "PupilAnalysisBySessionInWeek.xsl";
		private const string NO_RECORDS_EXIST = "No records found for the selected scope.";
		private const string MISSING_MARKS_MESSAGE = "Missing marks have been found.";
		private const string INVALID_TABLES_MESSAGE = "Invalid number of tables returned from database.";
		/// <summary>
		/// Session types chosen for the run, such as "Present + AEA". GenerateXml rebuilds it on
		/// each call, and writeAttendeeReport and writeParameters read it afterwards, so it must be
		/// set before they run.
		/// </summary>
		private string sessions = string.Empty;

        /// <summary>
        /// Result-set positions in the dataset. They must match the order in which the stored
        /// procedure returns its tables, because each one is read by index, not by name.
        /// </summary>
        private const int TABLE_ATTENDEE = 0;
		private const int TABLE_ATTENDEE_MARKS = 1;
        private const int TABLE_REGPATTERN = 2;
		private const int TABLE_POSSIBLESESSIONS = 3;
        private const int TABLE_GROUPTOTALS = 4;
		private const int TABLE_MISSINGMARKS = 5;
        /// <summary>
        /// Populate rejects any dataset without exactly this many tables before it indexes into
        /// them, so no index below can fall outside the table list.
        /// </summary>
        private const int EXPECTED_TABLE_COUNT = 6;
		
		public PupilAnalysisBySessionInWeekProcess() : base()
		{
		}

		// Gets attendee details for report.
        public ATWReportAttendeeDetailCollection ATWReportAttendees
		{
			// Null until Populate has run. It is replaced with a fresh collection on each call.
			get
			{
				return m_ReportAttendees;
			}
		}

		// Gets groups with missing marks.
		public ATWReportGroups MissingMarks
		{
			get 
			{
				return m_MissingMarks;
			}
		}

        // Returns sumarry of group session marks.
		public GroupSessionMarkCollection GroupSessionMark
		{
			get 
			{
				return m_GroupSessionMarks;
			}
		}

        // Gets combined week pattern.
        public CompositeWeeklyPattern WeekPattern
		{
			get
			{
				return m_CompositeWeekPattern;
			}
		}

        // Returns sumarry of pupil session marks for the selected scope.
        public PupilDaySessionMarkCollection PupildaySessionMarks
		{
			get 
			{
				return m_PupilSessionMarks;
			}
		}

        // Populates report data from database.
		[DatabaseCommand(PUPIL_ANALYSIS_BY_SESSION_IN_WEEK_LOAD)]
		public override bool Populate()
		{
			string scope = null;
			// The cast yields null if ReportParams is some other parameter type. The next line
			// would then throw, so callers must supply PupilAnalysisBySessionInWeekParams.
			m_ReportParams = ReportParams as PupilAnalysisBySessionInWeekParams;
			DateRangeAndScope dateRangeAndScope = m_ReportParams.DateRange;
			//Don't want future held sessions as well as working sessions
			dateRangeAndScope.SessionsOnly = true;
			
			if (dateRangeAndScope != null)
			{
				// The scope travels to the procedure as one XML string. It stays null when there
				// is no date range.
				scope = dateRangeAndScope.ToXML().OuterXml;
			}

			// The attribute on this method supplies the command text. Disposing the command and
			// then the dataset in nested using blocks releases both on every return path,
			// including the early false return.
			using (IDbCommand cmd = createDatabaseCommandFromAttribute())
			{
				cmd.CommandType = CommandType.StoredProcedure;
                // CommandTimeout is measured in seconds, so the procedure gets up to 500 seconds
                // before the call fails.
                cmd.CommandTimeout = 500;
                addCommandParameter(cmd, "@scope_xml", scope);
                // Each boolean filter is sent as 1 or 0. For example, Present=true and Aea=false
                // pass @present=1 and @aea=0.
                addCommandParameter(cmd, "@present", (m_ReportParams.Present ? 1 : 0));
                addCommandParameter(cmd, "@aea", (m_ReportParams.Aea ? 1 : 0));
                addCommandParameter(cmd, "@authorized", (m_ReportParams.Authorized ? 1 : 0));
                addCommandParameter(cmd, "@unauthorized", (m_ReportParams.Unauthorized ? 1 : 0));
				addCommandParameter(cmd, "@showdataasnumbers", (m_ReportParams.ShowDataAsNumbers ? 1 : 0));
                
				using (DataSet dataset = Cache.CurrentDatabase.RetrieveDataSet(cmd))
				{
					// A table count other than six stops the load with an exception instead of
					// reading misplaced tables. Nothing has been assigned to the collections at
					// that point.
					if (dataset.Tables.Count != EXPECTED_TABLE_COUNT)
					{
						throw new InvalidOperationException(INVALID_TABLES_MESSAGE);
					}

					// Build pupil detail collection.
					m_ReportAttendees = new ATWReportAttendeeDetailCollection();

					// Attendees are the only required table. With no rows, the user gets a warning
					// and Populate returns false before the other collections are rebuilt, so they
					// keep any values from an earlier call.
					if (dataset.Tables[TABLE_ATTENDEE].Rows.Count > 0)
					{
						m_ReportAttendees.Populate(dataset.Tables[TABLE_ATTENDEE], InformationDomainEnum.ATW);
					}
					else
					{
						Cache.StatusMessage(NO_RECORDS_EXIST, UserMessageEventEnum.Warning);
						return false;
					}

					// Assemble pupil session marks
					m_PupilSessionMarks = new PupilDaySessionMarkCollection();
					// The optional tables below follow one rule. The collection is always created,
					// so the XML writers can enumerate it, but it is populated only when its table
					// has rows.
					if (dataset.Tables[TABLE_ATTENDEE_MARKS].Rows.Count > 0)
					{
						m_PupilSessionMarks.Populate(dataset.Tables[TABLE_ATTENDEE_MARKS],InformationDomainEnum.ATW);
					}
					
					// Assemble combined week pattern
					m_CompositeWeekPattern = null;
					// With no pattern rows the pattern stays null. generateDaysAndPossibleSessions
					// and generateDayDetails then write nothing, and isDayWorking and
					// isSessionWorking return false, so each pupil gets only the week-total Mark.
					if (dataset.Tables[TABLE_REGPATTERN].Rows.Count > 0)
					{
						m_CompositeWeekPattern = new CompositeWeeklyPattern(dataset.Tables[TABLE_REGPATTERN],InformationDomainEnum.ATW);
					}

					//Populate the Possible Session Marks summary.
					m_PossibleSessions = new DayOfWeekSummarys(InformationDomainEnum.ATW);
					// An empty possible-sessions table makes returnPossibleSessionMarks return
					// zero for every day.
					if (dataset.Tables[TABLE_POSSIBLESESSIONS].Rows.Count > 0)
					{
						m_PossibleSessions.Populate(dataset.Tables[TABLE_POSSIBLESESSIONS]);
					}

					// Assemble session marks breakdown by group
					m_GroupSessionMarks = new GroupSessionMarkCollection();
					if (dataset.Tables[TABLE_GROUPTOTALS].Rows.Count > 0)
					{
						m_GroupSessionMarks.Populate(dataset.Tables[TABLE_GROUPTOTALS], InformationDomainEnum.ATW);
					}
					
					// Find any groups with missing marks in scope.
					m_MissingMarks = new ATWReportGroups();
					// Groups listed here feed the MissingMark attributes written by
					// writeMissingMarks and trigger the warning below.
					if (dataset.Tables[TABLE_MISSINGMARKS].Rows.Count > 0)
					{
						m_MissingMarks.Populate(dataset.Tables[TABLE_MISSINGMARKS],InformationDomainEnum.ATW);
					}
					
					// Missing marks only raise a warning. The load still succeeds and the report
					// is still produced.
					if (m_ReportAttendees != null && m_ReportAttendees.Count > 0 
						&& m_MissingMarks.Count > 0)
					{
						Cache.StatusMessage(MISSING_MARKS_MESSAGE, UserMessageEventEnum.Warning);
					}
					
					// Success means at least one attendee was loaded, which is what GenerateXml
					// needs to produce rows.
					return (m_ReportAttendees != null && m_ReportAttendees.Count > 0);
				}
			}
		}

        // Predefined report methods.
		public override string[] PredefinedReports()
		{
			string[] names = null;
			// Both fields are reset and then appended, so repeated calls never accumulate names.
			// Appending to a null string yields the constant itself.
			m_ReportNames = null;
			m_Reports = null;
			m_ReportNames += REPORT_NAME;
			// This sets the stylesheet file name that PredefinedReport looks up. PredefinedReports
			// must therefore run before PredefinedReport.
			m_Reports += XSL_NAME;
			// Exactly one predefined report is offered.
			names = new string[]{m_ReportNames};
			return names;
		}
		
		// Get embedded XSL.
		public override XslTransform PredefinedReport(int iIndex)
		{
			Assembly assembly = GetType().Assembly;
			
			// The stylesheet is read from the assembly's embedded resources under the
			// SYMETRO.Processes.Reports namespace. With m_Reports set by PredefinedReports, the
			// name is that prefix followed by PupilAnalysisBySessionInWeek.xsl.
			Stream xslstream = assembly.GetManifestResourceStream("SYMETRO.Processes.Reports." + m_Reports);
			
			XslTransform xsldoc = new XslTransform();
			XmlTextReader reader = new XmlTextReader(xslstream);
			// The stylesheet is loaded with the assembly's evidence and a null resolver, so no
			// external documents are resolved during loading.
			xsldoc.Load(reader, null, assembly.Evidence);
			
			return xsldoc;
		}

        // Generate report XML.
		public override void GenerateXml(XmlTextWriter writer)
		{
			int id = 0;
			// The label is cleared so a second GenerateXml call does not append to the previous
			// run's text.
			sessions = string.Empty;
			
			// Add reportscope to title.
			if (m_ReportParams.Present == true)
			{
				sessions = "Present";
			}
			// Each later flag joins with " + " once something is already present. Present and
			// Authorized alone give "Present + Authorised", and Aea alone gives "AEA" with no
			// separator.
			if (m_ReportParams.Aea == true)
			{
				if (sessions.Equals(string.Empty))
				{
					sessions = "AEA";
				}
				else
				{
					sessions += " + AEA";
				}
			}
			if (m_ReportParams.Authorized == true)
			{
				if (sessions.Equals(string.Empty))
				{
					sessions = "Authorised";
				}
				else
				{
					sessions += " + Authorised";
				}
			}
			if (m_ReportParams.Unauthorized == true)
			{
				if (sessions.Equals(string.Empty))
				{
					sessions = "Unauthorised";
				}
				else
				{
					sessions += " + Unauthorised";
				}
            }
			//Output Week Pattern and Day details.
			generateDaysAndPossibleSessions(writer);		
			// One AM/PM label pair per working day, plus a final pair for the week-total column.
			generateDayDetails(writer);
			
			// Filter registration marks by base group.
			writer.WriteStartElement("Header");

            // The block layout depends on the kind of selection. A base-group selection writes one
            // block per group, and any other selection becomes a single "Individual Students"
            // block that covers every attendee.
            if (m_ReportParams.DateRange.SelectedBrowserGroups is ATWBaseGroups)
			{
                // Each iteration makes writeAttendeeReport open and close its own BaseGroup
                // element, together with its attendees, totals and missing-mark count.
                foreach (ATWBaseGroup baseGroup in m_ReportParams.DateRange.SelectedBrowserGroups)
				{
                    id = baseGroup.BaseGroupID;
                    string description = baseGroup.Description;
                    writeAttendeeReport(writer, id, description);
				}
			}

		    else
			{
				// In the individual branch the BaseGroup element and its attributes are opened
				// here, not in writeAttendeeReport. The description "Individual Students" makes
				// writeAttendeeReport write only Attendee elements.
				writer.WriteStartElement("BaseGroup");
				writer.WriteAttributeString("BaseGroupDescription", "Individual Students");
                // Id 0 makes writeMissingMarks sum the counts across every missing-mark group. The
                // attribute must be written before the Attendees child element opens.
                writeMissingMarks(writer, 0);

                writer.WriteStartElement("Attendees");
                writeAttendeeReport(writer, 0, "Individual Students");
                writer.WriteEndElement(); 

                // Id 0 selects the group-total record with BaseGroupID 0, and writeTotalMarks
                // blanks its Reg label.
                writeTotalMarks(0, writer, "Individual Students");
                writer.WriteEndElement();
			}

			// Closes Header, which is opened before either branch.
			writer.WriteEndElement();
			
			//Output parameters.
			writeParameters(writer);
		}
		
		// Writes the pupil and  pupil session marks XML.
        private void writeAttendeeReport(XmlTextWriter writer, int id, string description)
		{
            // The branch is chosen by the description text, not by the id. Any group described
            // exactly as "Individual Students" would also write bare Attendee elements for every
            // attendee, with no group filter.
            if (description == "Individual Students")
            {
                foreach (ATWReportAttendee attendee in m_ReportAttendees)
                {
                    writer.WriteStartElement("Attendee");
                    writer.WriteAttributeString("Surname", attendee.SurnameAttribute.Value);
                    writer.WriteAttributeString("LegalSurname", attendee.LegalSurnameAttribute.Value);
                    // The ChosenForename attribute is filled from LegalForenameAttribute, as in
                    // the grouped branch below.
                    writer.WriteAttributeString("ChosenForename", attendee.LegalForenameAttribute.Value);
                    writer.WriteAttributeString("Forename", attendee.ForenameAttribute.Value);
                    writer.WriteAttributeString("DisplayName", attendee.DisplayName);
                    writer.WriteAttributeString("RegGroup", attendee.CurrentRegistrationGroupAttribute.Value);
                    writer.WriteAttributeString("House", attendee.HouseAttribute.Value);

                    // Each Attendee element gets its Marks child, built from the records whose
                    // PersonID equals the student id.
                    writeMarks(attendee.StudentIDAttribute.Value, writer);

                    writer.WriteEndElement();
                }
            }

            else
            {
                // All attributes of BaseGroup are written here, before writeMissingMarks adds
                // MissingMark and before any child element opens, because attributes cannot follow
                // child content.
                writer.WriteStartElement("BaseGroup");
                writer.WriteAttributeString("BaseGroupId", id.ToString());
                writer.WriteAttributeString("BaseGroupDescription", description.ToString());
                writer.WriteAttributeString("ScopeDescription", m_ReportParams.DateRange.SelectedScope.Description);
                // Carries the session-type label built at the start of GenerateXml.
                writer.WriteAttributeString("ValueRange", sessions);

                writeMissingMarks(writer, id);

                writer.WriteStartElement("Attendees");

                foreach (ATWReportAttendee attendee in m_ReportAttendees)
                {
                    // Only attendees whose GroupID equals this base group are written. An attendee
                    // whose GroupID matches no selected group appears in no block.
                    if (attendee.GroupID == id)
                    {
                        writer.WriteStartElement("Attendee");
                        writer.WriteAttributeString("Surname", attendee.SurnameAttribute.Value);
                        writer.WriteAttributeString("LegalSurname", attendee.LegalSurnameAttribute.Value);
                        writer.WriteAttributeString("ChosenForename", attendee.LegalForenameAttribute.Value);
                        writer.WriteAttributeString("Forename", attendee.ForenameAttribute.Value);
                        writer.WriteAttributeString("DisplayName", attendee.DisplayName);
                        writer.WriteAttributeString("RegGroup", attendee.CurrentRegistrationGroupAttribute.Value);
                        writer.WriteAttributeString("House", attendee.HouseAttribute.Value);

                        writeMarks(attendee.StudentIDAttribute.Value, writer);

                        writer.WriteEndElement();                        
                    }
                }

                // Closes Attendees. The group totals follow as a sibling element inside the same
                // BaseGroup.
                writer.WriteEndElement(); 
                writeTotalMarks(id, writer, description);

                writer.WriteEndElement();
            }
		}
		
		// Writes the pupil session marks XML.
		private void writeMarks(int id, XmlTextWriter writer)
		{
			// One Marks element is written even when no mark record matches, in which case it has
			// no Mark children.
			writer.WriteStartElement("Marks");
			
			foreach (PupilDaySessionMark sessionMarks in m_PupilSessionMarks)
			{
				// Every mark record is scanned for each attendee. If several records share a
				// PersonID, their Mark rows all land in the same Marks element.
				if (id == sessionMarks.PersonID)
				{
                    // Day d uses pattern indices 2d and 2d+1 here, so 0 is Monday. Monday is
                    // written if either of its sessions is working, keeping pupil columns aligned
                    // with the Days header.
                    if (isDayWorking(0))
                    {
                        writer.WriteStartElement("Mark");
                        // A working day with a non-working AM still writes the AM attribute, as an
                        // empty string, so every Mark has both attributes. For example, pattern
                        // "XS" for Monday gives AM="" and PM set to the MonPM value.
                        if (isSessionWorking(0))
                        {
                            writer.WriteAttributeString("AM", sessionMarks.MonAM.ToString());
                        }
                        else
                        {
                            writer.WriteAttributeString("AM", string.Empty);
                        }
						if (isSessionWorking(1))
						{
                            writer.WriteAttributeString("PM", sessionMarks.MonPM.ToString());
						}
						else
						{
                            writer.WriteAttributeString("PM", string.Empty);
						}
                        writer.WriteEndElement();
                    }

                    if (isDayWorking(2))
                    {
                        writer.WriteStartElement("Mark");
                        if (isSessionWorking(2))
                        {
                            writer.WriteAttributeString("AM", sessionMarks.TueAM.ToString());
                        }
                        else
                        {
                            writer.WriteAttributeString("AM", string.Empty);
                        }
                        if (isSessionWorking(3))
                        {
                            writer.WriteAttributeString("PM", sessionMarks.TuePM.ToString());
                        }
                        else
                        {
                            writer.WriteAttributeString("PM", string.Empty);
                        }
                        writer.WriteEndElement();
                    }

                    if (isDayWorking(4))
                    {
                        writer.WriteStartElement("Mark");
                        if (isSessionWorking(4))
                        {
                            writer.WriteAttributeString("AM", sessionMarks.WedAM.ToString());
                        }
                        else
                        {
                            writer.WriteAttributeString("AM", string.Empty);
                        }
                        if (isSessionWorking(5))
                        {
                            writer.WriteAttributeString("PM", sessionMarks.WedPM.ToString());
                        }
                        else
                        {
                            writer.WriteAttributeString("PM", string.Empty);
                        }
                        writer.WriteEndElement();
                    }

                    if (isDayWorking(6))
                    {
                        writer.WriteStartElement("Mark");
                        if (isSessionWorking(6))
                        {
                            writer.WriteAttributeString("AM", sessionMarks.ThuAM.ToString());
                        }
                        else
                        {
                            writer.WriteAttributeString("AM", string.Empty);
                        }
                        if (isSessionWorking(7))
                        {
                            writer.WriteAttributeString("PM", sessionMarks.ThuPM.ToString());
                        }
                        else
                        {
                            writer.WriteAttributeString("PM", string.Empty);
                        }
                        writer.WriteEndElement();
                    }

                    // Index 8 covers Friday. The same day order and index pairs as
                    // generateDaysAndPossibleSessions keep each value under its matching header
                    // column.
                    if (isDayWorking(8))
                    {
                        writer.WriteStartElement("Mark");
                        if (isSessionWorking(8))
                        {
                            writer.WriteAttributeString("AM", sessionMarks.FriAM.ToString());
                        }
                        else
                        {
                            writer.WriteAttributeString("AM", string.Empty);
                        }
                        if (isSessionWorking(9))
                        {
                            writer.WriteAttributeString("PM", sessionMarks.FriPM.ToString());
                        }
                        else
                        {
                            writer.WriteAttributeString("PM", string.Empty);
                        }
                        writer.WriteEndElement();
                    }

                    if (isDayWorking(10))
                    {
                        writer.WriteStartElement("Mark");
                        if (isSessionWorking(10))
                        {
                            writer.WriteAttributeString("AM", sessionMarks.SatAM.ToString());
                        }
                        else
                        {
                            writer.WriteAttributeString("AM", string.Empty);
                        }
                        if (isSessionWorking(11))
                        {
                            writer.WriteAttributeString("PM", sessionMarks.SatPM.ToString());
                        }
                        else
                        {
                            writer.WriteAttributeString("PM", string.Empty);
                        }
                        writer.WriteEndElement();
                    }

                    if (isDayWorking(12))
                    {
                        writer.WriteStartElement("Mark");
                        if (isSessionWorking(12))
                        {
                            writer.WriteAttributeString("AM", sessionMarks.SunAM.ToString());
                        }
                        else
                        {
                            writer.WriteAttributeString("AM", string.Empty);
                        }
                        if (isSessionWorking(13))
                        {
                            writer.WriteAttributeString("PM", sessionMarks.SunPM.ToString());
                        }
                        else
                        {
                            writer.WriteAttributeString("PM", string.Empty);
                        }
                        writer.WriteEndElement();
                    }

				    // The week-total Mark is written for every matching record, whatever the
				    // pattern. It lines up with the "All Week" Day and the final DayDetails entry.
				    writer.WriteStartElement("Mark");
                    writer.WriteAttributeString("AM", sessionMarks.TotalAMAttribute.Value.ToString());
                    writer.WriteAttributeString("PM", sessionMarks.TotalPMAttribute.Value.ToString());
					writer.WriteEndElement();
				}
			}
			
			// Closes Marks. The caller closes the surrounding Attendee element.
			writer.WriteEndElement();
		}
		
		// Writes the summarised marks for each base group to the xml file.
        private void writeTotalMarks(int id, XmlTextWriter writer, string basegroupName)
		{
			// TotalMarks stays empty when no group-total record has this id.
			writer.WriteStartElement("TotalMarks");
			
			foreach (GroupSessionMark marks in m_GroupSessionMarks)
			{
				if (id == marks.BaseGroupID)
				{
                    // Base group 0 is the individual-pupil selection, so its Reg label is blanked,
                    // not named.
                    if(id == 0)
                        basegroupName = string.Empty;

                    // Reg is written on TotalMarks before the first Mark child opens, because an
                    // attribute cannot be added once child content has started.
                    writer.WriteAttributeString("Reg", basegroupName);

					// Day columns follow the same working-day and working-session rules as
					// writeMarks, so group totals line up with pupil rows and the Days header.
					if (isDayWorking(0))
                    {
                        writer.WriteStartElement("Mark");
                        if (isSessionWorking(0))
                        {
							writer.WriteAttributeString("AM", marks.MonAM.ToString());
                        }
                        else
                        {
                            writer.WriteAttributeString("AM", string.Empty);
                        }
                        if (isSessionWorking(1))
                        {
                            writer.WriteAttributeString("PM", marks.MonPM.ToString());
                        }
                        else
                        {
                            writer.WriteAttributeString("PM", string.Empty);
                        }
                        writer.WriteEndElement();
                    }

                    if (isDayWorking(2))
                    {
                        writer.WriteStartElement("Mark");
                        if (isSessionWorking(2))
                        {
                            writer.WriteAttributeString("AM", marks.TueAM.ToString());
                        }
                        else
                        {
                            writer.WriteAttributeString("AM", string.Empty);
                        }
                        if (isSessionWorking(3))
                        {
                            writer.WriteAttributeString("PM", marks.TuePM.ToString());
                        }
                        else
                        {
                            writer.WriteAttributeString("PM", string.Empty);
                        }
                        writer.WriteEndElement();
                    }

                    if (isDayWorking(4))
                    {
                        writer.WriteStartElement("Mark");
                        if (isSessionWorking(4))
                        {
                            writer.WriteAttributeString("AM", marks.WedAM.ToString());
                        }
                        else
                        {
                            writer.WriteAttributeString("AM", string.Empty);
                        }
                        if (isSessionWorking(5))
                        {
                            writer.WriteAttributeString("PM", marks.WedPM.ToString());
                        }
                        else
                        {
                            writer.WriteAttributeString("PM", string.Empty);
                        }
                        writer.WriteEndElement();
                    }

                    if (isDayWorking(6))
                    {
                        writer.WriteStartElement("Mark");
                        if (isSessionWorking(6))
                        {
                            writer.WriteAttributeString("AM", marks.ThuAM.ToString());
                        }
                        else
                        {
                            writer.WriteAttributeString("AM", string.Empty);
                        }
                        if (isSessionWorking(7))
                        {
                            writer.WriteAttributeString("PM", marks.ThuPM.ToString());
                        }
                        else
                        {
                            writer.WriteAttributeString("PM", string.Empty);
                        }
                        writer.WriteEndElement();
                    }

                    if (isDayWorking(8))
                    {
                        writer.WriteStartElement("Mark");
                        if (isSessionWorking(8))
                        {
                            writer.WriteAttributeString("AM", marks.FriAM.ToString());
                        }
                        else
                        {
                            writer.WriteAttributeString("AM", string.Empty);
                        }
                        if (isSessionWorking(9))
                        {
                            writer.WriteAttributeString("PM", marks.FriPM.ToString());
                        }
                        else
                        {
                            writer.WriteAttributeString("PM", string.Empty);
                        }
                        writer.WriteEndElement();
                    }

                    if (isDayWorking(10))
                    {
                        writer.WriteStartElement("Mark");
                        if (isSessionWorking(10))
                        {
                            writer.WriteAttributeString("AM", marks.SatAM.ToString());
                        }
                        else
                        {
                            writer.WriteAttributeString("AM", string.Empty);
                        }
                        if (isSessionWorking(11))
                        {
                            writer.WriteAttributeString("PM", marks.SatPM.ToString());
                        }
                        else
                        {
                            writer.WriteAttributeString("PM", string.Empty);
                        }
                        writer.WriteEndElement();
                    }

                    if (isDayWorking(12))
                    {
                        writer.WriteStartElement("Mark");
                        if (isSessionWorking(12))
                        {
                            writer.WriteAttributeString("AM", marks.SunAM.ToString());
                        }
                        else
                        {
                            writer.WriteAttributeString("AM", string.Empty);
                        }
                        if (isSessionWorking(13))
                        {
                            writer.WriteAttributeString("PM", marks.SunPM.ToString());
                        }
                        else
                        {
                            writer.WriteAttributeString("PM", string.Empty);
                        }
                        writer.WriteEndElement();
                    }				    
				    
				    // The week-total Mark comes from the group record's own totals and is written
				    // whatever the pattern.
				    writer.WriteStartElement("Mark");
                    writer.WriteAttributeString("AM", marks.TotalAMAttribute.Value.ToString());
                    writer.WriteAttributeString("PM", marks.TotalPMAttribute.Value.ToString());
					writer.WriteEndElement();
				}
			}

			// Closes TotalMarks inside the enclosing BaseGroup.
			writer.WriteEndElement();
		}

		/// <summary>
        /// generateDaysAndPossibleSessions uses the working pattern for the selected scope to output the Day details along with information for each day such as Am and Pm and the Possible session marks 
        /// </summary>
        private void generateDaysAndPossibleSessions(XmlTextWriter writer)
		{
			// The running totals add up the possible marks of the working days only, and are used
			// for the "All Week" column.
			int[] intPossMarks = new int[2];
			int iPossAmTotal = 0;
			int iPossPmTotal =0;

            // The pattern must hold exactly 14 characters, two per day, before any Substring index
            // is used. Otherwise the whole Days element is omitted.
            if (m_CompositeWeekPattern != null && m_CompositeWeekPattern.WeeklyPattern.Length == 14)
			{
				writer.WriteStartElement("Days");
                
                if (isDayWorking(0))
                {
                    writer.WriteStartElement("Day");
                    writer.WriteAttributeString("Name", "Mon");
                    // returnPossibleSessionMarks uses its own day numbering, where Monday is 2
                    // through Saturday 7 and Sunday is 1. Pattern indices use 0 for Monday.
                    intPossMarks = returnPossibleSessionMarks(2);
                    iPossAmTotal = iPossAmTotal + intPossMarks[0];
                    iPossPmTotal = iPossPmTotal + intPossMarks[1];

                    if (isSessionWorking(0))
                    {
                        // The AM value is always added to the total above, even when this session
                        // is not working and its attribute is written empty.
                        writer.WriteAttributeString("AM", intPossMarks[0].ToString());
                    }
                    else
                    {
                        writer.WriteAttributeString("AM", string.Empty);
                    }
                    if (isSessionWorking(1))
                    {
                        writer.WriteAttributeString("PM", intPossMarks[1].ToString());
                    }
                    else
                    {
                        writer.WriteAttributeString("PM", string.Empty);
                    }
                    writer.WriteEndElement();
                }

                if (isDayWorking(2))
                {
                    writer.WriteStartElement("Day");
                    writer.WriteAttributeString("Name", "Tue");
                    intPossMarks = returnPossibleSessionMarks(3);
                    iPossAmTotal = iPossAmTotal + intPossMarks[0];
                    iPossPmTotal = iPossPmTotal + intPossMarks[1];

                    if (isSessionWorking(2))
                    {
                        writer.WriteAttributeString("AM", intPossMarks[0].ToString());
                    }
                    else
                    {
                        writer.WriteAttributeString("AM", string.Empty);
                    }
                    if (isSessionWorking(3))
                    {
                        writer.WriteAttributeString("PM", intPossMarks[1].ToString());
                    }
                    else
                    {
                        writer.WriteAttributeString("PM", string.Empty);
                    }
                    writer.WriteEndElement();
                }

                if (isDayWorking(4))
                {
                    writer.WriteStartElement("Day");
                    writer.WriteAttributeString("Name", "Wed");
                    intPossMarks = returnPossibleSessionMarks(4);
                    iPossAmTotal = iPossAmTotal + intPossMarks[0];
                    iPossPmTotal = iPossPmTotal + intPossMarks[1];

                    if (isSessionWorking(4))
                    {
                        writer.WriteAttributeString("AM", intPossMarks[0].ToString());
                    }
                    else
                    {
                        writer.WriteAttributeString("AM", string.Empty);
                    }
                    if (isSessionWorking(5))
                    {
                        writer.WriteAttributeString("PM", intPossMarks[1].ToString());
                    }
                    else
                    {
                        writer.WriteAttributeString("PM", string.Empty);
                    }
                    writer.WriteEndElement();
                }

                if (isDayWorking(6))
                {
                    writer.WriteStartElement("Day");
                    writer.WriteAttributeString("Name", "Thu");
                    intPossMarks = returnPossibleSessionMarks(5);
                    iPossAmTotal = iPossAmTotal + intPossMarks[0];
                    iPossPmTotal = iPossPmTotal + intPossMarks[1];

                    if (isSessionWorking(6))
                    {
                        writer.WriteAttributeString("AM", intPossMarks[0].ToString());
                    }
                    else
                    {
                        writer.WriteAttributeString("AM", string.Empty);
                    }
                    if (isSessionWorking(7))
                    {
                        writer.WriteAttributeString("PM", intPossMarks[1].ToString());
                    }
                    else
                    {
                        writer.WriteAttributeString("PM", string.Empty);
                    }
                    writer.WriteEndElement();
                }

                if (isDayWorking(8))
                {
                    writer.WriteStartElement("Day");
                    writer.WriteAttributeString("Name", "Fri");
                    intPossMarks = returnPossibleSessionMarks(6);
                    iPossAmTotal = iPossAmTotal + intPossMarks[0];
                    iPossPmTotal = iPossPmTotal + intPossMarks[1];

                    if (isSessionWorking(8))
                    {
                        writer.WriteAttributeString("AM", intPossMarks[0].ToString());
                    }
                    else
                    {
                        writer.WriteAttributeString("AM", string.Empty);
                    }
                    if (isSessionWorking(9))
                    {
                        writer.WriteAttributeString("PM", intPossMarks[1].ToString());
                    }
                    else
                    {
                        writer.WriteAttributeString("PM", string.Empty);
                    }
                    writer.WriteEndElement();
                }

                if (isDayWorking(10))
                {
                    writer.WriteStartElement("Day");
                    writer.WriteAttributeString("Name", "Sat");
                    intPossMarks = returnPossibleSessionMarks(7);
                    iPossAmTotal = iPossAmTotal + intPossMarks[0];
                    iPossPmTotal = iPossPmTotal + intPossMarks[1];

                    if (isSessionWorking(10))
                    {
                        writer.WriteAttributeString("AM", intPossMarks[0].ToString());
                    }
                    else
                    {
                        writer.WriteAttributeString("AM", string.Empty);
                    }
                    if (isSessionWorking(11))
                    {
                        writer.WriteAttributeString("PM", intPossMarks[1].ToString());
                    }
                    else
                    {
                        writer.WriteAttributeString("PM", string.Empty);
                    }
                    writer.WriteEndElement();
                }

                if (isDayWorking(12))
                {
                    writer.WriteStartElement("Day");
                    writer.WriteAttributeString("Name", "Sun");
                    // Sunday is looked up as day 1 in the possible-session numbering, though it
                    // comes last in the pattern.
                    intPossMarks = returnPossibleSessionMarks(1);
                    iPossAmTotal = iPossAmTotal + intPossMarks[0];
                    iPossPmTotal = iPossPmTotal + intPossMarks[1];

                    if (isSessionWorking(12))
                    {
                        writer.WriteAttributeString("AM", intPossMarks[0].ToString());
                    }
                    else
                    {
                        writer.WriteAttributeString("AM", string.Empty);
                    }
                    if (isSessionWorking(13))
                    {
                        writer.WriteAttributeString("PM", intPossMarks[1].ToString());
                    }
                    else
                    {
                        writer.WriteAttributeString("PM", string.Empty);
                    }
                    writer.WriteEndElement();
                }

				// When data is not shown as numbers, the summed totals are replaced by a fixed
				// 100. For example, days with 5 and 4 possible AM sessions would show 9 as numbers
				// and 100 otherwise.
				if (m_ReportParams.ShowDataAsNumbers != true)
				{
					iPossAmTotal = 100;
					iPossPmTotal = 100;
				}

				// total possible session marks
                writer.WriteStartElement("Day");
                // The "All Week" entry is written whenever the Days element is, and pairs with the
                // week-total Mark in every row.
                writer.WriteAttributeString("Name", "All Week");
                writer.WriteAttributeString("AM", iPossAmTotal.ToString());
                writer.WriteAttributeString("PM", iPossPmTotal.ToString());
                writer.WriteEndElement();

                // End of Days Node.
				writer.WriteEndElement();
			}
		}

		/// <summary>
        /// generateDayDetails uses the WeeklyPattern to write the Day XML used within the report to output am and pm breakdown for the scope selected
        /// </summary>
        private void generateDayDetails(XmlTextWriter writer)
		{
		    // The same 14-character check as generateDaysAndPossibleSessions, so DayDetails and
		    // Days are either both written or both skipped.
		    if (m_CompositeWeekPattern != null && m_CompositeWeekPattern.WeeklyPattern.Length == 14)
			{
				// Create "DayDetails" node.
				writer.WriteStartElement("DayDetails");
				
			    // Each working day adds one label pair, matching the Day entries written to Days.
			    if (isDayWorking(0))
			    {
                    writer.WriteStartElement("Day");
                    writer.WriteAttributeString("AM", "AM");
                    writer.WriteAttributeString("PM", "PM");
                    writer.WriteEndElement();
			    }

                if (isDayWorking(2))
                {
                    writer.WriteStartElement("Day");
                    writer.WriteAttributeString("AM", "AM");
                    writer.WriteAttributeString("PM", "PM");
                    writer.WriteEndElement();
                }

                if (isDayWorking(4))
                {
                    writer.WriteStartElement("Day");
                    writer.WriteAttributeString("AM", "AM");
                    writer.WriteAttributeString("PM", "PM");
                    writer.WriteEndElement();
                }

                if (isDayWorking(6))
                {
                    writer.WriteStartElement("Day");
                    writer.WriteAttributeString("AM", "AM");
                    writer.WriteAttributeString("PM", "PM");
                    writer.WriteEndElement();
                }

                if (isDayWorking(8))
                {
                    writer.WriteStartElement("Day");
                    writer.WriteAttributeString("AM", "AM");
                    writer.WriteAttributeString("PM", "PM");
                    writer.WriteEndElement();
                }

                if (isDayWorking(10))
                {
                    writer.WriteStartElement("Day");
                    writer.WriteAttributeString("AM", "AM");
                    writer.WriteAttributeString("PM", "PM");
                    writer.WriteEndElement();
                }

                if (isDayWorking(12))
                {
                    writer.WriteStartElement("Day");
                    writer.WriteAttributeString("AM", "AM");
                    writer.WriteAttributeString("PM", "PM");
                    writer.WriteEndElement();
                }

                // Written unconditionally as the label pair for the week-total column.
                writer.WriteStartElement("Day");
                writer.WriteAttributeString("AM", "AM");
                writer.WriteAttributeString("PM", "PM");
                writer.WriteEndElement();
                
                // End of DayDetails Node.
				writer.WriteEndElement();
			}
		}
	    
        /// <summary>
        /// Returns possible session marks broken down by day.
        /// </summary>
        private int[] returnPossibleSessionMarks(int dayoftheweek)
        {
            // Both values stay 0 when no summary has the requested day number, or when
            // m_PossibleSessions holds no entries.
            int[] values = new int[2];
			foreach (DayOfWeekSummary item in m_PossibleSessions.Value)
			{
			    // The summary's DayOfWeek is converted to an int and compared with the caller's
			    // number. The first match wins, and break ignores later entries for the same day.
			    if (dayoftheweek == System.Convert.ToInt32(item.DayOfWeek))
			    {
			        values[0] = item.AMPossible;
					values[1] = item.PMPossible;
			        break;
			    }
			}
			return values;
        }

        /// <summary>
        /// Returns whether a particular day is a working day.
        /// </summary>
        private bool isDayWorking(int dayofweek)
        {
            // A day starting at pattern index d counts as working if its AM (index d) or PM (index
            // d+1) is "S". For example, "XS" is working and "XX" is not. A null pattern means no
            // working days.
            if (m_CompositeWeekPattern != null && (m_CompositeWeekPattern.WeeklyPattern.Substring(dayofweek,1) == "S" || m_CompositeWeekPattern.WeeklyPattern.Substring(dayofweek + 1, 1) == "S"))
                return true;
            else
                return false;
        }

        /// <summary>
        /// Returns whether a particular session on a particular working day is a working session.
        /// </summary>
        private bool isSessionWorking(int session)
        {
            // A single session is working only when its own character is "S". Callers pass the
            // same index as the matching AM or PM value.
            if (m_CompositeWeekPattern != null && m_CompositeWeekPattern.WeeklyPattern.Substring(session, 1) == "S")
                return true;
            else
                return false;
        }
	    
        /// <summary>
        /// Writes the parameters used to run the provided report as XML.
        /// </summary>
        private void writeParameters(XmlTextWriter writer)
        {   
				writer.WriteStartElement("Parameter");
				// Dates are formatted day first, with two-digit day and month and a four-digit
				// year.
				writer.WriteAttributeString("StartDate", m_ReportParams.DateRange.StartDate.ToString("dd/MM/yyyy"));
				writer.WriteAttributeString("EndDate",m_ReportParams.DateRange.EndDate.ToString("dd/MM/yyyy"));
                writer.WriteAttributeString("Title", m_ReportParams.ReportTitle.ToString());
				writer.WriteAttributeString("ShowHouse", AttendanceCache.Instance.AtwSetup.ShowHouseAfterNameAttribute.ToString());
				writer.WriteAttributeString("Scope", m_ReportParams.DateRange.SelectedScope.Description.ToString());
				// Repeats the session-type label built at the start of GenerateXml. It is empty
				// when no session flag is set.
				writer.WriteAttributeString("ScopeSelected",sessions.ToString());
				writer.WriteEndElement();	
        }
	    
        /// <summary>
        /// Writes missing marks count to XML file
        /// </summary>
        private void writeMissingMarks(XmlTextWriter writer, int id)
        {
            // Writes the MissingMark attribute onto whichever element is currently open. It must
            // be called before that element gets any child.
            int count = 0;

            // Id 0 sums every missing-mark group. For example, groups with 3 and 2 missing marks
            // give MissingMark="5", and an empty collection gives "0".
            if (id == 0)
            {
                foreach (ATWReportGroup group in m_MissingMarks)
                {
                    count = count + group.MissingMarkCount;
                }

                writer.WriteAttributeString("MissingMark", count.ToString());
            }

            else
            {
                // For a base group, the count comes from the missing-mark group with the same ID.
                // With no match, no MissingMark attribute is written at all.
                foreach (ATWReportGroup group in m_MissingMarks)
                {
                    if (group.ID == id)
                    {
                        writer.WriteAttributeString("MissingMark", group.MissingMarkCount.ToString());
                    }
                }
            }
        }
    }
}
