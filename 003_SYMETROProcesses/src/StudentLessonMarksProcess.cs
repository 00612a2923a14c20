/*
 * Loads one student's lesson-level attendance from a stored procedure into eight entity
 * collections, lays the lessons out as a grid of numbered period columns for a day view and a week
 * view, and writes the chosen view as XML for an embedded XSLT report. Populate must run before
 * GenerateXml: it drops the previous collections, builds the columns from the maximum periods per
 * day and the required days, then walks the lesson marks and slots each one into the next free
 * column. AM/PM session marks are read from the shared StudentSessionMarksProcess singleton and
 * placed beside the lessons they belong to. ViewType picks which view PredefinedReports names and
 * GenerateXml writes. PredefinedReports sets the stylesheet resource that PredefinedReport later
 * loads, so it has to be called first.
 */
using System;
using System.Data;
using System.Xml;
using System.Data.SqlClient;
using System.Xml.Xsl;
using System.IO;
using System.Reflection;
using System.Collections;
using System.Runtime.CompilerServices;

using SYMETRO.Entities;
using SYMETRO.XMLServices;

namespace SYMETRO.Processes
{
	/// <summary>
	/// Used as a single shared object through Instance; the previous and current lesson fields hold
	/// loop state that CreateLessonViewMarks, isClash and getSessionMark share.
	/// </summary>
	public sealed class StudentLessonMarksProcess : AbstractProcess, SYMETRO.XMLServices.IXmlReport
	{
	// properties

		public static StudentLessonMarksProcess Instance
		{
			// Returns the object made by the static initializer of the instance field, so the
			// constructor (and its cache load) runs once, when the class is first used.
			get { return instance; }
		}
		/// <summary>
		/// This class reads the session process's studentSessionMarks, AttendanceYear, file name
		/// and comment flags, but never populates it, so that process has to hold data for the same
		/// student when this one is populated or written.
		/// </summary>
		public StudentSessionMarksProcess sessionMarksProcess = StudentSessionMarksProcess.Instance;


		#region constants

		/// <summary>
		/// Populate rejects any result with a different table count; the indices below are the
		/// positions of the stored procedure's result sets and must follow their order.
		/// </summary>
		public const int EXPECTED_TABLE_COUNT = 8;
		public const int TABLE_ATTENDANCE_SUMMARY = 0;
		public const int TABLE_MARK_SUMMARY = 1;
		public const int TABLE_MAX_PERIODS_PER_DAY = 2;
		public const int TABLE_LESSON_MARKS = 3;
		public const int TABLE_PERIOD_SESSION_LINKS = 4;
		public const int TABLE_CALENDAR_DATES = 5;
		/// <summary>
		/// This result set is loaded into calendarWeeks, which CreateLessonViewMarks indexes by
		/// date to find the week row.
		/// </summary>
		public const int TABLE_CALENDAR_MONTHS = 6;
		public const int TABLE_DAYS_REQ_TO_ATTEND = 7;
		#endregion

		// constructors

		/// <summary>
		/// Populates the attendance cache and creates the day and week view mark collections.
		/// </summary>
		public StudentLessonMarksProcess()
		{
            // The two view mark collections are made once here and cleared and refilled on each
            // Populate rather than replaced.
            AttendanceCacheProcess.Instance.PopulateAttendanceCache();
			this.studentLessonDayViewMarks = new StudentLessonViewMarks();
			this.studentLessonWeekViewMarks = new StudentLessonViewMarks();
		}

		// methods

