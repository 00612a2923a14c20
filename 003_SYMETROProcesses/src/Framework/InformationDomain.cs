using SYMETRO.Entities;

namespace SYMETRO.Processes
{
	/// <summary>
	/// The information domains of the processes' own data.
	/// </summary>
	public static class InformationDomain
	{
		public const InformationDomainEnum LessonMonitor = InformationDomainEnum.Lesson;
	}
}
