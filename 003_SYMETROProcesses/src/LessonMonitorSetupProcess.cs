using System;
using System.Collections.Generic;
using System.Data;
using System.Xml;
using System.Xml.Xsl;
using System.Runtime.CompilerServices;

using SYMETRO.Entities;


namespace SYMETRO.Processes
{
	/// <summary>
	/// Process class for updating lesson monitor setup options
	/// </summary>
	public sealed class LessonMonitorSetupProcess : AbstractProcess, SYMETRO.XMLServices.IXmlReport
	{
		// Expected sizes of result datasets
		private const int EXPECTED_LM_TTMODELS_TABLE_COUNT = 1;
		private const int EXPECTED_LM_SETUP_TABLE_COUNT = 6;

		// Table indexes
		private const int TABLE_BASIC = 0;
		private const int TABLE_DAYS = 1;
		private const int TABLE_PERIODS = 2;
		private const int TABLE_SESSION_TYPES = 3;
		private const int TABLE_PATTERN = 4;
		private const int TABLE_SEGMENTS = 5;

		private const int TABLE_TTMODELS = 0;
		/// <summary>
		/// These are the codes returned by Save and the validation methods. Zero means the pattern
		/// is valid.
		/// </summary>
		public const Int32 NO_AM_SESSION_LINK		= 1;
		public const Int32 NO_PM_SESSION_LINK		= 2;
		public const Int32 PERIOD_NO_SESSION		= 3;
		public const Int32 NO_AM_LINK_TO_AM_SESSION	= 4;
		public const Int32 NO_PM_LINK_TO_PM_SESSION	= 5;
		public const Int32 AM_LINK_AFTER_PM			= 6;
		public const Int32 AM_PERIOD_AFTER_PM		= 7;
		public const Int32 CANNOT_COPY_REG_IS_END_OF_DAY = 8;
		public const Int32 MORE_THAN_ONE_AM_LINK	= 9;
		public const Int32 MORE_THAN_ONE_PM_LINK	= 10;
		private const string AM_SESSION				= "AM";
		private const string PM_SESSION				= "PM";

		#region data 
		private LessonMonitorSetup lessonMSetup;
		private TTDays ttDays;
		private StudentLessonMarkColumns ttPeriods;
		private RegAndPeriodsPatterns regAndPeriods;
		private MaxPeriodsPerDay maxPeriodsPerDay;
		private SessionTypes sessTypes;
		private Int32		aMSessionTypeID;
		private Int32		pMSessionTypeID;

		private LessonMonitorSetupSegment currentSegment = null;
		private TTModels timetableModels;
		#endregion

		#region properties

		/// <summary>
		/// The current segment, if any
		/// </summary>
		public LessonMonitorSetupSegment CurrentSegment
		{
			get
			{
				return this.currentSegment;
			}
		}

		/// <summary>
		/// The basic lesson monitor setup data
		/// </summary>
		public LessonMonitorSetup LessonMSetup
		{
			get
			{
				return this.lessonMSetup;
			}
		}

		/// <summary>
		/// The list of possible school days
		/// </summary>
		public TTDays TTDays
		{
			get
			{
				return this.ttDays;
			}
		}

		/// <summary>
		/// The list of periods for display on an attendance registering screen
		/// </summary>
		public StudentLessonMarkColumns TTPeriods
		{
			get
			{
				return this.ttPeriods;
			}
		}

		/// <summary>
		/// The current registration and periods patterns
		/// </summary>
		public RegAndPeriodsPatterns RegAndPeriods
		{
			get
			{
				return this.regAndPeriods;
			}
		}

		/// <summary>
		/// A list of possible session types
		/// </summary>
		public SessionTypes SessTypes
		{
			get
			{
				return this.sessTypes;
			}
		}

		/// <summary>
		/// A list of possible timetable models
		/// </summary>
		public TTModels TimetableModels
		{
			get
			{
				return this.timetableModels;
			}
		}

		/// <summary>
		/// A list of the logical students who are potential members of the earliest mark scheme
		/// </summary>
		public EarliestMarks EarliestMarkMembers
		{
			get
			{
				return this.earliestMarkMembers;
			}
		}

		/// <summary>
		/// A filtered list of the logical students who are potential members of the earliest mark scheme
		/// </summary>
		public EarliestMarks FilteredEarliestMarkMembers
		{
			get
			{
				return this.filteredEarliestMarkMembers;
			}
		}
	
