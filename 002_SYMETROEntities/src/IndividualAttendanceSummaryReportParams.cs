/*
 * Parameters for the individual attendance summary report: four flags added to ATWReportParams,
 * each a BoolAttribute exposed both as a bool and as the attribute itself.
 */
namespace SYMETRO.Entities
{
	/// <summary>
	/// Defines variables related to Individual Attendance summary report params.
	/// Wraps these variables into attributes
	///  To enable the required functionality to be performed.
	/// </summary>
	public class IndividualAttendanceSummaryReportParams : ATWReportParams
	{
		/// <summary>
		/// These initializers give each flag a false attribute in the lowGeneral domain, and they
		/// run before any constructor body, the base one included. When createAttributes then runs,
		/// it replaces all four with attributes in the supplied domain, built with the one-argument
		/// constructor.
		/// </summary>
		private BoolAttribute _showLates = new BoolAttribute(InformationDomainEnum.lowGeneral, false);
		private BoolAttribute _showSession = new BoolAttribute(InformationDomainEnum.lowGeneral, false);
		private BoolAttribute _countAEA = new BoolAttribute(InformationDomainEnum.lowGeneral, false);
		private BoolAttribute _missingMarksExists = new BoolAttribute(InformationDomainEnum.lowGeneral, false);

    /// <summary>
		/// Accessor for an ATWReportParams Individual Attendance Summary object.
		/// </summary>
		public IndividualAttendanceSummaryReportParams(InformationDomainEnum informationDomain) : base (informationDomain){}

		public bool ShowLates
		{
			get { return _showLates.Value; }
			set { _showLates.Value = value; }
		}

		public bool ShowSession
		{
			get { return _showSession.Value; }
			set { _showSession.Value = value; }
		}

		public bool CountAEA
		{
			get { return _countAEA.Value; }
			set { _countAEA.Value = value; }
		}

		public bool Missing_Marks_Exists
		{
			get { return _missingMarksExists.Value; }
			set { _missingMarksExists.Value = value; }
		}

		public BoolAttribute ShowLateAttribute
		{
			get { return _showLates; }
		}

		public BoolAttribute ShowSessionAttribute
		{
			get { return _showSession; }
		}

		public BoolAttribute CountAEAAttribute
		{
			get { return _countAEA; }
		}

		public BoolAttribute Missing_Marks_Exists_Attribute
		{
			get { return _missingMarksExists; }
		}

		#region Methods
		/// <summary>
		/// Calls the base first so the shared report attributes exist, then makes fresh attributes
		/// for the four flags, so any values set on the earlier ones are lost.
		/// </summary>
		protected override void createAttributes(InformationDomainEnum informationDomain)
		{
			base.createAttributes (informationDomain);
          
			_missingMarksExists = new BoolAttribute(informationDomain);
			_countAEA = new BoolAttribute(informationDomain);
			_showLates = new BoolAttribute(informationDomain);
			_showSession = new BoolAttribute(informationDomain);
		}
		#endregion
	}
}
