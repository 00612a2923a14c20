/*
 * Runs a stored procedure for today's register, loads its result tables into entity collections,
 * and writes them as XML for an embedded XSL stylesheet. The view type in the report parameters
 * picks the path. Populate routes to populateLessons or populateSessions, PredefinedReports picks
 * the stylesheet file, and GenerateXml writes either the session layout or the lesson layout. The
 * session layout is tutors and attendees with AM/PM mark attributes. The lesson layout is
 * parameters, column headers, then per-student period cells. Populate must run before
 * PredefinedReports and GenerateXml, and PredefinedReports before PredefinedReport, because
 * m_ReportParams and m_Reports are only set by those earlier calls. Column headers and mark cells
 * both walk Periods and use getLinkedSession, which keeps each cell under its column.
 */
using System;
using System.Reflection;
using System.Resources;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;
using SYMETRO.Entities;
using SYMETRO.Processes;
using SYMETRO.XMLServices;
using System.Data;
using System.Xml;
using System.Xml.Xsl;

namespace SYMETRO.Processes
{
	/// <summary>
	/// Populates the Todays register report and builds 
	/// its XML for transformation.
	/// </summary>

	internal class TodaysRegisterProcess : ATWAbstractXMLReport
	{
		#region Constants

		/// <summary>
		/// The stored procedure named here is bound to Populate through its DatabaseCommand
		/// attribute, and createDatabaseCommandFromAttribute builds the command from it.
		/// </summary>
		private const string LOAD_TODAYS_REGISTER_REPORT = "symetro.att_pix_todays_register_report";
		/// <summary>
		/// The one display name returned by PredefinedReports for both views; only the stylesheet
		/// file behind it changes with the view.
		/// </summary>
		private const string m_ReportNames	="Today's Register Report";
		/// <summary>
		/// Result-table positions when the lessons view is requested; populateLessons reads tables
		/// 0 to 7 at these indexes, so the procedure must return them in this order.
		/// </summary>
		private const int TABLE_TTDAY = 0;
		private const int TABLE_REG_TUTOR = 1;
		private const int TABLE_REPORT_ATTENDEES = 2;
		private const int TABLE_MARKS_SESSIONS = 3;
		private const int TABLE_MARKS_LESSONS = 4;
		private const int TABLE_PERIODS = 5;
		private const int TABLE_SESSIONS = 6;
		private const int TABLE_MAX_PERIODS = 7;
		/// <summary>
		/// AMPM codes compared with TTSession.AMPM and StudentSessionMark.AMPM; AM and PM also
		/// serve as the attribute names written by writeSessionMarks.
		/// </summary>
		private const string AM_SESSION = "AM";
		private const string PM_SESSION = "PM";
		private const string NN_SESSION = "NN";

		/// <summary>
		/// Result-table positions for the sessions view, which must return exactly EXPECTED_TABLES
		/// tables for populateSessions to load anything.
		/// </summary>
		private const int TABLE_TUTOR = 0;
		private const int TABLE_ATTENDEE = 1;
		private const int TABLE_MARK_SESSIONS = 2;

        private const int EXPECTED_TABLES = 3;
        #endregion

		#region Fields

		/// <summary>
		/// The entity to hold the parameter values used by this process.
		/// </summary>
		ATWReportParams atwReportParams;
		/// <summary>
		/// The entity fields stay null until Populate fills those the chosen view needs; ttDays,
		/// sessions, periods, maxPeriods and dtLessonMarks are only set in the lessons view.
		/// </summary>
		TTDays ttDays;
		ATWReportGroups atwReportGroups; 
		ATWReportAttendees atwReportAttendees;
		/// <summary>
		/// Raw session-mark table. The lessons view filters it per student in writeMarks, and the
		/// sessions view wraps it in m_SessionMarks.
		/// </summary>
		DataTable dtSessionMarks;
		DataTable dtLessonMarks;
		MaxPeriodsPerDays maxPeriods;
		TTSessions sessions; 
		TTPeriods periods;
		/// <summary>
		/// Set by Populate and read by PredefinedReports and GenerateXml, so those calls depend on
		/// Populate having run.
		/// </summary>
		TodaysRegisterReportParams m_ReportParams;
		StudentSessionMarks m_SessionMarks;
		/// <summary>
		/// Stylesheet file name chosen by PredefinedReports and read by PredefinedReport to build
		/// the resource name.
		/// </summary>
		string m_Reports;
		#endregion

