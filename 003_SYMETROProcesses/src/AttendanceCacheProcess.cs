/*
 * Holds the attendance reference data (codes, mappings, current year and week, setup objects and
 * year lists) in the shared AttendanceCache through a single process instance. The static
 * instance's constructor loads the lookup cache if needed and then fills the attendance cache. The
 * getters only read values back from AttendanceCache.Instance. PopulateAttendanceCache reads one
 * stored-procedure result of at least 23 tables, picked by fixed index, so the table order the
 * procedure returns must match the constants at the end of the class. AttendanceRequiredCheck
 * queries separately whether any marks are required today.
 */
using System;
using System.Data;
using SYMETRO.Entities;

namespace SYMETRO.Processes
{
    public class AttendanceCacheProcess : ProcessBase
    {
        #region constructors
        /// <summary>
        /// Runs when the static instance is created. LookupCache is filled first if it is not yet
        /// initialised, and then the attendance cache is loaded.
        /// </summary>
        public AttendanceCacheProcess()
        {
            //Check if maintained codes are loaded into Lookup, if not do it straight away
            if(!SYMETRO.Entities.LookupCache.Initialised)
            {
                LookupCache.Populate();
            }
            PopulateAttendanceCache();
        }
		#endregion
		
        #region singleton property
        /// <summary>
        /// The single shared instance, created by the static field initializer.
        /// </summary>
        public static AttendanceCacheProcess Instance
        {
            get
            {
                return instance;
            }
        }
        #endregion 

        #region Public Methods
        /// <summary>
        /// Reads the lesson codes that PopulateAttendanceCache stores in AttendanceCache.Instance.
        /// </summary>
        public LessonCodes GetLessonCodes()
        {
            LessonCodes lessonCodes = AttendanceCache.Instance.LessonCodes;

            if (lessonCodes == null)
            {
                lessonCodes = AttendanceCache.Instance.LessonCodes;
            }
            return lessonCodes;
        }

        public SessionCodes GetSessionCodes()
        {
            SessionCodes sessionCodes = AttendanceCache.Instance.SessionCodes;

            if (sessionCodes == null)
            {
                sessionCodes = AttendanceCache.Instance.SessionCodes;
            }
            return sessionCodes;
        }

		public SessionCodes GetAllSessionCodes()
        {
            SessionCodes sessionCodes = AttendanceCache.Instance.AllSessionCodes;

            if (sessionCodes == null)
            {
                sessionCodes = AttendanceCache.Instance.AllSessionCodes;
            }
            return sessionCodes;
        }

		public LessonCodes GetAllLessonCodes()
        {
            LessonCodes lessonCodes = AttendanceCache.Instance.AllLessonCodes;

            if (lessonCodes == null)
            {
                lessonCodes = AttendanceCache.Instance.AllLessonCodes;
            }
            return lessonCodes;
        }    

        public ATWAttendanceYear GetCurrentAttendanceYear
        {
            get
            {
                return AttendanceCache.Instance.CurrentAttendanceYear;
            }
        }

        /// <summary>
        /// Reads through CurrentAttendanceYear, so the cache must already have been populated.
        /// </summary>
        public DateTimeAttribute GetCurrentAttendanceYearEndDate
        {
            get
            {
                return AttendanceCache.Instance.CurrentAttendanceYear.AttYearEndAttribute;
            }
        }

		public DateTime StartOfWeek
		{
			get 
			{
				return AttendanceCache.Instance.StartOfWeek;
			}
		}

		public DateTime EndOfWeek
		{
			get
			{
				return AttendanceCache.Instance.EndOfWeek;
			}
		}

        public System.DayOfWeek StartDayOfWeek
        {
            get
            {
                return AttendanceCache.Instance.StartDayOfWeek;
            }
        }

        public AttendanceSetup ATWSetup
        {
            get { return AttendanceCache.Instance.AtwSetup; }
        }

        public AttendanceUserSetup ATWUserSetup
        {
            get { return AttendanceCache.Instance.AtwUserSetup; }
        }

        public ATWOMRSetup ATWOMRSetup
        {
            get { return AttendanceCache.Instance.AtwOMRSetup; }
        }
        
