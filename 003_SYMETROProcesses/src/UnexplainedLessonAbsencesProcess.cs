/*
 * Builds a list of unexplained lesson absences for a date range and scope, and saves edited marks
 * back to the database. Populate runs one stored procedure that returns seven result sets and
 * loads them into collections of attendees, session marks, session events, lesson marks, timetable
 * periods, period-session links and periods not required to attend. It then walks each attendee's
 * periods in start-time order and groups consecutive absent periods into absence instances. After
 * edits, Save writes changed lesson and session marks in one transaction, and
 * RepopulateUnexplainedAbsenceInstances rebuilds one student's instances. All state sits in
 * instance fields, so Populate must run before the other members are used.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Reflection;
using System.Xml;
using System.Xml.Xsl;
using System.IO;
using SYMETRO.Entities;
using SYMETRO.XMLServices;

namespace SYMETRO.Processes
{
	/// <summary>
	/// Holds the loaded collections between calls, and through IXmlReport exposes them to the XSLT
	/// report stylesheets listed below.
	/// </summary>
	public sealed class UnexplainedLessonAbsencesProcess : AbstractProcess, IXmlReport
	{
        /// <summary>
        /// Created when the type is initialised, so the first use of Instance also runs the
        /// constructor's attendance cache load.
        /// </summary>
        private static UnexplainedLessonAbsencesProcess _instance = new UnexplainedLessonAbsencesProcess();

        /// <summary>
        /// Each construction loads the attendance cache first, because Populate later reads user
        /// and school setup values from that cache.
        /// </summary>
        public UnexplainedLessonAbsencesProcess()
        {
            AttendanceCacheProcess.Instance.PopulateAttendanceCache();
        }

        /// <summary>
        /// Positions of the result sets returned by the load procedure. Populate reads them by
        /// these indexes, so their order must match the order in which the procedure returns its
        /// tables.
        /// </summary>
        const int TABLEAttendees = 0;
        const int TABLE_SESSION_MARKS = 1;
        const int TABLE_SESSION_EVENTS = 2;
        const int TABLE_LESSON_MARKS = 3;
        const int TABLE_TIMETABLE_PERIODS = 4;
        const int TABLE_PERIOD_SESSION_LINK = 5;
        const int TABLE_PERIODS_NOT_REQD_TO_ATTEND = 6;

        /// <summary>
        /// Named in the attribute on Populate, which builds its database command from that
        /// attribute.
        /// </summary>
        const string PROC_LOAD_UNEXPLAINED_ABSENCES = "symetro.att_pix_load_unexplained_absences";

        ATWAttendees attendees;
        ATWSessionMarks sessionMarks;
        SessionEventInstances sessionEvents;
        ATWLessonMarks lessonMarks;
        TimeTablePeriods timeTablePeriods;
        PeriodSessionLinks periodSessionLinks;
        PeriodsNotReqdToAttends periodsNotReqd;
        /// <summary>
        /// Created once and only cleared afterwards, so a reference taken through
        /// UnexplainedAbsInstances stays valid across later Populate calls. The other collections
        /// are replaced on each load, so references taken earlier keep pointing at the old data.
        /// </summary>
        UnexplainedAbsenceInstances unexplainedAbsInstances = new UnexplainedAbsenceInstances();
        /// <summary>
        /// Stays null when a load returns no attendees, because the column is only created when at
        /// least one attendee is present.
        /// </summary>
        StudentLessonMarkColumns unexAbsGridColumn;

        /// <summary>
        /// Scope of the last load. clear() resets it, Populate sets it again, and GenerateXml
        /// writes it to the report.
        /// </summary>
        private DateRangeAndScope _dras = null;

        ///////////////////////////////////////////////////////////////////////////////////////////
        // Populate
        ///////////////////////////////////////////////////////////////////////////////////////////
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] [DatabaseCommandCreator.DatabaseCommand(PROC_LOAD_UNEXPLAINED_ABSENCES)]
        public void Populate(DateRangeAndScope dras)
        {
            // The parameter name slot receives a message here, so callers see this text as the
            // parameter name of the exception.
            if (dras == null)
            {
                throw new ArgumentNullException("Date range and scope is null");
            }

            // Empties the instance list before new data arrives, so instances from an earlier load
            // never mix with the new ones.
            clear();

            this._dras = dras;

            // The whole scope is passed to the procedure as one XML string in the @scope_xml
            // parameter.
            string scopeXml = this._dras.ToXML().OuterXml;

            using(IDbCommand command = base.createDatabaseCommandFromAttribute())
            {
                command.CommandType = CommandType.StoredProcedure;
                // ADO.NET counts this in seconds, so the load may run for up to five minutes
                // before timing out.
                command.CommandTimeout = 300;
                addCommandParameter(command, "@start_date", this._dras.StartDate);
                addCommandParameter(command, "@end_date", this._dras.EndDate);
                addCommandParameter(command, "@include_lessons", (int)1); // 0 is false, 1 is true
                addCommandParameter(command, "@scope_xml", scopeXml);

                using(DataSet ds = Entities.Cache.CurrentDatabase.RetrieveDataSet(command))
                {
                    // Seven tables are needed (index 6 plus one). If fewer come back, the load
                    // stops before any collection is replaced.
                    if(ds.Tables.Count < TABLE_PERIODS_NOT_REQD_TO_ATTEND + 1)
                    {
                        throw new InvalidOperationException("Invalid table count returned from procedure.");
                    }

                    // populate attendees.  
                    attendees = new ATWAttendees();
                    // Attendees are loaded first because the column flags below and the
                    // per-attendee walk in populateUnexplainedLessonAbsences both iterate over
                    // them.
                    attendees.Populate(ds.Tables[TABLEAttendees], InformationDomainEnum.ATTENDANCE);

                    // set optional columns for attendees
                    int showColumnAttrib = AttendanceCacheProcess.Instance.ATWUserSetup.StudentColumnsAttribute.Value;
                    // Each bit of the user's column setting switches one optional attendee column
                    // on. For example, a value of 5 sets bits 1 and 4, so admission number and
                    // gender are shown while year group stays hidden.
                    bool showHouseAfterName = AttendanceCacheProcess.Instance.ATWSetup.ShowHouseAfterName;
                    // The same flags are applied to every attendee, so the grid shows the same
                    // column set for each row.
                    foreach (ATWAttendee attendee in attendees)
                    {
                        attendee.HouseAttribute.Visible = showHouseAfterName;
                        attendee.AdmissionNumberAttribute.Visible = (showColumnAttrib & 1) == 1;
                        attendee.CurrentYearGroupAttribute.Visible = (showColumnAttrib & 2) == 2;
                        attendee.GenderAttribute.Visible = (showColumnAttrib & 4) == 4;
                        attendee.DateOFBirthAttribute.Visible = (showColumnAttrib & 8) == 8;
                        attendee.SENAttribute.Visible = (showColumnAttrib & 16) == 16;
                        attendee.BehaviourAttribute.Visible = (showColumnAttrib & 32) == 32;
                        attendee.GiftedTalentedAttribute.Visible = (showColumnAttrib & 64) == 64;
                        attendee.AchievementAttribute.Visible = (showColumnAttrib & 128) == 128;
                        attendee.QuickNoteIndicatorAttribute.Visible = (showColumnAttrib & 256) == 256;
                        attendee.BoarderAttribute.Visible = (showColumnAttrib & 512) == 512;
                        attendee.MedicalConditionIndicatorAttribute.Visible = (showColumnAttrib & 1024) == 1024;
                        // filter for region value
                        attendee.PupilPremiumIndicatorAttribute.Visible = ((showColumnAttrib & 2048) == 2048) && (SYMETRO.Entities.Cache.CurrentSchool.Region.ToString() == "England");
                        // The pupil premium column needs bit 2048 and also the current school's
                        // region text matching the literal above. The interventions column, by
                        // contrast, depends on bit 4096 alone.
                        attendee.InterventionsAttribute.Visible = (showColumnAttrib & 4096) == 4096;
                    }

                    // populate session marks
                    sessionMarks = new ATWSessionMarks();
                    // Session and lesson marks are both loaded for the grid view with a null
                    // argument and false. The same pattern is used for both so that the two
                    // collections match.
                    sessionMarks.Populate(ds.Tables[TABLE_SESSION_MARKS], InformationDomainEnum.ATTENDANCE, null, RegisterView.Grid, false);

                    // populate session events
                    sessionEvents = new SessionEventInstances(InformationDomainEnum.ATTENDANCE);
                    sessionEvents.Populate(ds.Tables[TABLE_SESSION_EVENTS]);

                    // populate lesson marks
                    lessonMarks = new ATWLessonMarks();
                    lessonMarks.Populate(ds.Tables[TABLE_LESSON_MARKS], InformationDomainEnum.ATTENDANCE, null, RegisterView.Grid, false);

                    // populate lessons
                    timeTablePeriods = new TimeTablePeriods(InformationDomainEnum.ATTENDANCE);
                    timeTablePeriods.Populate(ds.Tables[TABLE_TIMETABLE_PERIODS]);

                    // populate period session links
                    periodSessionLinks = new PeriodSessionLinks(InformationDomainEnum.ATTENDANCE);
                    periodSessionLinks.Populate(ds.Tables[TABLE_PERIOD_SESSION_LINK]);

                    // populate periods not required to attend
                    periodsNotReqd = new PeriodsNotReqdToAttends(InformationDomainEnum.ATTENDANCE);
                    periodsNotReqd.Populate(ds.Tables[TABLE_PERIODS_NOT_REQD_TO_ATTEND]);

                    // The mark column is created before the instances are built, because each
                    // instance reads it later through the getColumn delegate.
                    if(attendees.Count > 0) createUnexplainedAbsenceMarkColumn();

                    // Runs only after all seven collections are filled, because the grouping reads
                    // every one of them.
                    populateUnexplainedLessonAbsences();

                    // Only session marks get their change flags reset here. Save sends only marks
                    // whose Changed flag is set.
                    sessionMarks.ClearChangeFlags();
                    // Sorting happens once, after every instance has been added.
                    unexplainedAbsInstances.Sort();
                }
            }
        }

        /// <summary>
        /// Returns the single instance made when the type was initialised, not a new object.
        /// </summary>
        public static UnexplainedLessonAbsencesProcess Instance
        {
            get
            {
                return UnexplainedLessonAbsencesProcess._instance;
            }

        }

        /// <summary>
        /// Builds a one-column set holding a column called Mark. Every absence instance reads its
        /// column ID from this set.
        /// </summary>
        private void createUnexplainedAbsenceMarkColumn()
        {
            unexAbsGridColumn = new StudentLessonMarkColumns(InformationDomainEnum.ATTENDANCE);

            unexAbsGridColumn.Clear();
            unexAbsGridColumn.Add("Mark");
        }

        /// <summary>
        /// Reads the current column field at call time, so instances always get the ID attribute of
        /// the column built by the latest load.
        /// </summary>
        private IntegerAttribute getColumn()
        {
            return unexAbsGridColumn["Mark"].IDAttribute;
        }

        /// <summary>
        /// Only the instance list, the scope and the column are reset here. The other collections
        /// are replaced later, in Populate.
        /// </summary>
        private void clear()
        {
            unexplainedAbsInstances.Clear();
            this._dras = null;
            unexAbsGridColumn = null;
        }
        /// <summary>
        /// Creates an instance for one attendee, adds it to the shared list and links it to the
        /// grid column. The caller then adds marks to it.
        /// </summary>
        private UnexplainedAbsenceInstance addItem(ATWAttendee attendee, PeriodEventType _typeOfMark)
        {
            UnexplainedAbsenceInstance instance = new UnexplainedAbsenceInstance(InformationDomainEnum.ATTENDANCE, _typeOfMark);
            instance.Attendee = attendee;
            // The instance's ID is whatever value the collection's Add returns.
            instance.ID = unexplainedAbsInstances.Add(instance);
            // A delegate is stored instead of a column value, so the instance can fetch the column
            // when it needs it.
            instance.GetColumnAttribute = new GetColumnAttributeDelegate(getColumn);
            return instance;
        }

        public void Save(ref HashSet<string> invalidCodes)
        {
            /* strategy is to loop through all the marks in the lessonmarks collection, if the person ID has changed we put that to a 
             * seperate xml section - with the repopulateUnexplainedAbsence at the end of all this, we know that all the remaining 
             * people will all still need to be saved, dont have to worry about the "delete" flag, no way to delete the person  */

            SYMETROXmlDocument marksToSave_LESSONS = new SYMETROXmlDocument();
            XmlNode xmlDataElementLESSONS = marksToSave_LESSONS.CreateElement("data");
            marksToSave_LESSONS.AppendChild(xmlDataElementLESSONS);

            SYMETROXmlDocument marksToSave_SESSIONS = new SYMETROXmlDocument();
            XmlNode xmlDataElementSESSIONS = marksToSave_SESSIONS.CreateElement("data");
            marksToSave_SESSIONS.AppendChild(xmlDataElementSESSIONS);

            //As in xmlFromMarkCollection(Abstractmarkcollection j) the two loops will be nependant of each other 
            //but there shouldn't be a conflict with getting the changed marks in the correct order as below
            foreach (ATWLessonMark mark in LessonMarks)
            {
                // Unchanged marks are skipped. Only edited marks end up in the XML or in the set
                // of invalid codes.
                if (mark.Changed)
                {
                    if (mark.Valid())
                    {
                        marksToSave_LESSONS.DocumentElement.AppendChild(mark.ToXml(marksToSave_LESSONS));
                    }
                    else
                    {
                        // Invalid codes are collected in the caller's set instead of throwing, so
                        // the caller can report every bad code at once.
                        invalidCodes.Add(mark.Mark);
                    }
                }
            }
            foreach (ATWSessionMark mark in SessionMarks)
            {
                if (mark.Changed)
                {
                    if (mark.Valid())
                    {
                        marksToSave_SESSIONS.DocumentElement.AppendChild(mark.ToXml(marksToSave_SESSIONS));
                    }
                    else
                    {
                        invalidCodes.Add(mark.Mark);
                    }
                }
            }
            // The count includes anything the caller already put in the set. A set that is not
            // empty on entry therefore blocks the save as well.
            if (invalidCodes.Count == 0)
            {
                // transaction wrapped here...
                using (DatabaseTransaction t = new DatabaseTransaction(Cache.CurrentDatabase))
                {
                    // save lessons
                    if (marksToSave_LESSONS.DocumentElement != null && marksToSave_LESSONS.DocumentElement.ChildNodes.Count > 0)
                    {
                        // Lessons are saved before sessions, and both run inside the same
                        // transaction.
                        SaveLessonMarks(marksToSave_LESSONS);
                    }

                    // save sessions
                    if (marksToSave_SESSIONS.DocumentElement != null && marksToSave_SESSIONS.DocumentElement.ChildNodes.Count > 0)
                    {
                        SaveSessionMarks(marksToSave_SESSIONS);
                    }

                    // Commit is reached only when both save calls return without throwing.
                    t.Commit();
                }
            }
        }


        /// <summary>
        /// The attribute supplies the stored procedure name. NoInlining stops the JIT from folding
        /// this method into its caller, so the method keeps its own frame.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] [DatabaseCommandCreator.DatabaseCommand("symetro.att_pix_TakeRegister_SaveLessonMarks")]
        private void SaveLessonMarks(SYMETROXmlDocument lessonMarks)
        {
            //analagous to savesessionmarks as defined [previously] in TakeRegisterProcess
            using(System.Data.IDbCommand commandSaveLessonMarks = base.createDatabaseCommandFromAttribute())
            {

                commandSaveLessonMarks.CommandType = CommandType.StoredProcedure;

                // All changed lesson marks go over in one XML string, together with the current
                // user's ID.
                DatabaseCommandCreator.addCommandParameter(commandSaveLessonMarks, "@LessonMarks", lessonMarks.OuterXml);
                DatabaseCommandCreator.addCommandParameter(commandSaveLessonMarks, "@UserID", Cache.CurrentUser.UserID);

                Cache.CurrentDatabase.ExecuteNoResult(commandSaveLessonMarks);
            }
        }

        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] [DatabaseCommandCreator.DatabaseCommand("symetro.att_pix_TakeRegister_SaveSessionMarks")]
        private void SaveSessionMarks(SYMETROXmlDocument sessionMarks)
        {
            using(System.Data.IDbCommand commandSaveSessionMarks = base.createDatabaseCommandFromAttribute())
            {
                commandSaveSessionMarks.CommandType = CommandType.StoredProcedure;
                DatabaseCommandCreator.addCommandParameter(commandSaveSessionMarks, "@MarksXML", sessionMarks.OuterXml);
                DatabaseCommandCreator.addCommandParameter(commandSaveSessionMarks, "@UserID", Cache.CurrentUser.UserID);
                Cache.CurrentDatabase.ExecuteNoResult(commandSaveSessionMarks);
            }
        }

        /// <summary>
        /// These properties return the collections from the last Populate, or null for those never
        /// loaded.
        /// </summary>
        public ATWAttendees Attendees
        {
            get { return attendees; }
        }

        public ATWSessionMarks SessionMarks
        {
            get { return sessionMarks; }
        }

        public SessionEventInstances SessionEvents
        {
            get { return sessionEvents; }
        }

        public ATWLessonMarks LessonMarks
        {
            get { return lessonMarks; }
        }
        public TimeTablePeriods TimeTablePeriods
        {
            get { return timeTablePeriods; }
        }
        public PeriodSessionLinks PeriodSessionLinks
        {
            get { return periodSessionLinks; }
        }
        public PeriodsNotReqdToAttends PeriodsNotReqd
        {
            get { return periodsNotReqd; }
        }
        public UnexplainedAbsenceInstances UnexplainedAbsInstances
        {
            get { return unexplainedAbsInstances; }
        }
        public StudentLessonMarkColumns UnexAbsGridColumn
        {
            get { return unexAbsGridColumn; }
        }
        

        /// <summary>
        /// Finds the person's session mark for the session linked to a timetable period. It first
        /// finds the period's link, then scans the session marks for this person on the link's
        /// calendar date. A PM mark is chosen for a link whose session value is the literal NN, and
        /// isAfterLesson is set to true. Otherwise a mark whose session type equals the link's
        /// session value is chosen. The first match ends the scan. Null is returned when there is
        /// no link or no mark matches.
        /// </summary>
        private ATWSessionMark getSessionMark(int eventInstanceID, int personId, out bool isAfterLesson)
        {
            PeriodSessionLink link; ATWSessionMark mark = null;
            isAfterLesson = false;
            link = PeriodSessionLinks.FindPeriodEventInstanceID(eventInstanceID);
            if (link != null)
            {
                foreach (ATWSessionMark item in SessionMarks)
                {
                    if (item.PersonID == personId)
                    {
                        DateTime _markTime = item.EventStart;
                        _markTime = _markTime.Date;
                        // Compares dates only, so a mark at 09:00 and a link on the same day both
                        // reduce to midnight and match.
                        if (_markTime.Equals(link.CalendarDate.Date))
                        {
                            // This check runs before the plain type match, so for a NN link a PM
                            // mark is taken and flagged as coming after the lesson.
                            if (item.SessionType == "PM" && link.SessionAMPM == "NN")
                            {
                                isAfterLesson = true;
                                mark = item;
                                break;
                            }
                            else if (item.SessionType == link.SessionAMPM)
                            {
                                isAfterLesson = false;
                                mark = item;
                                break;
                            }
                        }
                    }
                }
            }
            return mark;
        }

        /// <summary>
        /// Runs after a save. It syncs the local marks with the edited ones, then drops and
        /// rebuilds the instances of the student who was edited.
        /// </summary>
        public void RepopulateUnexplainedAbsenceInstances(IMarks sessionMarks, IMarks lessonMarks)
        {
            // repopulates on save
            updateMarksCollectionSessions(sessionMarks);
            updateMarksCollectionLessons(lessonMarks);
            // The student is taken from the first edited session mark, so the session collection
            // passed in must hold at least one mark, all for the same person.
            int iPersonId = sessionMarks[0].PersonID;
            // The student's old instances are removed before the refresh adds new ones, which
            // avoids duplicates. The list is re-sorted afterwards.
            this.unexplainedAbsInstances.RemoveByPersonId(iPersonId);
            refreshUnexplainedLessonAbsencesForStudent(iPersonId);
            unexplainedAbsInstances.Sort();
        }

        /// <summary>
        /// Brings the local session marks in line with the edited ones, keeping only marks whose
        /// code is the literal N. A local match is found by person and event start. If its new code
        /// is not N, it is queued for removal. An edited mark with no local match is added only
        /// when its code is N.
        /// </summary>
        private void updateMarksCollectionSessions(IMarks editMarks)
        {
            ArrayList index = new ArrayList();
            #region update session collection
            //this loop updates the session collection to be in sync with what the 
            //edit marks collection
            foreach (ATWSessionMark m in editMarks)
            {
                bool bfound = false;
                foreach (ATWSessionMark item in SessionMarks)
                {
                    //find the appropriate mark within the local session collection
                    if (item.PersonID == m.PersonID && item.EventStart == m.EventStart)
                    {
                        bfound = true;
                        if (!m.Mark.Equals("N"))
                        {
                            index.Add(item);
                        }
                    }
                }
                // When several local marks match, every one of them that has a non-N new code is
                // queued. A match whose new code is N is left as it is.
                if (!bfound && m.Mark.Equals("N"))
                {
                    SessionMarks.Add(m);
                }
            }
            //remove records from item
            if (index.Count > 0)
            {
                // Removal waits until after the loops so the session collection is not changed
                // while it is being enumerated.
                for (int i = 0; i < index.Count; i++)
                {
                    ATWSessionMark m = (ATWSessionMark)index[i];
                    SessionMarks.RemoveMarkAt(SessionMarks.IndexOf(m));
                }
            }
            #endregion
        }

        /// <summary>
        /// Returns true only when the code is found among the cached lesson codes and its
        /// special-purpose code equals the NoReason literal. A missing code list, an unknown code
        /// or a code without a special purpose all give false.
        /// </summary>
        private bool isUnexplainedAbsenceCode(string code)
        {
            bool IsUnexAbsCode = false;
            LessonCodes lessonCodes = AttendanceCacheProcess.Instance.GetLessonCodes();
            if (lessonCodes != null)
            {
                LessonCode mark = (LessonCode)lessonCodes.ItemByCode(code);
                #region special purpose attribute code check
                if (mark != null)
                {
                    if (mark.SpecialPurposeAttribute.Value != null)
                    {
                        if (mark.SpecialPurposeAttribute.Value.Code == "NoReason")
                        {
                            IsUnexAbsCode = true;
                        }
                    }
                }
                #endregion
            }
            return IsUnexAbsCode;
        }

        /// <summary>
        /// The lesson version of updateMarksCollectionSessions. A match needs the same person,
        /// event instance and class period, and isUnexplainedAbsenceCode takes the place of the N
        /// literal test.
        /// </summary>
        private void updateMarksCollectionLessons(IMarks editMarks)
        {
            ArrayList index = new ArrayList();
            #region update session collection
            //this loop updates the session collection to be in sync with what the 
            //edit marks collection
            foreach (ATWLessonMark m in editMarks)
            {
                bool bfound = false;
                foreach (ATWLessonMark item in LessonMarks)
                {
                    //find the appropriate mark within the local session collection
                    if (item.PersonID == m.PersonID && item.EventInstanceID == m.EventInstanceID && item.ClassPeriodID == m.ClassPeriodID)
                    {
                        bfound = true;
                        if (!isUnexplainedAbsenceCode(m.Mark))
                        {
                            index.Add(item);
                        }
                    }
                }
                if (!bfound && isUnexplainedAbsenceCode(m.Mark))
                {
                    LessonMarks.Add(m);
                }
            }
            //remove records from item
            if (index.Count > 0)
            {
                // As with sessions, marks are removed only after enumeration has finished.
                for (int i = 0; i < index.Count; i++)
                {
                    ATWLessonMark m = (ATWLessonMark)index[i];
                    LessonMarks.RemoveMarkAt(LessonMarks.IndexOf(m));
                }
            }
            #endregion
        }


        /// <summary>
        /// Rebuilds one student's instances with the same grouping as
        /// populateUnexplainedLessonAbsences, but walks the periods in collection order without
        /// sorting. It also writes the leading mark code and comments onto each instance.
        /// </summary>
        private void refreshUnexplainedLessonAbsencesForStudent(int personId)
        {
            int _pId = personId;
            ATWAttendee attendee = Attendees.Attendee(_pId);
            bool isAfterLesson = false;
            UnexplainedAbsenceInstance instance = null;
            
            foreach (TimeTablePeriod period in TimeTablePeriods)
            {
                ATWSessionMark sessionMark = getSessionMark(period.EventInstanceId.Value, _pId, out isAfterLesson);
                ATWLessonMark lessonMark = getLessonMark(period.EventInstanceId.Value, _pId);

                // A period may have a session mark, a lesson mark, both, or neither. The four
                // branches below handle each case.
                bool markExist = sessionMark != null ? true : false;
                bool lessonMarkExists = lessonMark != null ? true : false;
                bool sessionExist = period.SessionExists.Value;
                PeriodEventType _typeOfMark = PeriodEventType.Lesson;
                if (markExist)
                {
                    _typeOfMark = PeriodEventType.Session;
                }

                // Starts a new instance when none is open and the period has a mark. It also
                // starts one when an instance is open but this period has a session, no session
                // mark and a lesson mark, which splits lesson-only absences from an open session
                // run.
                if (
                    (instance == null && (markExist || lessonMarkExists))
                    ||
                    (instance != null && sessionExist == true && markExist != true && lessonMarkExists == true)
                    )
                {
                    // A period with any mark always has an open instance after this point, so the
                    // branches below never touch a null instance.
                    instance = addItem(attendee, _typeOfMark);
                }
                if (markExist && lessonMarkExists)
                {
                    TimeTablePeriod timeTablePeriod = timeTablePeriods[lessonMark.EventStart];
                    // When the session mark comes after the lesson, the lesson's code leads the
                    // instance and its mark is added first. Otherwise the session mark leads.
                    if (isAfterLesson)
                    {
                        instance.Mark.Mark = lessonMark.Mark;
                        instance.Mark.StatComments = lessonMark.StatComments;
                        instance.AddMark(lessonMark, (timeTablePeriod != null) ? timeTablePeriod.PeriodName.Value : "");
                        instance.AddMark(sessionMark);
                    }
                    else
                    {
                        instance.Mark.Mark = sessionMark.Mark;
                        instance.Mark.StatComments = sessionMark.StatComments;
                        instance.AddMark(sessionMark);
                        instance.AddMark(lessonMark, (timeTablePeriod != null) ? timeTablePeriod.PeriodName.Value : "");
                    }
                }
                else if (markExist)
                {
                    instance.Mark.Mark = sessionMark.Mark;
                    instance.Mark.StatComments = sessionMark.StatComments;
                    instance.AddMark(sessionMark);
                    // A session-only period closes the run unless the student is listed as not
                    // required to attend. In that case the instance stays open and the next marked
                    // period joins it.
                    if(!notRequiredToAttend(period.EventInstanceId.Value, _pId))instance = null;
                }
                else if (lessonMarkExists)
                {
                    instance.Mark.Mark = lessonMark.Mark;
                    instance.Mark.StatComments = lessonMark.StatComments;
                    TimeTablePeriod timeTablePeriod = timeTablePeriods[lessonMark.EventStart];
                    instance.AddMark(lessonMark, (timeTablePeriod != null) ? timeTablePeriod.PeriodName.Value : "");
                }
                else
                {
                    // A period with no marks closes the run too. A not-required period leaves it
                    // open, so for example absences in periods 1 and 3 with a not-required period
                    // 2 become one instance.
                    if (!notRequiredToAttend(period.EventInstanceId.Value, _pId))instance = null;
                }                
            }
        }
        /// <summary>
        /// Linear search of the not-required list by event instance and person. It returns true on
        /// the first match and false for an empty list.
        /// </summary>
        private bool notRequiredToAttend(int eventInstanceId, int personId)
        {
            bool notReqd = false;
            foreach (PeriodsNotReqdToAttend period in PeriodsNotReqd)
            {
                if (period.EventInstanceID.Value == eventInstanceId && period.PersonID.Value == personId)
                {
                    notReqd = true;
                    break;
                }
            }
            return notReqd;
        }
        /// <summary>
        /// For each attendee, walks every timetable period in start-time order and groups
        /// consecutive periods that carry absence marks into instances, using the same open and
        /// close rules as the refresh. Session marks are filtered first, by segment and by keeping
        /// at most one AM and one PM session mark per day.
        /// </summary>
        private void populateUnexplainedLessonAbsences()
        {
            foreach (ATWAttendee attendee in Attendees)
            {
                int _pId = attendee.ID;
                bool isAfterLesson = false;
                UnexplainedAbsenceInstance instance = null;
                bool AMlessonMerge = false;
                bool PMlessonMerge = false;

                int segId = -1;
                #region get segId from a lesson mark
                // The segment is taken from the attendee's first lesson mark; the segId < 0 check
                // ignores later ones. An attendee with no lesson marks keeps -1, which turns the
                // segment test below off.
                foreach(ATWLessonMark lessonMark in lessonMarks)
                {
                    if(lessonMark.PersonID == attendee.ID && segId < 0)
                    {
                        TimeTablePeriod period = timeTablePeriods[lessonMark.EventInstanceID];
                        segId = period.SegmentId;
                    }
                }
                #endregion
                #region sorted order list by lesson period start date and time
                // Rebuilt for each attendee from the same periods, so every attendee sees the same
                // ordering.
                SortedList<string, TimeTablePeriod> _sortedPeriods = new SortedList<string, TimeTablePeriod>();
                int _index = 0;
                foreach (TimeTablePeriod period in TimeTablePeriods)
                {
                    _index++;
                    // Ticks are padded to 20 digits so that string order matches time order, for
                    // example 5 ticks becomes 00000000000000000005:1. The running index keeps the
                    // keys unique when two periods start at the same moment, so Add does not throw
                    // on a duplicate key.
                    string key = period.EventStart.Ticks.ToString().PadLeft(20, '0') + ":" + _index;
                    _sortedPeriods.Add(key, period);
                }
                #endregion

                DateTime _compareDate = DateTime.MinValue;
                
                // start compiling a clean list of attendance marks from the Tutor unexplained/all absence list and the lesson9period switched off) list.
                // N-codes from Tutor/school session takes preference over N codes from lesson and so if they are found, we put them as "the" mark
                // for these both the appropriate Provisional and N code are added to the UnexAbsInstance - so it can be written to turn the other off if it needs it.
                foreach (TimeTablePeriod period in _sortedPeriods.Values)
                {
                    ATWSessionMark sessionMark = getSessionMark(period.EventInstanceId.Value, _pId, out isAfterLesson);

                    // The AM and PM flags apply within one day only, so they are reset whenever
                    // the period date changes.
                    if (period.EventStart.Date != _compareDate)
                    {
                        AMlessonMerge = false;
                        PMlessonMerge = false;
                    }

                    _compareDate = period.EventStart.Date;

                    //if a lesson period is in a different segment than the lessom merge periods, the session mark will be derived from the AllSessions 
                    //will not check onto the lesson marks for the discarded Tutor Provisional marks because there are none....
                    //currently lesson merged periods cannot overlap
                    if (period.SegmentId != segId && period.SegmentId > 0 && segId > 0)
                    {
                        sessionMark = null;
                    }
                    else
                    {
                        //Lesson merge AM - stops the use of Provisional Tutor session marks for lesson merge periods, uses the SECOND N code
                        //because unexplained absences were incorrectly reported and means the Tutor registrations does not trigger N-codes on Lesson reports or lesession registers
                        if(sessionMark != null && sessionMark.SessionType == "AM")
                        {
                            // Only the first AM period of each day keeps the AM session mark.
                            // Later AM periods that day see null, so one session mark is not
                            // counted again for every period it covers.
                            if (AMlessonMerge)
                            {
                                sessionMark = null;
                            }
                            AMlessonMerge = true;
                        }
                        //Lesson merge PM - as above state
                        if(sessionMark != null && sessionMark.SessionType == "PM")
                        {
                            // Same rule for PM. The flag is set even on the first match, which is
                            // what lets the second PM period see it.
                            if (PMlessonMerge)
                            {
                                sessionMark = null;
                            }
                            PMlessonMerge = true;
                        }
                    }

                    //look for the ATWLessonMark instance with the same eventinstanceid
                    ATWLessonMark lessonMark = getLessonMark(period.EventInstanceId.Value, _pId);

                    bool markExist = sessionMark != null ? true : false;
                    bool lessonMarkExists = lessonMark != null ? true : false;
                    bool sessionExist = period.SessionExists.Value;
                    // An instance is typed Session when its first period has a session mark, and
                    // Lesson otherwise.
                    PeriodEventType _typeOfMark = PeriodEventType.Lesson;
                    if (markExist)
                    {
                        _typeOfMark = PeriodEventType.Session;
                    }

                    // starts the Unexplained absence instance if the period was supposed to be attended and inserts a valid time & date
                    // places preference on registration marks but only if the record is unique
                    if (
                        (instance == null && (markExist || lessonMarkExists))
                        ||
                        (instance != null && sessionExist == true && markExist != true && lessonMarkExists == true)
                        )
                    {
                        instance = addItem(attendee, _typeOfMark);
                    }
                    //if both session and lesson are present...use sorting list!
                    if (markExist && lessonMarkExists)
                    {
                        // The period is looked up by the lesson mark's event instance ID, and its
                        // name labels the lesson mark. An empty string is used when no period is
                        // found.
                        TimeTablePeriod timeTablePeriod = timeTablePeriods[lessonMark.EventInstanceID];
                        // Marks are added in time order: the lesson first when the session mark
                        // comes after it, the session first otherwise.
                        if (isAfterLesson)
                        {
                            instance.AddMark(lessonMark, (timeTablePeriod != null) ? timeTablePeriod.PeriodName.Value : "");
                            instance.AddMark(sessionMark);
                        }
                        else
                        {
                            instance.AddMark(sessionMark);
                            instance.AddMark(lessonMark, (timeTablePeriod != null) ? timeTablePeriod.PeriodName.Value : "");
                        }
                    }
                    else if (markExist)
                    {
                        instance.AddMark(sessionMark);
                        // As in the refresh, a session-only period ends the current run unless the
                        // student is not required to attend it.
                        if (!notRequiredToAttend(period.EventInstanceId.Value,attendee.ID))
                        {
                            instance = null;
                        }
                    }
                    else if (lessonMarkExists)
                    {
                        TimeTablePeriod timeTablePeriod = timeTablePeriods[lessonMark.EventInstanceID];
                        instance.AddMark(lessonMark, (timeTablePeriod != null) ? timeTablePeriod.PeriodName.Value : "");
                    }
                    else
                    {
                        if (!notRequiredToAttend(period.EventInstanceId.Value, attendee.ID))
                        {
                            instance = null;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the first lesson mark for this person and event instance, or null. Class period
        /// is not checked, so when several marks match, the earliest in the collection wins.
        /// </summary>
        private ATWLessonMark getLessonMark(int eventInstanceId, int personId)
        {
            foreach (ATWLessonMark mark in LessonMarks)
            {
                if (mark.PersonID == personId && mark.EventInstanceID == eventInstanceId)
                {
                    return mark;
                }
            }
            return null;
        }

        /// <summary>
        /// Stylesheet resources and their display names line up by index: the name at position i
        /// describes the stylesheet at position i.
        /// </summary>
        private string[] m_Reports = { "DWUA.xsl" };

        private string[] m_ReportNames = { "Default report" };
        ///////////////////////////////////////////////////////////////////////////////////////////
        // PredefinedReports
        ///////////////////////////////////////////////////////////////////////////////////////////
        public string[] PredefinedReports()
        {
            // Callers choose an index from this list and pass it to PredefinedReport.
            return  m_ReportNames;
        }

        ///////////////////////////////////////////////////////////////////////////////////////////
        // PredefinedReport
        ///////////////////////////////////////////////////////////////////////////////////////////
        public XslTransform PredefinedReport(int iIndex)
        {
            Assembly assembly = GetType().Assembly;

            // iIndex must be a valid index into m_Reports. The stylesheet is loaded from an
            // embedded resource under SYMETRO.Processes.Reports.
            Stream stylesheet = assembly.GetManifestResourceStream("SYMETRO.Processes.Reports." + m_Reports[iIndex]);

            XslTransform xslTransform = new XslTransform();
            // The stylesheet is loaded with a null resolver, so it cannot pull in outside
            // documents. The assembly's own evidence is passed along with it.
            xslTransform.Load(new XmlTextReader(stylesheet), null, assembly.Evidence);

            return xslTransform;
        }

        ///////////////////////////////////////////////////////////////////////////////////////////
        // GenerateXml
        ///////////////////////////////////////////////////////////////////////////////////////////
        public void GenerateXml(System.Xml.XmlTextWriter xmlWriter)
        {
            bool generated = false;
            if (unexplainedAbsInstances.Count > 0)
            {
                UnexplainedAbsenceInstance mark = unexplainedAbsInstances[0];
                if (mark != null)
                {
                    generated = ATWXmlServices.GenerateXML(xmlWriter, mark, mark.Attendee);
                }
            }
            if (generated == true)
            {
                foreach (UnexplainedAbsenceInstance rec in this.unexplainedAbsInstances)
                {
                    XmlReporter.AttributeEntityWriter(xmlWriter, "Marks", rec);
                }

                foreach (ATWAttendee attendee in this.Attendees)
                {
                    XmlReporter.AttributeEntityWriter(xmlWriter, "Attendees", attendee);
                }
                // The scope written here comes from the last Populate, so the report shows the
                // range its rows were loaded for.
                XmlReporter.AttributeEntityWriter(xmlWriter, "DRAS", this._dras);
            }
        }
    }
}
