using System;
using System.Data;
using System.Runtime.CompilerServices;

using SYMETRO.Entities;


namespace SYMETRO.Processes
{
    /// <summary>
    /// Edit Lesson Marks. 
    /// This is where you can edit marks, sessions and times for a lesson process.
    /// </summary>
    public sealed class EditLessonMarksProcess : AbstractProcess
    {
        #region Internal properties

        /// <summary>
        /// The Edit Lesson Marks will have a specific process name to the Lesson Marks module
        /// </summary>
        public const string CONST_LESSON_PROCESSNAME = "EditLessonMarksProcess";

        /// <summary>
        /// The Edit Lesson Marks will have a specific process name to the Dinner Money module
        /// </summary>
        public const string CONST_DINNER_MONEY_PROCESSNAME = "TakeDinnerRegister";

        private const int EXPECTED_TABLE_COUNT = 5;

        private const int TABLE_LESSON_MARKS = 0;

        private const int TABLE_CALENDAR_DATES = 1;

        private const int TABLE_PERIOD_SESSION_LINKS = 2;

        private const int TABLE_DAYS_REQ_TO_ATTEND = 3;

        private const int TABLE_MAX_PERIODS_PER_DAY = 4;

        

        // All the student marks returned from the stored procedure together with their registeration sessions if any.
        //
        private StudentLessonMarks studentLessonMarks;

        private CalendarDates calendarDates;

        private PeriodSessionLinks periodSessionLinks;

        private IntegerAttribute maxPeriodsPerDay;

        private DaysReqdToAttends daysReqdToAttends;
        
        // Stores the lesson marks sorted ready for the week view table
        //
        private EditLessonViewMarks weekViewMarks;
        
        // Stores the lesson marks sorted ready for the day view table
        //
        private EditLessonViewMarks dayViewMarks;

        // The columns of data to be displayed in the week view.
        //
        private StudentLessonMarkColumns weekCols;

        // The columns of data to be displayed in the day view.
        //
        private StudentLessonMarkColumns dayCols;

        // Encapsulates the Session Marks process in this one
        //
        private EditSessionMarksProcess sessionProcess;

        // Current & previous Student Lesson Mark
        // 
        private StudentLessonMark previousLessonMark;
        private StudentLessonMark currentLessonMark;

        private const string ARCHIVED_MARKS_MESSAGE = "The date you have selected falls within an archived attendance year.";

        public EditLessonMarksProcess()
        {
            // The attendance cache is filled only when a database is current.
            if (Cache.CurrentDatabase != null)
            {
                AttendanceCacheProcess.Instance.PopulateAttendanceCache();
            }
            // Instantiate properties
            weekViewMarks = new EditLessonViewMarks();
            dayViewMarks = new EditLessonViewMarks();
            sessionProcess = new EditSessionMarksProcess();
        }

