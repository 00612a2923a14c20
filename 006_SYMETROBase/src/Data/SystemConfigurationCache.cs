using System;
using System.Data;
using System.Runtime.CompilerServices;
using SYMETRO.Processes;

namespace SYMETRO.Entities
{
	/// <summary>
	/// The system configuration of the school: its locale (ENG, WALES, NI, ...) and whether it is
	/// an independent school. Empty until Populate has run.
	/// </summary>
	public static class SystemConfigurationCache
	{
		public static string LocaleCode { get; private set; } = string.Empty;

		public static bool IsIndependentSchool { get; private set; }

		/// <summary>
		/// Reads the columns locale_code and is_independent_school of the configuration row.
		/// </summary>
		public static void Populate(DataRow configuration)
		{
			LocaleCode = configuration["locale_code"].ToString();
			IsIndependentSchool = Convert.ToBoolean(configuration["is_independent_school"]);
		}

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