		/// <summary>
		/// Constructor.
		/// </summary>
		public TodaysRegisterProcess()
		{
			// Makes the reporter produce UTF-16 output for this report.
			XmlReporter.XmlEncoding = System.Text.Encoding.Unicode;
			//We need these to ensure correct deserialization
			LookupCache.Populate();
			GroupCache.Populate();
		
		}

		#region Properties

		/// <summary>
		/// Each property returns its field as loaded by Populate, so entities the chosen view does
		/// not load read as null.
		/// </summary>
		public TTDays TTDays
		{
			get
			{
				return ttDays;
			}
		}

		public ATWReportGroups ATWReportGroups
		{
			get
			{
				return atwReportGroups;
			}
		}

		public ATWReportAttendees ATWReportAttendees
		{
			get
			{
				return atwReportAttendees;
			}
		}

		public TTPeriods Periods
		{
			get
			{
				return periods;
			}
		}

		public TTSessions Sessions
		{
			get
			{
				return sessions;
			}
		}

		public MaxPeriodsPerDays MaxPeriods
		{
			get
			{
				return maxPeriods;
			}
		}

		public DataTable LessonMarks
		{
			get
			{
				return dtLessonMarks;
			}
		}

		public DataTable SessionMarks
		{
			get
			{
				return dtSessionMarks;
			}
		}

