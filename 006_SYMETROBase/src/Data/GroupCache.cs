using System.Data;
using System.Runtime.CompilerServices;
using SYMETRO.Processes;

namespace SYMETRO.Entities
{
	/// <summary>
	/// The school's boarding statuses, year groups and current tier, loaded by Populate.
	/// </summary>
	public static class GroupCache
	{
		private const int TABLE_BOARDERS = 0;
		private const int TABLE_YEAR_GROUPS = 1;
		private const int TABLE_CURRENT_TIER = 2;

		private static Boarders boarders;
		private static ExtendedDataLookups yearGroups;

		/// <summary>
		/// The tier the user works in, or null when the school has no tiers.
		/// </summary>
		public static Tier CurrentTier { get; private set; }

		public static Boarders GetBoarders()
		{
			return boarders;
		}

		public static ExtendedDataLookups GetYearGroups()
		{
			return yearGroups;
		}

		/// <summary>
		/// Fills the cache from the tables: boarding statuses and year groups (id, code,
		/// description, active) and the current tier (no row, or one row with BaseGroupID, Code,
		/// Description and ShortName).
		/// </summary>
		public static void Populate(DataTableCollection tables)
		{
			boarders = new Boarders(tables[TABLE_BOARDERS]);
			yearGroups = new ExtendedDataLookups();
			foreach (DataRow row in tables[TABLE_YEAR_GROUPS].Rows)
			{
				yearGroups.Add(new YearGroup(row));
			}
			DataTable tier = tables[TABLE_CURRENT_TIER];
			CurrentTier = tier.Rows.Count == 0 ? null : new Tier(tier.Rows[0]);
		}

		/// <summary>
		/// Loads the boarding statuses, the year groups and the signed-in user's current tier.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[DatabaseCommandCreator.DatabaseCommand("symetro.grp_pix_Group_Cache_Populate")]
		public static void Populate()
		{
			using (IDbCommand command = new DatabaseCommandCreator().createDatabaseCommandFromAttribute())
			{
				DatabaseCommandCreator.addCommandParameter(command, "@user_id", Cache.CurrentUser.UserID);
				using (DataSet data = Cache.CurrentDatabase.RetrieveDataSet(command))
				{
					Populate(data.Tables);
				}
			}
		}
	}
}
