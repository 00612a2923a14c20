/*
 * Builds the Official Register attendance report. Populate runs one stored procedure, passing the
 * report's date range and scope as XML plus three option flags. It turns the returned tables into
 * the week pattern, attendees, missing-mark counts, optional totals and optional change history.
 * GenerateXml then writes a Header with one BaseGroup per selected group or pupil, followed by a
 * key to codes and a Parameter element. Populate must run before GenerateXml, because the writers
 * read the fields it sets and query the kept DataSet for marks, and PredefinedReports must run
 * before PredefinedReport, which loads the stylesheet named by a field the former sets.
 */
namespace SYMETRO.Processes
{
    using System;
    using System.IO;
    using System.Xml;
    using System.Xml.Xsl;
    using System.Data;
    using System.Data.SqlClient;
    using System.Reflection;
    using System.Collections;
    using System.Runtime.CompilerServices;
    using SYMETRO.Entities;

    /// <summary>
    /// Overrides Populate, PredefinedReports, PredefinedReport and GenerateXml of
    /// ATWAbstractXMLReport; the private helpers each write part of the XML at the writer's current
    /// position.
    /// </summary>
    class OfficialRegisterProcess : ATWAbstractXMLReport
	{
		// ********************************
		// ***** P R I V A T E    d a t a
		// ********************************
		private CompositeWeeklyPattern m_weekPattern;
        /// <summary>
        /// Set by Populate from ReportParams; every writer reads its DateRange and option flags, so
        /// GenerateXml depends on Populate having run first.
        /// </summary>
        private OfficialRegisterReportParams m_ReportParams;
        /// <summary>
        /// Pupils returned by the load; an empty collection when the attendees table has no rows,
        /// and Populate's return value follows its count.
        /// </summary>
        private ATWReportAttendees m_ReportAttendees;
		/// <summary>
		/// Present counts per id, read by writeTotalMarksForBaseGroup; this and the next two
		/// collections are only created when ShowTotals is set, and their writers are only called
		/// under the same flag.
		/// </summary>
		private RegistrationMarkSummaryCollection m_PeriodSummaryMarks;
		/// <summary>
		/// Present counts per pupil split by AM and PM session type, read by
		/// writeTotalMarksForStudent.
		/// </summary>
		private RegistrationMarkSummaryCollection m_AttendeeSummaryMarks;
		/// <summary>
		/// Present counts per id, date and session type, read by the daily AM and PM total writers.
		/// </summary>
		private RegistrationMarkSummaryCollection m_DateSummaryMarks;
		/// <summary>
		/// Created only when ShowHistoryOfChanges is set and stays null otherwise.
		/// </summary>
		private HistoryOfChanges m_HistoryofChanges;
		/// <summary>
		/// Missing-mark counts matched on group.ID against a base group id, or against a person id
		/// for individual scope.
		/// </summary>
		private ATWReportGroups m_MissingMarks;
		/// <summary>
		/// Session codes taken from the attendance cache in the constructor and filtered by the
		/// report dates in writeKeyToCodes.
		/// </summary>
		private SessionCodes m_KeyToCodes;
		/// <summary>
		/// Kept after Populate so writeSessionMarks can later select each pupil's rows from the
		/// registration marks table.
		/// </summary>
		private DataSet data = null;
		/// <summary>
		/// Set by PredefinedReports; m_Reports holds the XSL file name that PredefinedReport
		/// appends to the resource prefix.
		/// </summary>
		private string m_ReportNames = null;
		private string m_Reports     = null;

		// *******************************
		//***** C O N S T A N T S 
		// ********************************
		private const string OFFICIAL_REGISTER_LOAD = "symetro.att_pix_OfficialRegister_Populate";
		/// <summary>
		/// Status text raised when the attendees table comes back empty.
		/// </summary>
		private const string NO_RECORDS             = "No records found for the selected scope.";
		private const string SCOPE_NULL             = "Date Range and scope is null";
		/// <summary>
		/// Positions of the tables in the DataSet returned by the stored procedure; every table is
		/// read by index, so these must match the order of the procedure's result sets.
		/// </summary>
		private const int    TABLE_WEEK_PATTERN     = 0;
        private const int    TABLE_ATTENDEES        = 1;
		private const int    TABLE_REGISTRATION_MARKS = 2;
		private const int TABLE_MISSING_MARKS		= 3;
		private const int TABLE_MARK_COUNT_FOR_PERIOD = 4;
		private const int TABLE_MARK_COUNT_FOR_PERSON = 5;
		private const int TABLE_MARK_COUNT_FOR_DATE = 6;
		/// <summary>
		/// When totals are off the history rows are read from index 6 instead; see Populate.
		/// </summary>
		private const int TABLE_HISTORY_OF_CHANGES = 8;

        /// <summary>
        /// The single report name returned by PredefinedReports, paired with the embedded
        /// stylesheet file named below.
        /// </summary>
        private const string REPORT_NAME            = "Official Register";
        private const string XSL_NAME               = "OfficialRegisterReport.xsl";
		/// <summary>
		/// Raised after loading only when at least one pupil was found and at least one
		/// missing-mark row exists.
		/// </summary>
		private const string MISSING_MARKS_MESSAGE  = "Missing marks have been found.";

		/// <summary>
		/// Character positions in the week pattern string that iSSaturdayOrSundayInUse checks for
		/// an 'S'.
		/// </summary>
		private const int SATURDAY_AM = 6;
		private const int SATURDAY_PM = 13;
		private const int SUNDAY_AM   = 0;
		private const int SUNDAY_PM   = 7;

