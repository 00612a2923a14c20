namespace SYMETRO.Entities
{
	/// <summary>
	/// The information domains that stand for levels of access to data.
	/// </summary>
	public static class DataAccessLevel
	{
		public const InformationDomainEnum CoalSchoolsAndLocalAuthority = InformationDomainEnum.CoalSchoolsAndLocalAuthority;
	}
}
