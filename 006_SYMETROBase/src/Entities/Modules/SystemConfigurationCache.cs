using System;
using System.Data;

namespace SYMETRO.Entities
{
	/// <summary>
	/// The system configuration of the school: its locale (ENG, WALES, NI, ...) and whether it is
	/// an independent school. Empty until Populate has run.
	/// </summary>
	public static partial class SystemConfigurationCache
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
	}
}