		/// <summary>
		/// This method runs the stored procedure passing though the following parameters:
		/// studentID, todays_date . The corresponding stored procedure symetro.att_pix_StudentLessonMarks_Populate
		/// queries the database for datasets.
		/// </summary>
		/// <param name="studentId">int, passed as selection criteria to the datbase query.</param>
		/// <param name="todaysDate">DateTime To compare relative dates against.</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
        [DatabaseCommandCreator.DatabaseCommand("symetro.att_pix_StudentLessonMarks_Populate")]
		public void Populate(int studentId, DateTime todaysDate)
		{
			// The command text comes from the DatabaseCommand attribute on this method.
			using (IDbCommand dbCommand = createDatabaseCommandFromAttribute())
			{
				dbCommand.CommandType = CommandType.StoredProcedure;
				DatabaseCommandCreator.addCommandParameter(dbCommand, "@student_id", studentId);
				DatabaseCommandCreator.addCommandParameter(dbCommand, "@todays_date", todaysDate);

                // Old collections are dropped before the query, so if the query fails or the table
                // count is wrong they stay null instead of holding another student's data.
                DisposeObjects();

				using (DataSet dataSet = Cache.CurrentDatabase.RetrieveDataSet(dbCommand))
				{
					// Checked before any table is indexed, so a short result cannot be read at the
					// wrong position.
					if (dataSet.Tables.Count != EXPECTED_TABLE_COUNT)
					{
						throw new InvalidOperationException("Invalid number of tables returned from database.");
					}
                    attSummarys = new AttendanceSummarys(InformationDomainEnum.ATTENDANCE | InformationDomainEnum.PERSON | InformationDomainEnum.EVENT);
                    attSummarys.Populate(dataSet.Tables[TABLE_ATTENDANCE_SUMMARY]);

                    markSummarys = new MarkSummarys(InformationDomainEnum.ATTENDANCE | InformationDomainEnum.PERSON | InformationDomainEnum.EVENT);
					markSummarys.Populate(dataSet.Tables[TABLE_MARK_SUMMARY]);
                    
                    maxPeriodsPerDays = new MaxPeriodsPerDays(InformationDomainEnum.ATTENDANCE | InformationDomainEnum.PERSON | InformationDomainEnum.EVENT);
                    maxPeriodsPerDays.Populate(dataSet.Tables[TABLE_MAX_PERIODS_PER_DAY]);

                    studentLessonMarks = new StudentLessonMarks(InformationDomainEnum.ATTENDANCE | InformationDomainEnum.PERSON | InformationDomainEnum.EVENT);
					studentLessonMarks.Populate(dataSet.Tables[TABLE_LESSON_MARKS]);

                    periodSessionLinks = new PeriodSessionLinks(InformationDomainEnum.ATTENDANCE | InformationDomainEnum.PERSON | InformationDomainEnum.EVENT);
                    periodSessionLinks.Populate(dataSet.Tables[TABLE_PERIOD_SESSION_LINKS]);

                    calendarDates = new CalendarDates(InformationDomainEnum.ATTENDANCE | InformationDomainEnum.PERSON | InformationDomainEnum.EVENT);
                    calendarDates.Populate(dataSet.Tables[TABLE_CALENDAR_DATES]);

                    calendarWeeks = new CalendarWeeks(InformationDomainEnum.ATTENDANCE | InformationDomainEnum.PERSON | InformationDomainEnum.EVENT);
                    calendarWeeks.Populate(dataSet.Tables[TABLE_CALENDAR_MONTHS]);

                    daysReqdToAttends = new DaysReqdToAttends(InformationDomainEnum.ATTENDANCE | InformationDomainEnum.PERSON | InformationDomainEnum.EVENT);
					daysReqdToAttends.Populate(dataSet.Tables[TABLE_DAYS_REQ_TO_ATTEND]);
				}
				// Columns must exist before view marks are built, because CreateLessonViewMarks
				// looks up every cell in dayCols and weekCols.
				this.CreateLessonMarkColumns();
                this.CreateLessonViewMarks();
            }
        }

		/// <summary>
		/// Empties the two summary collections and sets all eight loaded references to null;
		/// dayCols, weekCols and the view mark collections are rebuilt later in Populate and are
		/// not touched here.
		/// </summary>
		private void DisposeObjects()
		{
            if (attSummarys != null)
            {
                attSummarys.Value.Clear();
                attSummarys = null;
            }

            if (markSummarys != null)
            {
                markSummarys.Value.Clear();
                markSummarys = null;
            }

            if (maxPeriodsPerDays != null)
            {
                maxPeriodsPerDays = null;
            }

            if (studentLessonMarks != null)
            {
                studentLessonMarks = null;
            }

            if (periodSessionLinks != null)
            {
                periodSessionLinks = null;
            }

            if (calendarDates != null)
            {
                calendarDates = null;
            }

            if (calendarWeeks != null)
            {
                calendarWeeks = null;
            }

            if (daysReqdToAttends != null)
            {
                daysReqdToAttends = null;
            }
		}