		/// <summary>
		/// Constructor
		/// </summary>
        public OfficialRegisterProcess() : base()
		{

			// The cache is filled before the session codes are read from it, so the key to codes
			// reflects the freshly loaded cache.
			AttendanceCacheProcess.Instance.PopulateAttendanceCache();
			m_KeyToCodes = new SessionCodes();
			m_KeyToCodes = AttendanceCacheProcess.Instance.GetAllSessionCodes(); 

		}

		/// <summary>
		/// ATW report attendees
		/// </summary>
        public ATWReportAttendees ReportAttendees
		{
			get
			{
				// Null until Populate has run.
				return m_ReportAttendees;
			}
		}

        /// <summary>
        /// Marks for the period (i.e. period AM count, period PM count)
        /// </summary>
		public RegistrationMarkSummaryCollection AttendeeSummaryMarks
		{
			get
			{
				// Null unless Populate ran with ShowTotals set.
				return m_AttendeeSummaryMarks;
			}
		}

        /// <summary>
        /// Marks for the date (i.e AM for date X, PM for date X)
        /// </summary>
		public RegistrationMarkSummaryCollection DateSummaryMarks
		{
			get
			{
				// Null unless Populate ran with ShowTotals set.
				return m_DateSummaryMarks;
			}
		}

        /// <summary>
        /// HistoryOfChanges
        /// </summary>
		public HistoryOfChanges HistoryOfChanges
		{
			get
			{
				// Null unless Populate ran with ShowHistoryOfChanges set.
				return m_HistoryofChanges;
			}
		}

        /// <summary>
        /// MissingMarks - CollectType where BaseGroupID = student id, SessionCount = Session count for AM PM and MissingMarks = No. of Missing
        /// Marks for student.
        /// </summary>
		public ATWReportGroups MissingMarks
		{
			get
			{
				// Null until Populate has run; empty when the missing marks table had no rows.
				return m_MissingMarks;
			}
		}

        /// <summary>
        /// KeyToCodes
        /// </summary>
		public SessionCodes KeyToCodes
		{
			get 
			{
				return m_KeyToCodes; 
			}
		}

		public CompositeWeeklyPattern RegWeekPattern
		{
			get 
			{
				// Null when the week pattern table had no rows.
				return m_weekPattern; 
			}
		}

		/// <summary>
		/// Populate the data
		/// </summary>
		/// <returns></returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[DatabaseCommandAttribute("symetro.att_pix_OfficialRegister_Populate")]
		public override bool Populate()
		{
			string scope_xml = null;
            // ReportParams must be an OfficialRegisterReportParams; the as-cast gives null for any
            // other type and the next line would then throw.
            m_ReportParams = this.ReportParams as OfficialRegisterReportParams;
			// validate scope not null
            DateRangeAndScope dro = m_ReportParams.DateRange;
			if ( dro == null )
			{
				// Thrown before any database work when the params carry no date range.
				throw new ArgumentNullException("Date range and scope is null");
			}

            // Set before ToXML is called, and it stays set on the params object afterwards.
            dro.SessionsOnly = true;
			scope_xml = dro.ToXML().OuterXml;

			using( IDbCommand cmd = this.createDatabaseCommandFromAttribute() )
			{
				// new method, generic
				cmd.CommandType = CommandType.StoredProcedure;
				// IDbCommand timeouts are in seconds, so this allows 500 seconds.
				cmd.CommandTimeout = 500;
				DatabaseCommandCreator.addCommandParameter(  cmd, "@scope_xml", scope_xml );
				// The three option flags are passed to the procedure as 1 or 0.
				DatabaseCommandCreator.addCommandParameter(  cmd, "@show_totals", m_ReportParams.ShowTotals == true ? 1 : 0 );
				DatabaseCommandCreator.addCommandParameter(  cmd, "@show_history_of_changes", m_ReportParams.ShowHistoryOfChanges ==true ? 1 : 0);
				DatabaseCommandCreator.addCommandParameter(  cmd, "@includeN", m_ReportParams.IncludeChangesFromN ==true ? 1 : 0);

				// Each collection below is only populated when its table has rows, so an empty
				// table leaves an empty collection rather than failing.
				using(data = Cache.CurrentDatabase.RetrieveDataSet( cmd ))
				{					
					//Table 0: - cwp
					if (data.Tables[TABLE_WEEK_PATTERN].Rows.Count > 0)
					{
						// Left null when the table is empty; the weekend checks in the date
						// writers read it.
						m_weekPattern = new CompositeWeeklyPattern(data.Tables[TABLE_WEEK_PATTERN],InformationDomainEnum.SYMETRO);
					} 					 
					m_ReportAttendees = new ATWReportAttendees();
                    if (data.Tables[TABLE_ATTENDEES].Rows.Count > 0)
                    {
                        m_ReportAttendees.Populate(data.Tables[TABLE_ATTENDEES], InformationDomainEnum.SYMETRO);
                    }
                    else
                    {
                        // An empty attendee table is reported to the user but not thrown, and
                        // Populate then returns false.
                        Cache.StatusMessage(NO_RECORDS, UserMessageEventEnum.Informational);
                    }

					//CollectType	
					m_MissingMarks = new ATWReportGroups();
					if (data.Tables[TABLE_MISSING_MARKS].Rows.Count > 0)
					{
						m_MissingMarks.Populate(data.Tables[TABLE_MISSING_MARKS],InformationDomainEnum.SYMETRO);
					}

					//CollectType for the totals
					if (m_ReportParams.ShowTotals)
					{
						m_PeriodSummaryMarks = new RegistrationMarkSummaryCollection();
						if (data.Tables[TABLE_MARK_COUNT_FOR_PERIOD].Rows.Count > 0)
						{
							m_PeriodSummaryMarks.Populate(data.Tables[TABLE_MARK_COUNT_FOR_PERIOD],InformationDomainEnum.SYMETRO);
						}

						//CollectType for the totals
						m_AttendeeSummaryMarks = new RegistrationMarkSummaryCollection();
						if (data.Tables[TABLE_MARK_COUNT_FOR_PERSON].Rows.Count > 0)
						{
							m_AttendeeSummaryMarks.Populate(data.Tables[TABLE_MARK_COUNT_FOR_PERSON],InformationDomainEnum.SYMETRO);
						}

						//CollectType for the totals for date/period marks
						m_DateSummaryMarks = new RegistrationMarkSummaryCollection();
						if (data.Tables[TABLE_MARK_COUNT_FOR_DATE].Rows.Count > 0)
						{
							m_DateSummaryMarks.Populate(data.Tables[TABLE_MARK_COUNT_FOR_DATE],InformationDomainEnum.SYMETRO);
						}
					} 					 
	 
					//history of changes
					if (m_ReportParams.ShowHistoryOfChanges)
					{
						// The history rows are taken from index 6 when totals are off and from
						// index 8 when they are on, so the table chosen follows ShowTotals.
						if (m_ReportParams.ShowTotals == false)
						{
							m_HistoryofChanges = new HistoryOfChanges(InformationDomainEnum.SYMETRO);
							if (data.Tables[TABLE_MARK_COUNT_FOR_DATE].Rows.Count > 0) //DataTable6
							{
								m_HistoryofChanges.Populate(data.Tables[TABLE_MARK_COUNT_FOR_DATE],InformationDomainEnum.SYMETRO);
							}
						}
						else
						{
							m_HistoryofChanges = new HistoryOfChanges(InformationDomainEnum.SYMETRO);
							if (data.Tables[TABLE_HISTORY_OF_CHANGES].Rows.Count > 0) 
							{
								m_HistoryofChanges.Populate(data.Tables[TABLE_HISTORY_OF_CHANGES],InformationDomainEnum.SYMETRO);
							}
						}

					}
				}
			}

			// The missing-marks notice is only raised when there are pupils to report.
			if (m_ReportAttendees != null && m_ReportAttendees.Count > 0)
			{
				if (m_MissingMarks.Count > 0)
				{
					Cache.StatusMessage(MISSING_MARKS_MESSAGE, UserMessageEventEnum.Informational);
				}
			}

			// True only when at least one attendee row was loaded.
			return m_ReportAttendees != null && m_ReportAttendees.Count > 0;			
		}
		/// <summary>
		/// Checks whether Saturday/Sunday is in use.
		/// </summary>
		/// <returns></returns>
		private bool iSSaturdayOrSundayInUse()
		{

			// True when the pattern has an 'S' at any of the four weekend positions. This reads
			// m_weekPattern, which Populate sets only when the week pattern table has rows, and
			// Substring(13, 1) needs a pattern of at least 14 characters.
			return (m_weekPattern.WeeklyPattern.Substring(SATURDAY_AM,1) == "S" ||  m_weekPattern.WeeklyPattern.Substring(SATURDAY_PM,1) == "S" 
				||  m_weekPattern.WeeklyPattern.Substring(SUNDAY_AM,1) == "S" ||  m_weekPattern.WeeklyPattern.Substring(SUNDAY_PM,1) == "S");
		}

