using System.Data;
using System.Runtime.CompilerServices;
using SYMETRO.Processes;

namespace SYMETRO.Entities
{
	public static partial class PerformanceCache
	{
		private static bool loaded;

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
	}
}
