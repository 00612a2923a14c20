using System;

namespace SYMETRO.Entities
{
	/// <summary>
	/// Enum denoting data selection criteria.
	/// </summary>
	public enum RegisterDataKind
	{
		/// <summary>
		/// Get all data with date less than current date.
		/// </summary>
		History,
		/// <summary>
		/// Get all data with date greater than current date.
		/// </summary>
		Future
	}
}
