/*
 * Builds a per-student attendance register as XML for an XSL stylesheet. Populate runs one stored
 * procedure with the date scope as XML, turns its result tables, read by fixed index, into entity
 * collections, and lays out one week column per period of each required day. GenerateXml then
 * writes the calendar weeks, the report parameters, each attendee's marks and summaries, the key
 * to codes and the week columns, so Populate has to run first. The week columns are shared state:
 * writing the first attendee's marks can set or clear their period column names before they are
 * written at the end. PredefinedReports records the stylesheet name that PredefinedReport loads,
 * so it has to be called first.
 */
using System;
using System.Collections;
using System.Data;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Xml;
using System.Xml.Xsl;

using SYMETRO.Entities;
using SYMETRO.XMLServices;

namespace SYMETRO.Processes
{
	/// <summary>
	///   <para> Process to create individual register reports. </para>
	/// </summary>
	/// This process performs a significant amount of logic including assembling a Register from 
	/// a series of timetable and marking based data.

    [ThirdPartyPublicationAttribute(ThirdPartyPublicationAttribute.enumType.AttendanceService)]
    class IndividualStudentReportProcess : ATWAbstractXMLReport
    {
        #region data members

        /// <summary>
        /// Stored procedure named in the DatabaseCommandAttribute on Populate.
        /// </summary>
        const string INDIVIDUAL_REGISTER_REPORT = "symetro.att_pix_Individual_Register_Report";

        /// <summary>
        /// Positions of the result tables in the DataSet the procedure returns. Populate reads
        /// tables only by these indexes, so each must match the order in which the procedure emits
        /// its result sets.
        /// </summary>
        const int TABLE_MAX_PERIODS_PER_DAY = 0;
        const int TABLE_ATTENDEES = 1;
        const int TABLE_LESSON_MARKS = 2;
        const int TABLE_PERIOD_SESSION_LINKS = 3;
        const int TABLE_CALENDAR_DATES = 4;
        const int TABLE_CALENDAR_MONTHS = 5;
        const int TABLE_DAYS_REQ_TO_ATTEND = 6;
        const int TABLE_SESSION_EVENTS = 7;
        const int TABLE_SESSION_MARKS = 8;
        const int TABLE_ATTENDANCE_YEAR = 9;
        const int TABLE_MISSING_MARKS_COUNT = 10;
        const int TABLE_LESSON_MARK_ANALYSIS = 11;
        const int TABLE_SESSION_MARK_ANALYSIS = 12;

        /// <summary>
        /// Only the first entry is read. Its MaxPeriods sets the number of period columns per
        /// required day and the number of slots in each day's marks array.
        /// </summary>
        protected MaxPeriodsPerDays maxPeriodsPerDays;
        /// <summary>
        /// Built from the first row of the attendance-year table and supplies the year start, end
        /// and description written as report parameters.
        /// </summary>
        ATWAttendanceYear attendanceYear;

		protected ATWReportAttendees       reportAttendees;
        PeriodSessionLinks                 periodSessionLinks;
        protected CalendarDates            calendarDates;
        protected CalendarWeeks            calendarWeeks;
        protected DaysReqdToAttends        daysReqdToAttends;
        LessonMarkAnalysiss	      lessonMarkAnalysiss;
        SessionMarkAnalysiss	  sessionMarkAnalysiss;
        /// <summary>
        /// Holds one column per period for each required day, in day order. writeMarks walks it in
        /// this order and moves the mark date forward each time the day changes. The first
        /// attendee's marks may set the PeriodColumnName values that GenerateXml writes last.
        /// </summary>
        protected StudentLessonMarkColumns weekCols;
        /// <summary>
        /// Lesson and session mark tables taken directly from the procedure's result. writeMarks
        /// filters them per person through DataViews.
        /// </summary>
        protected DataTable			  dtStudentLessonMarks;
        protected DataTable			  dtStudentSessionMarks;
        /// <summary>
        /// Holds the missing-mark counts, looked up by person ID in getMissingMarkCountforStudent.
        /// </summary>
        protected ATWReportGroups        reportGroups;

		/// <summary>
		/// Written as the ViewType report parameter. The constructor sets it to the lesson week
		/// view.
		/// </summary>
		private	string					_viewType;
		private	string					_date;
        protected LessonCodes            codes;
		private IndividualStudentReportParams _reportParams;
		/// <summary>
		/// Set by PredefinedReports. m_Reports is the resource file name that PredefinedReport
		/// loads, so it stays null until PredefinedReports runs.
		/// </summary>
		private string					 m_ReportNames;
		private string					 m_Reports;
        #endregion

        #region constructor

