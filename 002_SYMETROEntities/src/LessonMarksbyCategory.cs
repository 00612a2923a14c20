using System.Data;

namespace SYMETRO.Entities
{
	/// <summary>
	/// An object that contains the lesson marks by category data calculated by the stored procedure
	/// </summary>
	public class LessonMarksbyCategory : ATWReportGroup
	{
        #region Private Data

        private IntegerAttribute personCount;
        private DoubleAttribute presentCount;
        private DoubleAttribute aeaCount;
        private DoubleAttribute authorisedCount;
        private DoubleAttribute unAuthorisedCount;
        private DoubleAttribute possibleCount;
        private DoubleAttribute percentAttend;
        private DoubleAttribute lateMarkCount;

        // Percent Values
        private DoubleAttribute percentPresentCount;
        private DoubleAttribute percentAEACount;
        private DoubleAttribute percentAuthorisedCount;
        private DoubleAttribute percentUnAuthorisedCount;
        private DoubleAttribute percentPossibleCount;
        private DoubleAttribute percentLateMarkCount;

        #endregion

        #region Constructor
        /// <summary>
        /// Every attribute is created with a zero default before any binding, because BindAttribute
        /// is handed the attribute instance to fill and needs it to exist.
        /// </summary>
        public LessonMarksbyCategory(DataRow row, InformationDomainEnum informationDomain)
            : base(row, informationDomain)
        {

            this.personCount = new IntegerAttribute(0, informationDomain);
            this.presentCount = new DoubleAttribute(0.0, informationDomain);
            this.aeaCount = new DoubleAttribute(0.0, informationDomain);
            this.authorisedCount = new DoubleAttribute(0.0, informationDomain);
            this.unAuthorisedCount = new DoubleAttribute(0.0, informationDomain);
            this.possibleCount = new DoubleAttribute(0.0, informationDomain);
            // percentAttend is the only figure here built with the extra constructor argument; the
            // other counts and percentages use the two-argument form.
            this.percentAttend = new DoubleAttribute(0.0, 2, informationDomain);
            this.lateMarkCount = new DoubleAttribute(0.0, informationDomain);

            this.percentPresentCount = new DoubleAttribute(0.0, informationDomain);
            this.percentAEACount = new DoubleAttribute(0.0, informationDomain);
            this.percentAuthorisedCount = new DoubleAttribute(0.0, informationDomain);
            this.percentUnAuthorisedCount = new DoubleAttribute(0.0, informationDomain);
            this.percentPossibleCount = new DoubleAttribute(0.0, informationDomain);
            this.percentLateMarkCount = new DoubleAttribute(0.0, informationDomain);

            // These column names must match the columns returned by the stored procedure exactly.
            // Renaming a column on either side breaks the binding for that figure.
            SqlBinding.BindAttribute(row, "person_count", this.personCount);
            SqlBinding.BindAttribute(row, "present_count", this.presentCount);
            SqlBinding.BindAttribute(row, "aea_count", this.aeaCount);
            SqlBinding.BindAttribute(row, "authorised_count", this.authorisedCount);
            SqlBinding.BindAttribute(row, "unauthorised_count", this.unAuthorisedCount);
            SqlBinding.BindAttribute(row, "possible_count", this.possibleCount);
            SqlBinding.BindAttribute(row, "percent_attend", this.percentAttend);
            SqlBinding.BindAttribute(row, "late_mark_count", this.lateMarkCount);

            // The percentage figures come straight from the stored procedure row. Nothing in this
            // class recalculates them from the counts, so the two sets agree only as far as the
            // procedure makes them agree.
            SqlBinding.BindAttribute(row, "percent_present_count", this.percentPresentCount);
            SqlBinding.BindAttribute(row, "percent_aea_count", this.percentAEACount);
            SqlBinding.BindAttribute(row, "percent_authorised_count", this.percentAuthorisedCount);
            SqlBinding.BindAttribute(row, "percent_unauthorised_count", this.percentUnAuthorisedCount);
            SqlBinding.BindAttribute(row, "percent_possible_count", this.percentPossibleCount);
            SqlBinding.BindAttribute(row, "percent_late_mark_count", this.percentLateMarkCount);
        }
        #endregion

        #region Properties

        /// <summary>
        /// essential so the UI can work out how to display the figures
        /// </summary>
        public IntegerAttribute PersonCountAttribute
        {
            get { return this.personCount; }
        }

        /// <summary>
        /// essential so the UI can work out how to display the figures
        /// </summary>
        public DoubleAttribute PresentCountAttribute
        {
            get { return this.presentCount; }
        }

        /// <summary>
        /// essential so the UI can work out how to display the figures
        /// </summary>
        public DoubleAttribute AEACountAttribute
        {
            get { return this.aeaCount; }
        }

        /// <summary>
        /// essential so the UI can work out how to display the figures
        /// </summary>
        public DoubleAttribute AuthorisedCountAttribute
        {
            get { return this.authorisedCount; }
        }

        /// <summary>
        /// essential so the UI can work out how to display the figures
        /// </summary>
        public DoubleAttribute UnauthorisedCountAttribute
        {
            get { return this.unAuthorisedCount; }
        }

        /// <summary>
        /// essential so the UI can work out how to display the figures
        /// </summary>
        public DoubleAttribute PossibleCountAttribute
        {
            get { return this.possibleCount; }
        }

        /// <summary>
        /// essential so the UI can work out how to display the figures
        /// </summary>
        public DoubleAttribute PercentAttendAttribute
        {
            get { return this.percentAttend; }
        }

        /// <summary>
        /// essential so the UI can work out how to display the figures
        /// </summary>
        public DoubleAttribute LateMarkCountAttribute
        {
            get { return this.lateMarkCount; }
        }

        // Percent Values

        /// <summary>
        /// essential so the UI can work out how to display the figures
        /// </summary>
        public DoubleAttribute PercentPresentCountAttribute
        {
            get { return this.percentPresentCount; }
        }

        /// <summary>
        /// essential so the UI can work out how to display the figures
        /// </summary>
        public DoubleAttribute PercentAEACountAttribute
        {
            get { return this.percentAEACount; }
        }

        /// <summary>
        /// essential so the UI can work out how to display the figures
        /// </summary>
        public DoubleAttribute PercentAuthorisedCountAttribute
        {
            get { return this.percentAuthorisedCount; }
        }

        /// <summary>
        /// essential so the UI can work out how to display the figures
        /// </summary>
        public DoubleAttribute PercentUnauthorisedCountAttribute
        {
            get { return this.percentUnAuthorisedCount; }
        }

        /// <summary>
        /// essential so the UI can work out how to display the figures
        /// </summary>
        public DoubleAttribute PercentPossibleCountAttribute
        {
            get { return this.percentPossibleCount; }
        }

        /// <summary>
        /// essential so the UI can work out how to display the figures
        /// </summary>
        public DoubleAttribute PercentLateMarkCountAttribute
        {
            get { return this.percentLateMarkCount; }
        }


        #endregion
	}
}
