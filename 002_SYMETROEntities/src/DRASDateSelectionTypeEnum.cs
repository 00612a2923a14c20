using System;

namespace SYMETRO.Entities
{
	/// <summary>
	/// Date Selection types in the Date Selection Screen
	/// </summary>
	public enum DRASDateSelectionTypeEnum
	{ 
		/// <summary>
		/// first enum
		/// </summary>
		DateOnly,

		/// <summary>
		/// second enum
		/// </summary>
		Periods,

		/// <summary>
		/// third enum
		/// </summary>
		Sessions,

		/// <summary>
		/// fourth enum
		/// </summary>
		Weeks,

		/// <summary>
		/// fifth enum
		/// </summary>
		WeeksAndSessions,
		SessionTypesAndDates = Sessions,
		WeekOF = Weeks
	}
}
