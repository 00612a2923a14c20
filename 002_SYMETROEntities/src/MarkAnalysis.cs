using System;
using System.Data;

namespace SYMETRO.Entities
{
	/// <summary>
	/// An abstract base class that represents analysis on a number of lesson marks
	/// </summary>
	public abstract class MarkAnalysis
	{
		#region Private Data
		// The single mark values	
		private IntegerAttribute possible_attendance;
		private IntegerAttribute present;
		private IntegerAttribute authorised;
		private IntegerAttribute unauthorised;
        private IntegerAttribute aea;
        private DoubleAttribute attendancepercent;
        private IntegerAttribute lates;
		private IntegerAttribute unexplainedAbsence;
		private IntegerAttribute missingMark;
		
		// Percent Values
		private DoubleAttribute percent_possible_attendance;
		private DoubleAttribute percent_present;
		private DoubleAttribute percent_authorised;
		private DoubleAttribute percent_unauthorised;
        private DoubleAttribute percent_aea;
		private DoubleAttribute percent_lates;
		
		#endregion
		#region Constructor
        /// <summary>
        /// A base for the analysis types. Every figure is loaded once from a stored procedure row,
        /// and a null row throws before any attribute is created.
        /// </summary>
        public MarkAnalysis(DataRow row, InformationDomainEnum informationDomain)
        {
            if (row == null)
                throw new ArgumentNullException("row");

            // Attributes are created with zero defaults before binding, because BindAttribute
            // fills the instance it is given.
            possible_attendance = new IntegerAttribute(0, informationDomain);
            present = new IntegerAttribute(0, informationDomain);
            authorised = new IntegerAttribute(0, informationDomain);
            unauthorised = new IntegerAttribute(0, informationDomain);
            aea = new IntegerAttribute(0, informationDomain);
            attendancepercent = new DoubleAttribute(0.0, informationDomain);
            lates = new IntegerAttribute(0, informationDomain);
            unexplainedAbsence = new IntegerAttribute(0, informationDomain);
            missingMark = new IntegerAttribute(0, informationDomain);

            percent_possible_attendance = new DoubleAttribute(0.0, informationDomain);
            percent_present = new DoubleAttribute(0.0, informationDomain);
            percent_authorised = new DoubleAttribute(0.0, informationDomain);
            percent_unauthorised = new DoubleAttribute(0.0, informationDomain);
            percent_aea = new DoubleAttribute(0.0, informationDomain);
            percent_lates = new DoubleAttribute(0.0, informationDomain);

            SqlBinding.BindAttribute(row, "possible_attendance", this.possible_attendance);
            SqlBinding.BindAttribute(row, "present", this.present);
            SqlBinding.BindAttribute(row, "authorised", this.authorised);
            SqlBinding.BindAttribute(row, "unauthorised", this.unauthorised);
            SqlBinding.BindAttribute(row, "aea", this.aea);
            SqlBinding.BindAttribute(row, "attendancepercent", this.attendancepercent);
            SqlBinding.BindAttribute(row, "lates", this.lates);
            // Two column names differ from their fields: "unexplained" feeds unexplainedAbsence
            // and "Missing" feeds missingMark. Both names must match the procedure output exactly,
            // including case where the binding is case-sensitive.
            SqlBinding.BindAttribute(row, "unexplained", this.unexplainedAbsence);
            SqlBinding.BindAttribute(row, "Missing", this.missingMark);

            // The percentages are read as supplied by the procedure, not derived here from the
            // counts.
            SqlBinding.BindAttribute(row, "percent_possible_attendance", this.percent_possible_attendance);
            SqlBinding.BindAttribute(row, "percent_present", this.percent_present);
            SqlBinding.BindAttribute(row, "percent_authorised", this.percent_authorised);
            SqlBinding.BindAttribute(row, "percent_unauthorised", this.percent_unauthorised);
            SqlBinding.BindAttribute(row, "percent_aea", this.percent_aea);
            SqlBinding.BindAttribute(row, "percent_lates", this.percent_lates);
        }
		#endregion
		#region Properties
		/// <summary>
		/// essential so the UI can work out how to display the figures
		/// </summary>
		public IntegerAttribute MissingMarksAttribute
		{
			get { return this.missingMark; }
		}
        /// <summary>
        /// essential so the UI can work out how to display the figures
        /// </summary>
        public IntegerAttribute AEAAttribute
        {
            get { return this.aea; }
        }
        /// <summary>
        /// essential so the UI can work out how to display the figures
        /// </summary>
        public IntegerAttribute PossibleAttendanceAttribute
        {
            get { return this.possible_attendance; }
        }
        /// <summary>
        /// essential so the UI can work out how to display the figures
        /// </summary>
        public IntegerAttribute PresentAttribute
        {
            get { return this.present; }
        }
		/// <summary>
		/// essential so the UI can work out how to display the figures
		/// </summary>
        public IntegerAttribute AuthorisedAttribute
        {
            get { return this.authorised; }
        }
		/// <summary>
		/// essential so the UI can work out how to display the figures
		/// </summary>
        public IntegerAttribute UnAuthorisedAttribute
        {
            get { return this.unauthorised; }
        }
		/// <summary>
		/// essential so the UI can work out how to display the figures
		/// </summary>
        public DoubleAttribute AttendancePercentAttribute
        {
            get { return this.attendancepercent; }
        }
		/// <summary>
		/// essential so the UI can work out how to display the figures
		/// </summary>
        public IntegerAttribute LatesAttribute
        {
            get { return this.lates; }
        }

