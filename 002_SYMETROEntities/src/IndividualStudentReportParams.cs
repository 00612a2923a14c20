namespace SYMETRO.Entities
{
	/// <summary>
	/// Defines variables related to Individual Student report params.
	/// Wraps these variables into attributes
	///  To enable the required functionality to be performed.
	/// Inherits from ATWReportParams.
	/// </summary>
	public class IndividualStudentReportParams : ATWReportParams
	{
    /// <summary>
    /// Null until createAttributes runs, so ShowAnalysis needs it to have been called.
    /// </summary>
    private BoolAttribute _showAnalysis;
        
		#region Constructor
		/// <summary>
		/// Accessor for an ATWReportParams Individual Student object.
		/// </summary>
		public IndividualStudentReportParams(InformationDomainEnum informationDomain) : base (informationDomain){}
		#endregion

    #region Attributes
		public BoolAttribute ShowAnalysisAttribute
		{
			get
			{
				return _showAnalysis;
			} // get()
		} // ShowAnalysisAttribute

		public bool ShowAnalysis
		{
			get
			{
				return _showAnalysis.Value;
			} // get()
			set
			{
				_showAnalysis.Value = value;
			} // set()
		} // ShowAnalysis
		#endregion

		#region Methods
		protected override void createAttributes(InformationDomainEnum informationDomain)
		{
			base.createAttributes (informationDomain);

			_showAnalysis = new BoolAttribute(informationDomain);
		}
		#endregion
	}
}