		#endregion

		/// <summary>
		/// List of segments, which cannot be modified via public interface
		/// </summary>
		private List<LessonMonitorSetupSegment> segments = 
			new List<LessonMonitorSetupSegment>();

		
		private EarliestMarks earliestMarkMembers;
		/// <summary>
		/// As <i>EarliestMarkMembers</i>, but filtered appropriately
		/// </summary>
		private EarliestMarks filteredEarliestMarkMembers;

		/// <summary>
		/// Construction
		/// </summary>
		public LessonMonitorSetupProcess()
		{
			
		}

		/// <summary>
		/// Populate all the timetable models
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[DatabaseCommandCreator.DatabaseCommandAttribute("symetro.att_pix_get_tt_models")]
		public void PopulateTTModels()
		{
			using (IDbCommand dbCommand = createDatabaseCommandFromAttribute())
			{
				dbCommand.CommandType = CommandType.StoredProcedure;

				DataSet dsResult = SYMETRO.Entities.Cache.CurrentDatabase.RetrieveDataSet(dbCommand);
				// A result with any other number of tables is treated as no data, and the existing
				// model list is left as it was.
				if (dsResult.Tables.Count != EXPECTED_LM_TTMODELS_TABLE_COUNT)
				{
					throw new InvalidOperationException("No timetable model information returned from the datebase.");
				}

				timetableModels = new TTModels();
				timetableModels.Populate( dsResult.Tables[TABLE_TTMODELS],InformationDomainEnum.AttendanceSetup);
			}
		}