		#endregion Public methods

		#region Populate Cache
 
		[DatabaseCommand("symetro.att_pix_Attendance_Cache_Populate")]
        public void PopulateAttendanceCache(bool forcePopulate)
        {
            if (forcePopulate || AttendanceCache.Instance.SessionCodes == null || AttendanceCache.Instance.LessonCodes == null || AttendanceCache.Instance.CurrentAttendanceYear == null)
            {
                using (IDbCommand cmd = createDatabaseCommandFromAttribute())
                {
                    cmd.CommandType = CommandType.StoredProcedure;
                    // Populate function requires the UDF filtering to remove fields such as EveningSession
                    DatabaseCommandCreator.addCommandParameter(cmd, "@UserID", Cache.CurrentUser.UserID);
                    DataSet ds = Cache.CurrentDatabase.RetrieveDataSet(cmd);
                    // Fewer than 23 tables means some fixed index below would be missing, so the
                    // load stops before anything in the cache is replaced.
                    if (ds.Tables.Count < EXPECTED_TABLE_COUNT)
                    {
                        throw new System.InvalidOperationException("Invalid number of tables returned from database.");
                    }

                    // Fresh collections are created before filling them, so a forced reload does
                    // not add onto the codes already held.
                    AttendanceCache.Instance.SessionCodes = new SessionCodes();
                    AttendanceCache.Instance.LessonCodes = new LessonCodes();
                    AttendanceCache.Instance.AllSessionCodes = new SessionCodes();
                    AttendanceCache.Instance.AllLessonCodes = new LessonCodes();
                    AttendanceCache.Instance.LessonCodesWithSpecialChars = new LessonCodes();

                    AttendanceCache.StatisticalMappings = new StatisticalMeanings(ds.Tables[TABLE_STATMAPPINGS]);
                    AttendanceCache.PhysicalMappings = new PhysicalMeanings(ds.Tables[TABLE_PHYSMAPPINGS]);
                    AttendanceCache.SpecialPurposes = new SpecialPurposes(ds.Tables[TABLE_SPECIAL_PURPOSES]);
                    AttendanceCache.Instance.ExceptionalCircumstancesSessionCodes = new SessionCodes();

                    AttendanceCache.Instance.LessonCodes.Populate(ds.Tables[TABLE_LESSON_CODES], InformationDomainEnum.Attendance);
                    AttendanceCache.Instance.SessionCodes.Populate(ds.Tables[TABLE_SESSION_CODES], InformationDomainEnum.Attendance);
                    AttendanceCache.Instance.AllSessionCodes.Populate(ds.Tables[TABLE_ALL_SESSION_CODES], InformationDomainEnum.Attendance);
                    AttendanceCache.Instance.AllLessonCodes.Populate(ds.Tables[TABLE_ALL_LESSON_CODES], InformationDomainEnum.Attendance);

                    // The first cell of table 22 is a string in which each character is a sub-code
                    // prefix.
                    AttendanceCache.MappedSubCodes = ds.Tables[TABLE_MAPPED_SUB_CODES].Rows[0][0].ToString();
                    // The map is cleared first so a repeat population starts empty rather than
                    // adding keys onto the previous load.
                    AttendanceCache.htSubCodes.Clear();
                    if (ds.Tables[TABLE_SUB_CODES].Rows.Count > 0)
                    {
                        // Each character becomes a key mapped to the table-21 rows whose code
                        // starts with it. For example, a mapped string "AB" gives keys "A" and
                        // "B". This is skipped entirely when table 21 has no rows.
                        for (int i = 0; i < AttendanceCache.MappedSubCodes.Length; i++)
                        {
                            string subCode = AttendanceCache.MappedSubCodes.Substring(i, 1);
                            AttendanceCache.htSubCodes.Add(subCode, new SubCodes(ds.Tables[TABLE_SUB_CODES].Select("code like '" + subCode + "%'")));
                        }
                    }

                    // The same lesson codes are loaded again, and two report-only marks are then
                    // appended to this copy only.
                    AttendanceCache.Instance.LessonCodesWithSpecialChars.Populate(ds.Tables[TABLE_LESSON_CODES], InformationDomainEnum.Attendance);
                    populateLessonCodesWithSpecialChars(AttendanceCache.Instance.LessonCodesWithSpecialChars);

                    //Populate current attendance year details
                    AttendanceCache.Instance.CurrentAttendanceYear = new ATWAttendanceYear(ds.Tables[TABLE_CURRENT_ATTENDANCE_YEAR].Rows[0], InformationDomainEnum.Attendance);
                    // The current week's start and end come from the first row of table 8, parsed
                    // from their string form.
                    AttendanceCache.Instance.StartOfWeek = DateTime.Parse(ds.Tables[TABLE_CURRENT_WEEKS].Rows[0]["event_start"].ToString());
                    AttendanceCache.Instance.EndOfWeek = DateTime.Parse(ds.Tables[TABLE_CURRENT_WEEKS].Rows[0]["event_end"].ToString());

                    // Exactly one row supplies the start day as an integer cast to DayOfWeek,
                    // where 0 is Sunday and 1 is Monday. Zero rows or several rows fall back to
                    // Monday.
                    if (ds.Tables[TABLE_START_DOW].Rows.Count == 1)
                    {
                        AttendanceCache.Instance.StartDayOfWeek = (System.DayOfWeek)(int)ds.Tables[TABLE_START_DOW].Rows[0]["start_dow"];
                    }
                    else
                    {
                        AttendanceCache.Instance.StartDayOfWeek = System.DayOfWeek.Monday;
                    }

                    // Reasons for change mark
                    if (!forcePopulate)
                    {
                        AttendanceCache.ReasonsForChanges = new ReasonForChanges(ds.Tables[TABLE_REASONS_FOR_CHANGE_OF_MARK]);
                    }

                    // Get UDFs
                    if (!forcePopulate)
                    {
                        AttendanceCache.UDFs = new UserDefinedFields(ds.Tables[TABLE_UDFS]);
                    }

                    // Display Staff/Student info
                    AttendanceCache.Instance.AtwUserSetup = new AttendanceUserSetup(ds.Tables[TABLE_ATTENDANCE_USER_SETUP], ds.Tables[TABLE_ActiveUDF], InformationDomainEnum.Attendance);

                    // Get ATW Settings
                    AttendanceCache.Instance.AtwSetup = new AttendanceSetup(ds.Tables[TABLE_ATTENDANCE_SETUP], ds.Tables[TABLE_ATTENDANCE_SETUP_BOARDERS], InformationDomainEnum.Attendance);

                    // Session Types
                    AttendanceCache.SessionTypes = new SessionTypes(InformationDomainEnum.Attendance);
                    AttendanceCache.SessionTypes.Populate(ds.Tables[TABLE_SESSION_TYPES]);

                    // OMR Settings
                    AttendanceCache.Instance.AtwOMRSetup = new ATWOMRSetup(ds.Tables[TABLE_ATTENDANCE_SETUP_OMR], InformationDomainEnum.Attendance);

                    AttendanceCache.Instance.AttendanceYears = new ATWAttendanceYears();
                    AttendanceCache.Instance.AttendanceYears.Populate(ds.Tables[TABLE_ATTENDANCE_YEARS], InformationDomainEnum.Attendance);

                    AttendanceCache.Instance.ArchivedYears = new ATWArchiveYears();
                    AttendanceCache.Instance.ArchivedYears.Populate(ds.Tables[TABLE_ARCHIVED_YEARS], InformationDomainEnum.Attendance);

                    // The first cell of table 20 is converted to a boolean flag.
                    AttendanceCache.Instance.CorrectionToWalesCodes = Convert.ToBoolean(ds.Tables[TABLE_CORRECTION_TO_WALES_CODES_FLAG].Rows[0][0]);

                    // Filters all session codes down to the listed codes. ToTable copies the
                    // matching rows into a new table for Populate.
                    DataView dv = new DataView(ds.Tables[TABLE_ALL_SESSION_CODES]);
                    dv.RowFilter = "code IN ( 'Y','#','Y1','Y2','Y3','Y4','Y5','Y6','Y7')";

                    AttendanceCache.Instance.ExceptionalCircumstancesSessionCodes.Populate(dv.ToTable(), InformationDomainEnum.Attendance);
                }
            }
        }