		/// <summary>
		/// Walks the lesson marks in the order returned and gives each a column: the day view uses
		/// a running count on the date, the week view a running count on the weekday inside its
		/// week row. A linked session mark takes its own column once per AM/PM per date, placed
		/// after the lesson when isAfterLesson is set and before it otherwise. The first label
		/// recorded for each column becomes its heading.
		/// </summary>
		private void CreateLessonViewMarks()
		{
			this.studentLessonDayViewMarks.Clear();
			this.studentLessonWeekViewMarks.Clear();
            StudentLessonMarkColumn colDay = null;
            StudentLessonMarkColumn colWeek = null;
			CalendarDate calendarDate = null;
			CalendarWeek currentMarksRow = null;
			// Keys are the session's AMPM text followed by the short date, so each AM or PM
			// session is placed at most once per date however many lessons link to it.
			Hashtable htDay= new Hashtable();
			Hashtable htWeek = new Hashtable();
			// htAMPMcol and htWeek keep the first label written for each day and week column;
			// later labels for the same column are ignored.
			Hashtable htAMPMcol = new Hashtable();
			foreach( StudentLessonMark lessonMark in this.studentLessonMarks)
			{
				this.updateExceptionalCircumstance(lessonMark);

				this.currentLessonMark = lessonMark;
				// Keeps the text after the first colon, or after the first space if there is no
				// colon: "P1:Maths" and "P1 Maths" both give "Maths", "A:B:C" gives "B:C", and
				// "Maths" stays as it is.
				string periodDesc_printable = this.currentLessonMark.EventDesc;
				int j = periodDesc_printable.IndexOf(':');
				if (j < 0)
				{
					j = periodDesc_printable.IndexOf(' ');
				}
				if (j >= 0)
				{
					periodDesc_printable = periodDesc_printable.Substring(j + 1);
				}

				// find the current calendar date
				if( calendarDate == null ||  calendarDate.Date != currentLessonMark.PeriodDate)
				{
					// A new date clears previousLessonMark, so the clash check only compares
					// lessons on the same date; when the lookup gives null, nothing is added for
					// this mark.
					previousLessonMark = null;
					calendarDate =  this.calendarDates[this.currentLessonMark.PeriodDate];
				}

				bool isAfterLesson =false;
				System.DayOfWeek dow = this.currentLessonMark.PeriodDate.DayOfWeek;

				// Looked up before the clash check below; getSessionMark itself returns null on a
				// clash.
				StudentSessionMark	sessionMark = getSessionMark(this.currentLessonMark.EventInstanceID, out isAfterLesson);
				if( calendarDate != null)
				{
					currentMarksRow = calendarWeeks[calendarDate.Date];

					// On a clash the previous colDay and colWeek are kept, so the repeated lesson
					// shares the column of the one before it instead of using up a new one.
					if(  ! this.isClash() )
					{
						// The counter returned by IncCount is used as the column key, matching the
						// "1" to MaxPeriods keys made in CreateLessonMarkColumns; the week key
						// also needs the weekday.
						colDay = dayCols[calendarDate.IncCount().ToString()];
						colWeek = weekCols[dow, currentMarksRow.dayOfWeeks.IncCount(dow).ToString()];
					}

					if(sessionMark != null)
					{
						//if session exist, should update lesson colum with "am/pm"
						if(isAfterLesson)
						{
							// After-lesson case: the lesson fills the current column and the
							// session, if not yet placed, takes the next one.
							if( this.currentLessonMark.ReqdToAttend)
							{
								this.studentLessonDayViewMarks.Add(currentLessonMark,StudentLessonViewMark.PeriodType.LESSON, calendarDate, colDay, InformationDomainEnum.ATTENDANCE | InformationDomainEnum.PERSON | InformationDomainEnum.EVENT);
								this.studentLessonWeekViewMarks.Add(currentLessonMark,StudentLessonViewMark.PeriodType.LESSON, currentMarksRow, colWeek, InformationDomainEnum.ATTENDANCE | InformationDomainEnum.PERSON | InformationDomainEnum.EVENT);
							}

							if ( colDay != null && !htAMPMcol.Contains(colDay))
							{
								htAMPMcol.Add(colDay, periodDesc_printable );
							}

							if ( colWeek != null && !htWeek.Contains(colWeek))
							{
								htWeek.Add(colWeek, periodDesc_printable );
							}
						
							// A fresh column is taken even when the session is not in use, so that
							// column stays empty but keeps its place in the grid.
							string htKeyValue = sessionMark.AMPM + calendarDate.Date.ToShortDateString();
							if( !htDay.Contains(htKeyValue) )
							{
								htDay.Add(htKeyValue, null);
								colDay = dayCols[calendarDate.IncCount().ToString()];
								colWeek = weekCols[dow, currentMarksRow.dayOfWeeks.IncCount(dow).ToString()];
								if( sessionMark.SessionInUse)
								{
									this.studentLessonDayViewMarks.Add(sessionMark, StudentLessonViewMark.PeriodType.SESSION, calendarDate, colDay, InformationDomainEnum.ATTENDANCE | InformationDomainEnum.PERSON | InformationDomainEnum.EVENT);
									this.studentLessonWeekViewMarks.Add(sessionMark, StudentLessonViewMark.PeriodType.SESSION, currentMarksRow, colWeek, InformationDomainEnum.ATTENDANCE | InformationDomainEnum.PERSON | InformationDomainEnum.EVENT);
								}
							}
						}
						else
						{
							// Before-lesson case: the session fills the current column, which is
							// labelled with its AM/PM text, and the lesson then moves to a new
							// column; if the session was already placed, the lesson keeps the
							// current column.
							string htKeyValue = sessionMark.AMPM +calendarDate.Date.ToShortDateString();
							if( !htDay.Contains(htKeyValue) )
							{
								htDay.Add(htKeyValue, null);
								if( sessionMark.SessionInUse)
								{
									this.studentLessonDayViewMarks.Add(sessionMark, StudentLessonViewMark.PeriodType.SESSION, calendarDate, colDay, InformationDomainEnum.ATTENDANCE | InformationDomainEnum.PERSON | InformationDomainEnum.EVENT);
									this.studentLessonWeekViewMarks.Add(sessionMark, StudentLessonViewMark.PeriodType.SESSION, currentMarksRow, colWeek, InformationDomainEnum.ATTENDANCE | InformationDomainEnum.PERSON | InformationDomainEnum.EVENT);
								}

								if ( colDay != null && !htAMPMcol.Contains(colDay))
								{
									htAMPMcol.Add(colDay, sessionMark.AMPM );
								}
								if ( colWeek != null && !htWeek.Contains(colWeek))
								{
									htWeek.Add(colWeek, sessionMark.AMPM );
								}
								colDay = dayCols[calendarDate.IncCount().ToString()];
								colWeek = weekCols[dow, currentMarksRow.dayOfWeeks.IncCount(dow).ToString()];
							}

							if( this.currentLessonMark.ReqdToAttend)
							{
								this.studentLessonDayViewMarks.Add(currentLessonMark,StudentLessonViewMark.PeriodType.LESSON, calendarDate, colDay, InformationDomainEnum.ATTENDANCE | InformationDomainEnum.PERSON | InformationDomainEnum.EVENT);
								this.studentLessonWeekViewMarks.Add(currentLessonMark,StudentLessonViewMark.PeriodType.LESSON, currentMarksRow, colWeek, InformationDomainEnum.ATTENDANCE | InformationDomainEnum.PERSON | InformationDomainEnum.EVENT);
							}
							if ( colDay != null && !htAMPMcol.Contains(colDay))
							{
								htAMPMcol.Add(colDay, periodDesc_printable );
							}
							if ( colWeek != null && !htWeek.Contains(colWeek))
							{
								htWeek.Add(colWeek,periodDesc_printable );
							}
						}
					}
					else
					{
						// No linked session: the lesson is shown only if the student was required
						// to attend, but its column is labelled either way.
						if( this.currentLessonMark.ReqdToAttend)
						{
							this.studentLessonDayViewMarks.Add(currentLessonMark,StudentLessonViewMark.PeriodType.LESSON, calendarDate, colDay, InformationDomainEnum.ATTENDANCE | InformationDomainEnum.PERSON | InformationDomainEnum.EVENT);
							this.studentLessonWeekViewMarks.Add(currentLessonMark,StudentLessonViewMark.PeriodType.LESSON, currentMarksRow, colWeek, InformationDomainEnum.ATTENDANCE | InformationDomainEnum.PERSON | InformationDomainEnum.EVENT);
						}
						if ( colDay != null && !htAMPMcol.Contains(colDay))
						{
							htAMPMcol.Add(colDay, periodDesc_printable );
						}
						if ( colWeek != null && !htWeek.Contains(colWeek))
						{
							htWeek.Add(colWeek,periodDesc_printable );
						}
					}
				}
				// Set even when no calendar date was found, so the next mark's clash check
				// compares against this one.
				this.previousLessonMark = this.currentLessonMark;
			}

			// Labels are applied after the loop; day columns are shared by all dates, so a heading
			// comes from whichever mark reached that column first.
			foreach(StudentLessonMarkColumn col in htAMPMcol.Keys)
			{
				string periodDescription = (string)htAMPMcol[col];
				col.PeriodColumnName = periodDescription;
			}

			foreach(StudentLessonMarkColumn col in htWeek.Keys)
			{
				string periodDescription = (string)htWeek[col];
				col.PeriodColumnName = periodDescription;
			}
       	}

