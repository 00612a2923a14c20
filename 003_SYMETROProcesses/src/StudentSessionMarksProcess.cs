using System;
using System.Data;
using System.IO;
using System.ComponentModel;
using System.Xml;
using System.Xml.Xsl;
using System.Reflection;
using System.Runtime.CompilerServices;
using SYMETRO.Entities;
using SYMETRO.XMLServices;
using SYMETRO.Processes;

namespace SYMETRO.Processes
{
	/// <summary>
	/// StudentSessionMarksProcess
	/// </summary>
	public sealed class StudentSessionMarksProcess : AbstractProcess, IXmlReport
	{
		#region Members

		/// <summary>
		/// The stored procedure must return exactly this many result sets in this order; the TABLE_
		/// constants below index into that DataSet, so adding or reordering a result set means
		/// changing the count and every index together.
		/// </summary>
		public const int EXPECTED_TABLE_COUNT = 10;
		public const int TABLE_ATTENDANCE_SUMMARY = 0;
		public const int TABLE_MARK_SUMMARY = 1;
		public const int TABLE_DOW_SUMMARY = 2;
		public const int TABLE_SESSION_MARKS = 3;
		public const int TABLE_SESSION_EVENTS = 4;
		public const int TABLE_WEEK_INSTANCES = 5;
		public const int TABLE_SESSION_MONTHS = 6;
		public const int TABLE_STUDENT_DETAILS = 7;
		public const int TABLE_ATTENDANCE_YEAR = 8;
		public const int TABLE_EXCEPTIONAL_CIRCUMSTANCE = 9;

		public AttendanceSummarys attSummarys;
		public MarkSummarys markSummarys;
		public DayOfWeekSummarys dowSummarys;
		public StudentSessionMarks studentSessionMarks;
		public SessionEvents sessionEvents;
		public StudentSessionMarks weekViewMarks;
		public WeekEventInstances weekEventInstances;
		public SessionMonths sessionMonths;
		public StudentSessionMonthViewMarks monthViewMarks;
		public StudentSessionMonthViewColumns monthViewColumns;
		private ATWAttendanceYear attendanceYear;
		public StudentDetail studentDetail;
		public ExceptionalCircumstances exceptionalCircumstances;	// TQ#3561 Added reference to exceptional circumstances

		public SaveChartToFileDelegate _delegateChart;
		private bool _showDays;
		private string _viewType;
		private string _date;
		public bool showSessionComments;

        public bool showSessionStatComments;

		private static StudentSessionMarksProcess instance = new StudentSessionMarksProcess();
		
		#endregion

		#region Constructors

		public StudentSessionMarksProcess()
		{
			AttendanceCacheProcess.Instance.PopulateAttendanceCache();

			DatabaseException.RegisteredDatabaseExceptions.Add(typeof(AttendanceYearNotFoundException));
			DatabaseException.RegisteredDatabaseExceptions.Add(typeof(MoreThanOneWeeklyPatternException));

			// Copy in Attendance style sheet
			ATWXMLReportProcess.CopyAttendanceStyleSheet();
		}
		#endregion

		#region Disposable

		private bool disposed = false;

		/// <summary>
		/// Performs application-defined tasks associated with freeing, 
		/// releasing, or resetting unmanaged resources.
		/// </summary>
		public void Dispose() 
		{
			// cleans up unmanaged resources
			Dispose(true);
			
			// release the base objects resources
			base.Dispose();
		}

		/// <summary>
		/// Performs application-defined tasks associated with freeing, 
		/// releasing, or resetting unmanaged resources.
		/// Uses the disposed flag to ensure that Dispose methods etc
		/// cannot be called more than once.
		/// </summary>
		/// <param name="disposing"></param>
		private void Dispose(bool disposing) 
		{
			if(!this.disposed) 
			{
				if(disposing) 
				{
					// dispose managed objects
					if(studentSessionMarks!=null) { studentSessionMarks.Dispose(); }
					if(weekViewMarks!=null) { weekViewMarks.Dispose(); }
				}

				disposed = true;
			}
		}

		#endregion

		#region Methods for loading data

		/// <summary>
		/// Gets the student session mark rows from sp
		/// </summary>
		/// <param name="studentId"></param>
		/// <param name="todaysDate"></param>