		/// <summary>
		/// Set only by populateSessions, and only when the mark table has rows.
		/// </summary>
		public StudentSessionMarks SessionsMarks
		{
			get
			{
				return m_SessionMarks;
			}
		}
		#endregion
		/// <summary>
		/// Populates the entities of data required to build the correct
		/// XML.
		/// </summary>
        #region Populate
        [MethodImpl(MethodImplOptions.NoInlining)]
        [DatabaseCommandCreator.DatabaseCommand(LOAD_TODAYS_REGISTER_REPORT)]
        public override bool Populate()
        {
            bool hasData = false;
            string scopeXml = null;

            // Cast the atw report params to todays register report params
            // to allow access to the view type
            m_ReportParams = ReportParams as TodaysRegisterReportParams;

            // The sessions view writes straight into this scope, when there is one.
            DateRangeAndScope scope = m_ReportParams.DateRange;

            // The flag is set before the scope is serialised, so it travels inside @scope_xml to
            // the procedure.
            if (scope != null && m_ReportParams.ViewType == ViewTypeEnum.Sessions)
                scope.SessionsOnly = true;

            // With no scope, @scope_xml is passed as null.
            if (scope != null)
                scopeXml = scope.ToXML().OuterXml;

            using (IDbCommand cmd = createDatabaseCommandFromAttribute())
            {
                cmd.CommandType = CommandType.StoredProcedure;
                // IDbCommand timeouts are in seconds, so the procedure may run for up to 500
                // seconds.
                cmd.CommandTimeout = 500;

                // Kept so the writers can read ReportTitle from the base parameters.
                atwReportParams = ReportParams;

                DatabaseCommandCreator.addCommandParameter(cmd, "@scope_xml", scopeXml);
                // The view-type enum value itself is sent as @viewlessons, and the procedure
                // returns different table sets for each view.
                DatabaseCommandCreator.addCommandParameter(cmd, "@viewlessons", m_ReportParams.ViewType);

                // @tier_id is only added when a current tier exists; otherwise the parameter is
                // left off the command.
                if (GroupCache.CurrentTier != null)
                {
                    DatabaseCommandCreator.addCommandParameter(cmd, "@tier_id", GroupCache.CurrentTier.BaseGroupID);
                }

                DataSet ds = Cache.CurrentDatabase.RetrieveDataSet(cmd);

                // Only the Lessons view takes the lesson path; every other view value, Sessions
                // included, goes through populateSessions.
                if (m_ReportParams.ViewType == ViewTypeEnum.Lessons)
                {
                    hasData = populateLessons(ds);
                }
                else
                {
                    hasData = populateSessions(ds);
                }

                return hasData;
            }
        }
		#region methods
		// this method is used to populate sessions
		private bool populateSessions(DataSet data)
		{
			// A result with any table count other than three loads nothing. The return value then
			// reflects whatever the fields already held, which is false on a fresh instance.
			if (data.Tables.Count == EXPECTED_TABLES)
			{
				if (data.Tables[TABLE_TUTOR].Rows.Count > 0)
				{
					atwReportGroups = new ATWReportGroups();
					atwReportGroups.Populate(data.Tables[TABLE_TUTOR], InformationDomainEnum.VIEWING);
				}

				if (data.Tables[TABLE_ATTENDEE].Rows.Count > 0)
				{
					atwReportAttendees = new ATWReportAttendees();
					atwReportAttendees.Populate(data.Tables[TABLE_ATTENDEE], InformationDomainEnum.VIEWING);
				}

				if (data.Tables[TABLE_MARK_SESSIONS].Rows.Count > 0)
				{
					// The empty DataTable is replaced at once, so dtSessionMarks refers to the
					// table inside the returned DataSet.
					dtSessionMarks = new DataTable();
					dtSessionMarks = data.Tables[TABLE_MARK_SESSIONS];
					m_SessionMarks = new StudentSessionMarks(InformationDomainEnum.VIEWING);
					m_SessionMarks.Populate(dtSessionMarks);
				}
			}

			// True only when groups, attendees and marks are all set; for example, tutor and
			// attendee rows with an empty mark table give false.
			return ((atwReportGroups != null) && (atwReportAttendees != null) && (m_SessionMarks != null));
		}
		//this method is used to poulate lessons
		private bool populateLessons(DataSet data)
		{
			// Resource lookup for the localised error text used below.
			ResourceManager resourceManager = new ResourceManager("SYMETRO.Processes.AttendanceProcesses", Assembly.GetExecutingAssembly());
			string message = "";
			bool hasData = false;

			// The code below reads tables 0 to 7; this check only turns away a result with no
			// tables at all.
			if (data.Tables.Count < 1)
			{
				message = resourceManager.GetString("TABLE_COUNT");
				throw new InvalidOperationException(message);
			}

			//populate ttdays first
			if (data.Tables[TABLE_TTDAY].Rows.Count > 0)
			{
				// hasData depends only on whether a timetabled day came back; the remaining tables
				// are loaded either way.
				hasData = true;
				Cache.StatusMessage("", UserMessageEventEnum.Processing);
				ttDays = new TTDays(InformationDomainEnum.VIEWING);
				ttDays.Populate(data.Tables[TABLE_TTDAY]);
			}
			else
			{
				// With no timetabled day the status shows a message and Populate returns false,
				// though the other entities are still filled.
				Cache.StatusMessage("No time tabled day found.", UserMessageEventEnum.Processing);
			}

			atwReportGroups = new ATWReportGroups();
			// These populate calls run without row-count checks, so empty tables still produce
			// empty collections rather than nulls.
			atwReportGroups.Populate(data.Tables[TABLE_REG_TUTOR], InformationDomainEnum.VIEWING);

			atwReportAttendees = new ATWReportAttendees();
			atwReportAttendees.Populate(data.Tables[TABLE_REPORT_ATTENDEES], InformationDomainEnum.VIEWING);

			dtSessionMarks = new DataTable();
			dtSessionMarks = data.Tables[TABLE_MARKS_SESSIONS];
			dtLessonMarks = new DataTable();
			dtLessonMarks = data.Tables[TABLE_MARKS_LESSONS];

			sessions = new TTSessions(InformationDomainEnum.VIEWING);
			sessions.Populate(data.Tables[TABLE_SESSIONS]);
			
			periods = new TTPeriods(InformationDomainEnum.VIEWING);
			periods.Populate(data.Tables[TABLE_PERIODS]);
			
			// writeParameters reads only the first row of this collection for MaxPeriodsPerDay.
			maxPeriods = new MaxPeriodsPerDays(InformationDomainEnum.VIEWING);
			maxPeriods.Populate(data.Tables[TABLE_MAX_PERIODS]);

			return hasData;
		}
        #endregion
		//this method gets the report from the assembly.
		//
		// Because of the way the XmlReporter works, we need to define
		// our reports here as embedded resources (don't forget to change
		// the build action!)
		public override string[] PredefinedReports()
		{
            // Picks the embedded stylesheet for the view. It reads m_ReportParams, so Populate
            // must have run first.
            if (m_ReportParams.ViewType == ViewTypeEnum.Sessions)
            {
                m_Reports = "TodaysRegisterSessionReport.xsl";
            }
            else
            {
                m_Reports = "TodaysRegisterReport.xsl";
            }

			// Always a single report, so callers only ever pass index 0.
			string[] reportNames = new string[]{m_ReportNames};
			return reportNames;
		}
		//this method builds the xsl from the report name.
		public override XslTransform PredefinedReport(int iIndex)
		{
			//get the assembly
			Assembly theAssembly = this.GetType().Assembly;
			//get the stream from the assembly.
			Stream theStream = theAssembly.GetManifestResourceStream("SYMETRO.Processes.Reports." + m_Reports);
			//load the xslt
			XslTransform theSheet = new XslTransform();
			// The resource name is "SYMETRO.Processes.Reports." plus the file set by
			// PredefinedReports; iIndex is not used.
			theSheet.Load(new XmlTextReader(theStream), null, theAssembly.Evidence);

			return theSheet;
		}
        #region GenerateXml
        //this method generates the xml for the report.
        public override void GenerateXml(System.Xml.XmlTextWriter writer)
        {
            // The sessions view writes only Parameter and Tutors elements. The lessons view also
            // writes Columns between them, for its per-period grid.
            if (m_ReportParams.ViewType == ViewTypeEnum.Sessions)
            {
                // Generate XML for session view
                writeSessionInfo(writer);
                return;
            }

            //generate parameter info.
            writeParameters(writer);

            //generate column info.
            writeColumnHeaders(writer);

            //generate tutors information.
            writeTutors(writer);
        }

