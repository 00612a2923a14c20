using SYMETRO.Entities;

namespace Database
{
	/// <summary>
	/// The information domains of trading cards.
	/// </summary>
	public static class TradingCardInformationDomainEnum
	{
		public const InformationDomainEnum InformationEditable = InformationDomainEnum.InformationEditable;
	}
}