		[MethodImpl(MethodImplOptions.NoInlining)] // explicitly required for Evidence to be determined in the DLL
		[DatabaseCommand("symetro.att_pix_StudentSessionMarks_Populate")]
        public void Populate(int studentId, DateTime todaysDate)
		{
			// Create the database specific command
			using (IDbCommand command = createDatabaseCommandFromAttribute())
			{
				// Set any parameters
				command.CommandType = CommandType.StoredProcedure;
				DatabaseCommandCreator.addCommandParameter(command, "@student_id", studentId);
				DatabaseCommandCreator.addCommandParameter(command, "@todays_date", todaysDate);
				
				// Earlier collections are cleared before the new load so that values from a
				// previous student cannot mix with the ones about to be loaded on this shared
				// instance.
				DisposeObjects();

				// Retrieve rows from database
				using (DataSet set = Cache.CurrentDatabase.RetrieveDataSet(command))
				{
					// Check that the number of tables is as expected
					if (set.Tables.Count != EXPECTED_TABLE_COUNT)
						throw new InvalidOperationException("Invalid number of tables returned from database.");

					// The attendance year table must hold exactly one row, because AttendanceYear
					// and the Parameter node are built from that single row and nothing else.
					DataTable attPeriodTable = set.Tables[TABLE_ATTENDANCE_YEAR];
					if (attPeriodTable.Rows.Count != 1)
						throw new InvalidOperationException("Attendance Year data wasn't as expected");

					// Attendance Summaries
					attSummarys = new AttendanceSummarys(InformationDomainEnum.INFO_DOMAIN_ATTENDANCE);
					attSummarys.Populate(set.Tables[TABLE_ATTENDANCE_SUMMARY]);

					// Mark Summaries
					markSummarys = new MarkSummarys(InformationDomainEnum.INFO_DOMAIN_ATTENDANCE);
					markSummarys.Populate(set.Tables[TABLE_MARK_SUMMARY]);

					// Day Of Week Summaries
					dowSummarys = new DayOfWeekSummarys(InformationDomainEnum.INFO_DOMAIN_ATTENDANCE);
					dowSummarys.Populate(set.Tables[TABLE_DOW_SUMMARY]);

					// Student Session Marks
					studentSessionMarks = new StudentSessionMarks(InformationDomainEnum.INFO_DOMAIN_ATTENDANCE);
					studentSessionMarks.Populate(set.Tables[TABLE_SESSION_MARKS]);

					// Session Events
					sessionEvents = new SessionEvents(InformationDomainEnum.INFO_DOMAIN_ATTENDANCE);
					sessionEvents.Populate(set.Tables[TABLE_SESSION_EVENTS]);

					// Week Event Instances
					weekEventInstances = new WeekEventInstances(InformationDomainEnum.INFO_DOMAIN_ATTENDANCE);
					weekEventInstances.Populate(set.Tables[TABLE_WEEK_INSTANCES]);

					// Session Months
					sessionMonths = new SessionMonths(InformationDomainEnum.INFO_DOMAIN_ATTENDANCE);
					sessionMonths.Populate(set.Tables[TABLE_SESSION_MONTHS]);

					// Student session marks - for week view
					weekViewMarks = new StudentSessionMarks(InformationDomainEnum.INFO_DOMAIN_ATTENDANCE);

					// Student Detail
					studentDetail = new StudentDetail(set.Tables[TABLE_STUDENT_DETAILS].Rows[0], InformationDomainEnum.INFO_DOMAIN_ATTENDANCE);
					
					attendanceYear = new ATWAttendanceYear(attPeriodTable.Rows[0], InformationDomainEnum.INFO_DOMAIN_ATTENDANCE);

					// TQ#3561 Get data for exceptional circumstances
					exceptionalCircumstances = new ExceptionalCircumstances(InformationDomainEnum.INFO_DOMAIN_ATTENDANCE);
					exceptionalCircumstances.Populate(set.Tables[TABLE_EXCEPTIONAL_CIRCUMSTANCE]);
				}

				// Create MonthView collections
				CreateMonthViewMarks();
				
				// Mark Columns
				CreateWeekViewMarks();
			}		
		}