        /// <summary>
        /// Populates the lesson and session marks from the database
        /// </summary>
        /// <param name="dras">The date range and scope for the lesson marks 
        /// you wish to retrieve</param>
        /// <param name="dayView">The type of view that will be in use (day or
        /// week)</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [DatabaseCommandCreator.DatabaseCommand("symetro.att_pix_EditLessonMarks_Populate")]
        public void Populate(DateRangeAndScope dras, bool dayView)
        {
            // Session marks must be loaded first, because getSessionMark and
            // updateExceptionalCircumstance read sessionProcess.SessionMarks, StudentsWithEC and
            // ExceptionalCircumstances while the grids are built below.
            sessionProcess.Populate(dras, 1);

            using (IDbCommand com = createDatabaseCommandFromAttribute())
            {
                com.CommandType = CommandType.StoredProcedure;
                // The timeout is 120 seconds, to allow for large date ranges.
                com.CommandTimeout = 120;

                DatabaseCommandCreator.addCommandParameter(com, "@scope_xml", dras.ToXML().OuterXml);

                // Old data is cleared and fresh empty collections are created before the archive
                // checks. Every early return below therefore leaves empty collections rather than
                // null ones or the previous range's data.
                DisposeObjects();
                initialiseCollections();

                //if the end date falls into an archived year, don't display anything
                var archivedYears = AttendanceCache.Instance.ArchivedYears.GetArchiveYearsForDateRange(dras.EndDate,
                    dras.EndDate);
                // When the end date is in an archived year, nothing is queried or displayed. The
                // grids, columns and LessonMarks stay empty.
                if (archivedYears.Count > 0)
                {
                    return;
                }

                //is part of the date range is within an archive year, display a user message
                archivedYears = AttendanceCache.Instance.ArchivedYears.GetArchiveYearsForDateRange(dras.StartDate,
                    dras.EndDate);
                // A range that only starts in an archived year is still loaded, but the user is
                // shown a status message.
                if (archivedYears.Count > 0)
                {
                    Cache.StatusMessage(ARCHIVED_MARKS_MESSAGE);
                }

                using (DataSet ds = Cache.CurrentDatabase.RetrieveDataSet(com))
                {
                    // The stored procedure must return exactly five result sets, read by position
                    // through the TABLE_ constants. A change in their order or count on the
                    // database side breaks this.
                    if (ds.Tables.Count != EXPECTED_TABLE_COUNT)
                    {
                        throw new InvalidOperationException("Invalid number of tables returned from database.");
                    }

                    periodSessionLinks.Populate(ds.Tables[TABLE_PERIOD_SESSION_LINKS]);

                    // With no period/session links the pupil is not timetabled (IsTimeTabled is
                    // false). The status message is cleared and only the link table is filled.
                    if (periodSessionLinks.Count <= 0)
                    {
                        Cache.StatusMessage("");
                        return;
                    }

                    studentLessonMarks.Populate(ds.Tables[TABLE_LESSON_MARKS]);
                    calendarDates.Populate(ds.Tables[TABLE_CALENDAR_DATES]);
                    daysReqdToAttends.Populate(ds.Tables[TABLE_DAYS_REQ_TO_ATTEND]);
                    // The maximum-periods table is expected to hold at least one row, and only its
                    // first row is read. It sets how many columns each day gets.
                    SqlBinding.BindAttribute(ds.Tables[TABLE_MAX_PERIODS_PER_DAY].Rows[0], "max_in_a_day",
                        maxPeriodsPerDay);

                }

                CreateLessonMarkColumns();
                if (dayView)
                {
                    CreateDayViewMarks();
                }
                else
                {
                    CreateWeekViewMarks();
                }
                // Building the grids appends exceptional-circumstance text to lesson marks.
                // Committing here makes that the baseline, so SaveChanges does not send it back as
                // a user edit.
                LessonMarks.CommitChanges();                
            }
        }

        private void initialiseCollections()
        {
            periodSessionLinks = new PeriodSessionLinks(InformationDomainEnum.DataInDomain);
            studentLessonMarks = new StudentLessonMarks(InformationDomainEnum.DataInDomain);
            calendarDates = new CalendarDates(InformationDomainEnum.DataInDomain);
            daysReqdToAttends = new DaysReqdToAttends(InformationDomainEnum.DataInDomain);
            maxPeriodsPerDay = new IntegerAttribute(0, InformationDomainEnum.DataInDomain);
            weekCols = new StudentLessonMarkColumns(InformationDomainEnum.DataInDomain);
            dayCols = new StudentLessonMarkColumns(InformationDomainEnum.DataInDomain);
        }

        private void DisposeObjects()
        {
            if (periodSessionLinks != null)
            {
                periodSessionLinks.Clear();
            }

            if (studentLessonMarks != null)
            {
                studentLessonMarks.Clear();
            }

            if (calendarDates != null)
            {
                calendarDates.Clear();
            }

            if (daysReqdToAttends != null)
            {
                daysReqdToAttends.Clear();
            }

            if (weekCols != null)
            {
                weekCols.Clear();
            }

            if (dayCols != null)
            {
                dayCols.Clear();
            }


            GC.Collect();
        }

