namespace SYMETRO.Entities
{
	/// <summary>
	/// Encapsulates the parameters required to run the Lesson attendance by classes report.
	/// </summary>
	public class LessonAttendancebyClassesParams : ATWReportParams
	{
		#region Constructor
		/// <summary>
		/// Constructor for the LessonAttendancebyClassesParams class.
		/// </summary>
		public LessonAttendancebyClassesParams(InformationDomainEnum informationDomain)
			: base(informationDomain)
		{
			// No defaults are set, so CountAEAasPresent keeps whatever a new BoolAttribute starts
			// with. It is not set to true as in the other lesson report parameters. Both range
			// bounds start at 0.
			this.countAEAasPresent = new BoolAttribute(informationDomain);
			this.valueRangeMax = new IntegerAttribute(0, informationDomain);
			this.valueRangeMin = new IntegerAttribute(0, informationDomain);
		}
		#endregion

		#region Attributes
		/// <summary>
		/// Spelled "AEAas" here but "AEAAs" in the other parameter classes, so code that uses these
		/// members by name must match each class.
		/// </summary>
		private BoolAttribute countAEAasPresent;
		/// <summary>
		/// Gets the attribute that stores whether approved educational absence sessions should be considered present.
		/// </summary>
		public BoolAttribute CountAEAasPresentAttribute
		{
			get{ return this.countAEAasPresent; }
		}

		private IntegerAttribute valueRangeMin;
		/// <summary>
		/// Gets the atttribute that stores value range min for the analysis report.
		/// </summary>
		public IntegerAttribute ValueRangeMinAttribute
		{
			get{ return this.valueRangeMin; }
		}

		private IntegerAttribute valueRangeMax;
		/// <summary>
		/// Gets the atttribute that stores value range max for the analysis report.
		/// </summary>
		public IntegerAttribute ValueRangeMaxAttribute
		{
			get{ return this.valueRangeMax; }
		}
		#endregion

		#region Properties
		/// <summary>
		/// Gets the value or set whether approved educational absence sessions should be considered present.
		/// </summary>
		public bool CountAEAasPresent
		{
			get{ return countAEAasPresent.Value; }
			set{ countAEAasPresent.Value = value; }
		}

		/// <summary>
		/// Gets/sets the value range max value.
		/// </summary>
		public int ValueRangeMax
		{
			get{ return this.valueRangeMax.Value; }
			set{ this.valueRangeMax.Value = value; }
		}

		/// <summary>
		/// Gets/sets the value range min value.
		/// </summary>
		public int ValueRangeMin
		{
			get{ return this.valueRangeMin.Value; }
			set{ this.valueRangeMin.Value = value; }
		}

		/// <summary>
		/// A plain enum field, not an attribute, so it starts at the enum's zero value.
		/// </summary>
		private ReportValueRangeEnum valueRange;
		/// <summary>
		/// Gets the value or set attendance/mark range.
		/// </summary>
		public ReportValueRangeEnum ValueRange
		{
			get{ return valueRange; }
			set{ valueRange = value; }
		}
		#endregion
	}
}
