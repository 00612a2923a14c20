using System.Data;
using System.Runtime.CompilerServices;
using SYMETRO.Processes;

namespace SYMETRO.Entities
{
	/// <summary>
	/// The performance module data: the assessment module of the school, whose ID is null until
	/// Populate has found one.
	/// </summary>
	public static class PerformanceCache
	{
		private static bool loaded;

		public static ExtendedDataLookup AMModule { get; private set; } = new ExtendedDataLookup();

		/// <summary>
		/// Loads the school's assessment module, unless it is loaded already and no reload is
		/// forced.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[DatabaseCommandCreator.DatabaseCommand("symetro.asm_pix_Performance_Cache_Populate")]
		public static void Populate(bool forcePopulate)
		{
			if (loaded && !forcePopulate)
				return;
			using (IDbCommand command = new DatabaseCommandCreator().createDatabaseCommandFromAttribute())
			{
				using (DataTable modules = Cache.CurrentDatabase.RetrieveDataTable(command))
				{
					Populate(modules);
				}
			}
			loaded = true;
		}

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