		// Poor man's reports
		public override string[] PredefinedReports()
		{
			string[] reports = null;

			m_ReportNames  = null;
			m_Reports      = null;

			// m_Reports has to be set here before PredefinedReport is called, because that method
			// builds the resource name from it.
			m_ReportNames = REPORT_NAME;
			m_Reports     = XSL_NAME;

			// The array has a single name, so index 0 is the only report offered.
			reports  = new string[] { m_ReportNames };

			return reports;
		}

		/// <summary>
		///	Supply XSL for predefined reports (slot :)
		/// </summary>
		/// <param name="iIndex"></param>
		/// <returns></returns>
		public override XslTransform PredefinedReport( int iIndex )
		{		
			// iIndex is not read. The stylesheet always comes from m_Reports, giving
			// SYMETRO.Processes.Reports.OfficialRegisterReport.xsl once PredefinedReports has run.
			Assembly assembly = this.GetType().Assembly;
			Stream xslStream = assembly.GetManifestResourceStream( "SYMETRO.Processes.Reports." + m_Reports );

			XslTransform xsl = new XslTransform();
			// Loaded with the assembly's evidence and a null resolver, so include or import
			// references in the stylesheet are not resolved.
			xsl.Load(new XmlTextReader(xslStream), null, assembly.Evidence);
			return xsl;
		}

