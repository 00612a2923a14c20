namespace SYMETRO.Entities
{
	/// <summary>
	/// The kinds of base group a school's pupils are organised in.
	/// </summary>
	public enum BaseGroupTypeEnum
	{
		PrimaryClass, RegGroup, AcademicClass, House, YearGroup, UserDefined, Discover, PartTime, All, Register, RelationCollection, Other
	}
}
