namespace SYMETRO.Entities
{
	/// <summary>
	/// Encapsulates the parameters required to run the Lesson absences report.
	/// </summary>
	public class LessonAbsencesReportParams : ATWReportParams
	{
		/// <summary>
		/// Constructor for the LessonAbsencesReportParams class.
		/// </summary>
		public LessonAbsencesReportParams(InformationDomainEnum informationDomain)
			: base(informationDomain)
		{
			// The fields must exist before the defaults below, which are written through the
			// attribute getters. Unlike JointAbsenceDetectionReportParams, this constructor calls
			// no createAttributes and has no followers date range.
			this.includeAuthorisedAbsence = new BoolAttribute(informationDomain);
			this.includeUnauthorisedAbsence = new BoolAttribute(informationDomain);
			this.showPostRegAbsence = new BoolAttribute(informationDomain);
			this.countAEAAsPresent = new BoolAttribute(informationDomain);
			this.showPeriodClassMark = new BoolAttribute(informationDomain);

			// set default params
			IncludeAuthorisedAbsenceAttribute.Value = true;
			// ShowPostRegAbsence gets no default and keeps whatever a new BoolAttribute starts
			// with.
			IncludeUnauthorisedAbsenceAttribute.Value = true;
			CountAEAAsPresentAttribute.Value = true;
			ShowPeriodClassMarkAttribute.Value = true;

			// Creating the bounds after the defaults is fine because no default touches them. Both
			// start at 0.
			this.valueRangeMin = new IntegerAttribute(0, informationDomain);
			this.valueRangeMax = new IntegerAttribute(0, informationDomain);

		}

		#region Attributes
		private BoolAttribute includeAuthorisedAbsence;
		/// <summary>
		/// Gets the attribute that stores whether authorised absences should be included.
		/// </summary>
		public BoolAttribute IncludeAuthorisedAbsenceAttribute
		{
			get{ return this.includeAuthorisedAbsence; }
		}

		private BoolAttribute includeUnauthorisedAbsence;
		/// <summary>
		/// Gets the attribute that stores whether unauthorised absences should be included.
		/// </summary>
		public BoolAttribute IncludeUnauthorisedAbsenceAttribute
		{
			get{ return this.includeUnauthorisedAbsence; }
		}

		private BoolAttribute showPostRegAbsence;
		/// <summary>
		/// Gets the attribute that stores whether post registration absences should be included.
		/// </summary>
		public BoolAttribute ShowPostRegAbsenceAttribute
		{
			get{ return this.showPostRegAbsence; }
		}

		private BoolAttribute countAEAAsPresent;
		/// <summary>
		/// Gets the attribute that stores whether approved educational absences should be included as present.
		/// </summary>
		public BoolAttribute CountAEAAsPresentAttribute
		{
			get{ return this.countAEAAsPresent; }
		}

		private BoolAttribute showPeriodClassMark;
		/// <summary>
		/// Gets the attribute that stores whether the period class mark should be displayed.
		/// </summary>
		public BoolAttribute ShowPeriodClassMarkAttribute
		{
			get{ return this.showPeriodClassMark; }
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
		/// Gets/sets whether to include authorised absences.
		/// </summary>
		public bool IncludeAuthorisedAbsence
		{
			get{ return this.includeAuthorisedAbsence.Value; }
			set{ this.includeAuthorisedAbsence.Value = value; }
		}

		/// <summary>
		/// Gets/sets whether to include unauthorised absences.
		/// </summary>
		public bool IncludeUnauthorisedAbsence
		{
			get{ return this.includeUnauthorisedAbsence.Value; }
			set{ this.includeUnauthorisedAbsence.Value = value; }
		}

		/// <summary>
		/// Gets/sets whether to include post registration absences.
		/// </summary>
		public bool ShowPostRegAbsence
		{
			get{ return this.showPostRegAbsence.Value; }
			set{ this.showPostRegAbsence.Value = value; }
		}

		/// <summary>
		/// Gets/sets whether to include approved educational absences as present.
		/// </summary>
		public bool CountAEAAsPresent
		{
			get{ return this.countAEAAsPresent.Value; }
			set{ this.countAEAAsPresent.Value = value; }
		}

		/// <summary>
		/// Gets/sets whether to display the period class mark.
		/// </summary>
		public bool ShowPeriodClassMark
		{
			get{ return this.showPeriodClassMark.Value; }
			set{ this.showPeriodClassMark.Value = value; }
		}

		/// <summary>
		/// A plain enum field, not an attribute, so it starts at the enum's zero value and is not
		/// covered by the attribute objects.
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

		/// <summary>
		/// Gets/sets the value range min value.
		/// </summary>
		public int ValueRangeMin
		{
			get{ return this.valueRangeMin.Value; }
			set{ this.valueRangeMin.Value = value; }
		}

		/// <summary>
		/// Gets/sets the value range max value.
		/// </summary>
		public int ValueRangeMax
		{
			get{ return this.valueRangeMax.Value; }
			set{ this.valueRangeMax.Value = value; }
		}
		#endregion
	}
}