		/// <summary>
		/// produces the xml
		/// </summary>
		/// <param name="writer"></param>
		public override void GenerateXml( XmlTextWriter writer )
		{
			int baseGroupId= 0;

			// Header wraps one BaseGroup per selected item; KeyToCodes and Parameter are written
			// after it as siblings.
			writer.WriteStartElement("Header");

			// For any scope other than INDIVL the selected items are treated as base groups. For
			// INDIVL the foreach casts them to ATWAttendee, and the person id is written as the
			// BaseGroupID.
			if (m_ReportParams.DateRange.SelectedScope.Code != "INDIVL")
			{
				foreach( ATWBaseGroup baseGrp in m_ReportParams.DateRange.SelectedBrowserGroups )
				{
					baseGroupId = baseGrp.BaseGroupID;

					writer.WriteStartElement("BaseGroup");
					writer.WriteAttributeString("BaseGroupID",baseGrp.BaseGroupID.ToString());
					writer.WriteAttributeString("Description", baseGrp.Description);
				
					// Child order inside BaseGroup is StudentDetails, Columns, MissingMarks, then
					// the optional totals and history.
					writeStudentDetails(baseGroupId, writer);
				
					// The date columns are rebuilt for every group, so each BaseGroup carries its
					// own copy.
					writeDatesToXML(writer);
					writeMissingMarks(baseGroupId,writer);
				
					if(m_ReportParams.ShowTotals)
					{
						// Only written when ShowTotals is set, which matches Populate creating the
						// summary collections only under that flag.
						writeTotalMarksForBaseGroup(baseGroupId,writer);
						writeTotalMarksForDateAM(baseGroupId,writer);
						writeTotalMarksForDatePM(baseGroupId,writer);
					}

					if(m_ReportParams.ShowHistoryOfChanges)
					{
						writeHistoryOfChangesForBaseGroup(baseGroupId, writer);
					}		
					 
				    writer.WriteEndElement();
				}
			}
			else
			{
				// Each attendee produces one BaseGroup whose Description is the scope's
				// description rather than a group name.
				foreach( ATWAttendee attendee in m_ReportParams.DateRange.SelectedBrowserGroups )
				{
					int personID = attendee.StudentIDAttribute.Value;

					writer.WriteStartElement("BaseGroup");
					writer.WriteAttributeString("BaseGroupID",personID.ToString());
					writer.WriteAttributeString("Description", m_ReportParams.DateRange.SelectedScope.Description);
					// Every attendee row with this person id gets its own StudentDetails, so a
					// pupil listed more than once is written more than once.
					foreach(ATWReportAttendee att in m_ReportAttendees)
					{
						if(att.StudentIDAttribute.Value == personID)
						{
							writer.WriteStartElement("StudentDetails");
							writer.WriteAttributeString("PersonIDAttribute",personID.ToString());
							writer.WriteAttributeString("DisplayNameAttribute",att.DisplayName.ToString());
							writer.WriteAttributeString("RegGroup",att.CurrentRegistrationGroup);
							writer.WriteAttributeString("House", att.House);
							writeSessionMarks(personID, writer);
						
							if(m_ReportParams.ShowTotals)
							{
								writeTotalMarksForStudent(personID,writer);
							}
						
							writer.WriteEndElement();
						}
					}
					writeDatesToXML(writer);
					writeMissingMarks(personID, writer);

					if(m_ReportParams.ShowTotals)
					{
						// In this branch the missing marks and totals are matched against the
						// person id.
						writeTotalMarksForBaseGroup(personID,writer);
						writeTotalMarksForDateAM(personID,writer);
						writeTotalMarksForDatePM(personID,writer);
					}

					if(m_ReportParams.ShowHistoryOfChanges)
					{
						// History is matched by person only here, not by group.
						writeHistoryOfChangesForPersonId(personID, writer);
					}		
					 
				    writer.WriteEndElement();
				}
			}
			writer.WriteEndElement();

			// Written after Header closes, so neither element sits inside a BaseGroup.
			writeKeyToCodes(writer);
			
			writeParameters(writer);
		}

		/// <summary>
		///  write the attributes to xml used for dates section
		/// </summary>
		/// <param name="writer"></param>
		private void writeDatesToXML(XmlTextWriter writer)
		{	
			int columnId = 0;

			writer.WriteStartElement("Columns");
			// Inclusive day loop: a range from the 1st to the 7th gives Days = 6 and seven passes,
			// x = 0 to 6.
			for(int x=0; x <= m_ReportParams.DateRange.EndDate.Subtract(m_ReportParams.DateRange.StartDate).Days; x++)
			{
				// Only the first two days can be skipped. If no weekend session is in use and the
				// range starts on a Saturday, x = 0 and x = 1 are skipped and the following Monday
				// becomes column 0; a Saturday later in the range is still written.
				if (iSSaturdayOrSundayInUse() == false && (x == 0 || x == 1) && (m_ReportParams.DateRange.StartDate.AddDays(x).DayOfWeek == System.DayOfWeek.Saturday || m_ReportParams.DateRange.StartDate.AddDays(x).DayOfWeek == System.DayOfWeek.Sunday))
				{
					continue;
				}

				// IDAttribute counts written columns only, so skipped days leave no gaps in the
				// numbering.
				writer.WriteStartElement("Column");
				writer.WriteAttributeString("IDAttribute",columnId.ToString());
				// yyMMdd matches EventStart in writeSessionMarks and Date in the daily totals.
				writer.WriteAttributeString("EventStart",m_ReportParams.DateRange.StartDate.AddDays(x).ToString("yyMMdd"));
				writer.WriteAttributeString("DisplayDate",m_ReportParams.DateRange.StartDate.AddDays(x).ToString("dd"));     
				writer.WriteAttributeString("EventMonth",m_ReportParams.DateRange.StartDate.AddDays(x).ToString("MMM"));
				// Net effect of the three branches: Display is False only for a Saturday or Sunday
				// when no weekend session is in use, and True for every other day.
				if (iSSaturdayOrSundayInUse() == false && (m_ReportParams.DateRange.StartDate.AddDays(x).DayOfWeek == System.DayOfWeek.Saturday || m_ReportParams.DateRange.StartDate.AddDays(x).DayOfWeek == System.DayOfWeek.Sunday))
				{
					writer.WriteAttributeString("Display",iSSaturdayOrSundayInUse().ToString());
				}
				else if (iSSaturdayOrSundayInUse() == true)
				{
					writer.WriteAttributeString("Display",iSSaturdayOrSundayInUse().ToString());
				}
				else
				{
					writer.WriteAttributeString("Display",(!iSSaturdayOrSundayInUse()).ToString());
				}
				 
				writer.WriteEndElement();
				columnId++;
			}
			writer.WriteEndElement();     
		}

