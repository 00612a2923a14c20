/*
 * Report parameters for a manual-entry absence sheet that add four yes/no options, each kept in a
 * BoolAttribute and offered both as a plain bool property and as the attribute object itself. The
 * fields are assigned only in the createAttributes override, not in the empty constructor, so they
 * exist only once that override has run.
 */
namespace SYMETRO.Entities
{
    /// <summary>
    /// UF2338
    /// </summary>
    public class ManualEntryAbsenceSheetParams : ATWReportParams
    {
        private BoolAttribute multipleSessionsPerLine;
        private BoolAttribute excludeMissingMarksForToday;
        private BoolAttribute includeMissingMarksForThisMorning;
        private BoolAttribute includeMissingMarksForThisMorningAndAfternoon;


        public ManualEntryAbsenceSheetParams(InformationDomainEnum informationDomain)
            : base(informationDomain)
        {
        }

        /// <summary>
        /// Calls the base version first so the shared report attributes exist, then creates the
        /// four option attributes in the same information domain.
        /// </summary>
        protected override void createAttributes(InformationDomainEnum informationDomain)
        {
            base.createAttributes(informationDomain);
            this.multipleSessionsPerLine = new BoolAttribute(informationDomain);
            this.excludeMissingMarksForToday = new BoolAttribute(informationDomain);
            this.includeMissingMarksForThisMorning = new BoolAttribute(informationDomain);
            this.includeMissingMarksForThisMorningAndAfternoon = new BoolAttribute(informationDomain);
        }

        /// <summary>
        /// Reads and writes go straight through to the attribute's Value, so this property and
        /// MultipleSessionsPerLineAttribute always show the same setting.
        /// </summary>
        public bool MultipleSessionsPerLine
        {
            get
            {
                return this.multipleSessionsPerLine.Value;
            }
            set
            {
                this.multipleSessionsPerLine.Value = value;
            }
        }

        public bool ExcludeMissingMarksForToday
        {
            get
            {
                return this.excludeMissingMarksForToday.Value;
            }
            set
            {
                this.excludeMissingMarksForToday.Value = value;
            }
        }

        /// <summary>
        /// The class does not link this option to the morning-and-afternoon one, so both can be set
        /// at once.
        /// </summary>
        public bool IncludeMissingMarksForThisMorning
        {
            get
            {
                return this.includeMissingMarksForThisMorning.Value;
            }
            set
            {
                this.includeMissingMarksForThisMorning.Value = value;
            }
        }

        public bool IncludeMissingMarksForThisMorningAndAfternoon
        {
            get
            {
                return this.includeMissingMarksForThisMorningAndAfternoon.Value;
            }
            set
            {
                this.includeMissingMarksForThisMorningAndAfternoon.Value = value;
            }
        }

        /// <summary>
        /// Returns the same object the MultipleSessionsPerLine property reads and writes, so a
        /// change made through either is seen by both.
        /// </summary>
        public BoolAttribute MultipleSessionsPerLineAttribute
        {
            get
            {
                return multipleSessionsPerLine;
            }
        }

        public BoolAttribute ExcludeMissingMarksForTodayAttribute
        {
            get
            {
                return excludeMissingMarksForToday;
            }
        }

        public BoolAttribute IncludeMissingMarksForThisMorningAttribute
        {
            get
            {
                return includeMissingMarksForThisMorning;
            }
        }

        public BoolAttribute IncludeMissingMarksForThisMorningAndAfternoonAttribute
        {
            get
            {
                return includeMissingMarksForThisMorningAndAfternoon;
            }
        }

    }//end of class ManualEntryAbsenceSheetParams
}
