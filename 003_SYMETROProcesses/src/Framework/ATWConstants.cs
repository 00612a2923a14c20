using SYMETRO.Entities;

namespace SYMETRO.Processes
{
	/// <summary>
	/// Constants of the attendance set-up processes.
	/// </summary>
	public static class ATWConstants
	{
		/// <summary>
		/// The information domain of the attendance fields.
		/// </summary>
		public const InformationDomainEnum INFORMATION_FIELD_ID = InformationDomainEnum.Attendance;
	}
}
