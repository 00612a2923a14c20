using System.Data;

namespace SYMETRO.Entities
{
	/// <summary>
	/// The performance module data: the assessment module of the school, whose ID is null until
	/// Populate has found one.
	/// </summary>
	public static partial class PerformanceCache
	{
		public static ExtendedDataLookup AMModule { get; private set; } = new ExtendedDataLookup();

		/// <summary>
		/// Takes the assessment module from the first row (id, code, description, active), or none
		/// when the table is empty.
		/// </summary>
		public static void Populate(DataTable modules)
		{
			AMModule = modules.Rows.Count == 0 ? new ExtendedDataLookup()
				: new ExtendedDataLookup(modules.Rows[0]);
		}
	}
}
