/*
 * Holds the attendance lookup data (session and lesson codes, statistical and physical meanings,
 * setup records, attendance years and the current week) that Populate loads in one pass from a
 * 21-table DataSet. Populate fills per-object data on the single shared Instance and writes the
 * rest to static fields. It sets the Initialised flag as its final step, so reads made before then
 * see null collections. CheckConflict reads AllLessonCodes from that loaded state to grade a list
 * of lesson marks. Sub-code lookups go through a static hashtable keyed by SelectedAttMark and are
 * exposed through two EntityAttribute wrappers.
 */
using System;
using System.Collections;
using System.Data;
using SYMETRO.Entities.InTouch;

namespace SYMETRO.Entities
{
    public class AttendanceCache
    {
        /// <summary>
        /// Populate adds this character as an extra code, described as no lesson timetabled, to
        /// LessonCodesWithSpecialChars alongside the '+' entry.
        /// </summary>
        public static readonly string REPORT_CHARACTER_NO_LESSON_TIMETABLED = "□";
        /// <summary>
        /// Same value as the first code in the RowFilter that Populate uses to pick the
        /// exceptional-circumstance session codes.
        /// </summary>
        public static readonly string STR_EXCEPTIONAL_CIRCUMSTANCE_CODE = "Y";
        public static readonly string STR_ATTENDANCE_NOT_REQUIRED_CODE = "D";

        /// <summary>
        /// The domain the cached attendance codes are loaded in.
        /// </summary>
        public static readonly InformationDomainEnum CODE_DOMAIN = InformationDomainEnum.ATW;

        /// <summary>
        /// Code domains, numbered as the InformationDomainEnum values of the same name.
        /// </summary>
        public enum CodeDomainEnum
        {
            ATTENDANCE = (int)InformationDomainEnum.ATTENDANCE
        }

        /// <summary>
        /// Created when the type initialises, so Instance is never null, but its collections stay
        /// null until Populate runs.
        /// </summary>
        static AttendanceCache instance = new AttendanceCache();
        /// <summary>
        /// Populate sets this to true only as its last step, and nothing shown resets it. An
        /// exception part-way through Populate leaves the flag at its previous value, even though
        /// fields assigned earlier in that call have already been replaced.
        /// </summary>
        static bool initialised = false;

        private LessonCodes lessonCodes = null;
        private SessionCodes sessionCodes = null;
        private SessionCodes allSessionCodes = null;
        private SessionCodes exceptionalCircumstancesSessionCodes = null;
        private LessonCodes allLessonCodes = null;
        private LessonCodes lessonCodesWithSpecialChars = null;
        private ATWAttendanceYear currentAttendanceYear = null;
        /// <summary>
        /// Both week bounds stay DateTime.MinValue until Populate parses the current-week row.
        /// </summary>
        private DateTime startOfWeek = DateTime.MinValue;
        private DateTime endOfWeek = DateTime.MinValue;
        /// <summary>
        /// Monday by default, and Populate falls back to Monday again whenever the start-of-week
        /// table does not have exactly one row.
        /// </summary>
        private System.DayOfWeek startDayOfWeek = System.DayOfWeek.Monday;
        private AttendanceSetup atwSetup = null;
        private AttendanceUserSetup atwUserSetup = null;
        /// <summary>
        /// The static collections are shared by every AttendanceCache object, unlike the instance
        /// fields, which Populate fills only on Instance.
        /// </summary>
        private static ReasonForChanges reasonForChanges = null;
        private static SessionTypes sessionTypes = null;
        private static StatisticalMeanings statisticalMeanings = null;
        private static PhysicalMeanings physicalMeanings = null;
        private static SpecialPurposes specialPurposes = null;
        private ATWOMRSetup atwOMRSetup = null;
        private ATWArchiveYears archivedYears = null;
        private ATWAttendanceYears attendanceYears = null;
        private bool correctionToWalesCodes = false;
        private static UserDefinedFields udfs = null;

