using SYMETRO.Entities;

namespace SYMETRO.Processes
{
	/// <summary>
	/// Shared values of the performance processes.
	/// </summary>
	public static class PerformanceBaseProcesses
	{
		/// <summary>
		/// The information domains of the performance data, named after the screens that show it.
		/// </summary>
		public static class DomainIDs
		{
			public const InformationDomainEnum PIX_300_ATT = InformationDomainEnum.Attendance;
		}
	}
}