        /// <summary>
        /// Session layout: one Parameter element, then Tutors with nested Attendees.
        /// </summary>
        private void writeSessionInfo(XmlTextWriter writer)
        {
            writeSessionParameters(writer);
            writeSessionTutors(writer);
        }

        private void writeSessionTutors(XmlTextWriter writer)
        {
            // counter runs across groups and indexes each group's Supervisors list. The first
            // group uses Supervisors[0], the second Supervisors[1], and so on.
            int counter = 0;
            writer.WriteStartElement("Tutors");

            foreach (ATWReportGroup report in atwReportGroups)
            {
                writer.WriteStartElement("Tutor");
                writer.WriteAttributeString("BaseGroupID", report.ID.ToString());
                writer.WriteAttributeString("DisplayName", report.Supervisors[counter++].ChosenAbbreviatedName);
                // Written as-is here, while the lesson layout prefixes "Reg Group ".
                writer.WriteAttributeString("BaseGroupName", report.BaseGroupName);
                writeStudentSessionInfo(writer, report.ID);
                writer.WriteEndElement();
            }

            writer.WriteEndElement();
        }

        private void writeStudentSessionInfo(XmlTextWriter writer, int baseGroupID)
        {
            writer.WriteStartElement("Attendees");

            // The group lookup result is checked again on GroupID below, so only attendees whose
            // GroupID equals the tutor's group are written.
            ATWReportAttendees attendeesInGroup = atwReportAttendees.GetAttendeesForGroup(baseGroupID);
            foreach (ATWReportAttendee attendee in attendeesInGroup)
            {
                if (baseGroupID == attendee.GroupID)
                {
                    writer.WriteStartElement("Attendee");
                    writer.WriteAttributeString("StudentID", attendee.StudentIDAttribute.Value.ToString());
                    writer.WriteAttributeString("BaseGroupID", attendee.GroupID.ToString());
                    writer.WriteAttributeString("DisplayName", attendee.DisplayName);

                    // House is only added when the setup flag is on; the lesson layout always
                    // writes it and leaves the choice to the stylesheet via ShowHouse.
                    if (AttendanceCache.Instance.AtwSetup.ShowHouseAfterName == true)
                    {
                        writer.WriteAttributeString("House", attendee.House);
                    }

                    // Marks become attributes of the open Attendee element, so this must run
                    // before any child element is started and before WriteEndElement.
                    writeSessionMarks(writer, attendee.StudentIDAttribute.Value);
                    writer.WriteEndElement();
                }
            }

            writer.WriteEndElement();
        }