		/// <summary>
		/// Populate the lesson monitor setup data
		/// Requires one parameter: the DateTime of an arbitrary week contained within the required
		/// timetable model
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[DatabaseCommandCreator.DatabaseCommandAttribute("symetro.att_pix_get_lesson_monitor_setup_options")]
		public void Populate(DateTime effectiveDate)
		{
			using (IDbCommand dbCommand = createDatabaseCommandFromAttribute())
			{
				dbCommand.CommandType = CommandType.StoredProcedure;

				DatabaseCommandCreator.addCommandParameter(dbCommand, "@EffectiveDate", effectiveDate);
						
				DataSet dsResult = SYMETRO.Entities.Cache.CurrentDatabase.RetrieveDataSet(dbCommand);
				// The table indexes below rely on exactly this number of tables, in this order.
				if (dsResult.Tables.Count != EXPECTED_LM_SETUP_TABLE_COUNT)
				{
					throw new InvalidOperationException("Invalid number of tables returned from database.");
				}

				// Only the first row of the basic table is read. An empty table throws here.
				lessonMSetup = new LessonMonitorSetup(dsResult.Tables[TABLE_BASIC].Rows[0], InformationDomainEnum.AttendanceSetup);

				ttDays = new TTDays(InformationDomainEnum.AttendanceSetup);
				ttDays.Populate(dsResult.Tables[TABLE_DAYS]);

				// Like the basic table, only the first row is read.
				maxPeriodsPerDay = new MaxPeriodsPerDay(dsResult.Tables[TABLE_PERIODS].Rows[0],InformationDomainEnum.AttendanceSetup);

				sessTypes = new SessionTypes(InformationDomainEnum.AttendanceSetup);
				sessTypes.Populate(dsResult.Tables[TABLE_SESSION_TYPES]);

				regAndPeriods = new RegAndPeriodsPatterns(InformationDomainEnum.AttendanceSetup);
				regAndPeriods.Populate(dsResult.Tables[TABLE_PATTERN]);

				ttPeriods = new StudentLessonMarkColumns(InformationDomainEnum.AttendanceSetup);

				// We need a mapping between period numbers and periodnames which is what we get from the regandperiods object
				// BUT we need to ensure that there is only one year group's worth of column names
				// EG for secondary school we might have a year-wide timetable model without segments set up
				// in which case we would end up with several entries in the list for each year group
				// Create a sorted list and use it as a crude filter

				SortedList<int, RegAndPeriodsPattern> tmp = new SortedList<int, RegAndPeriodsPattern>(); 

				for (int i = 0; i < regAndPeriods.Count; ++i)
				{
					RegAndPeriodsPattern curr = regAndPeriods[i];
					// Only the first pattern seen for each period number is kept. SortedList keeps
					// the keys in ascending order, so Values[n - 1] is period n only when the
					// period numbers run 1..n with no gaps.
					if (!tmp.ContainsKey(curr.PeriodNumber))
					{
						tmp.Add(curr.PeriodNumber, curr);
					}
				}

				// Our crude filter stores one RegPeriodsPattern for each periodnumber - we can now do our mapping to column name
				for (int periodNumber = 1; periodNumber <= tmp.Count; ++periodNumber)
				{
					// Populate period column name from period name by stripping out delimiter if there is one.

					string periodColumnName = periodNumber.ToString();
				
					// Find the correct rowpattern from the list we've built
					RegAndPeriodsPattern rowPattern = tmp.Values[periodNumber - 1]; 

					// Try to extract a descriptive element
					int index = rowPattern.PeriodName.IndexOf(':');
					// A colon takes precedence over a space. For example, "Mon:3" becomes "3" and
					// "Mon 3" becomes "3". A name with neither keeps the period number as its
					// column name.
					if (index < 0)
					{
						index = rowPattern.PeriodName.IndexOf(' ');
					}
					if (index >= 0)
					{
						periodColumnName = rowPattern.PeriodName.Substring(index + 1);
					}
					this.ttPeriods.Add(periodColumnName);
				}
				// The segments are rebuilt on each Populate. The current segment is cleared
				// because it may refer to a segment from the previous load.
				segments.Clear();
				currentSegment = null;

				// Populate the segments collection
				foreach (DataRow segmentRow in dsResult.Tables[TABLE_SEGMENTS].Rows)
				{
					LessonMonitorSetupSegment seg = new LessonMonitorSetupSegment(segmentRow);
					segments.Add(seg);
				}

				// If we have segments, then we need to calculate the correct period column numbers
				if (segments.Count > 0)
				{
					foreach (RegAndPeriodsPattern rapp in this.regAndPeriods)
					{
						int segId = rapp.SegmentID;
						foreach (LessonMonitorSetupSegment lmss in this.segments)
						{
							// Period numbers are rebased to the start of their segment. For
							// example, with MinPeriod 6, period 8 becomes column (8 - 6) + 1 = 3.
							if (lmss.SegmentID == segId)
							{
								// We can now get the correct column index by referencing
								// the correct segment
								rapp.ColumnIndexAttribute.Value =
									( rapp.PeriodNumber - lmss.MinPeriod ) + 1;  // Ensure 1-based period numbering	
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Create the list of period columns, using the segment period range
		/// </summary>
		/// <param name="segment">Contains the min and max period to use.</param>
		/// <remarks>Quick and dirty code, uses period defn code above</remarks>
		public void InitPeriodsforSegment(LessonMonitorSetupSegment segment)
		{
			// Recorded so callers can tell which segment the period columns were built for.
			this.currentSegment = segment;

			// Create the object itself.
			ttPeriods = new StudentLessonMarkColumns(InformationDomainEnum.AttendanceSetup);	 
 
			// We need a mapping between period numbers and periodnames which is what we get from the regandperiods object
			// BUT we need to ensure that there is only one year group's worth of column names
			// EG for secondary school we might have a year-wide timetable model without segments set up
			// in which case we would end up with several entries in the list for each year group
			// Create a sorted list and use it as a crude filter

			SortedList<int, RegAndPeriodsPattern> tmp = new SortedList<int, RegAndPeriodsPattern>(); 

			for (int i = 0; i < regAndPeriods.Count; ++i)
			{
				RegAndPeriodsPattern curr = regAndPeriods[i];
				if (!tmp.ContainsKey(curr.PeriodNumber))
				{
					tmp.Add(curr.PeriodNumber, curr);
				}
			}

			int columnNumber = 0;
			// Our crude filter stores one RegPeriodsPattern for each periodnumber - we can now do our mapping to column name
			for (int periodNumber = segment.MinPeriod; periodNumber <= segment.MaxPeriod; ++periodNumber)
			{
				// Column numbers restart at 1 for each segment. For example, periods 4 to 6 become
				// columns 1, 2 and 3.
				++columnNumber;

				// Populate period column name from period name by stripping out delimiter if there is one.

				string periodColumnName = columnNumber.ToString();
				
				// Find the correct rowpattern from the list we've built
				RegAndPeriodsPattern rowPattern = tmp[periodNumber]; 

				// Try to extract a descriptive element
				int index = rowPattern.PeriodName.IndexOf(':');
				if (index < 0)
				{
					index = rowPattern.PeriodName.IndexOf(' ');
				}
				if (index >= 0)
				{
					periodColumnName = rowPattern.PeriodName.Substring(index + 1);
				}
				this.ttPeriods.Add(periodColumnName);
			}
		}

		/// <summary>
		/// The number of segments
		/// </summary>
		public Int32 SegmentCount()
		{
			return segments.Count;
		}

		/// <summary>
		/// Retrieve a given segment
		/// </summary>
		public LessonMonitorSetupSegment GetSegment(int index)
		{
			// An index out of range gives null rather than throwing, so callers must test the
			// result.
			if ((index >= 0) && (index < segments.Count))
			{
				return segments[index];
			}
			return null;
		}

		/// <summary>
		/// Save the current settings.
		/// Returns 0 for success o/w a value indicating what's wrong with the reg & period settings.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[DatabaseCommandCreator.DatabaseCommandAttribute("symetro.att_pix_save_lesson_monitor_setup_options")]
		public int Save(int ModelID, bool isCurrent)
		{
			int error = 0;

			// Check validity - either for entire model or for each segment
			if (segments.Count == 0)
			{
				// With no segments the whole model is checked as one pattern. Otherwise each
				// segment is checked on its own.
				error = ValidateRegPattern();
			}
			else 
			{
				foreach (LessonMonitorSetupSegment seg in this.segments)
				{
					// This keeps the first failing segment's code. Later segments are not
					// validated once one has failed.
					if (error == 0)
					{
						error = ValidateRegPatternForSegment(seg);
					}
				}
			}
			// Nothing is written unless the whole pattern is valid. The caller gets the error code
			// instead of an exception.
			if (error == 0)
			{
				using (DatabaseTransaction transaction = new DatabaseTransaction(SYMETRO.Entities.Cache.CurrentDatabase))
				{
					using (IDbCommand dbCommand = createDatabaseCommandFromAttribute())
					{
						dbCommand.CommandType = CommandType.StoredProcedure;

						DatabaseCommandCreator.addCommandParameter(dbCommand, "@CopyLessonMarksAM", lessonMSetup.CopyLessonMarksAMAttribute.Value);
						DatabaseCommandCreator.addCommandParameter(dbCommand, "@CopyLessonMarksPM", lessonMSetup.CopyLessonMarksPMAttribute.Value);
						DatabaseCommandCreator.addCommandParameter(dbCommand, "@SessionAutoupdateAM", lessonMSetup.SessionAutoupdateAMAttribute.Value);
						DatabaseCommandCreator.addCommandParameter(dbCommand, "@SessionAutoupdatePM", lessonMSetup.SessionAutoupdatePMAttribute.Value);
						DatabaseCommandCreator.addCommandParameter(dbCommand, "@SessionAutoupdateValueAM", lessonMSetup.SessionAutoupdateValueAMAttribute.Value);
						DatabaseCommandCreator.addCommandParameter(dbCommand, "@SessionAutoupdateValuePM", lessonMSetup.SessionAutoupdateValuePMAttribute.Value);
						// Only the AM reason-for-absence value is sent, as the single
						// @ReasonForAbsence parameter.
						DatabaseCommandCreator.addCommandParameter(dbCommand, "@ReasonForAbsence", lessonMSetup.ReasonForAbsenceAMAttribute.Value);
						DatabaseCommandCreator.addCommandParameter(dbCommand, "@EarliestAM", lessonMSetup.EarliestAMAttribute.Value);
						DatabaseCommandCreator.addCommandParameter(dbCommand, "@EarliestPM", lessonMSetup.EarliestPMAttribute.Value);

						// The full pattern list, including any edits, is sent as XML in the same
						// call as the options.
						DatabaseCommandCreator.addCommandParameter(dbCommand, "@RegAndPeriodsPatternXML", regAndPeriods.ToXML());
						DatabaseCommandCreator.addCommandParameter(dbCommand, "@TTModelID", ModelID);
						DatabaseCommandCreator.addCommandParameter(dbCommand, "@CurrentModel", isCurrent);
						DatabaseCommandCreator.addCommandParameter(dbCommand, "@AllowNullRoom", lessonMSetup.AllowNullRoomAttribute.Value);
						DatabaseCommandCreator.addCommandParameter(dbCommand, "@CopySessionBMark", lessonMSetup.CopySessionBMarkAttribute.Value);
						DatabaseCommandCreator.addCommandParameter(dbCommand, "@CopySessionDMark", lessonMSetup.CopySessionDMarkAttribute.Value);
						DatabaseCommandCreator.addCommandParameter(dbCommand, "@LimitCopyLessonToSession", lessonMSetup.CopyLessonToSessionMarkForExternalClassesAttribute.Value);

						SYMETRO.Entities.Cache.CurrentDatabase.ExecuteNoResult(dbCommand);
					}
               
					// Commit is reached only after the stored procedure has returned without
					// throwing.
					transaction.Commit();
				}
			}
			return error;
		}

		/// <summary>
		/// Clear the "changed" flags for the main setup object and its subsequences
		/// </summary>
		public void ClearChangeFlags()
		{
			// This needs Populate to have run, because both objects are created there.
			lessonMSetup.ClearChangeFlag();
			RegAndPeriods.ClearChangedFlags();
		}

		/// <summary>
		/// True if the data is changed; false o/w 
		/// </summary>
		public bool Changed()
		{
			// Before Populate has run there is nothing loaded, so this reports no changes rather
			// than failing.
			if (lessonMSetup != null)
			{
				if (lessonMSetup.Changed() || RegAndPeriods.Changed() )
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Undo all changes made since the last fetch or save
		/// </summary>
		public void UndoChanges()
		{
			lessonMSetup.UndoChanges();
			RegAndPeriods.UndoChanges();
		}

		/// <summary>
		/// Perform a logical sanity check on the registration and periods settings.
		/// Returns 0 for success o/w a value indicating what's wrong with the settings.
		/// </summary>
		public int ValidateRegPattern()
		{
			return validateRegPattern(null);
		}

		/// <summary>
		/// Perform a logical sanity check on the registration and periods settings.
		/// Returns 0 for success o/w a value indicating what's wrong with the settings.
		/// </summary>
		public int ValidateRegPatternForSegment(LessonMonitorSetupSegment seg)
		{
			return validateRegPattern(seg);
		}

		private int validateRegPattern(LessonMonitorSetupSegment seg)
		{
			bool AMLinkFound		= false;
			bool PMLinkFound		= false;
			bool pmPeriodFound		= true;
			bool endOfDayLinkFound	= false;
			bool amSessionLinked	= false;
			bool pmSessionLinked	= false;
			bool duplicateAmLinkFound = false;
			bool duplicatePmLinkFound = false;


			int  amSessionLink		= -1;
			int  pmSessionLink		= -1;
			int	 maxAMPeriodID		= -1;

			// The AM and PM type IDs are looked up again on every validation, from the session
			// types loaded by Populate. Populate must run first.
			aMSessionTypeID = this.sessTypes.SessType(AM_SESSION).SessionTypeID;
			pMSessionTypeID = this.sessTypes.SessType(PM_SESSION).SessionTypeID;

			// for each working day
			foreach(TTDay day in this.ttDays)
			{
				// for each reg & period setting involving said day
				foreach (RegAndPeriodsPattern rapp in this.regAndPeriods)
				{
					// Skip if a segment is in use and this pattern does not pertain to it
					if ((seg != null) && (rapp.SegmentID != seg.SegmentID))
					{
						continue;
					}
					if(rapp.DayEventID == day.EventID)
					{
						// A day is valid only with exactly one "A" link. The second one sets the
						// duplicate flag, and that error is reported only after the other link
						// checks have passed.
						if (rapp.AttendanceMark.Value == "A")
						{
							if (AMLinkFound && !duplicateAmLinkFound)
							{
								duplicateAmLinkFound = true;
							}
							AMLinkFound = true;
							amSessionLink = rapp.EventIDAttribute.Value;
							// A link found but placed in a period of another session type still
							// leaves amSessionLinked false, which gives NO_AM_LINK_TO_AM_SESSION.
							if (rapp.AMPM == aMSessionTypeID)
							{
								amSessionLinked = true;
							}
						}
						// Both "P" and "N" count as the afternoon link. "N" also marks the link as
						// end of day, which the copy-to-PM check further down rejects.
						if (rapp.AttendanceMark.Value == "P" || rapp.AttendanceMark.Value == "N")
						{
							if (PMLinkFound && !duplicatePmLinkFound)
							{
								duplicatePmLinkFound = true;
							}
							PMLinkFound = true;
							pmSessionLink = rapp.EventIDAttribute.Value;
							if (rapp.AMPM == pMSessionTypeID)
							{
								pmSessionLinked = true;
							}
							if (rapp.AttendanceMark.Value == "N")
							{
								endOfDayLinkFound = true;
							}
						}
						// try to detect bad periods-to-sesstype mappings
						if (rapp.AMPM != aMSessionTypeID && rapp.AMPM != pMSessionTypeID)
						{
							pmPeriodFound=false;
						}
						else if (rapp.AMPM == aMSessionTypeID && rapp.EventIDAttribute.Value > maxAMPeriodID)
						{
							maxAMPeriodID = rapp.EventIDAttribute.Value;
						}
					}
				}
				// The order of these checks decides which code is returned when a day breaks
				// several rules. The first failing day ends validation.
				if(!AMLinkFound)
				{
					return NO_AM_SESSION_LINK;
				}
				if(!PMLinkFound)
				{
					return NO_PM_SESSION_LINK;
				}
				if(!pmPeriodFound)
				{
					return PERIOD_NO_SESSION;
				}
				// Event IDs stand for the order of registers and periods within the day, so an
				// afternoon link with a lower ID than the morning link means the afternoon
				// register comes first. This check runs before the session-type checks below, so
				// it wins when both apply.
				if (pmSessionLink < amSessionLink)
				{
					return AM_LINK_AFTER_PM;
				}
				if(!amSessionLinked)
				{
					return NO_AM_LINK_TO_AM_SESSION;
				}
				if(!pmSessionLinked)
				{
					return NO_PM_LINK_TO_PM_SESSION;
				}
				// No point in copying if the periods link to end of day
				if(endOfDayLinkFound && this.lessonMSetup.CopyLessonMarksPMAttribute.Value)
				{
					return CANNOT_COPY_REG_IS_END_OF_DAY;
				}
				if (duplicateAmLinkFound)
				{
					return MORE_THAN_ONE_AM_LINK;
				}
				if (duplicatePmLinkFound)
				{
					return MORE_THAN_ONE_PM_LINK;
				}
				// check to make sure AM periods don't come after last PM session reg id - if they do, we have a problem.
				// most important when default open session is PM, because we don't know which default session to use.
				foreach (RegAndPeriodsPattern rapp in this.regAndPeriods)
				{
					if ((seg != null) && (rapp.SegmentID != seg.SegmentID))
					{
						continue;
					}
					if(rapp.DayEventID == day.EventID && rapp.AMPM == pMSessionTypeID && rapp.EventIDAttribute.Value < maxAMPeriodID)
					{
						return AM_PERIOD_AFTER_PM;
					}
				}
				// reset all flags ready for next day
				AMLinkFound		= false;
				PMLinkFound		= false;
				amSessionLinked	= false;
				pmSessionLinked	= false;
				amSessionLink	= -1;
				pmSessionLink	= -1;
				maxAMPeriodID	= -1;
			}

			return 0;
		}

		/// <summary>
		/// Apply the current filter to the list of potential earliest mark scheme members, putting the
		/// results in <i>FilteredEarliestMarkMembers</i>
		/// </summary>
		public void Filter(FilterStudents filter)
		{
			// The filtered list is created in PopulateEarliestMarks, so that must run before any
			// Filter call. Each call rebuilds the list from scratch.
			this.filteredEarliestMarkMembers.Value.Clear();
			foreach(EarliestMark em in this.EarliestMarkMembers.Value)
			{
				// A filter value outside the three cases adds nothing and leaves the filtered list
				// empty.
				switch (filter)
				{
					case FilterStudents.All: // Add everything
					{
						this.filteredEarliestMarkMembers.Add(em);
						break;
					}
					case FilterStudents.Checked: // Add only members
					{
						if(em.InEarliestMarkAttribute.Value)
						{
							this.filteredEarliestMarkMembers.Add(em);
						}
						break;
					}
					case FilterStudents.Unchecked: // Add only non-members
					{
						if(em.InEarliestMarkAttribute.Value == false)
						{
							this.filteredEarliestMarkMembers.Add(em);
						}
						break;
					}
				}
			}
		}

		/// <summary>
		/// Load the list of potential earliest mark scheme members from the database
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[DatabaseCommandCreator.DatabaseCommandAttribute("symetro.att_pix_get_earliest_marks_options")]
		public void PopulateEarliestMarks(SYMETRO.Entities.DateRangeAndScope dras)
		{
			if (dras == null)
			{
				throw new ArgumentNullException("Date range and scope is null");
			}

			// The scope is serialised before the command is built and is passed alongside the
			// explicit start and end dates.
			string schemeXml = dras.ToXML().OuterXml;

			using (IDbCommand dbCommand = createDatabaseCommandFromAttribute())
			{
				dbCommand.CommandType = CommandType.StoredProcedure;

				DatabaseCommandCreator.addCommandParameter(dbCommand, "@start_date", dras.StartDate);
				DatabaseCommandCreator.addCommandParameter(dbCommand, "@end_date", dras.EndDate);
				DatabaseCommandCreator.addCommandParameter(dbCommand, "@scope_xml", schemeXml);
			
				DataSet dsResult = SYMETRO.Entities.Cache.CurrentDatabase.RetrieveDataSet(dbCommand);
				// A result that does not have exactly one table throws, and the previously loaded
				// members are kept.
				if (dsResult.Tables.Count != 1)
				{
					throw new InvalidOperationException("Invalid number of tables returned from database.");
				}

				// Both lists are replaced together so that the filtered list never refers to
				// members from an earlier load.
				this.earliestMarkMembers = new EarliestMarks(InformationDomainEnum.AttendanceSetup);
				this.filteredEarliestMarkMembers = new EarliestMarks(InformationDomainEnum.AttendanceSetup);
				this.earliestMarkMembers.Populate(dsResult.Tables[0]);
				// The filtered view starts as a copy of every potential member.
				this.Filter(FilterStudents.All);
			}
		}

		/// <summary>
		/// Commit the members of the earliest mark scheme to the database
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[DatabaseCommandCreator.DatabaseCommandAttribute("symetro.att_pix_save_earliest_marks_options")]
		public void SaveEarliestMarks()
		{
			using (DatabaseTransaction transaction = new DatabaseTransaction(SYMETRO.Entities.Cache.CurrentDatabase))
			{
				using (IDbCommand dbCommand = this.createDatabaseCommandFromAttribute())
				{
					dbCommand.CommandType = CommandType.StoredProcedure;
				
					// The full member list is sent, not the filtered view, so members hidden by
					// the current filter are saved too.
					DatabaseCommandCreator.addCommandParameter(dbCommand, "@EarliestMarkSchemeMembersXML", this.EarliestMarkMembers.ToXML());

					SYMETRO.Entities.Cache.CurrentDatabase.ExecuteNoResult(dbCommand);
				}
				transaction.Commit();
			}

		}

		/// <summary>
		/// Clear the "changed" flags
		/// </summary>
		public void EarliestMarksClearChangeFlags()
		{
			// This needs PopulateEarliestMarks to have run, because the list is created there.
			this.earliestMarkMembers.ClearChangedFlags();
		}

		/// <summary>
		/// True if the data is changed, false o/w 
		/// </summary>
		public bool EarliestMarksChanged()
		{
			if (this.earliestMarkMembers.HasChanges())
			{
				return true;
			}			
			return false;
		}

		/// <summary>
		/// Undo all changes made since the last fetch or save
		/// </summary>
		public void EarliestMarksUndoChanges()
		{
			this.earliestMarkMembers.Undo();
		}

		// And the IXmlReport capability
		private string m_ReportNames = null;
		private string m_Reports=null;

		/// <summary>
		/// Get a list of the names of all available predefined reports.
		/// </summary>
		/// <returns>List of predefined report names</returns>
		public string[] PredefinedReports()
		{
			string[] names = null;

			m_ReportNames=null;
			m_Reports=null;
			// There is only one report, and its display name is empty. The file name is kept for
			// PredefinedReport.
			m_ReportNames="";
			m_Reports = "LMSetup.xsl";

			names = new string[1] {m_ReportNames};

			return names;
		}

		/// <summary>
		/// Get a predefined report.
		/// </summary>
		/// <param name="iIndex">Element from list of predefined names, indicating which report is required.
		/// 
		/// </param>
		/// <returns></returns>
		/// <seealso cref="PredefinedReports"/>
		public XslTransform PredefinedReport(int iIndex)
		{
			System.Reflection.Assembly assem = GetType().Assembly;

			// The index is not used. The resource name comes from the field set in
			// PredefinedReports, so that must be called first.
			System.IO.Stream reportStream = assem.GetManifestResourceStream("SYMETRO.Processes.Reports."+m_Reports);    
			XslTransform reportTransform = new XslTransform();

			reportTransform.Load(new XmlTextReader(reportStream), null, assem.Evidence);

			return reportTransform;
		}

		/// <summary>
		/// Write an XML document containing all information required to create desired report.
		/// </summary>
		/// <param name="writer">XML output writer</param>
		public void GenerateXml(XmlTextWriter writer)
		{
			// Period and day elements are written before the parameters element, and the report
			// stylesheet reads from both.
			this.writeRegPeriodDetailsToXml(writer);
			this.writeParameters(writer);
		}

		/// <summary>
		/// Write period info to an XML document
		/// </summary>
		/// <param name="writer">XML output writer</param>
		public void writeRegPeriodDetailsToXml(XmlTextWriter writer)
		{
			Int32 amSessionTypeId = this.sessTypes.SessType(AM_SESSION).SessionTypeID;
			Int32 pmSessionTypeId = this.sessTypes.SessType(PM_SESSION).SessionTypeID;

			// Issuing an XML save command is not the way to go, because we have already got loads of data
			// here with the list objects so we want to write it all in a bulk operation.
			foreach (StudentLessonMarkColumn period in this.ttPeriods)
			{
				writer.WriteStartElement("Period");
				writer.WriteAttributeString("PeriodName", period.PeriodColumnName);
				writer.WriteEndElement();
			}
			foreach (TTDay day in this.ttDays)
			{
				writer.WriteStartElement("Day");
				writer.WriteAttributeString("DayID", day.EventID.ToString());
				writer.WriteAttributeString("DayName", day.Description.ToString());

				// The letters match the attendance marks used for the AM and PM links. A period of
				// any other session type gets an empty value.
				String ampm = "";
				foreach (RegAndPeriodsPattern rapp in this.regAndPeriods)
				{
					if (rapp.DayEventID == day.EventID)
					{
						writer.WriteStartElement("PeriodPattern");
						writer.WriteAttributeString("DayID", day.EventID.ToString());
						writer.WriteAttributeString("SessionLink", rapp.SessionLink);
						if (rapp.AMPM == amSessionTypeId)
						{
							ampm = "A";
						}
						else if (rapp.AMPM == pmSessionTypeId)
						{
							ampm = "P";
						}
						else
						{
							ampm = "";
						}
						writer.WriteAttributeString("AMPM",ampm);
						writer.WriteEndElement();
					}
				}
				writer.WriteEndElement();
			}
		}

		/// <summary>
		/// Write settings to an XmlTextWriter
		/// </summary>
		private void writeParameters(XmlTextWriter writer)
		{
			writer.WriteStartElement("Parameter");
			// Boolean settings are written in upper case, as "TRUE" or "FALSE".
			writer.WriteAttributeString("CopyAM", this.lessonMSetup.CopyLessonMarksAM.ToString().ToUpper());
			writer.WriteAttributeString("CopyPM", this.lessonMSetup.CopyLessonMarksPM.ToString().ToUpper());
			writer.WriteAttributeString("AutoAM", this.lessonMSetup.SessionAutoupdateAM.ToString().ToUpper());
			writer.WriteAttributeString("AutoPM", this.lessonMSetup.SessionAutoupdatePM.ToString().ToUpper());
			writer.WriteAttributeString("AutoValueAM", this.lessonMSetup.SessionAutoupdateValueAM);
			writer.WriteAttributeString("AutoValuePM", this.lessonMSetup.SessionAutoupdateValuePM);
			writer.WriteAttributeString("CopyReason", this.lessonMSetup.ReasonForAbsence.ToString().ToUpper());
			writer.WriteAttributeString("EarliestAM", this.lessonMSetup.EarliestAM.ToString().ToUpper());
			writer.WriteAttributeString("EarliestPM", this.lessonMSetup.EarliestPM.ToString().ToUpper());
			writer.WriteEndElement();
		}

		/// <summary>
		/// Denotes whether we are filtering by checked, unchecked or all students
		/// </summary>
		public enum FilterStudents
		{
			All, Checked, Unchecked
		}
	}
}
