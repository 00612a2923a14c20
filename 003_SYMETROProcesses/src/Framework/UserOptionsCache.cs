using System;
using System.Data;
using System.Runtime.CompilerServices;
using SYMETRO.Entities;

namespace SYMETRO.Processes
{
	/// <summary>
	/// The signed-in user's general options, loaded on first use.
	/// </summary>
	public static class UserOptionsCache
	{
		private static Options userOptions;

		public static Options UserOptions
		{
			get
			{
				if (userOptions == null)
					userOptions = load();
				return userOptions;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[DatabaseCommandCreator.DatabaseCommand("symetro.sys_pix_UserOptions_Load")]
		private static Options load()
		{
			using (IDbCommand command = new DatabaseCommandCreator().createDatabaseCommandFromAttribute())
			{
				DatabaseCommandCreator.addCommandParameter(command, "@user_id", Cache.CurrentUser.UserID);
				using (DataTable options = Cache.CurrentDatabase.RetrieveDataTable(command))
				{
					Options loaded = new Options();
					if (options.Rows.Count > 0 && options.Rows[0]["academic_year_event_instance_id"] != DBNull.Value)
						loaded.AcademicYearEventInstanceID = Convert.ToInt32(options.Rows[0]["academic_year_event_instance_id"]);
					return loaded;
				}
			}
		}

		/// <summary>
		/// A user's options.
		/// </summary>
		public sealed class Options
		{
			/// <summary>
			/// The academic year the user works in, or null for the current one.
			/// </summary>
			public int? AcademicYearEventInstanceID { get; set; }
		}
	}
}
