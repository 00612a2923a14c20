using System.Data;
using System.Runtime.CompilerServices;

namespace SYMETRO.Processes.DinnerMoney
{
	/// <summary>
	/// Loads the dinner money data that the registers and meal reports read.
	/// </summary>
	public static class Cache
	{
		/// <summary>
		/// Loads the meals offered into the dinner money cache.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[DatabaseCommandCreator.DatabaseCommand("symetro.dm_pix_MealOptions_Load")]
		public static void Populate()
		{
			using (IDbCommand command = new DatabaseCommandCreator().createDatabaseCommandFromAttribute())
			{
				using (DataTable mealOptions = Entities.Cache.CurrentDatabase.RetrieveDataTable(command))
				{
					Entities.DinnerMoney.Cache.MealOptions.AddOrUpdate(mealOptions);
				}
			}
		}
	}
}