        [DatabaseCommand("symetro.att_pix_Attendance_Cache_Populate")]
        public void PopulateAttendanceCache()
        {
            PopulateAttendanceCache(false);
        }
        /// <summary>
        /// Adds "+" for more than one mark and the no-lesson-timetabled character, so that reports
        /// can show these as codes.
        /// </summary>
        private void populateLessonCodesWithSpecialChars(LessonCodes codes)
        {
            LessonCode lessonCode = new LessonCode("+", "More than one mark", InformationDomainEnum.Attendance);
            codes.Add(lessonCode);
            lessonCode = new LessonCode(AttendanceCache.REPORT_CHARACTER_NO_LESSON_TIMETABLED, "No lesson timetabled", InformationDomainEnum.Attendance);
            codes.Add(lessonCode);
        }

        #endregion PopulateCache

        #region checkAttendanceRequired
        [DatabaseCommand("symetro.att_pix_attendance_required_count_ATW620")]
        public bool AttendanceRequiredCheck()
        {            
            // Builds today's date as year-month-day without zero padding. For example, the third
            // month's seventh day ends in "-3-7".
            string currentDate = DateTime.Now.Year.ToString() + "-" + DateTime.Now.Month.ToString() + "-" + DateTime.Now.Day.ToString();
            int reqMarks = 0;
            using (IDbCommand cmd = createDatabaseCommandFromAttribute())
            {
                cmd.CommandType = CommandType.StoredProcedure;
                // Allows the count query up to 500 seconds.
                cmd.CommandTimeout = 500;               
                DatabaseCommandCreator.addCommandParameter(cmd, "@date", currentDate);               
                reqMarks = Convert.ToInt32(Cache.CurrentDatabase.RetrieveScalar(cmd));
                // A count of zero means no marks are required, so the method returns false. Any
                // other count returns true.
                if (reqMarks == 0)
                    return false;                
            }
            return true;
        }
        #endregion