        //REQMOD_CORE the new attribute of att_sub_code
        private static SubCodes attSubCodes = null;
        /// <summary>
        /// Maps an attendance mark to its SubCodes, with GetSubCodeCollection looking it up by
        /// SelectedAttMark. Populate neither clears nor fills this table.
        /// </summary>
        public static Hashtable htSubCodes = new Hashtable();
        private static String mappedSubCodes = null;
        private static String selectedAttMark = null;

        /// <summary>
        /// Built in the static initialiser around delegates to GetSubCodes and
        /// GetSubCodeCollection. Those methods read attSubCodes, htSubCodes and selectedAttMark
        /// each time they run, so later changes to those fields show up whenever the delegates are
        /// invoked.
        /// </summary>
        static EntityAttribute subCodes = new EntityAttribute(0, new AbstractCollectionReference(GetSubCodes));
        static EntityAttribute filteredSubCodes = new EntityAttribute(0, new AbstractCollectionReference(GetSubCodeCollection));

        // The metadata in this file expects the number
        // of tables that are present in the dataset that is
        // passed to the Populate method.
        private const int EXPECTED_TABLE_COUNT = 21;

        /// <summary>
        /// Positions of each result table in the DataSet passed to Populate. The highest index read
        /// is 20, which is why at least 21 tables are required, and the order must match the order
        /// the query returns its result sets.
        /// </summary>
        private const int TABLE_SESSION_CODES = 0;
        private const int TABLE_LESSON_CODES = 1;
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
        private const int TABLE_ATTENDANCE_SETUP = 14;
        private const int TABLE_ATTENDANCE_SETUP_BOARDERS = 15;
        private const int TABLE_SESSION_TYPES = 16;
        private const int TABLE_ATTENDANCE_SETUP_OMR = 17;
        private const int TABLE_ATTENDANCE_YEARS = 18;
        private const int TABLE_ARCHIVED_YEARS = 19;
        private const int TABLE_CORRECTION_TO_WALES_CODES_FLAG = 20;

        /// <summary>
        /// True once a Populate call has completed. Reading the cached collections before then
        /// returns null.
        /// </summary>
        public static bool Initialised
        {
            get { return initialised; }
        }

        public static AttendanceCache Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// Separate objects can be created, but Populate fills only the static Instance, and every
        /// static property is shared with any other object.
        /// </summary>
        public AttendanceCache()
        {
        }

        public LessonCodes LessonCodes
        {
            get { return lessonCodes; }
            set { lessonCodes = value; }
        }

        public SessionCodes SessionCodes
        {
            get { return sessionCodes; }
            set { sessionCodes = value; }
        }

        public SessionCodes AllSessionCodes
        {
            get { return allSessionCodes; }
            set { allSessionCodes = value; }
        }

        public SessionCodes ExceptionalCircumstancesSessionCodes
        {
            get { return exceptionalCircumstancesSessionCodes; }
            set { exceptionalCircumstancesSessionCodes = value; }
        }

        public LessonCodes AllLessonCodes
        {
            get { return allLessonCodes; }
            set { allLessonCodes = value; }
        }

        /// <summary>
        /// Holds the same rows as LessonCodes plus the two report-only entries that Populate
        /// appends.
        /// </summary>
        public LessonCodes LessonCodesWithSpecialChars
        {
            get { return lessonCodesWithSpecialChars; }
            set { lessonCodesWithSpecialChars = value; }
        }

        public ATWAttendanceYear CurrentAttendanceYear
        {
            get { return currentAttendanceYear; }
            set { currentAttendanceYear = value; }
        }

        public ATWArchiveYears ArchivedYears
        {
            get { return archivedYears; }
            set { archivedYears = value; }
        }

        public DateTime StartOfWeek
        {
            get { return startOfWeek; }
            set { startOfWeek = value; }
        }

        public DateTime EndOfWeek
        {
            get { return endOfWeek; }
            set { endOfWeek = value; }
        }

        public System.DayOfWeek StartDayOfWeek
        {
            get { return startDayOfWeek; }
            set { startDayOfWeek = value; }
        }

