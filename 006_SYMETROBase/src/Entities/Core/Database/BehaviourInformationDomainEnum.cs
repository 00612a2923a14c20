using SYMETRO.Entities;

namespace Database
{
	/// <summary>
	/// The information domains of the behaviour module.
	/// </summary>
	public static class BehaviourInformationDomainEnum
	{
		public const InformationDomainEnum BehaviourDetention = InformationDomainEnum.BehaviourDetention;
		public const InformationDomainEnum BehaviourCancelDetentions = InformationDomainEnum.BehaviourCancelDetentions;
	}
}
