using System.Data;

namespace SYMETRO.Entities
{
	/// <summary>
	/// The lesson plan delivered in a lesson, from a row with id, code, description and active.
	/// </summary>
	public class CLPLessonPlanDeliverySummary : ExtendedDataLookup
	{
		public CLPLessonPlanDeliverySummary(DataRow row) : base(row)
		{
		}
	}
}
