namespace SYMETRO.Entities

{
	/// <summary>
	/// Used to indicate which kind of Persistent Absence threshold report is produced.
	/// </summary>
	public enum PersistentAbsenceThresholdReportTypeEnum
	{
		/// <summary>
		/// summary report
		/// </summary>
		Summary,
		/// <summary>
		/// termly report
		/// </summary>
		Termly,
		SummaryByTerm = Termly
	}
}