		/// <summary>
		/// Writes the details of the student i.e. person id and name of student
		/// </summary>
		/// <param name="baseGroupId"></param>
		/// <param name="writer"></param>
		private void writeStudentDetails(int baseGroupId, XmlTextWriter writer)
		{
			int personId=0;

			// Writes one StudentDetails for every attendee whose GroupID equals the base group id;
			// nothing is written when no attendee matches.
			foreach(ATWReportAttendee att in m_ReportAttendees)
			{
				if(att.GroupID == baseGroupId)
				{
					personId = att.StudentIDAttribute.Value;
					writer.WriteStartElement("StudentDetails");
					writer.WriteAttributeString("PersonIDAttribute", personId.ToString());
					writer.WriteAttributeString("DisplayNameAttribute", att.DisplayName.ToString());
					writer.WriteAttributeString("RegGroup", att.CurrentRegistrationGroup);
					writer.WriteAttributeString("House", att.House);
					// Session marks and the optional totals are nested inside StudentDetails
					// before it is closed.
					writeSessionMarks(personId, writer);
						
					if(m_ReportParams.ShowTotals)
					{
						writeTotalMarksForStudent(personId,writer);
					}

					writer.WriteEndElement();
				}
			}
		}	

		/// <summary>
		/// Writes the session marks to xml for a student.
		/// </summary>
		/// <param name="personId"></param>
		/// <param name="writer"></param>
		private void writeSessionMarks(int personId, XmlTextWriter writer)
		{
			int colID=0;

			// Selects this pupil's current rows from the registration marks table, sorted by
			// date_recorded, with the filter built from the integer id.
			DataRow[] rows = data.Tables[TABLE_REGISTRATION_MARKS].Select("person_id = " + personId.ToString(),
																		  "date_recorded",
																		  DataViewRowState.CurrentRows);

			// Only an AM row directly followed by a PM row on the same date produces a Column,
			// whose mark joins both converted codes. For example, rows (3rd AM 'A'), (3rd PM 'B'),
			// (4th AM 'C') yield one column 'AB' with colID 0; the lone AM on the 4th is dropped,
			// as is any day with only a PM row.
			for (int x = 0; x < rows.Length; x++)
			{
				string s_Date = Convert.ToDateTime(rows[x]["date_recorded"]).ToString("dd/MM/yyyy");
				string s_Date1 = Convert.ToDateTime(rows[x]["date_recorded"]).ToString("dd");
				string s_Date2 = Convert.ToDateTime(rows[x]["date_recorded"]).ToString("MMM");
				string sessionType = rows[x]["session_type"].ToString().Trim();
				string mark = rows[x]["session_mark"].ToString().Trim();
				// Raw marks are mapped to external codes before being joined.
				mark = MarkCode(mark);

				if (x > 0)
				{
					string prevDate = Convert.ToDateTime(rows[x-1]["date_recorded"]).ToString("dd/MM/yyyy");

					// For later rows the AM must also start a new date, so an AM row that follows
					// another row of the same date is not paired.
					if (sessionType == "AM" && prevDate != s_Date && x + 1 < rows.Length)
					{
						string nextDate = Convert.ToDateTime(rows[x+1]["date_recorded"]).ToString("dd/MM/yyyy");
						string nextSession = rows[x+1]["session_type"].ToString().Trim();
						string nextMark = rows[x+1]["session_mark"].ToString().Trim();
						nextMark = MarkCode(nextMark);

						if (nextDate == s_Date && nextSession == "PM")
						{
							// AM code first, then PM code, in one string.
							string codes = mark + nextMark;
							writer.WriteStartElement("Column");
							writer.WriteAttributeString("IDAttribute",colID.ToString());
							writer.WriteAttributeString("EventStart",Convert.ToDateTime(rows[x]["date_recorded"]).ToString("yyMMdd"));
							writer.WriteAttributeString("AttendanceMark",codes);
							writer.WriteEndElement();
							// colID counts written columns per pupil from 0 and is separate from
							// the IDAttribute numbering in writeDatesToXML.
							colID++;
						}
					}
				}
				else
				{
					// The first row has no predecessor, so only the AM and next-row checks apply.
					if (sessionType == "AM" && x + 1 < rows.Length)
					{
						string nextDate = Convert.ToDateTime(rows[x+1]["date_recorded"]).ToString("dd/MM/yyyy");
						string nextSession = rows[x+1]["session_type"].ToString().Trim();
						string nextMark = rows[x+1]["session_mark"].ToString().Trim();
						nextMark = MarkCode(nextMark);

						if (nextDate == s_Date && nextSession == "PM")
						{
							string codes = mark + nextMark;
							writer.WriteStartElement("Column");
							writer.WriteAttributeString("IDAttribute",colID.ToString());
							writer.WriteAttributeString("EventStart",Convert.ToDateTime(rows[x]["date_recorded"]).ToString("yyMMdd"));
							writer.WriteAttributeString("AttendanceMark",codes);
							writer.WriteEndElement();
							colID++;
						}
					}
				}				 
			}
		}


		/// <summary>
		/// Writes the total marks for a student
		/// </summary>
		/// <param name="personId"></param>
		/// <param name="writer"></param>
		private void writeTotalMarksForStudent(int personId, XmlTextWriter writer)
		{
			writer.WriteStartElement("Totals");
			 
			// Scans all attendee summaries for this person. An AM summary sets AMMarkCount and a
			// PM summary sets PMMarkCount, and an attribute is missing when no summary of that
			// type exists, leaving an empty Totals element.
			foreach ( RegistrationMarkSummary summary in m_AttendeeSummaryMarks )
			{
				if ( summary.Id == personId )
				{
					if (summary.SessionType == "AM")
					{
						writer.WriteAttributeString ("AMMarkCount", summary.PresentCount.ToString());
					}
					if (summary.SessionType == "PM")
					{
						writer.WriteAttributeString ("PMMarkCount", summary.PresentCount.ToString());
					}
				}
			}

			writer.WriteEndElement();
		}