        public AttendanceSetup AtwSetup
        {
            get { return atwSetup; }
            set { atwSetup = value; }
        }

        public AttendanceUserSetup AtwUserSetup
        {
            get { return atwUserSetup; }
            set { atwUserSetup = value; }
        }

        public static SessionTypes SessionTypes
        {
            get { return sessionTypes; }
            set { sessionTypes = value; }
        }

        public static ReasonForChanges ReasonsForChanges
        {
            get { return reasonForChanges; }
            set { reasonForChanges = value; }
        }

        public ATWOMRSetup AtwOMRSetup
        {
            get { return atwOMRSetup; }
            set { atwOMRSetup = value; }
        }

        public static StatisticalMeanings StatisticalMappings
        {
            get { return statisticalMeanings; }
            set { statisticalMeanings = value; }
        }

        //REQMOD_CORE the new attribute of att_sub_code
        public static SubCodes SubCodes
        {
            get { return attSubCodes; }
            set { attSubCodes = value; }
        }

        /// <summary>
        /// Populate sets neither of these. SelectedAttMark is the key GetSubCodeCollection uses to
        /// look up htSubCodes.
        /// </summary>
        public static String MappedSubCodes
        {
            get { return mappedSubCodes; }
            set { mappedSubCodes = value; }
        }

        public static String SelectedAttMark
        {
            get { return selectedAttMark; }
            set { selectedAttMark = value; }
        }

        public static SpecialPurposes SpecialPurposes
        {
            get { return specialPurposes; }
            set { specialPurposes = value; }
        }

        public static PhysicalMeanings PhysicalMappings
        {
            get { return physicalMeanings; }
            set { physicalMeanings = value; }
        }

        public ATWAttendanceYears AttendanceYears
        {
            get { return attendanceYears; }
            set { attendanceYears = value; }
        }

        public bool CorrectionToWalesCodes
        {
            get { return correctionToWalesCodes; }
            set { correctionToWalesCodes = value; }
        }

        public static UserDefinedFields UDFs
        {
            get { return udfs; }
            set { udfs = value; }
        }

        /// <summary>
        /// Returns the same Hashtable object as the public htSubCodes field, so writes through
        /// either one are shared.
        /// </summary>
        public static Hashtable SubCodeCollection
        {
            get { return htSubCodes; }
        }

        public static EntityAttribute FilteredSubCodesAttributes
        {
            get { return filteredSubCodes; }
        }
        public static EntityAttribute AttSubCodes
        {
            get { return subCodes; }
        }

        /// <summary>
        /// The static Get methods return the shared static collections, and the instance ones
        /// return fields of whichever object they are called on. Each returns null until its field
        /// has been set.
        /// </summary>
        public static AbstractCollection GetReasonForChanges()
        {
            return ReasonsForChanges;
        }

        public static AbstractCollection GetSessionTypes()
        {
            return SessionTypes;
        }

        public AbstractCollection GetSessionCodes()
        {
            return sessionCodes;
        }

        public static AbstractCollection GetStatisticalMeanings()
        {
            return StatisticalMappings;
        }

        public static AbstractCollection GetPhysicalMeanings()
        {
            return PhysicalMappings;
        }

        public static AbstractCollection GetSpecialPurposes()
        {
            return SpecialPurposes;
        }

        public AbstractCollection GetAllSessionCodes()
        {
            return allSessionCodes;
        }

        public AbstractCollection GetAllLessonCodes()
        {
            return allLessonCodes;
        }

        public ATWAttendanceYears GetAttendanceYears()
        {
            return attendanceYears;
        }

        public AbstractCollection GetExceptionalCircumstancesCodes()
        {
            return exceptionalCircumstancesSessionCodes;
        }

        public static AbstractCollection GetUDFs()
        {
            return UDFs;
        }

        /// <summary>
        /// Returns attSubCodes, which Populate never assigns, so it stays null until the SubCodes
        /// setter is used.
        /// </summary>
        public static SubCodes GetSubCodes()
        {
            return attSubCodes;
        }