		/// <summary>
		/// Returns null when the event instance has no period-session link, on a clash, or when the
		/// session process has no marks. Otherwise it scans the session marks on the link's date
		/// and stops at the first match. A PM session against an "NN" link counts as after the
		/// lesson; otherwise the AM/PM text must be equal.
		/// </summary>
		private StudentSessionMark getSessionMark(int eventInstanceID, out bool isAfterLesson)
		{
			PeriodSessionLink periodSessionLink;
			StudentSessionMark sessionMark = null;
			isAfterLesson = false;

			periodSessionLink =  periodSessionLinks.FindPeriodEventInstanceID(eventInstanceID);
			if(periodSessionLink !=null)
			{
				if (! this.isClash() && this.sessionMarksProcess.studentSessionMarks != null)
				{
					foreach(StudentSessionMark studentSessionMark in sessionMarksProcess.studentSessionMarks)
					{
                        if( studentSessionMark.SessionDate.Equals(periodSessionLink.CalendarDate))
						{
							// Checked before the equality test, so a PM mark on a date with an
							// "NN" link is always taken as after the lesson.
							if( studentSessionMark.AMPM == "PM" && periodSessionLink.SessionAMPM =="NN")
							{
								isAfterLesson=true;
								sessionMark = studentSessionMark;
								break;
							}
							if( studentSessionMark.AMPM == periodSessionLink.SessionAMPM)
							{
								isAfterLesson=false;
								sessionMark = studentSessionMark;
								break;
							}
						}
					}
				}
			}
			return sessionMark;
		}

