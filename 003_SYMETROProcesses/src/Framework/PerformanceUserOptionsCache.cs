using System.Data;
using System.Runtime.CompilerServices;
using SYMETRO.Processes;

namespace SYMETRO.Entities
{
	/// <summary>
	/// The performance options of the signed-in user; all off until Populate has run.
	/// </summary>
	public static class PerformanceUserOptionsCache
	{
		public static UserOption UserOption { get; private set; } = new UserOption();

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

		/// <summary>
		/// Reads the options from the row (view_exams, exams_available).
		/// </summary>
		public static void Populate(DataRow options)
		{
			UserOption = new UserOption(options);
		}
	}
}
