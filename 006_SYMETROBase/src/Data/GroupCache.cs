using System.Data;
using System.Runtime.CompilerServices;
using SYMETRO.Processes;

namespace SYMETRO.Entities
{
	public static partial class GroupCache
	{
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