		/// <summary>
		/// True only when previous and current marks both exist and share both PersonID and
		/// EventInstanceID.
		/// </summary>
		private bool isClash()
		{
			bool clash = false;
			if( this.previousLessonMark != null && this.currentLessonMark != null )
			{
				clash = ( this.previousLessonMark.PersonID == this.currentLessonMark.PersonID ) & ( this.previousLessonMark.EventInstanceID == this.currentLessonMark.EventInstanceID);
			}
			return clash;

		}

		/// <summary>
		/// Builds day columns keyed "1" to MaxPeriods from the first row of maxPeriodsPerDays, and
		/// one such set of week columns for each required weekday: with MaxPeriods 6 and five
		/// required days there are 6 day columns and 30 week columns. That first row must exist.
		/// </summary>
		private void CreateLessonMarkColumns()
		{
			this.dayCols = new StudentLessonMarkColumns(InformationDomainEnum.ATTENDANCE | InformationDomainEnum.PERSON | InformationDomainEnum.EVENT);
			this.weekCols = new StudentLessonMarkColumns(InformationDomainEnum.ATTENDANCE | InformationDomainEnum.PERSON | InformationDomainEnum.EVENT);
			// A local list of weekdays is used here; the public dayOfWeeks field is not filled.
			DayOfWeeks _dayOfWeeks = new DayOfWeeks(InformationDomainEnum.ATTENDANCE | InformationDomainEnum.PERSON | InformationDomainEnum.EVENT);

			this.dayCols.Clear();
			this.weekCols.Clear();

			for(int i=1 ; i<=this.maxPeriodsPerDays[0].MaxPeriods ; i++)
			{
				this.dayCols.Add(i.ToString());
			}


            foreach (SYMETRO.Entities.DayOfWeek dayOfWeek in _dayOfWeeks)
			{
                if (this.daysReqdToAttends.IsDayRequired(dayOfWeek.SystemDOW))
				{
					for(int i=1 ; i<=this.maxPeriodsPerDays[0].MaxPeriods ; i++)
					{
                        this.weekCols.Add(i.ToString(), dayOfWeek.SystemDOW);
					}
				}
			}
		}

