using System.Data;
using System.Runtime.CompilerServices;
using SYMETRO.Processes;

namespace SYMETRO.Entities
{
	public static partial class SystemConfigurationCache
	{
		/// <summary>
		/// Loads the school's system configuration (one row).
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[DatabaseCommandCreator.DatabaseCommand("symetro.sys_pix_SystemConfiguration_Load")]
		public static void Populate()
		{
			using (IDbCommand command = new DatabaseCommandCreator().createDatabaseCommandFromAttribute())
			{
				using (DataTable configuration = Cache.CurrentDatabase.RetrieveDataTable(command))
				{
					Populate(configuration.Rows[0]);
				}
			}
		}
	}
}