		/// <summary>
		/// Clears the objects data collections
		/// </summary>
		private void DisposeObjects() 
		{

            if (studentSessionMarks != null)
            {
                studentSessionMarks.Clear();
            }
			if (studentSessionMarks!=null) 
				{ studentSessionMarks.Clear(); }
			if (sessionEvents!=null) 
				{ sessionEvents.Clear(); }
			if (weekViewMarks!=null) 
				{ weekViewMarks.Clear(); }
			if (weekEventInstances!=null) 
				{ weekEventInstances.Clear(); }
			if (monthViewColumns!=null) 
				{ monthViewColumns.Clear(); }
			if (exceptionalCircumstances!=null) 
				{ exceptionalCircumstances.Clear(); }
			
			System.GC.Collect();
		}

		/// <summary>
		/// Creates the Student Session Marks to use in a Week View
		/// </summary>
		private void CreateWeekViewMarks() 
		{
			// Every mark gets its exceptional circumstance text, including marks that are left out
			// of the week view because their session is not in use.
			foreach(StudentSessionMark exceptionalCircumstanceMark in studentSessionMarks)
			{
				updateExceptionalCircumstance(exceptionalCircumstanceMark);
				if(exceptionalCircumstanceMark.SessionInUse)
				{
					weekViewMarks.Add(exceptionalCircumstanceMark);
				}
			}
		}

		/// <summary>
		/// Creates the Student Session Marks to use in a Month View
		/// </summary>
		private void CreateMonthViewMarks() 
		{
			monthViewMarks = new StudentSessionMonthViewMarks();
			// The first session event sets the weekday the month columns start from, so an empty
			// session events table throws here.
			System.DayOfWeek dayOfWeek = sessionEvents[0].SysDow;
			monthViewColumns = new StudentSessionMonthViewColumns(dayOfWeek);


			foreach(StudentSessionMark mark in studentSessionMarks)
			{
				// Each mark is placed by month and year row and by date column; a month missing
				// from sessionMonths relies on that indexer's own handling.
				SessionMonth rowId = sessionMonths[mark.SessionDate.Month, mark.SessionDate.Year];
				StudentSessionMonthViewColumn colId = monthViewColumns[mark.SessionDate, dayOfWeek];
				monthViewMarks.Add(mark, rowId, colId);
			}
		}

		#endregion

		#region Properties

		public static StudentSessionMarksProcess Instance
		{
			get
			{
				return instance;
			}
		}
		
		public ATWAttendanceYear AttendanceYear
		{
			get
			{
				return attendanceYear;
			}
		}

		/// <summary>
		/// Updates the exceptional circumstance description if the entry has an exceptional circumstance matching the session.
		/// This is done because:
		/// 1. The description for exceptional circumstances cannot be client dependant.
		/// 2. The client can edit the exceptional circumstances for a student and reflect this on the web app in real time.
		/// </summary>
		/// <param name="mark">Student session mark</param>
		private void updateExceptionalCircumstance(StudentSessionMark mark) 
		{
			// Only marks carrying the exceptional circumstance code are changed; every other mark
			// is returned untouched.
			if(exceptionalCircumstances == null || mark.Mark != AttendanceCache.STR_EXCEPTIONAL_CIRCUMSTANCE_CODE)
			{
				return;
			}

			foreach(ExceptionalCircumstance circumstance in exceptionalCircumstances)
			{
				// The range check is inclusive on both ends and compares dates only, so a
				// circumstance running from 3 March to 5 March covers marks on 3, 4 and 5 March.
				if(mark.EventStart.Date >= circumstance.StartDate.Date)
				{
					if(mark.EventStart.Date <= circumstance.EndDate.Date)
					{
						string circumstanceFirstDay = circumstance.StartSessionTypeAttribute.Value.Code;
						string circumstanceLastDay = circumstance.EndSessionTypeAttribute.Value.Code;

						// If we have exceptional circumstances of AM - PM, or on the same day with AM/PM, then do it
						if(circumstanceFirstDay == "AM" && circumstanceLastDay == "PM" ||
							circumstanceFirstDay == "PM" && circumstanceLastDay == "AM" ||
							(circumstanceFirstDay == "AM" && circumstanceLastDay == "AM" && mark.SessionType == "AM") ||
							(circumstanceFirstDay == "PM" && circumstanceLastDay == "PM" && mark.SessionType == "PM"))
						{
							// This could be called multiple times, so you need to check if we already have a description in here.
							if(!string.IsNullOrEmpty(mark.ExceptionalCircumstanceDescription.Value))
							{
								// Descriptions are separated by \n and the client will treat it accordingly.
								mark.ExceptionalCircumstanceDescription.Value += "\n";
							}
							mark.ExceptionalCircumstanceDescription.Value += circumstance.Description;
						}
					}
				}
			}
		}
		#endregion

