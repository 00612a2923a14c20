namespace SYMETRO.Entities
{
	/// <summary>
	/// Selects which part of the register data is viewed
	/// </summary>
	public enum RegisterView
	{
		/// <summary>
		/// Selects or sets history data
		/// </summary>
		History,
		/// <summary>
		/// selects or sets Future Data
		/// </summary>
		Future,
		/// <summary>
		/// selects or sets Current data - not History or Future
		/// </summary>
		Current,
		/// <summary>
		/// Views of the current data: a register, a grid, a session-based view, or marks to
		/// inform a choice.
		/// </summary>
		Register = Current,
		Grid = Current,
		SessionBasedView = Current,
		Inform = Current
	}
}
