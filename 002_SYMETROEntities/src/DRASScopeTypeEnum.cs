namespace SYMETRO.Entities
{
	/// <summary>
	/// Scope type for Ad-Hoc reports.
	/// </summary>
	public enum DRASScopeTypeEnum
	{
		/// <summary>
		/// scope type: Detail screen
		/// </summary>
		DetailScreen,

		/// <summary>
		/// scope type: Analysis
		/// </summary>
		AnalysisReport,

		/// <summary>
		/// scope type: Group report
		/// </summary>
		GroupReport,

		/// <summary>
		/// module report type
		/// </summary>
		ModuleReport,
		/// <summary>
		/// OMR usage
		/// </summary>
		OMR,
		
		/// <summary>
		/// indicates that we are creating a group 
		/// of pupils who are part-time only
		/// </summary>
		PartTimePupils,
		Browsing,
		Reporting = AnalysisReport,
		Detailed = DetailScreen,
		AttendanceModuleReport = ModuleReport,
		OMRModuleReport = OMR,
		UpdatePartTimeGroups = PartTimePupils,
	}
}
