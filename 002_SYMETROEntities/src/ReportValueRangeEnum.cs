namespace SYMETRO.Entities
{
	/// <summary>
	/// Value range options for report criteria.
	/// </summary>
	public enum ReportValueRangeEnum
	{
		/// <summary>
		/// Any has value 0, so unset fields of this type read as Any.
		/// </summary>
		Any,
		AtLeast,
		Exactly,
		LessThan,
		Between
	}
}