        public static AbstractCollection GetSubCodeCollection()
        {
            // SelectedAttMark must be non-null here, since the Hashtable indexer throws
            // ArgumentNullException for a null key.
            SubCodes mappedSubCode = SubCodeCollection[selectedAttMark] as SubCodes;

            // A missing key, or a stored value that is not a SubCodes, gives an empty SubCodes
            // instead of null, so callers always receive a wrapper.
            if (mappedSubCode == null)
            {
                mappedSubCode = new SubCodes();
            }

            return new CollectionBaseWrapper(mappedSubCode);
        }

        /// <summary>
        /// Reloads every cached value from the DataSet in one pass. Collections on Instance are
        /// replaced with new objects before being filled, so references taken from an earlier load
        /// keep their old contents.
        /// </summary>
        public static void Populate(DataSet data)
        {
            // This is only a lower bound: extra tables are ignored, while fewer tables would make
            // a later Tables[index] read fail.
            if (data.Tables.Count < EXPECTED_TABLE_COUNT)
                throw new InvalidOperationException("Invalid number of tables returned from database.");

            Instance.SessionCodes = new SessionCodes();
            Instance.LessonCodes = new LessonCodes();
            Instance.AllSessionCodes = new SessionCodes();
            Instance.ExceptionalCircumstancesSessionCodes = new SessionCodes();
            Instance.AllLessonCodes = new LessonCodes();
            Instance.LessonCodesWithSpecialChars = new LessonCodes();
            StatisticalMappings = new StatisticalMeanings(data.Tables[TABLE_STATMAPPINGS]);
            PhysicalMappings = new PhysicalMeanings(data.Tables[TABLE_PHYSMAPPINGS]);
            SpecialPurposes = new SpecialPurposes(data.Tables[TABLE_SPECIAL_PURPOSES]);

            Instance.LessonCodes.Populate(data.Tables[TABLE_LESSON_CODES], InformationDomainEnum.ATW);
            Instance.SessionCodes.Populate(data.Tables[TABLE_SESSION_CODES], InformationDomainEnum.ATW);
            Instance.AllSessionCodes.Populate(data.Tables[TABLE_ALL_SESSION_CODES], InformationDomainEnum.ATW);
            Instance.AllLessonCodes.Populate(data.Tables[TABLE_ALL_LESSON_CODES], InformationDomainEnum.ATW);

            // Reads the same lesson-codes table as LessonCodes, then appends '+' (more than one
            // mark) and the no-lesson character for use in reports.
            Instance.LessonCodesWithSpecialChars.Populate(data.Tables[TABLE_LESSON_CODES], InformationDomainEnum.ATW);
            LessonCode lessonCode = new LessonCode("+", "More than one mark", InformationDomainEnum.ATW);
            ((IIDCodeDescriptionEntityCollection)Instance.LessonCodesWithSpecialChars).Add(lessonCode);
            lessonCode = new LessonCode(REPORT_CHARACTER_NO_LESSON_TIMETABLED, "No lesson timetabled", InformationDomainEnum.ATW);
            ((IIDCodeDescriptionEntityCollection)Instance.LessonCodesWithSpecialChars).Add(lessonCode);

            // Row 0 is read unconditionally here, in the week table and in the Wales-flag table.
            // Each of those tables must return at least one row, or Populate throws before
            // Initialised is set.
            Instance.CurrentAttendanceYear = new ATWAttendanceYear(data.Tables[TABLE_CURRENT_ATTENDANCE_YEAR].Rows[0], InformationDomainEnum.ATW);
            // The values go through ToString and then DateTime.Parse, so parsing follows the
            // current thread culture's date format.
            Instance.StartOfWeek = DateTime.Parse(data.Tables[TABLE_CURRENT_WEEKS].Rows[0]["event_start"].ToString());
            Instance.EndOfWeek = DateTime.Parse(data.Tables[TABLE_CURRENT_WEEKS].Rows[0]["event_end"].ToString());

            // Exactly one row uses the stored value, while zero rows or several rows fall back to
            // Monday. The cast needs the column to hold a boxed Int32, where 0 is Sunday and 1 is
            // Monday.
            if (data.Tables[TABLE_START_DOW].Rows.Count == 1)
            {
                Instance.StartDayOfWeek = (System.DayOfWeek)data.Tables[TABLE_START_DOW].Rows[0]["start_dow"];
            }
            else
            {
                Instance.StartDayOfWeek = System.DayOfWeek.Monday;
            }

            ReasonForChanges reasons = new ReasonForChanges(data.Tables[TABLE_REASONS_FOR_CHANGE_OF_MARK]);
            ReasonsForChanges = reasons;

            Instance.AtwUserSetup = new AttendanceUserSetup(data.Tables[TABLE_ATTENDANCE_USER_SETUP], data.Tables[TABLE_ActiveUDF], InformationDomainEnum.ATW);
            Instance.AtwSetup = new AttendanceSetup(data.Tables[TABLE_ATTENDANCE_SETUP], data.Tables[TABLE_ATTENDANCE_SETUP_BOARDERS], InformationDomainEnum.ATW);

            SessionTypes = new SessionTypes(InformationDomainEnum.ATW);
            SessionTypes.Populate(data.Tables[TABLE_SESSION_TYPES]);

            Instance.AtwOMRSetup = new ATWOMRSetup(data.Tables[TABLE_ATTENDANCE_SETUP_OMR], InformationDomainEnum.ATW);

            Instance.AttendanceYears = new ATWAttendanceYears();
            Instance.AttendanceYears.Populate(data.Tables[TABLE_ATTENDANCE_YEARS], InformationDomainEnum.ATW);

            Instance.ArchivedYears = new ATWArchiveYears();
            Instance.ArchivedYears.Populate(data.Tables[TABLE_ARCHIVED_YEARS], InformationDomainEnum.ATW);

            // Converts the first column of the first row. Convert.ToBoolean accepts a bool, a
            // number (non-zero is true) or the strings True and False, and throws for DBNull.
            Instance.CorrectionToWalesCodes = Convert.ToBoolean(data.Tables[TABLE_CORRECTION_TO_WALES_CODES_FLAG].Rows[0][0]);

            // Exceptional circumstance codes are Y and its next 7 unused codes.
            // # is used for Centre use only.
            DataView exceptionalCircumstancesSessionCodes = new DataView(data.Tables[TABLE_ALL_SESSION_CODES]);
            // Filters the all-session-codes table rather than the active one, so the table needs a
            // code column for the filter to parse. ToTable copies the matching rows into a new
            // table, and any listed code absent from the source simply does not appear.
            exceptionalCircumstancesSessionCodes.RowFilter = "code IN ('Y','#','Y1','Y2','Y3','Y4','Y5','Y6','Y7')";
            Instance.ExceptionalCircumstancesSessionCodes.Populate(exceptionalCircumstancesSessionCodes.ToTable(), InformationDomainEnum.ATW);

            initialised = true;
        }

