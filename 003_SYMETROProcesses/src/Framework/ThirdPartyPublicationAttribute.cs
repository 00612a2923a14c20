using System;

namespace SYMETRO.Processes
{
	/// <summary>
	/// Says how a class is published to third parties.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class)]
	public class ThirdPartyPublicationAttribute : Attribute
	{
		public enum enumType
		{
			ThirdPartyPublicationInterface,
			Public,
			XML,
			AttendanceService,
			Resource,
			DLL,
			NotPublished,
			OpenSource,
			PUBLIC
		}

		public ThirdPartyPublicationAttribute(enumType publication)
		{
		}
	}
}