        /// <summary>
        /// Scans every session mark and writes an AM and a PM attribute for the student's matching
        /// rows, ignoring other AMPM values. It stops as soon as both have been written, and writes
        /// neither when the student has no marks.
        /// </summary>
        private void writeSessionMarks(XmlTextWriter writer, int id)
        {
            bool amAttributePresent = false;
            bool pmAttributePresent = false;

            foreach (StudentSessionMark sessionMark in m_SessionMarks)
            {
                if (sessionMark.PersonID == id)
                {
                    switch (sessionMark.AMPM)
                    {
                        case AM_SESSION:
                            writer.WriteAttributeString(AM_SESSION, sessionMark.Mark);
                            amAttributePresent = true;
                            break;
                        case PM_SESSION:
                            writer.WriteAttributeString(PM_SESSION, sessionMark.Mark);
                            pmAttributePresent = true;
                            break;
                    }

                    if (amAttributePresent && pmAttributePresent)
                    {
                        return;
                    }
                }
            }
        }

        //this method generates the report parameters for the xml.
        private void writeSessionParameters(System.Xml.XmlTextWriter writer)
        {
            writer.WriteStartElement("Parameter");
            writer.WriteAttributeString("ReportTitle", atwReportParams.ReportTitle);
            writer.WriteAttributeString("DateToday", DateTime.Today.ToString("dd/MM/yyyy"));
            // Writes the bool as "True" or "False", whereas writeParameters sends "T" or "F" for
            // the same setting.
            writer.WriteAttributeString("ShowHouse", AttendanceCache.Instance.AtwSetup.ShowHouseAfterName.ToString());
            writer.WriteEndElement();
        }