        /// <summary>
        /// This method compares the marks of all of the tuition classes in a lesson mark.
        /// If there is a conflict in marks of different severities are returned.
        /// </summary>
        /// <param name="marks">A list of the datamarks.</param>
        /// <returns>The conflict status.</returns>
        public ATWLessonMark.ConflictingMarkStatus CheckConflict(System.Collections.Generic.List<string> marks)
        {
            // If we have no marks or just one mark we know it can't conflict with any other marks.
            // So we can take the simplifed option of just returning false.
            // Also remove any 'do not show as conflict' markers (datamark '-')
            marks.RemoveAll(s => string.Compare(s, "-") == 0);
            // Runs after the '-' markers are removed, so ['-','X'] counts as one mark and returns
            // None. RemoveAll changes the caller's list, not a copy.
            if (marks.Count > 1)
            {
                // we have to get all of the lesson codes since we need the non attending marks which are stored in this collection
                var allLessonCodes = this.AllLessonCodes;

                // At the moment we also don't want to show anything in the case of all of the lessons having 'N' marks.
                // Gathering the statistical meaning description is an expensive way of working it out but I'm not sure how
                // we could look the statistical meaning up possibly invariant culture. (The Cymraeg release.)

                string firstMarkNotN = "";

                // First pass: among marks that are known lesson codes and not 'N', any two
                // different codes give Conflict at once, as in ['A','B'] when both are known.
                // Codes that find no lesson code are skipped, so ['A','?'] cannot conflict here.
                foreach (var mark in marks)
                {
                    var lessonCode = (LessonCode)allLessonCodes.ItemByCode(mark);
                    if (lessonCode != null && mark != "N")  // ignore 'N' and anything that is not a lesson code e.g. '-'.
                    {
                        if (firstMarkNotN == "")
                        {
                            firstMarkNotN = mark;
                        }
                        else if (firstMarkNotN != mark)
                        {
                                return ATWLessonMark.ConflictingMarkStatus.Conflict;
                        }
                    }
                }

                // Reaching this point means every known non-'N' mark is the same code. A first
                // mark whose statistical meaning ID is 1 gives Major even when all marks are
                // identical, as in ['X','X'] where X has ID 1. An unknown first mark is never
                // treated as major.
                var firstMark = marks[0];
                var lesson = (LessonCode)allLessonCodes.ItemByCode(firstMark);
                bool firstMarkIsMajorConflict = false;
                if (lesson != null)
                {
                    firstMarkIsMajorConflict = lesson.StatisticalMeaning.ID == 1; 
                }
                bool firstMarkIsN = firstMark == "N";

                if (firstMarkIsMajorConflict)
                {
                    return ATWLessonMark.ConflictingMarkStatus.Major;
                }

                // Compares each later mark with the first. A first 'N' with any later non-'N'
                // gives Minor, as in ['N','/'] when N's meaning ID is not 1. A first non-'N' with
                // any later 'N' gives Major, as in ['/','/','N']. Unknown codes count as non-'N'
                // here, since only the first pass skips them.
                for (int i = 1; i < marks.Count; ++i)
                {
                    var mark = marks[i];
                    bool markIsN = mark == "N"; // main conflicts happen if 'N' is mixed with present marks.
                    if (firstMarkIsN) // have to treat 'N' differently since it's just a minor conflict with other marks, otherwise it's a major conflict with other non attending marks.
                    {
                        if (!markIsN)
                        {
                            return ATWLessonMark.ConflictingMarkStatus.Minor;
                        }
                    }
                    else if (markIsN)
                    {
                        return ATWLessonMark.ConflictingMarkStatus.Major;
                    }
                }

            }
            // Also returned for an empty or single-mark list, and when every mark is 'N', unless
            // N's own meaning ID is 1.
            return ATWLessonMark.ConflictingMarkStatus.None;
        }

        /// <summary>
        /// Factory delegates for alert senders. This class neither sets nor invokes them, and each
        /// stays null until assigned.
        /// </summary>
        public static Func<ISendBehaviourAlertMessages> InstantiateSendBehaviourAlertMessages { get; set; }
        public static Func<ISendCumulativeAchievementAlertMessages> InstantiateSendCumulativeAchievementAlertMessages { get; set; }
        public static Func<ISendAchievementAlertMessages> InstantiateSendAchievementAlertMessages { get; set; }

        /// <summary>
        /// Both checks pass the matching flag on SYMETRO.Entities.Cache straight through, and this
        /// class keeps no copy of it.
        /// </summary>
        public static bool IsAttendanceCodeExtensionAvailable()
        {
            return SYMETRO.Entities.Cache.RegionCheckForAttendanceCodeExtension;
        }

        public static bool IsStatutoryExplanationRequired()
        {
            return SYMETRO.Entities.Cache.RegionCheckForStatutoryExplanation;
        }
    }
}