        #region Constants
        private const string ATTENDANCE_CACHE_POPULATE = "symetro.att_pix_Attendance_Cache_Populate";
        /// <summary>
        /// Equals the number of tables the procedure returns, indices 0 to 22. Changing the
        /// procedure's table order or count needs these constants updated together.
        /// </summary>
        private const int EXPECTED_TABLE_COUNT = 23;
        private const int TABLE_SESSION_CODES = 0;
        private const int TABLE_LESSON_CODES  = 1;
		private const int TABLE_ALL_SESSION_CODES = 2;
		private const int TABLE_ALL_LESSON_CODES = 3;
        private const int TABLE_STATMAPPINGS = 4;
        private const int TABLE_PHYSMAPPINGS = 5;
        private const int TABLE_SPECIAL_PURPOSES = 6;
        private const int TABLE_CURRENT_ATTENDANCE_YEAR = 7;
        private const int TABLE_CURRENT_WEEKS = 8;
        private const int TABLE_START_DOW = 9;
        private const int TABLE_REASONS_FOR_CHANGE_OF_MARK = 10;
        private const int TABLE_ATTENDANCE_USER_SETUP = 11;
        private const int TABLE_ActiveUDF = 12;
        private const int TABLE_UDFS = 13;
        private const int TABLE_ATTENDANCE_SETUP = 14;
        private const int TABLE_ATTENDANCE_SETUP_BOARDERS = 15;
        private const int TABLE_SESSION_TYPES = 16;
        private const int TABLE_ATTENDANCE_SETUP_OMR = 17;
        private const int TABLE_ATTENDANCE_YEARS = 18;
        private const int TABLE_ARCHIVED_YEARS = 19;
        private const int TABLE_CORRECTION_TO_WALES_CODES_FLAG = 20;
        private const int TABLE_SUB_CODES = 21;
        private const int TABLE_MAPPED_SUB_CODES = 22;
        #endregion
        #region Private Variables
        #region singleton instance
        /// <summary>
        /// Created during static initialization, so the first access to Instance runs the
        /// constructor and its database load.
        /// </summary>
        static AttendanceCacheProcess instance = new AttendanceCacheProcess();
        #endregion

        #endregion
    }
}
