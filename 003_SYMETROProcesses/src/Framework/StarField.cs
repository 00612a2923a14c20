namespace SYMETRO.Processes
{
	/// <summary>
	/// The star group of a star field analysis row; the whole-day row (ID 0) carries the group's
	/// totals.
	/// </summary>
	public enum StarField
	{
		WholeDay = 0
	}
}