		#region Exceptional Circumstances

		/// <summary>
		/// Gets or sets the exceptional circumstances of the student
		/// </summary>
		public ExceptionalCircumstances ExceptionalCircumstances
		{
			get
			{
				return exceptionalCircumstances;
			}
			set
			{
				exceptionalCircumstances = value;
			}
		}
        #endregion

		#region PredefinedReports

		string m_ReportNames = null;
		string m_Reports = null;

		public string[] PredefinedReports()
		{
			string[] sReports = null;
			m_ReportNames = null;
			m_Reports = null;

			// The view type must match one of these two exact strings. Any other value leaves both
			// names null, and PredefinedReport then builds a resource name ending in nothing.
			if (_viewType =="Session Week View")
			{
				m_ReportNames = "Week View";
				m_Reports ="DisplayMarks_WeeklyView.xsl";
			}
			else
			{
				if (_viewType =="Session Month View")
				{
					m_ReportNames = "Monthly View";
					m_Reports ="DisplayMarks_MonthlyView.xsl";
				}
			}

			sReports = new string[]{m_ReportNames};
			return sReports;
		}
		///<summary>
		/// Lets us know whether to run the xml report with or without edit functionality
		///</summary>
		public bool ShowDays
		{
			get
			{
				return _showDays;
			}
			set
			{
				_showDays = value;

			}
		}

        public string ViewType
        {
            get
            {
                return _viewType;
            }
            set
            {
                _viewType = value;
            }
        }

        public string Date
        {
            get
            {
                return _date;
            }
            set
            {
                _date = value;
            }
        }

        public XslTransform PredefinedReport(int iIndex)
		{
			// Resource stream the stylesheet
			Assembly assemDLL = this.GetType().Assembly;
			// The stylesheet is an embedded resource whose name is this namespace prefix plus the
			// file name picked in PredefinedReports, so PredefinedReports must run first.
			Stream sInput = assemDLL.GetManifestResourceStream("SYMETRO.Processes.Reports." + m_Reports);
			XslTransform xslReport = new XslTransform();
		
			XmlTextReader reader1 = new XmlTextReader(sInput);

			xslReport.Load(reader1, null, assemDLL.Evidence);
				
			return xslReport;
		}


		#endregion

		#region XML report methods

		/// <summary>
		/// Generates the XML from the data tables which have been loaded
		/// </summary>
		/// <param name="writer"></param>
		public void GenerateXml(XmlTextWriter writer)
		{
			// adding chart to xml	
			if(_delegateChart != null)
				_delegateChart();

			writeStudentDetailsToXml(writer);
			writeSummary(writer);
			writeMarksToXml(writer);	
			writeSessionEvents(writer);
			writeMonthViewColumns(writer);
			// writeComments and writeStatComments set the show flags, so they have to run before
			// writeParameters, which writes those flags out.
			writeComments(writer);
            writeStatComments(writer);
			writeParameters(writer);
		
		}

		public void writeStudentDetailsToXml(XmlTextWriter writer)
		{
			if (studentDetail!=null)
			{
				writer.WriteStartElement("StudentDetail");
				writer.WriteAttributeString("PersonIDAttribute", studentDetail.PersonID.ToString());
				writer.WriteAttributeString("ChosenNameAttribute", studentDetail.ChosenFullName);
				writer.WriteAttributeString("ForenameAttribute", studentDetail.Forename);
				writer.WriteAttributeString("SurnameAttribute", studentDetail.Surname);
				writer.WriteAttributeString("LegalSurnameAttribute", studentDetail.LegalSurname);
				writer.WriteEndElement();
			}
		}
		