        //this method generates the report parameters for the xml.
        private void writeParameters(System.Xml.XmlTextWriter writer)
        {
            writer.WriteStartElement("Parameter");
            writer.WriteAttributeString("ReportTitle", atwReportParams.ReportTitle);

            writer.WriteAttributeString("DateToday", DateTime.Today.ToString("dd/MM/yyyy"));

            //exact teext to match is "Monday" rather than Monday (in database)"
            writer.WriteAttributeString("DayToday", DateTime.Today.DayOfWeek.ToString());

            // Only the first MaxPeriods row is used; the lessons result must contain at least one.
            writer.WriteAttributeString("MaxPeriodsPerDay", MaxPeriods[0].MaxPeriods.ToString());

            //send the pram to show the house are not
            writer.WriteAttributeString("ShowHouse", AttendanceCache.Instance.AtwSetup.ShowHouseAfterName ? "T" : "F");

            writer.WriteEndElement();
        }
        //this method outputs the column names for the lessons in the less or more flavour report.
        private void writeColumnHeaders(System.Xml.XmlTextWriter writer)
        {
            //Descpription can be something like - Period:6:1
            //We only want to exlcude 6, which is in the middle.
            writer.WriteStartElement("Columns");

            foreach (TTPeriod period in Periods)
            {
                //get the description
                string columnName = period.Description;
                // Keeps everything after the first colon. For "Period:6:1", IndexOf gives 6 and
                // Substring(7) yields "6:1". A description with no colon, or one starting with a
                // colon, falls back to PeriodNumber.
                int startIndex = columnName.IndexOf(":");

                if (startIndex > 0)
                {
                    columnName = (columnName.Substring(startIndex + 1)).ToString();
                }
                else
                {
                    columnName = period.PeriodNumber.ToString();
                }

                //get data to establish whether a coloumn is AM/PM/NN
                int periodId = period.EventID;
                // The linked session sets the layout. AM or PM gives one column labelled with that
                // code in place of the period name. NN gives the period name plus an NN column. No
                // session or any other code gives just the period name. writeMarks must follow the
                // same rules so the cells line up.
                TTSession session = getLinkedSession(periodId);

                if (session != null)
                {
                    if (session.AMPM == AM_SESSION || session.AMPM == PM_SESSION)
                    {
                        //one column for as
                        writer.WriteStartElement("Column");
                        writer.WriteString(session.AMPM);
                        writer.WriteEndElement();
                    }
                    else if (session.AMPM == NN_SESSION) //null, name
                    {
                        //show an additional column
                        //the existing column name is retained (eg first period of the day)
                        //and a second column with the AP value is added
                        writer.WriteStartElement("Column");
                        writer.WriteString(columnName);
                        writer.WriteEndElement();

                        writer.WriteStartElement("Column");
                        writer.WriteString(session.AMPM);
                        writer.WriteEndElement();

                        continue;
                    }
                }

                writer.WriteStartElement("Column");
                writer.WriteString(columnName);
                writer.WriteEndElement();
            }


            writer.WriteEndElement();
        }

        private void writeTutors(System.Xml.XmlTextWriter writer)
        {
            // Same running supervisor index as writeSessionTutors: group n reads Supervisors[n].
            int counter = 0;
            writer.WriteStartElement("Tutors");

            foreach (ATWReportGroup report in atwReportGroups)
            {
                writer.WriteStartElement("Tutor");
                writer.WriteAttributeString("BaseGroupID", report.ID.ToString());
                writer.WriteAttributeString("DisplayName", report.Supervisors[counter++].ChosenAbbreviatedName);
                // The lesson layout labels groups with a "Reg Group " prefix.
                writer.WriteAttributeString("BaseGroupName", "Reg Group " + report.BaseGroupName);
                writeAttendees(writer, report.ID);
                writer.WriteEndElement();
            }

            writer.WriteEndElement();
        }

