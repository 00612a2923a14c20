namespace SYMETRO.Entities
{
	/// <summary>
	/// The information domains of the special educational needs module.
	/// </summary>
	public static class senInformationDomainEnum
	{
		public const InformationDomainEnum SENUGReportCardTemplate = InformationDomainEnum.SENUGReportCardTemplate;
	}
}
