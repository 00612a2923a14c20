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
		Atleast,
		Exactly,
		LessThan,
		Between,
		All = Any,
		AnyMark = Any,
		AllValues = Any,
		AtLeast = Atleast,
		GreaterThan = Atleast,
		ExactlyAt = Exactly,
		EqualTo = Exactly,
		Less_Than = LessThan,
		reportValueRangEnum_Any = Any,
		reportValueRangEnum_AtLeast = Atleast,
		reportValueRangEnum_Exactly = Exactly,
		reportValueRangEnum_LessThan = LessThan,
		reportValueRangEnum_Between = Between
	}
}