		/// <summary>
		/// Generates the Week View & Month View Parent Nodes
		/// </summary>
		/// <param name="writer"></param>
		private void writeMarksToXml(XmlTextWriter writer)
		{
			writer.WriteStartElement("WeeklyView");

			// Step through all Week Event Instances
			foreach(WeekEventInstance weekInstance in weekEventInstances)
			{

				int rowId = weekInstance.AttWeekID;
				writer.WriteStartElement("Row");
				writer.WriteAttributeString("WeekBeginning", weekInstance.EventStart.ToString("dd-MM-yyyy"));

				// Step through all Columns
				int colId = 1;
				// Each row writes one Column per session event, in session event order, even when
				// it is empty, so the stylesheet can line columns up by their position.
				foreach(SessionEvent sessionEvent in sessionEvents)
				{
					writer.WriteStartElement("Column");

					// Step through all Student Session Marks
					foreach(StudentSessionMark mark in studentSessionMarks)
					{
						// Match the Row and Column IDs
						if(mark.AttWeekID == rowId && mark.SessionEventID == sessionEvent.EventID)
						{
							// Only the first mark matching week and session is written; any
							// duplicate for the same slot is ignored.
							writer.WriteString(mark.Mark.ToString());
							break;
						}
					}
					
					writer.WriteEndElement();
					colId++;
				}

				writer.WriteEndElement();
			}

			writer.WriteEndElement();

	
			writer.WriteStartElement("MonthlyView");
				// Step through all Columns
			foreach(SessionMonth sessionMonth in sessionMonths)
			{
				int rowId2 = sessionMonth.MonthID;
				writer.WriteStartElement("Row");
				writer.WriteAttributeString("Month", sessionMonth.MonthName);
				foreach(StudentSessionMonthViewColumn viewCol in monthViewColumns)
				{
					writer.WriteStartElement("Column");

					// Step through all Student Session Marks
					foreach(StudentSessionMonthViewMark mark in monthViewMarks)
					{
						// Match the Row and Column IDs
						if(mark.RowIDAttribute.Value == rowId2 && mark.ColumnIDAttribute==(viewCol.ColumnIDAttribute))
						{

							writer.WriteAttributeString("Date", mark.SessionDate.Day.ToString());
							writer.WriteAttributeString("Mark", mark.AttendanceMark.ToString());
							break;
						}
					}
					
					writer.WriteEndElement();
				}
	
				writer.WriteEndElement();
			}

			writer.WriteEndElement();

		writer.WriteStartElement("ShowDays");
			// The Boolean is written as "TRUE" or "FALSE" in upper case, the form the stylesheets
			// read.
			writer.WriteAttributeString("value", _showDays.ToString().ToUpper());
			writer.WriteEndElement();



		}
		/// <summary>
		/// Generates a nodes for each Session Event
		/// </summary>
		/// <param name="writer"></param>

		private void writeSessionEvents(XmlTextWriter writer)
		{
			writer.WriteStartElement("SessionEvents");

			foreach(SessionEvent sessionEvent in sessionEvents)
			{
				writer.WriteStartElement("Event");
				writer.WriteAttributeString("EventID", sessionEvent.EventID.ToString());
				writer.WriteAttributeString("DayName", sessionEvent.DayName);
				writer.WriteAttributeString("SessionType", sessionEvent.SessionType.ToString());
				writer.WriteEndElement();
			}

			writer.WriteEndElement();
		}

		/// <summary>
		/// Generates the Month View Columns
		/// </summary>
		/// <param name="writer"></param>
		private void writeMonthViewColumns(XmlTextWriter writer)
		{
			writer.WriteStartElement("MonthViewColumns");

			foreach(StudentSessionMonthViewColumn sessionEvent in monthViewColumns)
			{
				writer.WriteStartElement("Month");
				writer.WriteAttributeString("ColumnID", sessionEvent.ColumnID.ToString());
				writer.WriteAttributeString("ColumnText", sessionEvent.ColumnText);
				writer.WriteEndElement();
			}

			writer.WriteEndElement();
		}

