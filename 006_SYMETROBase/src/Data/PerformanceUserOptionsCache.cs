using System.Data;
using System.Runtime.CompilerServices;
using SYMETRO.Processes;

namespace SYMETRO.Entities
{
	public static partial class PerformanceUserOptionsCache
	{
		/// <summary>
		/// Loads the signed-in user's performance options; a user without a row keeps them off.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[DatabaseCommandCreator.DatabaseCommand("symetro.asm_pix_UserOptions_Load")]
		public static void Populate()
		{
			using (IDbCommand command = new DatabaseCommandCreator().createDatabaseCommandFromAttribute())
			{
				DatabaseCommandCreator.addCommandParameter(command, "@user_id", Cache.CurrentUser.UserID);
				using (DataTable options = Cache.CurrentDatabase.RetrieveDataTable(command))
				{
					if (options.Rows.Count == 0)
						UserOption = new UserOption();
					else
						Populate(options.Rows[0]);
				}
			}
		}
	}
}