		/// <summary>
		/// Writes the Missing marks for a student
		/// </summary>
		/// <param name="Id"></param>
		/// <param name="writer"></param>
		private void writeMissingMarks(int Id, XmlTextWriter writer)
		{
			// Writes one MissingMarks element per entry whose ID matches; an id with no entry gets
			// no element at all.
			foreach ( ATWReportGroup group in m_MissingMarks )
			{
				if ( group.ID == Id )
				{
					writer.WriteStartElement("MissingMarks");
					writer.WriteAttributeString ("MissingMark", group.MissingMarkCount.ToString());
					writer.WriteEndElement();
				}
			}
		} 

		/// <summary>
		/// writes the key to codes section to xml
		/// </summary>
		/// <param name="writer"></param>
		private void writeKeyToCodes(XmlTextWriter writer)
		{
            // The whole KeyToCodes element is left out when ShowKeyToCodes is off.
            if (m_ReportParams.ShowKeyToCodes)
			{
				writer.WriteStartElement("KeyToCodes");
				int col = 0;

                Hashtable keys = new Hashtable();

                m_KeyToCodes.GetDistinctCodes();
                foreach (SessionCode currentKey in m_KeyToCodes)
                {
                    // Only codes valid between the report's start and end date attributes are
                    // kept, numbered 0, 1, 2 in the order m_KeyToCodes yields them.
                    if (m_KeyToCodes.isKeyToCodeValid(currentKey, m_ReportParams.DateRange.StartDateTimeAttribute.ToString(), m_ReportParams.DateRange.EndDateTimeAttribute.ToString()))
                    {
                        keys.Add(col, currentKey);
                        col++;
                    }
                }

                // Lays the kept codes out in three columns read top to bottom, with counter as the
                // row count. With 7 codes, counter = ceil(7 / 3.0) = 3, so the rows hold keys
                // 0,3,6 then 1,4 then 2,5. With no codes, counter is 0 and KeyToCodes is empty.
                int counter = Convert.ToInt32(Math.Ceiling(keys.Count / 3.0));

                for (int x = 0; x < counter; x++)
                {
                    writer.WriteStartElement("Keycode");
                    
                    // Key1 always exists, because x < counter and counter is never more than
                    // keys.Count.
                    writer.WriteStartElement("Key1");
                    writer.WriteAttributeString("code", ((SessionCode)keys[x]).ExternalCode.ToString());
                    writer.WriteAttributeString("description", ((SessionCode)keys[x]).ExternalDescriptionAttribute.Value);
                    writer.WriteEndElement();

                    // Key2 and Key3 are written only when their index is below the code count, so
                    // the last rows may be short.
                    if (keys.ContainsKey(x+counter))
                    {
                        writer.WriteStartElement("Key2");
                        writer.WriteAttributeString("code", ((SessionCode)keys[x+counter]).ExternalCode.ToString());
                        writer.WriteAttributeString("description", ((SessionCode)keys[x+counter]).ExternalDescriptionAttribute.Value);    
                        writer.WriteEndElement();
                    }

                    if (keys.ContainsKey(x+counter*2))
                    {
                        writer.WriteStartElement("Key3");
                        writer.WriteAttributeString("code", ((SessionCode)keys[x+counter*2]).ExternalCode.ToString());
                        writer.WriteAttributeString("description", ((SessionCode)keys[x+counter*2]).ExternalDescriptionAttribute.Value);
                        writer.WriteEndElement();
                    }

                    writer.WriteEndElement();
                }

				writer.WriteEndElement();
            }
		}

		/// <summary>
		/// Write out all the parameters used to generate the report
		/// </summary>
		/// <param name="writer"></param>
		protected void writeParameters( XmlTextWriter writer )
		{
			writer.WriteStartElement("Parameter");
					
			// Dates are written as dd/MM/yyyy here, unlike the yyMMdd keys used in the columns.
			writer.WriteAttributeString ("StartDate", m_ReportParams.DateRange.StartDate.ToString("dd/MM/yyyy"));
			writer.WriteAttributeString ("EndDate", m_ReportParams.DateRange.EndDate.ToString("dd/MM/yyyy"));
			writer.WriteAttributeString ("ShowKeyToCodes", m_ReportParams.ShowKeyToCodes.ToString());
			// ShowAnalysis carries the ShowTotals flag.
			writer.WriteAttributeString ("ShowAnalysis", m_ReportParams.ShowTotals.ToString());
			writer.WriteAttributeString ("ShowHistory", m_ReportParams.ShowHistoryOfChanges.ToString());
			writer.WriteAttributeString ("ScopeType", m_ReportParams.DateRange.SelectedScope.Description);
			writer.WriteAttributeString ("ReportTitle", m_ReportParams.ReportTitle);
			// Read from the attendance cache setup, not from the report params.
			writer.WriteAttributeString ("ShowHouse", AttendanceCache.Instance.AtwSetup.ShowHouseAfterName.ToString());
			// IncludeN holds a complete label sentence, with Yes or No passed through
			// Cache.UserInterfaceLabel.
			writer.WriteAttributeString ("IncludeN", "Include changes from 'N': " + ((m_ReportParams.IncludeChangesFromN == true) ? Cache.UserInterfaceLabel("Yes") : Cache.UserInterfaceLabel("No")) );
			writer.WriteEndElement();
		}

		/// <summary>
		/// Totals marked for base group
		/// </summary>
		/// <param name="Id"></param>
		/// <param name="writer"></param>
		private void writeTotalMarksForBaseGroup(int Id, XmlTextWriter writer)
		{
			writer.WriteStartElement("Total");

			// Writes Count from the period summary whose Id matches; with no match the Total
			// element has no attribute.
			foreach ( RegistrationMarkSummary summary in m_PeriodSummaryMarks )
			{ 
				if ( summary.Id == Id )
				{ 
					writer.WriteAttributeString ("Count", summary.PresentCount.ToString());
				}
			}

			writer.WriteEndElement();
		}