		/// <summary>
		/// essential so the UI can work out how to display the figures
		/// </summary>
        public IntegerAttribute UnexplainedAbsenceAttribute
        {
            get { return this.unexplainedAbsence; }
        }
		
		// Percent Values
		/// <summary>
		/// essential so the UI can work out how to display the figures
		/// </summary>
        public DoubleAttribute PercentAEAAttribute
        {
            get { return this.percent_aea; }
        }
		/// <summary>
		/// essential so the UI can work out how to display the figures
		/// </summary>
        public DoubleAttribute PercentPossibleAttendanceAttribute
        {
            get { return this.percent_possible_attendance; }
        }
		/// <summary>
		/// essential so the UI can work out how to display the figures
		/// </summary>
        public DoubleAttribute PercentPresentAttribute
        {
            get { return this.percent_present; }
        }
		/// <summary>
		/// essential so the UI can work out how to display the figures
		/// </summary>
        public DoubleAttribute PercentAuthorisedAttribute
        {
            get { return this.percent_authorised; }
        }
		/// <summary>
		/// essential so the UI can work out how to display the figures
		/// </summary>
        public DoubleAttribute PercentUnAuthorisedAttribute
        {
            get { return this.percent_unauthorised; }
        }
		/// <summary>
		/// essential so the UI can work out how to display the figures
		/// </summary>
        public DoubleAttribute PercentLatesAttribute
        {
            get { return this.percent_lates; }
        }
		#endregion
		#region Value Properties
		// There are deliberately no straightforward "set" methods because they would have
		// to know about updating the percentages
		/// <summary>
        /// The number of students meeting the selection criteria with no marks entered for them
		/// </summary>
        public int MissingMarks
        {
			get{ return this.missingMark.Value; }
        }
		/// <summary>
        /// The number of AEA marks for the selected students on lessons in the criteria
		/// </summary>
        public int AEA
        {
			get{ return this.aea.Value; }
        }
		/// <summary>
        /// The percent of AEA marks for the selected students on lessons in the criteria
		/// </summary>
        public double PercentAEA
        {
			get{ return this.percent_aea.Value; }
        }
		/// <summary>
        /// The number of possible marks for the selected students on lessons in the criteria
		/// </summary>
        public int PossibleAttendance
        {
            get { return this.possible_attendance.Value; }
        }
		/// <summary>
        /// The percentage of possible marks for the selected students on lessons in the criteria
		/// </summary>
        public double PercentPossibleAttendance
        {
            get { return this.percent_possible_attendance.Value; }
        }
		/// <summary>
        /// The number of Present Marks for the selected students on lessons in the criteria
		/// </summary>
        public int Present
        {
            get { return this.present.Value; }
        }
		/// <summary>
        /// The percentage of Present Marks for the selected students on lessons in the criteria
		/// </summary>
        public double PercentPresent
        {
            get { return this.percent_present.Value; }
        }
		/// <summary>
        /// The number of Authorised Marks for the selected students on lessons in the criteria
		/// </summary>
        public int Authorised
        {
            get { return this.authorised.Value; }
        }
		/// <summary>
        /// The percentage of Authorised Marks for the selected students on lessons in the criteria
		/// </summary>
        public double PercentAuthorised
        {
            get { return this.percent_authorised.Value; }
        }
		/// <summary>
        /// The number of UnAuthorised Marks for the selected students on lessons in the criteria
		/// </summary>
        public int Unauthorised
        {
            get { return this.unauthorised.Value; }
        }
		/// <summary>
        /// The percentage of UnAuthorised Marks for the selected students on lessons in the criteria
		/// </summary>
        public double PercentUnauthorised
        {
            get { return this.percent_unauthorised.Value; }
        }
		/// <summary>
        /// The percentage of the possible summary attendance the summary marks represent
		/// </summary>
        public double AttendancePercent
        {
            get { return this.attendancepercent.Value; }
        }
		/// <summary>
        /// The number of Late Marks for the selected students on lessons in the criteria
		/// </summary>
        public int Lates
        {
            get { return this.lates.Value; }
        }
		/// <summary>
        /// The number of Marks that represent Unexplained absence for the selected students on lessons in the criteria
		/// </summary>
        public int UnexplainedAbsence
        {
            get { return this.unexplainedAbsence.Value; }
        }
		/// <summary>
        /// The percentage of Late Marks for the selected students on lessons in the criteria
		/// </summary>
		public double PercentLates
		{
			get{ return this.percent_lates.Value; }
		}
		#endregion
	}
}