		public IndividualStudentReportProcess() 
		{
            // Fills the attendance cache first, because the next line reads the lesson codes from
            // it.
            AttendanceCacheProcess.Instance.PopulateAttendanceCache();

            codes= SYMETRO.Entities.AttendanceCache.Instance.LessonCodesWithSpecialChars;
			_viewType			= "Lesson Week View";
			// This is a direct cast, so a ReportParams object of another type throws here.
			// Populate reads the value again with as.
			_reportParams		= (IndividualStudentReportParams) this.ReportParams;
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Gets the report parameters then runs the stored procedure to retrieve this
        /// data and build entities from it. Also displays a message indicating that 
        /// working days are required for the period specified.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [DatabaseCommandCreator.DatabaseCommandAttribute(INDIVIDUAL_REGISTER_REPORT)]
        public override bool Populate()
        {			
			// Fill Entity objects with data
			_reportParams		= this.ReportParams as IndividualStudentReportParams;
            
			// The date range is reached through the base params type. A missing range stops the
			// report before any database work.
			DateRangeAndScope dateRangeAndScopeObject = ((ATWReportParams)_reportParams).DateRange;
			if (dateRangeAndScopeObject == null) 
			{
				throw new ArgumentNullException("Date range and scope is null");
			}
			// The whole date range and scope are passed to the procedure as one XML string.
			string scopeXML =  dateRangeAndScopeObject.ToXML().OuterXml;
			using (IDbCommand command = createDatabaseCommandFromAttribute())
			{
				command.CommandType = CommandType.StoredProcedure;
				// CommandTimeout is in seconds, so the procedure may run up to 500 seconds before
				// the command fails.
				command.CommandTimeout = 500;

				DatabaseCommandCreator.addCommandParameter( command, "@scope_xml", scopeXML ) ;

                // Passed as the text "1" or "0". When the flag is off, the analysis tables are not
                // read below.
                DatabaseCommandCreator.addCommandParameter(command, "@show_analysis", _reportParams.ShowAnalysis ? "1" : "0");

				using (DataSet dataSet = SYMETRO.Entities.Cache.CurrentDatabase.RetrieveDataSet(command))
				{
                    // Row 0 is read without a count check, so the procedure must return at least
                    // one attendance-year row or this line throws.
                    attendanceYear = new ATWAttendanceYear(dataSet.Tables[TABLE_ATTENDANCE_YEAR].Rows[0], InformationDomainEnum.ATWCache);

                    maxPeriodsPerDays = new MaxPeriodsPerDays(InformationDomainEnum.ATWCache);
                    maxPeriodsPerDays.Populate(dataSet.Tables[TABLE_MAX_PERIODS_PER_DAY]);

					// The collection is created even when its table is empty, so the Count checks
					// after the using block still work.
					reportAttendees	=	new ATWReportAttendees();
                    if (dataSet.Tables[TABLE_ATTENDEES].Rows.Count > 0)
                    {
                        reportAttendees.Populate(dataSet.Tables[TABLE_ATTENDEES], InformationDomainEnum.ATWCache);
                    }

                    dtStudentLessonMarks = new DataTable();
                    // The new DataTable from the line above is replaced at once. The field keeps
                    // the DataSet's own table, which writeMarks reads after this using block has
                    // ended.
                    dtStudentLessonMarks = dataSet.Tables[TABLE_LESSON_MARKS];

					periodSessionLinks	= new PeriodSessionLinks(InformationDomainEnum.ATWCache);
					periodSessionLinks.Populate(dataSet.Tables[TABLE_PERIOD_SESSION_LINKS]);

                    calendarDates = new CalendarDates(InformationDomainEnum.ATWCache);
                    calendarDates.Populate(dataSet.Tables[TABLE_CALENDAR_DATES]);

                    calendarWeeks = new CalendarWeeks(InformationDomainEnum.ATWCache);
                    calendarWeeks.Populate(dataSet.Tables[TABLE_CALENDAR_MONTHS]);

                    daysReqdToAttends = new DaysReqdToAttends(InformationDomainEnum.ATWCache);
					daysReqdToAttends.Populate(dataSet.Tables[TABLE_DAYS_REQ_TO_ATTEND]);

                    // Must run after maxPeriodsPerDays and daysReqdToAttends are filled, because
                    // the column layout is built from both.
                    CreateLessonMarkColumns();

                    dtStudentSessionMarks = new DataTable();
                    dtStudentSessionMarks = dataSet.Tables[TABLE_SESSION_MARKS];		

                    // When analysis is off or a table is empty, the matching collection is not
                    // replaced. On a fresh instance it stays null, and writeSummary then writes an
                    // empty summary element.
                    if (_reportParams.ShowAnalysis)
			        {
				        if (dataSet.Tables[TABLE_LESSON_MARK_ANALYSIS].Rows.Count > 0)
				        {
					        lessonMarkAnalysiss	= new LessonMarkAnalysiss();
                            lessonMarkAnalysiss.Populate(dataSet.Tables[TABLE_LESSON_MARK_ANALYSIS], InformationDomainEnum.ATWCache);
				        }
			        
				        if (dataSet.Tables[TABLE_SESSION_MARK_ANALYSIS].Rows.Count > 0)
				        {
					        sessionMarkAnalysiss = new SessionMarkAnalysiss();
					        sessionMarkAnalysiss.Populate(dataSet.Tables[TABLE_SESSION_MARK_ANALYSIS], InformationDomainEnum.ATWCache);
				        }
                    }

                    reportGroups = new ATWReportGroups();
                    // getMissingMarkCountforStudent later matches each group's ID to a person to
                    // read the count.
                    reportGroups.PopulateLessons(dataSet.Tables[TABLE_MISSING_MARKS_COUNT], InformationDomainEnum.ATWCache);

				}
			}
			// Both messages can be raised in one call. The method returns true only when there is
			// at least one working day and one attendee.
			if (calendarDates.Count == 0)
			{
				Cache.StatusMessage("No working days in the period selected", UserMessageEventEnum.UserMessage);
			}

			if (reportAttendees.Count == 0)
			{
				Cache.StatusMessage("No attendees exist for the selected period", UserMessageEventEnum.UserMessage);
			}

            return (reportAttendees.Count > 0 && calendarDates.Count > 0);

        }

        /// <summary>
        /// Finds the session mark row that belongs with a lesson period, using the
        /// period-to-session link for its event instance. It returns null when no session row
        /// matches.
        /// </summary>
        protected DataRow getSessionMark(int eventInstanceID, int personId, DataRowView[] arrSessionMarks, out bool isAfterLesson, ref string colName)
        {
            SYMETRO.Entities.PeriodSessionLink periodSessionLink;
            DataRow marksRow = null;
            isAfterLesson = false;

		    // When this event instance has no link, the method returns null and leaves colName
		    // unchanged.
		    periodSessionLink = periodSessionLinks.FindPeriodEventInstanceID(eventInstanceID);

		    if (periodSessionLink != null)
		    {
                // Takes the first session row that fits. A "PM" row matches whatever the link's
                // session is; any other row must have an am_pm equal to the link's SessionAMPM.
                // Example: link "AM" with rows ["AM"] returns that row, with isAfterLesson false
                // and colName "A".
                for (int i = 0; i <= arrSessionMarks.Length - 1; i++)
                {
                    marksRow = arrSessionMarks[i].Row;
                   
				    if ( marksRow["am_pm"].ToString() == "PM" )
				    {
                        // A PM row counts as coming after the lesson only when the link's session
                        // is "NN". colName becomes "P" for the session slot.
                        isAfterLesson = (periodSessionLink.SessionAMPM == "NN"); //L then PM
					    colName = "P";
					    break;
				    }
				    else if (marksRow["am_pm"].ToString() == periodSessionLink.SessionAMPM)
				    {
					    isAfterLesson = false; //PM then L
                        // colName "A" labels the session slot, which is placed before the lesson.
                        colName = "A";
					    break;
                    }
                    else
                    {
                        // Cleared so that a pass through all rows with no match returns null, not
                        // the last row examined.
                        marksRow = null;
                    }
                }
		    }

            return marksRow;
        }

        /// <summary>
        /// Example: with five required days and MaxPeriods 6, this adds 30 columns, each added with
        /// its period number 1 to 6 as text, in the order DayOfWeeks yields the days. The same
        /// MaxPeriods from maxPeriodsPerDays[0] is used for every day.
        /// </summary>
        protected virtual void CreateLessonMarkColumns()
        {
            //Populates the week col - report columns that dictate the order lesson mark codes appear on the report.
            weekCols = new StudentLessonMarkColumns(InformationDomainEnum.ATWCache);
            DayOfWeeks dayOfWeeks = new DayOfWeeks(InformationDomainEnum.ATWCache);


            weekCols.Clear();

            // Iterate through each system day of weeks
            foreach(SYMETRO.Entities.DayOfWeek dayOfWeek in dayOfWeeks )
            {
                // Check that we should even be interested in this day, if they dont have Monday - Friday timetables etc.
                if (daysReqdToAttends.IsDayRequired( dayOfWeek.SystemDOW ) )
                {
                    // its required, loop round for each period col, which is based on the maximum number of periods for the SDOW.
                    for (int i = 1; i <= maxPeriodsPerDays[0].MaxPeriods; i++)
                    {
                        weekCols.Add(i.ToString(), dayOfWeek.SystemDOW);
                        weekCols[i-1].PeriodColumnName = string.Empty;
                    }                    
                }
            }

            // Every column name is reset to empty, so writeMarks starts from blank names and fills
            // them from the first attendee's marks.
            foreach (StudentLessonMarkColumn weekCol in weekCols)
            {
                weekCol.PeriodColumnName = string.Empty;
            }
        }
        #endregion

        #region properties

        /// <summary>
        /// Returns collection of calendarWeeks.
        /// </summary>
        public CalendarWeeks  CalendarWeeks { get { return calendarWeeks; } }

		/// <summary>
		/// Stays null until Populate runs with ShowAnalysis on and a non-empty session analysis
		/// table.
		/// </summary>
		public SessionMarkAnalysiss SessionMarkAnalysiss
		{
			get
			{
				return sessionMarkAnalysiss;
			}
		}

		/// <summary>
		/// Stays null until Populate runs with ShowAnalysis on and a non-empty lesson analysis
		/// table.
		/// </summary>
		public LessonMarkAnalysiss LessonMarkAnalysiss
        {
			get
			{
				return lessonMarkAnalysiss;
			}
		}

		/// <summary>
		/// Returns collection of report attendees.
		/// </summary>

		public ATWReportAttendees ReportAttendees
		{
			get
			{
				return reportAttendees;
			}
		}

        /// <summary>
        /// Returns collection of weeks with lesson marks.
        /// </summary>
		public DataTable  StudentLessonMarks		{ get { return dtStudentLessonMarks; } }
		public DataTable  StudentSessionMarks      { get { return dtStudentSessionMarks;} }

		public ATWReportGroups ReportGroups
		{
			get
			{
				return reportGroups;
			}
		}
        #endregion

		#region ATWAbstractXMLReport

		/// <summary>
		/// Returns the single report name and records its stylesheet file name in m_Reports, which
		/// PredefinedReport needs.
		/// </summary>
		public override string[] PredefinedReports()
		{
			string[] reportList = null;
			m_ReportNames = null;
			m_Reports	  = null;

			m_ReportNames		= "Individual Register Report";
			m_Reports			= "IndividualRegisterReport.xsl";

			reportList			= new string[]{m_ReportNames};
			return reportList;
		}

		public string ViewType
		{
			get { return _viewType; }
			set { _viewType = value; }
		}
		/// <summary>
		/// Not set anywhere in this class. Whatever the caller assigns is written as the Date
		/// report parameter.
		/// </summary>
		public string Date
		{
			get { return _date; }
			set { _date = value; }
		}


		/// <summary>
		/// Returns the predefined report dependant on array index
		/// </summary>
		public override XslTransform  PredefinedReport(int iIndex)
		{
			// The stylesheet is the embedded resource named by m_Reports under the
			// SYMETRO.Processes.Reports prefix. It is loaded with no resolver and with the
			// assembly's evidence.
			Assembly assembly        = this.GetType().Assembly;
			Stream	reportStream     = assembly.GetManifestResourceStream("SYMETRO.Processes.Reports."+m_Reports);
			XslTransform xslTransform= new XslTransform();
			xslTransform.Load(new XmlTextReader(reportStream),null,assembly.Evidence);

			return xslTransform;
		}

		/// <summary>
		///  This is the main routine to structure the data as XML ready
		///  for stylesheet transformation. The hierarchy is defined here.
		/// </summary>
        public override void GenerateXml(XmlTextWriter writer)
		{
            // Add the calendar week headers - means can look up easily without looking in calender day to be efficent
            writer.WriteStartElement("CalendarWeeks");
            // Week headers come first. Each week's attributes are taken from the entity by
            // AttributeEntityWriter.
            foreach (CalendarWeek calendarWeek in calendarWeeks)
            {
                XmlReporter.AttributeEntityWriter(writer, "calendarWeek", calendarWeek);
            }
            writer.WriteEndElement(); // calendar Weeks


            // writeDataToXml must run before the week columns are written, because it can set or
            // clear their PeriodColumnName values while writing the first attendee.
            writeParameters(writer);
            writeDataToXml(writer);
            writeKeyCodes(writer);


            // Add the the week cols
            writer.WriteStartElement("WeekCols");
            foreach (StudentLessonMarkColumn weekCol in weekCols)
            {
                XmlReporter.AttributeEntityWriter(writer, "weekCol", weekCol);
            }
            writer.WriteEndElement(); // week cols
        }

		/// <summary>
		/// The session summary writes only the first analysis row for the person. The lesson
		/// summary writes each of the person's rows. Both elements are written, and they are empty
		/// when analysis data is absent.
		/// </summary>
		private void writeSummary(XmlTextWriter writer, int personID)
		{
            writer.WriteStartElement("SessionSummary");
			if(sessionMarkAnalysiss != null)
			{
				for (int analysis = 0; analysis < sessionMarkAnalysiss.Count; analysis++)
				{
					if (sessionMarkAnalysiss[analysis].PersonID == personID)
					{
						writer.WriteStartElement("Row");
						writer.WriteAttributeString("PersonID", sessionMarkAnalysiss[analysis].PersonID.ToString());
						writer.WriteAttributeString("PossibleAttendance", sessionMarkAnalysiss[analysis].PossibleAttendance.ToString());
						writer.WriteAttributeString("Attends", sessionMarkAnalysiss[analysis].Present.ToString());
						writer.WriteAttributeString("Authorised", sessionMarkAnalysiss[analysis].Authorised.ToString());
						writer.WriteAttributeString("Unauthorised", sessionMarkAnalysiss[analysis].Unauthorised.ToString());
						// One decimal place, so 87.26 is written as "87.3".
						writer.WriteAttributeString("Percent", sessionMarkAnalysiss[analysis].AttendancePercent.ToString("0.0"));
						writer.WriteEndElement(); // row
						break;
					}
				}
			}
			writer.WriteEndElement(); // summary

            // Becomes true after the person's first lesson row, so the scan stops at the next row
            // for someone else. This relies on a person's lesson rows being adjacent.
            bool personFound = false;

            writer.WriteStartElement("LessonSummary");
            if (lessonMarkAnalysiss != null)
            {
                for (int analysis = 0; analysis < lessonMarkAnalysiss.Count; analysis++)
                {
                    if (lessonMarkAnalysiss[analysis].PersonID == personID)
                    {
                        writer.WriteStartElement("Row");
                        writer.WriteAttributeString("PersonID", lessonMarkAnalysiss[analysis].PersonID.ToString());
                        writer.WriteAttributeString("Teacher", lessonMarkAnalysiss[analysis].TeacherName.ToString());
                        writer.WriteAttributeString("ClassDescription", lessonMarkAnalysiss[analysis].ClassDescription);
                        writer.WriteAttributeString("PossibleAttendance", lessonMarkAnalysiss[analysis].PossibleAttendance.ToString());
                        writer.WriteAttributeString("Attends", lessonMarkAnalysiss[analysis].Present.ToString());
                        writer.WriteAttributeString("Authorised", lessonMarkAnalysiss[analysis].Authorised.ToString());
                        writer.WriteAttributeString("Unauthorised", lessonMarkAnalysiss[analysis].Unauthorised.ToString());
                        writer.WriteAttributeString("Percent", lessonMarkAnalysiss[analysis].AttendancePercent.ToString("0.0"));
                        writer.WriteEndElement(); // row

                        personFound = true;
                    }

                    else if (personFound)
                    {
                        break;
                    }
                }
            }
            writer.WriteEndElement(); // summary
		}
        #endregion

		#region private methods

		protected void writeParameters(XmlTextWriter writer)
		{
			writer.WriteStartElement("Parameter");
			// Dates are written as day/month/four-digit year.
			writer.WriteAttributeString("AttYearStart",attendanceYear.AttYearStart.ToString("dd/MM/yyyy"));
            writer.WriteAttributeString("AttYearEnd", attendanceYear.AttYearEnd.ToString("dd/MM/yyyy"));
            writer.WriteAttributeString("YearDesc", attendanceYear.YearDesc);
			writer.WriteAttributeString("ViewType", _viewType);
			writer.WriteAttributeString("Date", _date);
            // Uses the same first entry that sizes the week columns and marks arrays.
            writer.WriteAttributeString("MaxPeriodsPerDay",maxPeriodsPerDays[0].MaxPeriods.ToString());
            writer.WriteAttributeString("ShowKeyToCodes", _reportParams.ShowKeyToCodes.ToString());
			writer.WriteAttributeString("ShowAnalysis", _reportParams.ShowAnalysis.ToString());
            writer.WriteAttributeString("ScopeType", ((ATWReportParams)_reportParams).DateRange.SelectedScope.Description);
            writer.WriteAttributeString("ReportTitle", ((SYMETRO.Entities.ATWReportParams)_reportParams).ReportTitle);
            writer.WriteAttributeString("ShowHouse", (AttendanceCache.Instance.AtwSetup.ShowHouseAfterName ? "T" : "F" ) );
            writer.WriteEndElement(); // parameter
        }
		
        protected void writeKeyCodes(XmlTextWriter xmlWriter)
        {
            // The whole KeyToCodes element is left out when the flag is off.
            if (ReportParams.ShowKeyToCodes)
            {
                xmlWriter.WriteStartElement("KeyToCodes");
                //work out how many codes there are that are valid for the time period
				int i = 0;
				// Valid codes are stored under keys 0, 1, 2 and so on, in the order that codes
				// enumerates them, so the keys are contiguous.
				Hashtable table = new Hashtable();

				foreach (LessonCode lessonCode in codes)
				{
					// Validity is checked against the report's start and end date values, passed
					// as strings.
					if (codes.isKeyToCodeValid(lessonCode,
											   this.ReportParams.DateRange.StartDateTimeAttribute.Value.ToString(), 
											   this.ReportParams.DateRange.EndDateTimeAttribute.Value.ToString()))
					{
						table.Add(i, lessonCode);
						i++;
					}
				}

				//i = number of codes for time period.
				int codeCount = Convert.ToInt32(Math.Ceiling(table.Count/3.0));
				for (i = 0; i < codeCount; i++)
				{
					xmlWriter.WriteStartElement("Keycode");
					xmlWriter.WriteStartElement("Key1");
					xmlWriter.WriteAttributeString("code", ((LessonCode)table[i]).ExternalCode.ToString());
					xmlWriter.WriteAttributeString("description", ((LessonCode)table[i]).ExternalDescriptionAttribute.Value);
					xmlWriter.WriteEndElement();

					// The second and third keys are left out when their index passes the last
					// stored code.
					if (table.ContainsKey(i+codeCount))
					{
						xmlWriter.WriteStartElement("Key2");
						xmlWriter.WriteAttributeString("code", ((LessonCode)table[i+codeCount]).ExternalCode.ToString());
						xmlWriter.WriteAttributeString("description", ((LessonCode)table[i+codeCount]).ExternalDescriptionAttribute.Value);
						xmlWriter.WriteEndElement();
					}
					if (table.ContainsKey(i+codeCount*2))
					{
						xmlWriter.WriteStartElement("Key3");
						xmlWriter.WriteAttributeString("code", ((LessonCode)table[i+codeCount*2]).ExternalCode.ToString());
						xmlWriter.WriteAttributeString("description", ((LessonCode)table[i+codeCount*2]).ExternalDescriptionAttribute.Value);
						xmlWriter.WriteEndElement();
					}
					xmlWriter.WriteEndElement();
				}
                xmlWriter.WriteEndElement(); // keyToCodes
            }
        }

		private void writeDataToXml(XmlTextWriter	writer)
		{
            // True only for the first attendee, so the week column names come from that attendee's
            // marks alone.
            bool updateWeekCol = true;
            writer.WriteStartElement("Attendees");

			for(int index =0; index < this.ReportAttendees.Count; index ++)
			{
				writer.WriteStartElement("StudentDetail");
                int personId = ((ATWAttendee)reportAttendees[index]).StudentIDAttribute.Value;
				writer.WriteAttributeString("PersonIDAttribute",				personId.ToString());
				writer.WriteAttributeString("ChosenNameAttribute",				((ATWAttendee)reportAttendees[index]).DisplayName);
				writer.WriteAttributeString("ForenameAttribute",				((ATWAttendee)reportAttendees[index]).Forename);
				writer.WriteAttributeString("SurnameAttribute",					((ATWAttendee)reportAttendees[index]).Surname);			
				writer.WriteAttributeString("LegalSurnameAttribute",			((ATWAttendee)reportAttendees[index]).LegalSurname);
				writer.WriteAttributeString("RegGroup",							((ATWAttendee)reportAttendees[index]).CurrentRegistrationGroup);
                // The count is 0 when the person has no missing-mark entry.
                writer.WriteAttributeString("Missing_Marks",                    getMissingMarkCountforStudent(personId).ToString());
				
				writeMarks(writer, personId, updateWeekCol);
				writeSummary(writer, personId);
				writer.WriteEndElement();

                updateWeekCol = false;
			}
            writer.WriteEndElement(); // Attendees
		}
		
		private void writeMarks(XmlTextWriter	writer, int attendeeID, bool updateWeekCol) 
		{
			// Used to map each raw mark to its external code.
			LessonCodes lessonCodes = AttendanceCacheProcess.Instance.GetLessonCodes();
            LessonCode code = null;

            writer.WriteStartElement("LessonWeekViewMarks");
            // Set when one column meets different non-empty names in different weeks. All names
            // are then cleared after the last week.
            bool useSinglePeriodCode = false;

			foreach (CalendarWeek calendarWeek in calendarWeeks)
            {
                writer.WriteStartElement("CalendarWeek");
                writer.WriteAttributeString("WeekStart", calendarWeek.WeekStart.ToString());
			
	            // The views are filtered to this person and sorted by date, so FindRows looks rows
	            // up by date. They are rebuilt for each week.
	            DataView studentLessonMarks = new DataView(this.dtStudentLessonMarks, "person_id = " + attendeeID, "period_date", DataViewRowState.CurrentRows);
                DataView studentSessionMarks = new DataView(this.dtStudentSessionMarks, "person_id = " + attendeeID, "session_date", DataViewRowState.CurrentRows);
			
                // Tracks the current day. It starts at the week start's day, so columns for that
                // day need no date change.
                System.DayOfWeek dayOfWeek = calendarWeek.WeekStart.DayOfWeek;
                
                DateTime markDate = calendarWeek.WeekStart;
                DataRowView[] arrLessonMarkRows = studentLessonMarks.FindRows(markDate);
                DataRowView[] arrSessionMarkRows = studentSessionMarks.FindRows(markDate);
			
                string[,] arrMarks = getMarksString(arrLessonMarkRows, arrSessionMarkRows);
                int iArrMarksPos = 0;

                foreach (StudentLessonMarkColumn weekCol in weekCols)
                {
                    // The date moves forward one day for each change of day among the columns. The
                    // days in weekCols are therefore expected to follow on from the week start one
                    // after another: a Monday start with Monday to Friday columns gives dates
                    // Monday to Friday.
                    if (weekCol.DayOfWeek != dayOfWeek)
                    {
                        markDate = markDate.AddDays(1);
                        dayOfWeek = weekCol.DayOfWeek;
                        
                        arrLessonMarkRows = studentLessonMarks.FindRows(markDate);
                        arrSessionMarkRows = studentSessionMarks.FindRows(markDate);
                        
                        arrMarks = getMarksString(arrLessonMarkRows, arrSessionMarkRows);
                        // Each day has MaxPeriods columns and its marks array has MaxPeriods
                        // slots, so the position restarts at 0 for each day and stays in range.
                        iArrMarksPos = 0;
                    }

					writer.WriteStartElement("WeekColumn");

					writer.WriteAttributeString("PeriodColumnNameAttribute", weekCol.PeriodColumnName);
					writer.WriteAttributeString("DayOfWeekNameAttribute", weekCol.DayOfWeekName);
					writer.WriteAttributeString("IDAttribute", weekCol.IDAttribute.Value.ToString());
					writer.WriteAttributeString("BandingAttribute", weekCol.BandingAttribute.Value); 

					// When the raw mark has an external code, that code is written. Otherwise the
					// raw mark is written as it is, including "" for empty slots and "+" for
					// merged lesson rows.
					code = lessonCodes.GetExternalCodeByCode(arrMarks[iArrMarksPos,0]);
					if (code != null)
					{
						writer.WriteAttributeString("AttendanceMark", code.ExternalCode.ToString());                  
					}
					else
					{
						writer.WriteAttributeString("AttendanceMark", arrMarks[iArrMarksPos,0]);     
					}        

					// Flag "L" gives LESSON; any other flag gives SESSION.
					writer.WriteAttributeString("PeriodTypeAttribute", (arrMarks[iArrMarksPos, 1] == "L") ? "LESSON" : "SESSION");

                    // Only non-empty marks of the first attendee name a column. Example: the
                    // Monday period 3 column takes "3" in the first week. If a later week gives
                    // "P" there, useSinglePeriodCode is set and every name is cleared after all
                    // weeks.
                    if (updateWeekCol && arrMarks[iArrMarksPos, 0] != "" && !useSinglePeriodCode)
                    {
                        if (weekCol.PeriodColumnName == String.Empty && !useSinglePeriodCode)
                        {
                            weekCol.PeriodColumnName = arrMarks[iArrMarksPos, 2];
                        }
                        else if (weekCol.PeriodColumnName != arrMarks[iArrMarksPos, 2])
                        {
                            useSinglePeriodCode = true;
                        }
                    }

					writer.WriteEndElement(); // weekColumn

                    iArrMarksPos++;
                }
                writer.WriteEndElement(); // calendarWeek
            }
            writer.WriteEndElement(); // lessonWeekViewMarks

            // Clearing happens after all weeks are written, so this attendee's XML keeps the names
            // already written. Only the WeekCols element written later sees the empty names.
            if (useSinglePeriodCode)
            {
                foreach (StudentLessonMarkColumn item in weekCols)
                {
                    item.PeriodColumnName = String.Empty;
                }
            }			
		}                                 

        /// <summary>
        /// Builds one day's slots as MaxPeriods rows of (mark, "L" or "S" flag, column name).
        /// Example: MaxPeriods 4 and two required lesson rows for events 10 and 11, with no colon
        /// in their descriptions, marks "/" and "N" and no matching session, give ("/","L","1"),
        /// ("N","L","2"), then ("","L","") twice.
        /// </summary>
        protected string[,] getMarksString(DataRowView[] arrLessonMarkRows, DataRowView[] arrSessionMarkRows)
        {
            string numText = "";
            
            string[,] arrMarks = new
                string[maxPeriodsPerDays[0].MaxPeriods, 3]; // 0 - mark, 1 - lesson/session flag, 2 - desc/col
            
            bool isAfterLesson = false;

		    int lessonRow = 0;
		    // numCounter counts the lessons placed. It supplies the fallback column name, and the
		    // session slot's name unless getSessionMark replaces it.
		    int numCounter = 1;
		
		    // arrMarks.Length is MaxPeriods times 3, so this visits each slot. lessonPos is also
		    // moved inside the loop.
		    for (int lessonPos = 0; lessonPos <= arrMarks.Length / 3 - 1; lessonPos++)
		    {
			    System.Data.DataRow markRow = null;
			    numText = numCounter.ToString();

			    if (lessonRow < arrLessonMarkRows.Length)
			    {
				    markRow = arrLessonMarkRows[lessonRow].Row;
			    }


			    // Past the last lesson row, the slot is filled as an empty lesson slot.
			    if (markRow == null)
			    {
                    arrMarks[lessonPos, 0] = "";
                    arrMarks[lessonPos, 1] = "L";
                    arrMarks[lessonPos, 2] = "";
				    lessonRow ++;
				
			    }
			    else 
			    {
                    string lessText = (string) markRow["event_description"];
                    // The text after the first ":" becomes the column name, so "X:3" gives "3".
                    // Without a colon, the lesson count is used.
                    int pos = lessText.IndexOf(":");
				    if (pos >= 0) 
				    {
					    lessText = lessText.Substring(pos + 1);
				    }
				    else
				    {
					    lessText = numCounter.ToString();
				    }

                    // A row with the same event instance as the previous row takes no new slot.
                    // The slot before gets "+", the row is consumed, and stepping lessonPos back
                    // makes the loop's increment return to the same slot for the next row.
                    if (lessonPos != 0 && (int)arrLessonMarkRows[lessonRow-1]["event_instance_id"] == (int)markRow["event_instance_id"])
				    {
					    arrMarks[lessonPos - 1, 0] = "+";
					    lessonRow ++;					
					    lessonPos --;
                    }
                    else
				    {
                        // numText goes in as the lesson count and comes back as "P" or "A" when a
                        // session row matches.
                        DataRow sessionMarkRow = getSessionMark((int)markRow["event_instance_id"], (int)markRow["person_id"], arrSessionMarkRows, out isAfterLesson, ref numText);


					    if (sessionMarkRow != null)
					    {
						    // A session mark takes a slot of its own, so lessonPos advances twice
						    // in this branch. A day's lessons plus their matched sessions need to
						    // fit in MaxPeriods slots.
						    if ( isAfterLesson )
						    {
                                // A lesson the student is not required to attend shows the
                                // no-lesson character instead of its mark.
                                if (!(bool)markRow["reqd_to_attend"]) 
                                {
                                    arrMarks[lessonPos, 0] = AttendanceCache.REPORT_CHARACTER_NO_LESSON_TIMETABLED;
                                }
                                else
                                {
                                    arrMarks[lessonPos, 0] = (string)markRow["mark"];
                                }

							    arrMarks[lessonPos, 1] = "L";
                                arrMarks[lessonPos, 2] = lessText;
							    lessonPos++;

                                arrMarks[lessonPos, 0] = (string)sessionMarkRow["mark"];
							    arrMarks[lessonPos, 1] = "S";
							    arrMarks[lessonPos, 2] = numText;
						    }
						    else
						    {
                                arrMarks[lessonPos, 0] = (string)sessionMarkRow["mark"];
							    arrMarks[lessonPos, 1] = "S";
							    arrMarks[lessonPos, 2] = numText;
							    lessonPos++;


                                if (!(bool)markRow["reqd_to_attend"])
                                {
                                    arrMarks[lessonPos, 0] = AttendanceCache.REPORT_CHARACTER_NO_LESSON_TIMETABLED;
                                }
                                else
                                {
                                    arrMarks[lessonPos, 0] = (string)markRow["mark"];
                                }
                            

							    arrMarks[lessonPos, 1] = "L";
                                arrMarks[lessonPos, 2] = lessText;
						    }
					    }
					    else
					    {
                            if (!(bool)markRow["reqd_to_attend"])
                            {
                                arrMarks[lessonPos, 0] = AttendanceCache.REPORT_CHARACTER_NO_LESSON_TIMETABLED;
                            }
                            else
                            {
                                arrMarks[lessonPos, 0] = (string)markRow["mark"];
                            }
                            
                            arrMarks[lessonPos, 1] = "L";
                            arrMarks[lessonPos, 2] = lessText;
					    }
                        // Moves to the next lesson row and lesson number once a lesson is placed,
                        // whether or not a session came with it.
                        lessonRow ++;
                        numCounter ++;
				    }
			    }
		    }

            return arrMarks;
        }

        /// <summary>
        /// Scans the groups in order and returns the first count whose ID equals the person, or 0
        /// when none does.
        /// </summary>
        protected int getMissingMarkCountforStudent(int personId)
        {
            int count = 0;
            for (int analysis = 0; analysis < this.reportGroups.Count; analysis++)
			{
				if (reportGroups[analysis].ID == personId)
				{
                    count = reportGroups[analysis].MissingMarkCount;
					break;
				}
			}

            return count;
        }
		#endregion
    }
}
