using System.Data;

namespace SYMETRO.Entities
{
	/// <summary>
	/// The performance options of the signed-in user; all off until Populate has run.
	/// </summary>
	public static partial class PerformanceUserOptionsCache
	{
		public static UserOption UserOption { get; private set; } = new UserOption();

		/// <summary>
		/// Reads the options from the row (view_exams, exams_available).
		/// </summary>
		public static void Populate(DataRow options)
		{
			UserOption = new UserOption(options);
		}
	}
}