		/// <summary>
		/// Acts only when ExceptionalCircumstances has been set and the mark holds the
		/// exceptional-circumstance code. It appends the description of each circumstance whose
		/// date range contains the mark's event date. A range from AM to PM, or from PM to AM,
		/// matches any session; AM to AM or PM to PM matches only marks linked to that same session
		/// type.
		/// </summary>
		private void updateExceptionalCircumstance(StudentLessonMark mark)
		{
			if(exceptionalCircumstances == null || mark.Mark != AttendanceCache.STR_EXCEPTIONAL_CIRCUMSTANCE_CODE)
				return;

			foreach(ExceptionalCircumstance ec in exceptionalCircumstances)
			{
				//see if the mark's date falls within the exceptional circumstance
				if(mark.EventStart.Date >= ec.StartDate.Date && mark.EventStart.Date <= ec.EndDate.Date)
				{
					string	startCode = ec.StartSessionTypeAttribute.Value.Code;
					string	endCode = ec.EndSessionTypeAttribute.Value.Code;

					if( startCode == "AM" && endCode == "PM" || 
						startCode == "PM"&& endCode == "AM" ||	
						startCode == "AM" && endCode == "AM" && mark.LinkedSessionType == "AM" ||
						startCode == "PM" && endCode == "PM" && mark.LinkedSessionType == "PM")
					{
						// Descriptions are separated by a newline, so two matching circumstances
						// give "first\nsecond".
						if(!string.IsNullOrEmpty(mark.ExceptionalCircumstanceDescription.Value))
						{
							mark.ExceptionalCircumstanceDescription.Value += "\n";
						}
						mark.ExceptionalCircumstanceDescription.Value += ec.Description;
					}
				}
			}
		}
		#region Public Properties
		/// <summary>
		/// Kept as fields so isClash and getSessionMark can see the loop's current and previous
		/// marks.
		/// </summary>
		private StudentLessonMark previousLessonMark;
		private StudentLessonMark currentLessonMark;
		public AttendanceSummarys attSummarys;
		public MarkSummarys markSummarys;

		public MaxPeriodsPerDays maxPeriodsPerDays;
		private StudentLessonMarks studentLessonMarks;
		public StudentLessonViewMarks studentLessonDayViewMarks;
		public StudentLessonViewMarks studentLessonWeekViewMarks;
		public PeriodSessionLinks  periodSessionLinks;
		public CalendarDates calendarDates;
		public CalendarWeeks calendarWeeks;
        public DayOfWeeks dayOfWeeks;
        public StudentLessonMarkColumns dayCols;
        public StudentLessonMarkColumns weekCols;
        public DaysReqdToAttends daysReqdToAttends;
		/// <summary>
		/// Only "Lesson Day View" and "Lesson Week View" select a report and a view in the methods
		/// below.
		/// </summary>
		private string _viewType, _date;
		private bool showLessonComments, showLessonStatComments;
		
		public string ViewType
		{
			get 
			{ 
				return this._viewType; 
			} 
			set                         
			{ 
				this._viewType = value; 
			}
		}
		/// <summary>
		/// Set by PredefinedReports together with m_Reports.
		/// </summary>
		private string m_ReportNames;
        /// <summary>
        /// Called at the start of GenerateXml when set, before any XML is written.
        /// </summary>
        public SaveChartToFileDelegate _delegateChart;
		public string Date
		{
			get 
			{ 
				return this._date; 
			} 
			set                         
			{ 
				this._date = value; 
			}
		}

		/// <summary>
		/// set and return ExceptionalCircumstances table to display out.
		/// </summary>
		private ExceptionalCircumstances exceptionalCircumstances;
		public ExceptionalCircumstances ExceptionalCircumstances
		{
			get 
			{ 
				return this.exceptionalCircumstances; 
			} 
			set                         
			{ 
				this.exceptionalCircumstances = value; 
			}
		}

		#endregion Public Properties

		#region IXmlReport Members
		/// <summary>
		/// Built when the class is first used, which also runs the constructor's attendance cache
		/// load.
		/// </summary>
		private static StudentLessonMarksProcess instance = new StudentLessonMarksProcess();
		private string m_Reports;