		/// <summary>
		/// Writes the total marking for the date for an AM.
		/// </summary>
		/// <param name="baseGroupId"></param>
		/// <param name="writer"></param>
		private void writeTotalMarksForDateAM(int baseGroupId, XmlTextWriter writer)
		{
			bool booFound = false;
			writer.WriteStartElement("CountOfPresentsAM");
			
			// Walks the same days, with the same leading-weekend skip, as writeDatesToXML, giving
			// one Column per date column in the same order.
			for(int x=0; x <= m_ReportParams.DateRange.EndDate.Subtract(m_ReportParams.DateRange.StartDate).Days; x++)
			{
				if (iSSaturdayOrSundayInUse() == false && (x == 0 || x == 1) && (m_ReportParams.DateRange.StartDate.AddDays(x).DayOfWeek == System.DayOfWeek.Saturday || m_ReportParams.DateRange.StartDate.AddDays(x).DayOfWeek == System.DayOfWeek.Sunday))
				{
					continue;
				}

				booFound = false;
				String d = m_ReportParams.DateRange.StartDate.AddDays(x).ToString("yyMMdd");
				
				// Takes the first summary matching the day, AM and the id, then breaks, so further
				// matches for that day are ignored.
				foreach ( RegistrationMarkSummary summary in m_DateSummaryMarks )
				{
					if(summary.DateRecorded.Date.Equals(m_ReportParams.DateRange.StartDate.AddDays(x).Date) && summary.SessionType == "AM" && summary.Id == baseGroupId)
					{
						booFound = true;
						writer.WriteStartElement("Column");
						writer.WriteAttributeString("Date",d);
						writer.WriteAttributeString("AMMarkCount",summary.PresentCount.ToString());
						// Display follows the same rule as the date columns: False only for a
						// weekend day when no weekend session is in use.
						if (iSSaturdayOrSundayInUse() == false && (m_ReportParams.DateRange.StartDate.AddDays(x).DayOfWeek == System.DayOfWeek.Saturday || m_ReportParams.DateRange.StartDate.AddDays(x).DayOfWeek == System.DayOfWeek.Sunday))
						{
							writer.WriteAttributeString("Display",iSSaturdayOrSundayInUse().ToString());
						}
						else if (iSSaturdayOrSundayInUse() == true)
						{
							writer.WriteAttributeString("Display",iSSaturdayOrSundayInUse().ToString());
						}
						else
						{
							writer.WriteAttributeString("Display",(!iSSaturdayOrSundayInUse()).ToString());
						}
						writer.WriteEndElement();

						break;
					}
				}		

				// A day with no matching summary still gets a Column with count 0, which keeps
				// this list the same length as the date columns.
				if(!booFound)
				{
					writer.WriteStartElement("Column");
					writer.WriteAttributeString("Date",d);
					writer.WriteAttributeString("AMMarkCount","0");
					if (iSSaturdayOrSundayInUse() == false && (m_ReportParams.DateRange.StartDate.AddDays(x).DayOfWeek == System.DayOfWeek.Saturday || m_ReportParams.DateRange.StartDate.AddDays(x).DayOfWeek == System.DayOfWeek.Sunday))
					{
						writer.WriteAttributeString("Display",iSSaturdayOrSundayInUse().ToString());
					}
					else if (iSSaturdayOrSundayInUse() == true)
					{
						writer.WriteAttributeString("Display",iSSaturdayOrSundayInUse().ToString());
					}
					else
					{
						writer.WriteAttributeString("Display",(!iSSaturdayOrSundayInUse()).ToString());
					}
					writer.WriteEndElement();
				}
			}

			writer.WriteEndElement();
		}

		/// <summary>
		/// Write the total marks for the date
		/// </summary>
		/// <param name="baseGroupId"></param>
		/// <param name="writer"></param>
		private void writeTotalMarksForDatePM(int baseGroupId, XmlTextWriter writer)
		{
			bool booFound = false;

			writer.WriteStartElement("CountOfPresentsPM");

			// Mirrors writeTotalMarksForDateAM for PM summaries, writing PMMarkCount under the
			// same skip, first-match and zero-fill rules.
			for(int x=0; x <= m_ReportParams.DateRange.EndDate.Subtract(m_ReportParams.DateRange.StartDate).Days; x++)
			{
				if (iSSaturdayOrSundayInUse() == false && (x == 0 || x == 1) && (m_ReportParams.DateRange.StartDate.AddDays(x).DayOfWeek == System.DayOfWeek.Saturday || m_ReportParams.DateRange.StartDate.AddDays(x).DayOfWeek == System.DayOfWeek.Sunday))
				{
					continue;
				}

				booFound = false;
				
				String d = m_ReportParams.DateRange.StartDate.AddDays(x).ToString("yyMMdd");

				foreach ( RegistrationMarkSummary summary in m_DateSummaryMarks)
				{
					if(summary.DateRecorded.Date.Equals(m_ReportParams.DateRange.StartDate.AddDays(x).Date) && summary.SessionType == "PM" && summary.Id == baseGroupId)
					{
						booFound = true;
						writer.WriteStartElement("Column");
						writer.WriteAttributeString("Date",d);
						writer.WriteAttributeString("PMMarkCount", summary.PresentCount.ToString());
						if (iSSaturdayOrSundayInUse() == false && (m_ReportParams.DateRange.StartDate.AddDays(x).DayOfWeek == System.DayOfWeek.Saturday || m_ReportParams.DateRange.StartDate.AddDays(x).DayOfWeek == System.DayOfWeek.Sunday))
						{
							writer.WriteAttributeString("Display",iSSaturdayOrSundayInUse().ToString());
						}
						else if (iSSaturdayOrSundayInUse() == true)
						{
							writer.WriteAttributeString("Display",iSSaturdayOrSundayInUse().ToString());
						}
						else
						{
							writer.WriteAttributeString("Display",(!iSSaturdayOrSundayInUse()).ToString());
						}
						writer.WriteEndElement();

						break;
					}
				}

				if(!booFound)
				{
					writer.WriteStartElement("Column");
					writer.WriteAttributeString("Date",d);
					writer.WriteAttributeString("PMMarkCount","0");
					if (iSSaturdayOrSundayInUse() == false && (m_ReportParams.DateRange.StartDate.AddDays(x).DayOfWeek == System.DayOfWeek.Saturday || m_ReportParams.DateRange.StartDate.AddDays(x).DayOfWeek == System.DayOfWeek.Sunday))
					{
						writer.WriteAttributeString("Display",iSSaturdayOrSundayInUse().ToString());
					}
					else if (iSSaturdayOrSundayInUse() == true)
					{
						writer.WriteAttributeString("Display",iSSaturdayOrSundayInUse().ToString());
					}
					else
					{
						writer.WriteAttributeString("Display",(!iSSaturdayOrSundayInUse()).ToString());
					}
					writer.WriteEndElement();
				}
			}

			writer.WriteEndElement();
		}