        /// <summary>
        /// Save all the changes to Lesson and Session marks that have been caused by edits 
        /// that have been made to the data in the browser
        /// </summary>
        public bool SaveChanges()
        {
            SYMETROXmlDocument sessionMarksXML = new SYMETROXmlDocument();
            SYMETROXmlDocument lessonMarksXML = new SYMETROXmlDocument();

            // If session serialization fails, lesson marks are not serialized, nothing is written
            // and false is returned. Both serializations must succeed before anything reaches the
            // database.
            if (SessionMarks.SerializeChanges(sessionMarksXML)
                && LessonMarks.SerializeChanges(lessonMarksXML))
            {
                // Session and lesson saves share one transaction, with sessions written first.
                // Commit is reached only if both calls return without throwing.
                using (DatabaseTransaction transaction
                           = new DatabaseTransaction(Cache.CurrentDatabase))
                {
                    // An empty or missing change document skips its stored procedure entirely.
                    if (sessionMarksXML.DocumentElement != null
                        && sessionMarksXML.DocumentElement.ChildNodes.Count > 0)
                    {
                        SaveSessionMarks(sessionMarksXML);
                    }

                    if (lessonMarksXML.DocumentElement != null
                        && lessonMarksXML.DocumentElement.ChildNodes.Count > 0)
                    {
                        SaveLessonMarks(lessonMarksXML);
                    }

                    transaction.Commit();
                }

                // In-memory changes are accepted only after the database commit, so a failed save
                // leaves them pending and UndoChanges can still revert them.
                CommitChanges();
                return true;
            }

            return false;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        [DatabaseCommandCreator.DatabaseCommand("symetro.att_pix_TakeRegister_SaveLessonMarks")]
        private void SaveLessonMarks(SYMETROXmlDocument lessonMarksXML)
        {
            using (IDbCommand com = createDatabaseCommandFromAttribute())
            {
                com.CommandType = CommandType.StoredProcedure;
                com.CommandTimeout = 120;

                DatabaseCommandCreator.addCommandParameter(com, "@LessonMarks", lessonMarksXML.OuterXml);
                DatabaseCommandCreator.addCommandParameter(com, "@UserID", Cache.CurrentUser.UserID);

                Cache.CurrentDatabase.ExecuteNoResult(com);
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        [DatabaseCommandCreator.DatabaseCommand("symetro.att_pix_TakeRegister_SaveSessionMarks")]
        private void SaveSessionMarks(SYMETROXmlDocument sessionMarksXML)
        {
            using (IDbCommand com = createDatabaseCommandFromAttribute())
            {
                com.CommandType = CommandType.StoredProcedure;
                com.CommandTimeout = 120;

                DatabaseCommandCreator.addCommandParameter(com, "@MarksXML", sessionMarksXML.OuterXml);
                DatabaseCommandCreator.addCommandParameter(com, "@UserID", Cache.CurrentUser.UserID);


                Cache.CurrentDatabase.ExecuteNoResult(com);
            }

        }

        /// <summary>
        /// Commit the changes made to the marks domains. This will remove all deleted and
        /// update all edited objects from the collection.
        /// </summary>
        public void CommitChanges()
        {
            LessonMarks.CommitChanges();
            SessionMarks.CommitChanges();
        }

        /// <summary>
        /// Undo the changes made to the marks domains. This will remove all deleted and undeleted objects,
        /// and revert to their original values
        /// </summary>
        public void UndoChanges()
        {
            LessonMarks.UndoChanges();
            SessionMarks.UndoChanges();
        }

        /// <summary>
        /// Go through the lesson marks and add each mark to the relevant column in the correct row
        /// </summary>
        private void CreateDayViewMarks()
        {
            StudentLessonMarkColumn column = null;
            EditSessionMark sessMark = null;

            CalendarDate calDate = null;
            bool columnClash = false;

            dayViewMarks.Clear();
            bool clashOccured = false;


            long previousEventStartDateTicks = 0;
            bool amSessionMark = false;
            bool pmSessionMark = false;

            foreach (StudentLessonMark mark in studentLessonMarks)
            {
                updateExceptionalCircumstance(mark);
                currentLessonMark = mark;
                // The AM/PM flags are reset on each new date. This lets each session mark be
                // placed at most once per day, even when several lessons link to the same session.
                if (mark.EventStart.Date.Ticks != previousEventStartDateTicks)
                {
                    previousEventStartDateTicks = mark.EventStart.Date.Ticks;
                    amSessionMark = false;
                    pmSessionMark = false;
                }

                // A new calendar date starts placement again from the first day-view column. A
                // date missing from calendarDates leaves calDate null, and its marks are skipped.
                if ((calDate == null) || (calDate.Date != currentLessonMark.PeriodDate))
                {
                    // Assume no clashes
                    //
                    previousLessonMark = null;
                    calDate = calendarDates[currentLessonMark.PeriodDate];
                    clashOccured = false;
                }


                bool isAfterLesson = false;

                sessMark = getSessionMark(mark.EventInstanceID, out isAfterLesson);

                if (calDate != null)
                {
                    // Work out which column that this should be displayed in
                    //
                    if (!isClash())
                    {
                        clashOccured = false;
                        if (previousLessonMark == null)
                        {
                            column = dayCols.GetFirstColumn();
                        }
                        else
                        {
                            // No clashes (even if they're on the same day)
                            column = dayCols.GetNextColumn();
                        }
                    }
                    else if (clashOccured)
                    {
                        // Left-most column on a clashes
                        column = dayCols.GetPreviousColumn();
                    }


                    if (sessMark != null)
                    {
                        if (isAfterLesson)
                        {
                            // If the lesson is required to attend then add it at the current position
                            // before the session
                            //
                            if (currentLessonMark.ReqdToAttend)
                            {
                                columnClash = AddLessonViewMark(dayViewMarks, currentLessonMark, column,
                                    calDate.IDAttribute) || columnClash;
                            }

                            // The header is the text after the first ':', or after the first space
                            // if there is no colon, or the whole description if there is neither.
                            // For example, "Mon:P1" gives "P1" and "Period 3" gives "3".
                            if (column.PeriodColumnName == "")
                            {
                                string desc = currentLessonMark.EventDesc;
                                int pos = desc.IndexOf(':');
                                if (pos < 0)
                                {
                                    pos = desc.IndexOf(' ');
                                }
                                if (pos >= 0)
                                {
                                    desc = desc.Substring(pos + 1);
                                }
                                column.PeriodColumnName = desc;
                            }


                            // Jump to the next position for the session mark if this is an AM or PM session and we don't have one already
                            if ((sessMark.AMPM == "AM" && !amSessionMark) || (sessMark.AMPM == "PM" && !pmSessionMark))
                            {
                                column = dayCols.GetNextColumn();
                                if (sessMark.SessionInUse)
                                {
                                    columnClash = AddLessonViewMark(dayViewMarks, sessMark, column, calDate.IDAttribute) ||
                                                  columnClash;
                                }

                                // Allow for adding in another lesson on the same day - don't overwrite the lesson part of it
                                //
                                clashOccured = true;

                                if (sessMark.AMPM == "AM")
                                {
                                    amSessionMark = true;
                                }
                                else
                                {
                                    pmSessionMark = true;
                                }
                            }
                        }
                        else
                        {
                            // If the session is required to attend then add in current position
                            //
                            if ((sessMark.AMPM == "AM" && !amSessionMark) || (sessMark.AMPM == "PM" && !pmSessionMark))
                            {
                                if (sessMark.SessionInUse)
                                {
                                    columnClash = AddLessonViewMark(dayViewMarks, sessMark, column, calDate.IDAttribute) ||
                                                  columnClash;
                                }

                                // Here the session is placed first and the lesson goes in the
                                // following column.
                                column = dayCols.GetNextColumn();
                                if (sessMark.AMPM == "AM")
                                {
                                    amSessionMark = true;
                                }
                                else
                                {
                                    pmSessionMark = true;
                                }
                            }

                            if (currentLessonMark.ReqdToAttend)
                            {
                                columnClash = AddLessonViewMark(dayViewMarks, currentLessonMark, column,
                                    calDate.IDAttribute) || columnClash;
                            }

                        }
                    }
                    else
                    {
                        if (currentLessonMark.ReqdToAttend)
                        {
                            columnClash = AddLessonViewMark(dayViewMarks, currentLessonMark, column,
                                calDate.IDAttribute) || columnClash;
                        }
                    }
                    // Initialise the heading - we allow only one per column and if there is a clash then
                    // we need to display the date
                    //
                    if (currentLessonMark.ReqdToAttend == false
                        && column.PeriodColumnName == ""
                        && isAfterLesson == false)
                    {
                        string desc = currentLessonMark.EventDesc;
                        int pos = desc.IndexOf(':');
                        if (pos < 0)
                        {
                            pos = desc.IndexOf(' ');
                        }
                        if (pos >= 0)
                        {
                            desc = desc.Substring(pos + 1);
                        }
                        column.PeriodColumnName = desc;
                    }
                }

                previousLessonMark = currentLessonMark;
            }


            // A single header mismatch anywhere blanks every column header, not just the clashing
            // one.
            if (columnClash)
            {
                // 		Somewhere we have clashing periods so remove the period column name (start/end time)
                // and display the lesson name instead
                //
                foreach (StudentLessonMarkColumn markColumn in dayCols)
                {
                    markColumn.PeriodColumnName = String.Empty;
                }
            }
        }

        /// <summary>
        /// Go through the lesson marks and add each mark to the relevant column in the correct row
        /// </summary>
        private void CreateWeekViewMarks()
        {
            StudentLessonMarkColumn column = null;
            EditSessionMark sessMark = null;

            var columnClash = false;

            weekViewMarks.Clear();
            var clashOccured = false;


            long previousEventStartDateTicks = 0;
            var amSessionMark = false;
            var pmSessionMark = false;
            var previousPersonID = 0;


            foreach (StudentLessonMark mark in studentLessonMarks)
            {
                updateExceptionalCircumstance(mark);
                currentLessonMark = mark;
                if (mark.EventStart.Date.Ticks != previousEventStartDateTicks)
                {
                    previousEventStartDateTicks = mark.EventStart.Date.Ticks;
                    amSessionMark = false;
                    pmSessionMark = false;
                }

                // Week-view rows are per person. A new pupil on the same date must be able to show
                // their own AM/PM session marks, so the flags are reset here too.
                if (previousPersonID != mark.PersonIDAttribute.Value)
                {
                    previousPersonID = mark.PersonIDAttribute.Value;
                    amSessionMark = false;
                    pmSessionMark = false;
                }

                var isAfterLesson = false;

                sessMark = getSessionMark(mark.EventInstanceID, out isAfterLesson);

                // Work out which column that this should be displayed in
                //
                if (!isClash())
                {
                    // Columns are requested by the mark's date, so each mark lands among that
                    // day's week-view columns.
                    column = weekCols.GetNextColumn(currentLessonMark.EventStart.Date.Ticks);
                    clashOccured = false;
                }
                else if (clashOccured)
                {
                    // Left-most column on a clashes
                    column = weekCols.GetPreviousColumn(currentLessonMark.EventStart.Date.Ticks);
                }

                if (sessMark != null)
                {
                    if (isAfterLesson)
                    {
                        // If the lesson is required to attend then add it at the current position
                        // before the session
                        //
                        if (currentLessonMark.ReqdToAttend)
                        {
                            columnClash = AddLessonViewMark(weekViewMarks, currentLessonMark, column,
                                currentLessonMark.PersonIDAttribute) || columnClash;
                        }

                        if (column.PeriodColumnName == "")
                        {
                            var desc = currentLessonMark.EventDesc;
                            var pos = desc.IndexOf(':');
                            if (pos < 0)
                            {
                                pos = desc.IndexOf(' ');
                            }
                            if (pos >= 0)
                            {
                                desc = desc.Substring(pos + 1);
                            }
                            column.PeriodColumnName = desc;
                        }


                        // Jump to the next position for the session mark if this is an AM or PM session and we don't have one already
                        if ((sessMark.AMPM == "AM" && !amSessionMark) || (sessMark.AMPM == "PM" && !pmSessionMark))
                        {
                            column = weekCols.GetNextColumn(currentLessonMark.EventStart.Date.Ticks);
                            if (sessMark.SessionInUse)
                            {
                                columnClash = AddLessonViewMark(weekViewMarks, sessMark, column,
                                    currentLessonMark.PersonIDAttribute) || columnClash;
                            }

                            // Allow for adding in another lesson on the same day - don't overwrite the lesson part of it
                            //
                            clashOccured = true;

                            if (sessMark.AMPM == "AM")
                            {
                                amSessionMark = true;
                            }
                            else
                            {
                                pmSessionMark = true;
                            }
                        }
                    }
                    else
                    {
                        // If the session is required to attend then add in current position
                        //
                        if ((sessMark.AMPM == "AM" && !amSessionMark) || (sessMark.AMPM == "PM" && !pmSessionMark))
                        {
                            if (sessMark.SessionInUse)
                            {
                                columnClash = AddLessonViewMark(weekViewMarks, sessMark, column,
                                    currentLessonMark.PersonIDAttribute) || columnClash;
                            }

                            column = weekCols.GetNextColumn(currentLessonMark.EventStart.Date.Ticks);
                            if (sessMark.AMPM == "AM")
                            {
                                amSessionMark = true;
                            }
                            else
                            {
                                pmSessionMark = true;
                            }
                        }

                        if (currentLessonMark.ReqdToAttend)
                        {
                            columnClash = AddLessonViewMark(weekViewMarks, currentLessonMark, column,
                                currentLessonMark.PersonIDAttribute) || columnClash;
                        }
                    }
                }
                else
                {
                    if (currentLessonMark.ReqdToAttend)
                    {
                        columnClash = AddLessonViewMark(weekViewMarks, currentLessonMark, column,
                            currentLessonMark.PersonIDAttribute) || columnClash;
                    }
                }
                // Initialise the heading - we allow only one per column and if there is a clash then
                // we need to display the date
                //
                if (currentLessonMark.ReqdToAttend == false
                    && column.PeriodColumnName == ""
                    && isAfterLesson == false)
                {
                    var desc = currentLessonMark.EventDesc;
                    var pos = desc.IndexOf(':');
                    if (pos < 0)
                    {
                        pos = desc.IndexOf(' ');
                    }
                    if (pos >= 0)
                    {
                        desc = desc.Substring(pos + 1);
                    }
                    column.PeriodColumnName = desc;
                }

                previousLessonMark = currentLessonMark;
            }


            if (columnClash)
            {
                // 		Somewhere we have clashing periods so remove the period column name (start/end time)
                // and display the lesson name instead
                //
                foreach (StudentLessonMarkColumn markColumn in weekCols)
                {
                    markColumn.PeriodColumnName = String.Empty;
                }
            }
        }

        /// <summary>
        /// Adds the mark whether or not its name matches the column. Returns true only when the
        /// column already has a different non-empty header; the first mark placed in a column sets
        /// that header.
        /// </summary>
        private bool AddLessonViewMark(EditLessonViewMarks marks, MarkBase mark,
            StudentLessonMarkColumn dayViewColumn, IntegerAttribute rowIDAttribute)
        {
            var clashOccured = false;
            var periodName = String.Empty;

            if (mark is StudentLessonMark)
            {
                periodName = ((StudentLessonMark) mark).EventDesc;

                var pos = periodName.IndexOf(':');
                if (pos < 0)
                {
                    pos = periodName.IndexOf(' ');
                }
                if (pos >= 0)
                {
                    periodName = periodName.Substring(pos + 1);
                }
            }

            else if (mark is EditSessionMark)
            {
                // Session marks use their AM/PM code as the period name, so a session sharing a
                // column with a lesson is reported as a clash.
                periodName = ((EditSessionMark) mark).AMPM;
            }

            if (dayViewColumn.PeriodColumnName == String.Empty)
            {
                dayViewColumn.PeriodColumnName = periodName;
            }
            else if (dayViewColumn.PeriodColumnName != periodName)
            {
                clashOccured = true;
            }

            marks.Add(mark, rowIDAttribute, dayViewColumn.IDAttribute, InformationDomainEnum.DataInDomain);

            return clashOccured;
        }

        /// <summary>
        /// Adds columns to both the week view and the day view markss
        /// </summary>
        private void CreateLessonMarkColumns()
        {
            // Create columns for the day view
            //
            for (var period = 1; period <= maxPeriodsPerDay.Value; period++)
            {
                dayCols.Add(String.Empty);
            }


            // Create the columns in the week view
            //
            foreach (CalendarDate date in calendarDates)
            {
                if (daysReqdToAttends.IsDayRequired(date.Date.DayOfWeek))
                {
                    for (var period = 1; period <= maxPeriodsPerDay.Value; period++)
                    {
                        weekCols.Add(string.Empty, date.Date.Ticks,
                            date.Date.ToString("ddd dd/MM/yyyy"));
                    }
                }
            }
        }

        /// <summary>
        /// The &amp; evaluates both comparisons. The result is true only when both marks exist and
        /// share the same person and event instance.
        /// </summary>
        private bool isClash()
        {
            if (previousLessonMark != null && currentLessonMark != null)
            {
                return ((previousLessonMark.PersonID == currentLessonMark.PersonID)
                        & (previousLessonMark.EventInstanceID == currentLessonMark.EventInstanceID));
            }
            return false;
        }

        /// <summary>
        /// Returns null when the event has no session link, or when the mark duplicates the
        /// previous one, so a clash never places the session again.
        /// </summary>
        private EditSessionMark getSessionMark(Int32 eventInstanceID, out bool isAfterLesson)
        {
            PeriodSessionLink link;

            // get a link to any sessions for the specified event
            //
            EditSessionMark sessMark = null;
            isAfterLesson = false;

            link = periodSessionLinks.FindPeriodEventInstanceID(eventInstanceID);
            if (link != null && isClash() == false)
            {
                foreach (EditSessionMark mark in sessionProcess.SessionMarks)
                {
                    if (mark.SessionDate.Equals(link.CalendarDate)
                        && mark.PersonID == currentLessonMark.PersonID)
                    {
                        // A noon ("NN") link matches the pupil's PM session, and that session is
                        // shown after the lesson. Otherwise the AM/PM codes must match exactly,
                        // and the session is shown before the lesson. The first matching mark
                        // wins.
                        if (mark.AMPM == "PM" && link.SessionAMPM == "NN")
                        {
                            isAfterLesson = true;
                            sessMark = mark;
                            break;
                        }

                        if (mark.AMPM == link.SessionAMPM)
                        {
                            isAfterLesson = false;
                            sessMark = mark;
                            break;
                        }
                    }
                }
            }

            return (sessMark);
        }

        #endregion

        #region Public properties

        public EditLessonViewMarks WeekViewMarks
        {
            get { return weekViewMarks; }
        }

        public EditLessonViewMarks DayViewMarks
        {
            get { return dayViewMarks; }
        }

        public StudentLessonMarkColumns WeekViewColumns
        {
            get { return weekCols; }
        }

        public StudentLessonMarkColumns DayViewColumns
        {
            get { return dayCols; }
        }

        public ATWAttendees Attendees
        {
            get { return sessionProcess.Attendees; }
        }

        public ATWAttendees AttendeesWithN
        {
            get { return sessionProcess.AttendeesWithN; }
        }

        public StudentSessionMarks SessionMarks
        {
            get { return sessionProcess.SessionMarks; }
        }

        public CalendarDates CalendarDates
        {
            get { return calendarDates; }
        }


        public StudentLessonMarks LessonMarks
        {
            get { return studentLessonMarks; }
        }

        public bool IsTimeTabled
        {
            // This is false after Populate returns early, or when the period/session link table
            // came back empty.
            get { return periodSessionLinks.Count > 0; }
        }

        #endregion

        /// <summary>
        /// Only marks carrying the exceptional-circumstance code are changed. The description of
        /// every circumstance of this pupil that covers the mark is appended, separated by
        /// newlines.
        /// </summary>
        private void updateExceptionalCircumstance(StudentLessonMark mark)
        {
            //check if there is anything to do
            if (sessionProcess.ExceptionalCircumstances == null || sessionProcess.StudentsWithEC == null ||
                mark.Mark != AttendanceCache.STR_EXCEPTIONAL_CIRCUMSTANCE_CODE)
            {
                return;
            }

            //get the students that have at least one record for exceptional circumstances (unlike the mark, it doesn't mean that a session has a ExceptionalCircumstance Mark)
            foreach (ExceptionalCircumstanceByStudent exceptionalCircumstanceByStudent in sessionProcess.StudentsWithEC)
            {
                //check if it's for the mark.PersonId
                if (exceptionalCircumstanceByStudent.PersonID == mark.PersonID)
                {
                    //get the current exceptional circumstance
                    ExceptionalCircumstance exceptionalCircumstance =
                        sessionProcess.ExceptionalCircumstances.getCircumstancesById(
                            exceptionalCircumstanceByStudent.ExceptionalCircumstanceID);
                    if (exceptionalCircumstance != null)
                    {
                        //check if the mark is within the circumstance
                        if (mark.EventStart.Date >= exceptionalCircumstance.StartDate.Date)
                        {
                            if (mark.EventStart.Date <= exceptionalCircumstance.EndDate.Date)
                            {
                                string startSessionType = exceptionalCircumstance.StartSessionTypeAttribute.Value.Code;
                                string endSessionType = exceptionalCircumstance.EndSessionTypeAttribute.Value.Code;

                                //if the circumstance goes for all day, this must be a case
                                if (((startSessionType == "AM" && endSessionType == "PM") ||
                                     (startSessionType == "PM" && endSessionType == "AM")) ||
                                    //if it goes for a particular session, check with the lesson that the student is EC in
                                    ((startSessionType == "AM" && endSessionType == "AM") &&
                                     mark.LinkedSessionType == "AM") ||
                                    ((startSessionType == "PM" && endSessionType == "PM") &&
                                     mark.LinkedSessionType == "PM"))
                                {
                                    // The newline separator is added only when text is already
                                    // present, so a single circumstance has no leading newline.
                                    if (!string.IsNullOrEmpty(mark.ExceptionalCircumstanceDescription.Value))
                                    {
                                        mark.ExceptionalCircumstanceDescription.Value += "\n";
                                    }

                                    mark.ExceptionalCircumstanceDescription.Value += exceptionalCircumstance.Description;
                                }
                            }
                        }
                    }
                }
            }
        }
    } // EditLessonMarksProcess
} // SYMETRO.Processes