		/// <summary>
		/// Method returns the available report name for the current view type
		/// </summary>
		/// <returns>string array of available report names</returns>
		public string[] PredefinedReports()
		{
			// Always returns a single-element array; for a view type other than the two known ones
			// that element is null and m_Reports is left null.
			string[] myString = null;
			m_ReportNames = null;
			m_Reports = null;
			if(this._viewType == "Lesson Day View")
			{
				m_ReportNames = "Day View";
				m_Reports = "DisplayMarks_Lessons_DayView.xsl";
			}

			else if(this._viewType == "Lesson Week View")
			{
				m_ReportNames = "Week View";
				m_Reports = "DisplayMarks_Lessons_WeekView.xsl";
			}
			myString = new string[]{m_ReportNames};
			return myString;
		}
		
		/// <summary>
		/// iIndex is not read; the stylesheet comes from the m_Reports name set by the most recent
		/// PredefinedReports call, looked up as an embedded resource under
		/// "SYMETRO.Processes.Reports.".
		/// </summary>
		public XslTransform PredefinedReport(int iIndex)
		{
			Assembly assembly = this.GetType().Assembly;
			Stream stmXslt = assembly.GetManifestResourceStream( "SYMETRO.Processes.Reports." + m_Reports);

			XslTransform xslt = new XslTransform();
			xslt.Load( new XmlTextReader( stmXslt ), null , assembly.Evidence);

			return xslt;
		}
		/// <summary>
		/// Writes the selected view's rows and columns, then lesson comments, session details and
		/// comments, lesson and session stat comments, summaries and parameters. The comment loops
		/// set the show flags that writeParameters reads, so parameters must stay last.
		/// </summary>
		public void GenerateXml(XmlTextWriter writer)
		{
            if( _delegateChart != null )
                _delegateChart();
			// What kind of report ?
			// for "lesson day view
			if( this._viewType == "Lesson Day View")
			{
				//write only calendar dates
				writer.WriteStartElement("CalendarDates");
				foreach( CalendarDate calendarDate in this.calendarDates)
				{
					XmlReporter.AttributeEntityWriter(writer, "calendarDate", calendarDate);
				}
				writer.WriteEndElement();

				writer.WriteStartElement("DayCols");
				foreach(StudentLessonMarkColumn col in this.dayCols)
				{
					XmlReporter.AttributeEntityWriter( writer, "dayCol", col);
				}
				writer.WriteEndElement();
				
				//writer StudentLessonViewMarks (display out mark table)
				writer.WriteStartElement("LessonDayViewMarks");
				foreach(StudentLessonViewMark row in this.studentLessonDayViewMarks)
				{
					XmlReporter.AttributeEntityWriter( writer, "LessonDayView", row);
				}
				writer.WriteEndElement();
			}
			else if(_viewType == "Lesson Week View")
			{
				//write only calendar weeks
				writer.WriteStartElement("CalendarWeeks");
				foreach( CalendarWeek calendarWeek in this.calendarWeeks)
				{
					XmlReporter.AttributeEntityWriter(writer, "calendarWeek", calendarWeek);
				}
				writer.WriteEndElement();

			    writer.WriteStartElement("WeekCols");
	            foreach( StudentLessonMarkColumn col in this.weekCols)
                {
					XmlReporter.AttributeEntityWriter( writer, "weekCol", col);
                }
                writer.WriteEndElement();
				//write mark table

				writer.WriteStartElement("LessonWeekViewMarks");
				foreach( StudentLessonViewMark mark in this.studentLessonWeekViewMarks)
				{
					XmlReporter.AttributeEntityWriter( writer, "LessonWeekView", mark);
				}
				writer.WriteEndElement();
			}
			
			//write the lesson comments
			this.showLessonComments = false;
			writer.WriteStartElement("LessonComment");
			foreach(StudentLessonMark markRow in this.studentLessonMarks)
			{
				if(markRow.Comments != "")
				{
					this.showLessonComments = true;
					//explicitly write out the details
					writer.WriteStartElement("Row");
					// Gives the short date, then " p" and the period number, for example the date
					// followed by " p3".
					writer.WriteAttributeString("Period", markRow.PeriodDate.ToShortDateString()+" p"+markRow.Period);
					writer.WriteAttributeString("Class", markRow.BaseGroupName);
					writer.WriteAttributeString("Teacher", markRow.TeacherName);
					writer.WriteAttributeString("Comment", markRow.Comments);
					writer.WriteEndElement();
				}
			}
			writer.WriteEndElement();

			//write the session comments
			sessionMarksProcess.writeStudentDetailsToXml(writer);
			sessionMarksProcess.writeComments(writer);

			//write the lesson stat comments
			this.showLessonStatComments = false;
			writer.WriteStartElement("LessonStatComment");
			foreach(StudentLessonMark markRow in this.studentLessonMarks)
			{
				if(markRow.StatComments != "")
				{
					this.showLessonStatComments = true;
					//explicitly write out the details
					writer.WriteStartElement("Row");
					writer.WriteAttributeString("Period", markRow.PeriodDate.ToShortDateString()+" p"+markRow.Period);
					writer.WriteAttributeString("Class", markRow.BaseGroupName);
					writer.WriteAttributeString("Teacher", markRow.TeacherName);
					writer.WriteAttributeString("StatComment", markRow.StatComments);
					writer.WriteEndElement();
				}
			}
			writer.WriteEndElement();

			//write the session stat comments
			sessionMarksProcess.writeStatComments(writer);

			//write the summary details
			this.writeSummary(writer);
			//write the report parameters
			this.writeParameters(writer);
		}
		/// <summary>
		/// Writes one Row per attendance summary and then per mark summary; Percent uses one
		/// decimal, so 87.46 becomes "87.5".
		/// </summary>
		private void writeSummary(XmlTextWriter writer)
		{
			writer.WriteStartElement("Summary");
			for(int i=0 ; i < attSummarys.Count ; i++)
			{
				writer.WriteStartElement("Row");
				writer.WriteAttributeString("Description", attSummarys[i].Description);
				writer.WriteAttributeString("MarkCount", attSummarys[i].MarkCount.ToString());
				writer.WriteAttributeString("Percent", attSummarys[i].Percent.ToString("0.0"));
				writer.WriteEndElement();
			}
			writer.WriteEndElement();

			writer.WriteStartElement("MarkSummary");
			for(int i=0 ; i < markSummarys.Count ; i++)
			{
				writer.WriteStartElement("Row");
                writer.WriteAttributeString("Code", markSummarys[i].Code); 
				writer.WriteAttributeString("Description", markSummarys[i].Description);
				writer.WriteAttributeString("MarkCount", markSummarys[i].MarkCount.ToString());
				writer.WriteAttributeString("Percent", markSummarys[i].Percent.ToString("0.0"));
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
		}

        private void writeParameters(XmlTextWriter writer)
        {
            //write a parameter element
            writer.WriteStartElement("Parameter");
            // In a .NET custom format the "/" is replaced by the current culture's date separator.
            writer.WriteAttributeString("AttYearStart", sessionMarksProcess.AttendanceYear.AttYearStart.ToString("dd/MM/yyyy"));
            writer.WriteAttributeString("AttYearEnd", sessionMarksProcess.AttendanceYear.AttYearEnd.ToString("dd/MM/yyyy"));
            writer.WriteAttributeString("YearDesc", sessionMarksProcess.AttendanceYear.YearDesc);
            writer.WriteAttributeString("ViewType", this._viewType);
            writer.WriteAttributeString("Date", this._date);
            // The same first-row value that sized the columns in CreateLessonMarkColumns.
            writer.WriteAttributeString("MaxPeriodsPerDay", this.maxPeriodsPerDays[0].MaxPeriods.ToString());
            // pass the chart current filename
            writer.WriteAttributeString("Chart", sessionMarksProcess.GetFileName);
            // bool.ToString gives "True" or "False", written here as "TRUE" or "FALSE".
            writer.WriteAttributeString("ShowLessonComments", this.showLessonComments.ToString().ToUpper());
            writer.WriteAttributeString("ShowSessionComments", this.sessionMarksProcess.showSessionComments.ToString().ToUpper());
            writer.WriteAttributeString("ShowLessonStatComments", this.showLessonStatComments.ToString().ToUpper());
            writer.WriteAttributeString("ShowSessionStatComments", this.sessionMarksProcess.showSessionStatComments.ToString().ToUpper());
            writer.WriteEndElement();
        }
		#endregion
		
	}
}