        private void writeAttendees(System.Xml.XmlTextWriter writer, int baseGroupID)
        {
            writer.WriteStartElement("Attendees");
            ATWReportAttendees attendeesInGroup = atwReportAttendees.GetAttendeesForGroup(baseGroupID);
            foreach (ATWReportAttendee attendee in attendeesInGroup)
            {
                if (baseGroupID == attendee.GroupID)
                {
                    writer.WriteStartElement("Attendee");
                    writer.WriteAttributeString("StudentID", attendee.StudentIDAttribute.Value.ToString());
                    writer.WriteAttributeString("BaseGroupID", attendee.GroupID.ToString());
                    writer.WriteAttributeString("DisplayName", attendee.DisplayName);
                    // House is always written here; the stylesheet decides via the ShowHouse
                    // parameter.
                    writer.WriteAttributeString("House", attendee.House);
                    writeMarks(writer, attendee.StudentIDAttribute.Value);
                    writer.WriteEndElement();
                }
            }

            writer.WriteEndElement();
        }
		/// <summary>
		/// Linear scan returning the first session whose PeriodEventID matches, or null. It is
		/// called for each period of each student, so cost grows with periods times sessions times
		/// students.
		/// </summary>
		private TTSession getLinkedSession(int periodId)
		{
			foreach(TTSession session in Sessions)
			{
				if (session.PeriodEventID == periodId)
				{
					return session;
				}
			}

			return null;
		}
        private void writeMarks(System.Xml.XmlTextWriter writer, int studentID)
        {
            // Each view is filtered to this student and sorted on its key column, which is what
            // lets FindRows search by event_id and session_event_id below.
            DataView viewLessons = new DataView(dtLessonMarks, "person_id = " + studentID.ToString(), "event_id", DataViewRowState.CurrentRows);
            DataView viewSessions = new DataView(dtSessionMarks, "person_id = " + studentID.ToString(), "session_event_id", DataViewRowState.CurrentRows);
            writer.WriteStartElement("Periods");

            foreach (TTPeriod period in Periods)
            {
                //Get the mark for the lesson against this period
                int periodId = period.EventID;
                TTSession session = getLinkedSession(periodId);
                // All lesson rows for this student and period. The count decides between a single
                // mark and "+".
                DataRowView[] row = viewLessons.FindRows(periodId);
                // No row, or a row with reqd_to_attend false, gives the no-lesson character;
                // otherwise the row's mark text is used.
                bool requiredAttend = row.Length > 0 ? ((bool)row[0]["reqd_to_attend"]) : false;
                string tmpMark = row.Length > 0 ? row[0]["mark"].ToString() : "-";
                string valueMark = requiredAttend ? tmpMark : AttendanceCache.REPORT_CHARACTER_NO_LESSON_TIMETABLED;

                //if more than one students marked for the period show "+", for max periods flavour.
                if (row.Length > 1)
                {
                    valueMark = "+";
                }

                //chek if there is a session linked with it
                if (session != null)
                {
                    //check if mark got is for a session or not - it is for a session
                    int sessionId = session.SessionEventID;
                    DataRowView[] viewSessionRow = viewSessions.FindRows(sessionId);
                    // A missing session row gives the no-lesson character, while an empty mark on
                    // an existing row becomes "-".
                    string sessionMark = (viewSessionRow.Length > 0) ? viewSessionRow[0]["mark"].ToString() : AttendanceCache.REPORT_CHARACTER_NO_LESSON_TIMETABLED;
                    if (sessionMark == null || sessionMark == "")
                    {
                        //no mark has been specified against the given session
                        sessionMark = "-";
                    }

                    // Cells mirror writeColumnHeaders: AM and PM periods show only the session
                    // mark, while NN periods show the lesson mark and then the session mark.
                    if (session.AMPM == AM_SESSION || session.AMPM == PM_SESSION)
                    {
                        //we have one column to represent morning afternoon
                        writer.WriteStartElement("Period");
                        writer.WriteString(MarkCode(sessionMark));
                        writer.WriteEndElement();
                    }
                    else if (session.AMPM == NN_SESSION) // null, name
                    {
                        //we have a NN session we need to show two columns
                        writer.WriteStartElement("Period");
                        writer.WriteString(MarkCode(valueMark));
                        writer.WriteEndElement();

                        writer.WriteStartElement("Period");
                        writer.WriteString(MarkCode(sessionMark));
                        writer.WriteEndElement();

                        continue;
                    }
                }

                //we have a regular lesson.
                writer.WriteStartElement("Period");
                // Periods with no linked session, or with an unrecognised AMPM code, get just the
                // lesson mark.
                writer.WriteString(MarkCode(valueMark));
                writer.WriteEndElement();
            }

            writer.WriteEndElement();
        }
        // if the exportable flag is set for AM/PM to export shortnames, create
        // the corrent stuff
        public string MarkCode(string Mark)
        {
            LessonCode lc; // is a 'bad' way of working but it gets the 
            // job done
            LessonCodes lcs = AttendanceCache.Instance.LessonCodes;
            lc = lcs.GetExternalCodeByCode(Mark);

            if (lc != null)
            {
                return lc.ExternalCode.ToString();

            }
            else
            {
                return Mark;
            }

        }
        #endregion
    }
    #endregion
}