		/// <summary>
		/// Generates the Summary node
		/// </summary>
		/// <param name="writer"></param>
		private void writeSummary(XmlTextWriter writer)
		{
			writer.WriteStartElement("Summary");
			for(int i = 0; i < attSummarys.Count; i++)
			{
				writer.WriteStartElement("Row");
				writer.WriteAttributeString("Description", attSummarys[i].Description);
				writer.WriteAttributeString("MarkCount", attSummarys[i].MarkCount.ToString());
				// The "0.0" format rounds to one decimal place using the current culture, so 87.25
				// becomes "87.3" and some cultures use a comma as the separator.
				writer.WriteAttributeString("Percent", attSummarys[i].Percent.ToString("0.0"));
				writer.WriteEndElement();
			}
			writer.WriteEndElement();


			writer.WriteStartElement("MarkSummary");
			for(int i = 0; i < markSummarys.Count; i++)
			{
				writer.WriteStartElement("Row");
				writer.WriteAttributeString("Code", markSummarys[i].Code);
				writer.WriteAttributeString("Description", markSummarys[i].Description);
				writer.WriteAttributeString("MarkCount", markSummarys[i].MarkCount.ToString());
				writer.WriteAttributeString("Percent", markSummarys[i].Percent.ToString("0.0"));
				writer.WriteEndElement();
			}
			writer.WriteEndElement();

			writer.WriteStartElement("DOWSummary");
			for(int i = 0; i < dowSummarys.Count; i++)
			{
				writer.WriteStartElement("Row");
				writer.WriteAttributeString("DayOfWeek", dowSummarys[i].DayOfWeek);
				writer.WriteAttributeString("AMPercent", dowSummarys[i].AMPercent.ToString("0.0"));
				writer.WriteAttributeString("PMPercent", dowSummarys[i].PMPercent.ToString("0.0"));
				writer.WriteEndElement();
			}
			writer.WriteEndElement();

		}

		public void writeComments(XmlTextWriter writer)
		{
			showSessionComments = false;

			writer.WriteStartElement("SessionComment");

			foreach(StudentSessionMark mark in studentSessionMarks)
			{
				// Only marks with a non-empty comment produce a row, and the flag tells the
				// stylesheet whether any comment section should be shown at all.
				if(mark.Comments != "")
				{
					showSessionComments = true;
					writer.WriteStartElement("Row");
					writer.WriteAttributeString("Session", mark.SessionDate.ToShortDateString()+" "+mark.AMPM);
					writer.WriteAttributeString("Teacher", mark.TeacherName);
					writer.WriteAttributeString("Comment", mark.Comments);
					writer.WriteEndElement();
				}
			}
			writer.WriteEndElement();
		}

        public void writeStatComments(XmlTextWriter writer)
        {
            showSessionStatComments = false;

            writer.WriteStartElement("SessionStatComment");

            foreach (StudentSessionMark mark in studentSessionMarks)
            {
                if (mark.StatComments != "")
                {
                        showSessionStatComments = true;
                        writer.WriteStartElement("Row");
                        writer.WriteAttributeString("Session", mark.SessionDate.ToShortDateString() + " " + mark.AMPM);
                        writer.WriteAttributeString("Teacher", mark.TeacherName);
                        writer.WriteAttributeString("StatComment", mark.StatComments);
                        writer.WriteEndElement();
                }
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Generates the Parameters node
        /// </summary>
        /// <param name="writer"></param>
		private void writeParameters(XmlTextWriter writer)
		{
			writer.WriteStartElement("Parameter");
				
			// Add the Attendance Year details
			writer.WriteAttributeString("AttYearStart", attendanceYear.AttYearStart.ToString("dd/MM/yyyy"));
			writer.WriteAttributeString("AttYearEnd", attendanceYear.AttYearEnd.ToString("dd/MM/yyyy"));
			writer.WriteAttributeString("YearDesc", attendanceYear.YearDesc);

			writer.WriteAttributeString("ViewType", _viewType);
			writer.WriteAttributeString("Date", _date);
			writer.WriteAttributeString("Chart", GetFileName);
			writer.WriteAttributeString("ShowSessionComments", showSessionComments.ToString().ToUpper());
			writer.WriteAttributeString("ShowSessionStatComments", showSessionStatComments.ToString().ToUpper());

			writer.WriteEndElement();		
		}

		public string GetFileName
		{
			// The chart file name is tied to the student, for example "Chart42.gif" for person 42,
			// and it needs studentDetail to be loaded.
			get{return "Chart" + studentDetail.PersonID.ToString() + ".gif";}
		}
		#endregion

	}
}
