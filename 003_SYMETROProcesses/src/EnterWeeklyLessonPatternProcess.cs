/*
 * Loads a weekly attendance pattern grid for a date range and saves the marks entered into it.
 * Populate runs one stored procedure and reads six result tables by fixed index into entity
 * collections. It then builds the grid in a set order: blank numbered columns first, then
 * timetable cells placed into those columns, then headings renamed from period descriptions, then
 * each cell's start date. Save walks the same cells and checks their marks against the date range.
 * Only when nothing is rejected does it send session marks and lesson marks, as two XML documents,
 * to two stored procedures inside one transaction; Save reads what Populate built, so Populate
 * must run first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Reflection;
using System.Xml;

using SYMETRO.Entities;

namespace SYMETRO.Processes
{
	/// <summary>
	/// The process keeps state: Populate fills the fields that Save and the caller read, so one
	/// instance serves one load-then-save cycle at a time.
	/// </summary>
	public sealed class EnterWeeklyLessonPatternProcess: AbstractProcess
	{
		/// <summary>
		/// Stored procedure names bound to methods through DatabaseCommandAttribute; the load
		/// procedure is the same one the session-only pattern process uses.
		/// </summary>
		private const string SHOW_WEEKLY_EVENTS = "symetro.att_pix_load_weekly_pattern";
		private const string SAVE_WEEKLY_SESSION_PATTERN = "symetro.att_pix_save_weekly_session_pattern";
		private const string SAVE_WEEKLY_LESSON_PATTERN = "symetro.att_pix_save_weekly_lesson_pattern";
		
		/// <summary>
		/// Positions of the result tables in the DataSet returned by the load procedure; Populate
		/// reads each collection from its fixed index, so the procedure's result order must match.
		/// </summary>
		private const int TABLE_SESSION_EVENTS = 0;
		private const int TABLE_MAX_PERIODS_PER_DAY = 1;
		private const int TABLE_TT_DAY = 2;
		private const int TABLE_TT_PERIOD = 3;
		private const int TABLE_TT_PERIOD_SESSION_LINK = 4;
		private const int TABLE_NO_OF_DAYS_IN_WEEK = 5;

		/// <summary>
		/// Values of a period-session link's SessionAMPM that decide cell layout in
		/// createLessonMarks; a link with any other value adds no cells.
		/// </summary>
		private const string AM_SESSION = "AM";
		private const string PM_SESSION = "PM";
		
		/// <summary>
		/// Link type for a session that follows the lesson: its lesson cell comes first and the
		/// session cell goes in the next column, the reverse of AM and PM.
		/// </summary>
		private const string SESSION_AFTER_LESSON = "NN";

		private SessionEvents  sessionEvents;
		private MaxPeriodsPerDays maxPeriodsPerDays;

		/// <summary>
		/// Grid columns shared by all days; cells are placed in them by position, and their names
		/// serve as the headings.
		/// </summary>
		private StudentLessonMarkColumns dayColumns;
		private TTDays ttDays;
		private TTPeriods ttPeriods;
		private PeriodSessionLinks periodSessionLinks;
		/// <summary>
		/// Created with the instance so the TTCells property is never null, even before Populate;
		/// createLessonMarks clears and refills it.
		/// </summary>
		private TTCells ttCells = new TTCells();

		/// <summary>
		/// Set when AM or PM links fall on different period numbers across days; it is never reset
		/// here, so once true it stays true for later Populate calls on this instance.
		/// </summary>
		bool multipleTTPattern;
		/// <summary>
		/// Days whose 1-based index exceeds this value get their session cells flagged; Populate
		/// replaces the default 5 with the value read from the last result table.
		/// </summary>
		private int noOfDaysInWeek = 5;
		
		/// <summary>
		/// Fills the group cache first, since Populate reads GroupCache.CurrentTier, then registers
		/// this process's exception types with DatabaseException.
		/// </summary>
		public EnterWeeklyLessonPatternProcess()
		{
			// set the Configurations thru Calls to CACHE
			GroupCache.Populate();
			// Register any process specific exceptions...
			DatabaseException.RegisteredDatabaseExceptions.Add(typeof(AttendanceYearNotFoundException));
			DatabaseException.RegisteredDatabaseExceptions.Add(typeof(AttendanceYearOutofBoundsException));
			DatabaseException.RegisteredDatabaseExceptions.Add(typeof(MoreThanOneWeeklyPatternException));
			DatabaseException.RegisteredDatabaseExceptions.Add(typeof(TTModelException));
			DatabaseException.RegisteredDatabaseExceptions.Add(typeof(TTPeriodSessionLinkException));
			DatabaseException.RegisteredDatabaseExceptions.Add(typeof(TTPeriodsNotDefinedException));
			AttendanceCodesProcess attendanceCodesProcess = new AttendanceCodesProcess();
		}

		/// <summary>
		/// These properties return the collections from the last Populate call; all but TTCells are
		/// null before the first call.
		/// </summary>
		public SessionEvents SessionEvents
		{
			get
			{
				return sessionEvents;
			}
		}

		public TTDays TTDays
		{
			get
			{
				return ttDays;
			}
		}

		public TTPeriods TTPeriods
		{
			get
			{
				return ttPeriods;
			}
		}

		public StudentLessonMarkColumns DayColumns
		{
			get
			{
				return dayColumns;
			}
		}
		
		public MaxPeriodsPerDays MaxPeriodsPerDays
		{
			get
			{
				return maxPeriodsPerDays;
			}
		}

		public TTCells TTCells
		{
			get
			{
				return ttCells;
			}
		}

		public bool MultipleTTPattern
		{
			get
			{
				return multipleTTPattern;
			}
		}

		[DatabaseCommandAttribute(SHOW_WEEKLY_EVENTS)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Populate(DateRangeAndScope dras)
		{
			ResourceManager rm = new ResourceManager("SYMETRO.Processes.AttendanceProcesses", Assembly.GetExecutingAssembly());
			string errorString = "";

			using (IDbCommand cmd = createDatabaseCommandFromAttribute())
			{
				cmd.CommandType = CommandType.StoredProcedure;

				DatabaseCommandCreator.addCommandParameter(cmd, "@from_date", dras.StartDate);
				DatabaseCommandCreator.addCommandParameter(cmd, "@to_date", dras.EndDate);
				DatabaseCommandCreator.addCommandParameter(cmd, "@lessons", true);

				if (GroupCache.CurrentTier != null)
				{
					DatabaseCommandCreator.addCommandParameter(cmd, "@tier_id", GroupCache.CurrentTier.BaseGroupID);
				}

				using (DataSet lookup = Cache.CurrentDatabase.RetrieveDataSet(cmd))
				{
					if (lookup.Tables.Count < 1)
					{
						errorString = rm.GetString("TABLE_COUNT");
						throw new Exception(errorString);
					}
					sessionEvents = new SessionEvents(InformationDomainEnum.WeeklyAttendancePatternsDomain);
					sessionEvents.Populate(lookup.Tables[TABLE_SESSION_EVENTS]);

					maxPeriodsPerDays = new MaxPeriodsPerDays(InformationDomainEnum.WeeklyAttendancePatternsDomain);
					maxPeriodsPerDays.Populate(lookup.Tables[TABLE_MAX_PERIODS_PER_DAY]);

					ttDays = new TTDays(InformationDomainEnum.WeeklyAttendancePatternsDomain);
					ttDays.Populate(lookup.Tables[TABLE_TT_DAY]);

					ttPeriods = new TTPeriods(InformationDomainEnum.WeeklyAttendancePatternsDomain);
					ttPeriods.Populate(lookup.Tables[TABLE_TT_PERIOD]);

					periodSessionLinks = new PeriodSessionLinks(InformationDomainEnum.WeeklyAttendancePatternsDomain);
					periodSessionLinks.Populate(lookup.Tables[TABLE_TT_PERIOD_SESSION_LINK]);

					// The week length is the first column of the first row of the last table.
					noOfDaysInWeek = Convert.ToInt32(lookup.Tables[TABLE_NO_OF_DAYS_IN_WEEK].Rows[0][0]); 

					// Columns must exist before cells are placed in them, and period names can
					// only be applied after createLessonMarks has set the numeric headings they
					// are matched on.
					createBlankLessonColumns();
					createLessonMarks();
					updatePeriodNames();
					assignDateTTCell(dras.StartDate);
				}
			}
		}

		/// <summary>
		/// Replaces numeric column headings with period descriptions. Each period number, as text,
		/// is mapped to its description with everything up to and including the first colon
		/// removed; the first description seen for a number is kept. For example, period 2
		/// described as "P2: Maths" maps "2" to " Maths", leading space kept. Headings that are not
		/// a period number, such as AM, PM or the empty names of a multiple pattern, stay as they
		/// are.
		/// </summary>
		private void updatePeriodNames()
		{
			Hashtable updatedPeriodsAndNames = new Hashtable(); 

			foreach (TTPeriod period in ttPeriods)
			{
				{
					string periodNumber = period.PeriodNumber.ToString();
					string description = period.Description;
					{
						int pos = description.IndexOf(":");
						if (pos >= 0)
						{	
							description = description.Substring(pos + 1);
						}
					}
					if (!updatedPeriodsAndNames.Contains(periodNumber))
					{
						updatedPeriodsAndNames.Add (periodNumber, description);
					}
				}
			}

			foreach (StudentLessonMarkColumn column in DayColumns)
			{	
				if (updatedPeriodsAndNames.Contains(column.PeriodColumnName))
				{
					string periodName = (string) updatedPeriodsAndNames[column.PeriodColumnName];
					column.PeriodColumnName = periodName;
				}
			}
		}
		

		/// <summary>
		/// Stamps every cell built by createLessonMarks with the range start as its event start
		/// value.
		/// </summary>
		private void assignDateTTCell(DateTime startDate)
		{
			foreach(TTCell ttCell in ttCells)
			{
				ttCell.EventStartAttribute.Value = startDate;
			}
		}

		/// <summary>
		/// Checks every cell's mark and collects the accepted ones into separate session and lesson
		/// XML documents. invalidCodes gathers the non-empty marks of cells not valid for the
		/// range, and errStatCode becomes true when a non-empty mark needs a stat comment for the
		/// range. Returns false with no database call when either is set, including when
		/// invalidCodes already held codes on entry; otherwise returns true after the commit.
		/// </summary>
		public bool Save(DateRangeAndScope dras, bool preserve, ref HashSet<string> invalidCodes, ref bool errStatCode)
		{
			//wrap the timetable cells into an XML for sessions and for lessons!
			SYMETROXmlDocument xmlSessionMarks = new SYMETROXmlDocument();

			XmlNode xmlSessionMarksNode = xmlSessionMarks.CreateElement("data");
			xmlSessionMarks.AppendChild(xmlSessionMarksNode);

			SYMETROXmlDocument xmlLessonMarks = new SYMETROXmlDocument();
			XmlNode xmlLessonMarksNode = xmlLessonMarks.CreateElement("data");
			xmlLessonMarks.AppendChild(xmlLessonMarksNode);

			bool saved = false;
			foreach (TTCell ttCell in ttCells)
			{
				// Session and lesson cells go through the same three checks but into different
				// documents; cells of any other period type are ignored.
				if (ttCell.PeriodType == PeriodEventType.Session)
				{
					// An invalid mark clears errStatCode and adds its code, so invalid codes win:
					// once any exist, the later branches cannot match and no stat-comment error or
					// XML follows.
					if (!ttCell.ValidForDateRange(dras.StartDate, dras.EndDate))
					{	
						if (ttCell.AttendanceMark.Value != "")
						{
							errStatCode = false;
							invalidCodes.Add(ttCell.AttendanceMark.Value);
						}
					}
					else if (ttCell.IsStatCommentRequiredForDateRange(dras.StartDate, dras.EndDate) && invalidCodes.Count == 0)
					{
						// Once set, the flag also keeps every later cell out of the XML.
						if (ttCell.AttendanceMark.Value != "" && !errStatCode)
						{
							errStatCode = true;
						}
					}
					else if (ttCell.AttendanceMark.Value != "" && invalidCodes.Count == 0 && !errStatCode)
					{
						// Blank marks are skipped, so empty cells never reach the database.
						xmlSessionMarks.DocumentElement.AppendChild(ttCell.ToSessionXml(xmlSessionMarks));
					}
				}
				else if (ttCell.PeriodType == PeriodEventType.Lesson)
				{
					if (!ttCell.ValidForDateRange(dras.StartDate, dras.EndDate))
					{	
						if (ttCell.AttendanceMark.Value != "")
						{
							errStatCode = false;
							invalidCodes.Add(ttCell.AttendanceMark.Value);
						}
					}
					else if (ttCell.IsStatCommentRequiredForDateRange(dras.StartDate, dras.EndDate) && invalidCodes.Count == 0)
					{
						if (ttCell.AttendanceMark.Value != "" && !errStatCode)
						{
							errStatCode = true;
						}
					}
					else if (ttCell.AttendanceMark.Value != "" && invalidCodes.Count == 0 && !errStatCode)
					{
						xmlLessonMarks.DocumentElement.AppendChild(ttCell.ToLessonXml(xmlLessonMarks));
					}
				}
			}
			
			// All checks finish before the transaction opens, so a rejected save touches nothing
			// in the database.
			if (invalidCodes.Count > 0 | errStatCode)
			{
				return saved;
			}

			// Both procedures run in one transaction block, and Commit is reached only if neither
			// throws. Each document is sent only when it has child elements; when both are empty
			// the transaction is still committed and Save returns true.
			using (DatabaseTransaction transaction = new DatabaseTransaction(Cache.CurrentDatabase))
			{
				//Build out the dras xml seperately for useability. Ie. the dras xml for sessions may contain a subset of
				//the dras xml for lessons so are handled seperately.
				XmlDocument drasXmlDocument = new XmlDocument();
				
				if (xmlSessionMarks.DocumentElement != null && xmlSessionMarks.DocumentElement.ChildNodes.Count > 0)
				{
					// The scope XML for sessions excludes guest students and the one for lessons
					// includes them; this sets the flag on the caller's dras object, which keeps
					// the value of the last branch that ran.
					dras.IncludeGuestStudents = false;
					drasXmlDocument = dras.ToXML();
					saveSessionPattern(drasXmlDocument, xmlSessionMarks, preserve);
				}

				if (xmlLessonMarks.DocumentElement != null && xmlLessonMarks.DocumentElement.ChildNodes.Count > 0)
				{
					dras.IncludeGuestStudents = true;
					drasXmlDocument = dras.ToXML();
					saveLessonPattern(drasXmlDocument, xmlLessonMarks, preserve);
				}

				transaction.Commit();
				saved = true;
			}

			return saved;
		}
		
		/// <summary>
		/// Sends the scope XML, the session marks XML, the current user ID and the preserve flag to
		/// the session save procedure; it is called from within Save's transaction block.
		/// </summary>
		[DatabaseCommandAttribute(SAVE_WEEKLY_SESSION_PATTERN)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void saveSessionPattern(XmlDocument drasXmlDocument, SYMETROXmlDocument xmlSessionMarks, bool preserve)
		{
			using (IDbCommand cmd = createDatabaseCommandFromAttribute())
			{
				cmd.CommandType = CommandType.StoredProcedure;

				DatabaseCommandCreator.addCommandParameter(cmd, "@drasXML", drasXmlDocument.OuterXml);
				DatabaseCommandCreator.addCommandParameter(cmd, "@SessionMarksXML", xmlSessionMarks.OuterXml);
				DatabaseCommandCreator.addCommandParameter(cmd, "@userID", Cache.CurrentUser.UserID);
				DatabaseCommandCreator.addCommandParameter(cmd, "@preserve", preserve);

				Cache.CurrentDatabase.ExecuteNoResult(cmd);
			}
		}

		[DatabaseCommandAttribute(SAVE_WEEKLY_LESSON_PATTERN)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void saveLessonPattern(XmlDocument drasXmlDocument, SYMETROXmlDocument xmlLessonMarks, bool preserve)
		{
			using (IDbCommand cmd = createDatabaseCommandFromAttribute())
			{
				cmd.CommandType = CommandType.StoredProcedure;

				DatabaseCommandCreator.addCommandParameter(cmd, "@drasXML", drasXmlDocument.OuterXml);
				DatabaseCommandCreator.addCommandParameter(cmd, "@LessonMarksXML", xmlLessonMarks.OuterXml);
				DatabaseCommandCreator.addCommandParameter(cmd, "@userID", Cache.CurrentUser.UserID);
				DatabaseCommandCreator.addCommandParameter(cmd, "@preserve", preserve);
 
				Cache.CurrentDatabase.ExecuteNoResult(cmd);
			}
		}

		/// <summary>
		/// Creates one column per period position, named "1" up to MaxPeriods of the first
		/// MaxPeriodsPerDays row; with MaxPeriods 6 the names are "1" to "6". createLessonMarks may
		/// overwrite these names.
		/// </summary>
		private void createBlankLessonColumns()
		{
			dayColumns = new StudentLessonMarkColumns(InformationDomainEnum.WeeklyAttendancePatternsDomain);
 
			// Create a collection of columns for the lesson marks...
			dayColumns.Clear();
			for (int periodCols = 1; periodCols <= maxPeriodsPerDays[0].MaxPeriods; periodCols++)
			{
				dayColumns.Add(periodCols.ToString());
			}
		}

		/// <summary>
		/// Builds the grid cells day by day. Each period takes the next free column, and each AM,
		/// PM or NN link on it takes one more: for AM and PM the session cell comes first, for NN
		/// the lesson cell. For example, if period 1 on the first day links to AM, column "1"
		/// becomes "AM" and holds the session cell, column "2" becomes "1" and holds the lesson
		/// cell, and an unlinked period 2 goes into column "3", renamed "2".
		/// </summary>
		private void createLessonMarks()
		{
			TTPeriods currentTTPeriods = null;
			PeriodSessionLinks currentSessionLinks = null;

			// Period numbers of the first AM and PM links found, kept across all days; 0 means
			// none found yet.
			int amPeriodNumber = 0;
			int pmPeriodNumber = 0;
			// 1-based index of the current day, compared with noOfDaysInWeek and used to set
			// numeric headings on the first day only.
			int daysCount = 0;
			
			// Instances through which the find methods are called; the full loaded collections are
			// passed in as arguments.
			TTPeriods ttPeriodsHold = new TTPeriods();
			PeriodSessionLinks periodSessionLinksHold = new PeriodSessionLinks(InformationDomainEnum.WeeklyAttendancePatternsDomain);
			
			// Removes the cells of any earlier Populate so the grid is rebuilt from scratch.
			ttCells.Clear();
 
			// for each day
			foreach (TTDay ttDay in ttDays)
			{
				int periodCount = 0;
				daysCount++;
				// get the periods that are applicable to that day...
				currentTTPeriods = ttPeriodsHold.FindPeriodByID(ttDay.EventID, ttPeriods);

				// for each period on that day ...
				foreach (TTPeriod ttPeriod in currentTTPeriods)
				{
					// periodCount advances even when no column exists at this position; a cell is
					// placed only when one does.
					StudentLessonMarkColumn dayColumn = dayColumns[periodCount++];
					if (dayColumn != null)
					{
						// find sessions that are applicable to that period on that day...
						currentSessionLinks = periodSessionLinksHold.FindSessionByPeriodEventID(ttPeriod.EventID, periodSessionLinks);

						// if there are sessions applicable...
						if (currentSessionLinks.Count > 0)
						{
							// foreach of those sessions ...
							foreach (PeriodSessionLink periodSessionLink in currentSessionLinks)
							{
								// does this period attach to an actual session
								bool sessionIsInUse = false;
								SessionEvent linkedSessionEvent = sessionEvents.getSessionBySessionID(periodSessionLink.SessionEventID);
								if (linkedSessionEvent != null)
								{
									sessionIsInUse = linkedSessionEvent.SessionInUse;
								}

								// are we on a day that's out of scope...
								// if so we need to create a grey "session in use" cell...
								bool daySessionInUse = false;
								// This flag goes with each session cell and is true when the day
								// lies past the week length, such as day 6 with noOfDaysInWeek 5,
								// or when the linked session is missing or not in use.
								if (daysCount > noOfDaysInWeek || !sessionIsInUse)
								{
									daySessionInUse = true;
								}

								// if the period(s) on this day are alligned to specific sessions
								if (ttPeriod.EventID == periodSessionLink.PeriodEventID)
								{
									// AM
									if (periodSessionLink.SessionAMPM == AM_SESSION)
									{
										// this means we have only one (prior) period for this and this must be the AM setting for this column.
										if (amPeriodNumber == 0)
										{
											amPeriodNumber = ttPeriod.PeriodNumber;
											dayColumn.PeriodColumnName = AM_SESSION;
										}
										// it's a different period for the AM cell, so this must be a multiple one.
										else if (amPeriodNumber != ttPeriod.PeriodNumber)
										{
											multipleTTPattern = true;
										}
									}
										// PM
									else if (periodSessionLink.SessionAMPM == PM_SESSION)
									{
										// this means we have only one (prior) period for this and this must be the PM setting for this column.
										if (pmPeriodNumber == 0)
										{
											pmPeriodNumber = ttPeriod.PeriodNumber;
											dayColumn.PeriodColumnName = PM_SESSION;
										}
											// it's a different period for the PM cell, so this must be a multiple one.
										else if (pmPeriodNumber != ttPeriod.PeriodNumber)
										{
											multipleTTPattern = true;
										}
									}
										// NN (Session after lesson - No AM session after the Lesson)
									else if (periodSessionLink.SessionAMPM == SESSION_AFTER_LESSON)
									{
										// this means we have only one (prior) period for this and this must be the PM setting for this column and we need an additional cell for that lesson
										if (pmPeriodNumber == 0)
										{
											pmPeriodNumber = ttPeriod.PeriodNumber;
											// For NN this column holds the lesson cell, so it
											// keeps the period number as its heading; the session
											// cell's column is named PM.
											dayColumn.PeriodColumnName = pmPeriodNumber.ToString();
										}
											// it's a different period for the PM cell, so this must be a multiple one.
										else if (pmPeriodNumber != ttPeriod.PeriodNumber)
										{
											multipleTTPattern = true;
										}

										// The lesson cell takes this column and the session cell
										// the next, which moves periodCount past it for the
										// following period.
										ttCells.Add(ttPeriod, ttDay, dayColumn, InformationDomainEnum.WeeklyAttendancePatternsDomain);
										StudentLessonMarkColumn smDayColumn = dayColumns[periodCount++];
										ttCells.Add(periodSessionLink, ttDay, smDayColumn, InformationDomainEnum.WeeklyAttendancePatternsDomain, daySessionInUse);
										smDayColumn.PeriodColumnName = PM_SESSION;

									}

									// The session cell takes this column and the lesson cell the
									// next, whose heading is the period number, set on the first
									// day only.
									if (periodSessionLink.SessionAMPM == AM_SESSION || periodSessionLink.SessionAMPM == PM_SESSION)
									{
										ttCells.Add(periodSessionLink, ttDay, dayColumn, InformationDomainEnum.WeeklyAttendancePatternsDomain, daySessionInUse);
										StudentLessonMarkColumn smDayColumn = dayColumns[periodCount++];
										if (daysCount == 1)
										{
											smDayColumn.PeriodColumnName = ttPeriod.PeriodNumber.ToString();
										}
										ttCells.Add(ttPeriod, ttDay, smDayColumn, InformationDomainEnum.WeeklyAttendancePatternsDomain);
									}
								}
							}
						}
						// if the period on this day isn't alligned to a specific session...
						else
						{
							// An unlinked period uses a single column, headed with its period
							// number on the first day.
							if (daysCount == 1)
							{
								dayColumn.PeriodColumnName = ttPeriod.PeriodNumber.ToString();
							}
							ttCells.Add(ttPeriod, ttDay, dayColumn, InformationDomainEnum.WeeklyAttendancePatternsDomain);
						}
					}
				}
			}

			// With a multiple pattern every heading is blanked, and updatePeriodNames leaves empty
			// headings as they are.
			if (multipleTTPattern)
			{
				for (int periodCount = 0;  periodCount < dayColumns.Count; periodCount++)
				{
					StudentLessonMarkColumn dayColumn = dayColumns[periodCount];
					dayColumn.PeriodColumnName = string.Empty;
				}
			}
		}
	}
}