		/// <summary>
		/// Writes the history of changes for base group
		/// </summary>
		/// <param name="baseGroupId"></param>
		/// <param name="writer"></param>
		private void writeHistoryOfChangesForBaseGroup(int baseGroupId, XmlTextWriter writer)
		{
			writer.WriteStartElement("History");

            // Writes one Change per history entry of this base group, in the collection's order.
            foreach(HistoryOfChange historyOfChange in m_HistoryofChanges.Value)
			{
				if(historyOfChange.BaseGroupID == baseGroupId)
				{
					writer.WriteStartElement("Change");
					 
					foreach(ATWReportAttendee atw in m_ReportAttendees)
					{
						// The name comes from an attendee matching both person and group, and
						// GroupIDAttribute is checked for null first. If no attendee matches, the
						// Change has no DisplayNameAttribute.
						if(atw.StudentIDAttribute.Value == historyOfChange.PersonID && atw.GroupIDAttribute != null && atw.GroupIDAttribute.Value == historyOfChange.BaseGroupID)
						{
							writer.WriteAttributeString("DisplayNameAttribute",atw.DisplayName.ToString());
						}
					}
					
					// Both history dates are written as dd/MM/yyyy.
					writer.WriteAttributeString("HistoryDate",historyOfChange.HistoryDate.ToString("dd/MM/yyyy"));
					writer.WriteAttributeString("AMPM",historyOfChange.PeriodAMPM);
					writer.WriteAttributeString("PreviousMark",historyOfChange.OldMark);
					writer.WriteAttributeString("PresentMark",historyOfChange.NewMark);
					writer.WriteAttributeString("ChangeDate",historyOfChange.DateOfChange.ToString("dd/MM/yyyy"));
					writer.WriteAttributeString("ChangeUser",historyOfChange.ChangedByUser);
					writer.WriteAttributeString("Method",historyOfChange.Method);
					writer.WriteAttributeString("ReasonForChange",historyOfChange.ReasonForChange.ToString());
					
					writer.WriteEndElement();
				}
			}

			writer.WriteEndElement();
		}

		/// <summary>
		/// Writes the history of changes
		/// </summary>
		/// <param name="personId"></param>
		/// <param name="writer"></param>
		private void writeHistoryOfChangesForPersonId(int personId, XmlTextWriter writer)
		{
			writer.WriteStartElement("History");

            foreach(HistoryOfChange historyOfChange in m_HistoryofChanges.Value)
			{
				// Used for individual scope: entries are matched by person id across all groups.
				if(historyOfChange.PersonID == personId)
				{
					writer.WriteStartElement("Change");
				 
					foreach(ATWReportAttendee atw in m_ReportAttendees)
					{
						// Matching is by person only, so the first attendee row for the pupil
						// supplies the name.
						if(atw.StudentIDAttribute.Value == historyOfChange.PersonID)
						{
							writer.WriteAttributeString("DisplayNameAttribute",atw.DisplayName.ToString());
							break;
						}
					}
					writer.WriteAttributeString("HistoryDate",historyOfChange.HistoryDate.ToString("dd/MM/yyyy"));
					writer.WriteAttributeString("AMPM",historyOfChange.PeriodAMPM);
					writer.WriteAttributeString("PreviousMark",historyOfChange.OldMark);
					writer.WriteAttributeString("PresentMark",historyOfChange.NewMark);
					writer.WriteAttributeString("ChangeDate",historyOfChange.DateOfChange.ToString("dd/MM/yyyy"));
					writer.WriteAttributeString("ChangeUser",historyOfChange.ChangedByUser);
					writer.WriteAttributeString("Method",historyOfChange.Method);
					writer.WriteAttributeString("ReasonForChange",historyOfChange.ReasonForChange.ToString());
					
					writer.WriteEndElement();
				}
			}

			writer.WriteEndElement();
		}	

		/// <summary>
		/// Method returns the External Code. If there is no Map to External Code then returns the initial Code
		/// </summary>
		/// <param name="Mark"></param>
		/// <returns></returns>
		public string MarkCode(string Mark) 
		{
            SessionCode sessionCode;
            // Codes are looked up in AttendanceCache.Instance.AllSessionCodes, not in
            // m_KeyToCodes.
            SessionCodes sessionCodes = AttendanceCache.Instance.AllSessionCodes;

            sessionCode = sessionCodes.GetExternalCodeByCode(Mark);
			// When a mapping exists its ExternalCode is returned as text; otherwise the input mark
			// comes back unchanged.
			if (sessionCode != null)
			{
                return sessionCode.ExternalCode.ToString();
			}

			return Mark;
		}
	}
}
