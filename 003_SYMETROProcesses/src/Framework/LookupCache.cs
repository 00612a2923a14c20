using System.Data;
using System.Runtime.CompilerServices;
using SYMETRO.Processes;

namespace SYMETRO.Entities
{
	/// <summary>
	/// The general lookups; Initialised tells whether they have been loaded.
	/// </summary>
	public static class LookupCache
	{
		public static bool Initialised { get; private set; }

		/// <summary>
		/// Loads the general lookups of the signed-in user and marks the cache initialised.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[DatabaseCommandCreator.DatabaseCommand("symetro.sys_pix_Lookup_Cache_Populate")]
		public static void Populate()
		{
			using (IDbCommand command = new DatabaseCommandCreator().createDatabaseCommandFromAttribute())
			{
				DatabaseCommandCreator.addCommandParameter(command, "@user_id", Cache.CurrentUser.UserID);
				Cache.CurrentDatabase.ExecuteNoResult(command);
			}
			Initialised = true;
		}
	}
}
