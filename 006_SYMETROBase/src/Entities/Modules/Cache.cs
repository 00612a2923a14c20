using System.Data.SqlTypes;

namespace SYMETRO.Entities
{
	/// <summary>
	/// The entity side of the cache: the date limits of the database and the region checks that
	/// the signed-in school's settings answer.
	/// </summary>
	public static partial class Cache
	{
		/// <summary>
		/// The earliest date the database can store (1753-01-01).
		/// </summary>
		public static System.DateTime DBMinDate
		{
			get { return SqlDateTime.MinValue.Value; }
		}

		/// <summary>
		/// The latest date the database can store (9999-12-31 23:59:59.997).
		/// </summary>
		public static System.DateTime DBMaxDate
		{
			get { return SqlDateTime.MaxValue.Value; }
		}

		/// <summary>
		/// The text the user interface shows for label. The labels are written in the language
		/// shown, so the text is the label itself.
		/// </summary>
		public static string UserInterfaceLabel(string label)
		{
			return label;
		}

		/// <summary>
		/// True when the school's region allows attendance codes beyond the statutory set: the
		/// setting AttendanceCodeExtension is "T".
		/// </summary>
		public static bool RegionCheckForAttendanceCodeExtension
		{
			get { return settingIsTrue("AttendanceCodeExtension"); }
		}

		/// <summary>
		/// True when the school's region requires a statutory explanation for absences: the
		/// setting StatutoryExplanation is "T".
		/// </summary>
		public static bool RegionCheckForStatutoryExplanation
		{
			get { return settingIsTrue("StatutoryExplanation"); }
		}

		private static bool settingIsTrue(string name)
		{
			return Settings != null && Settings[name] == "T";
		}
	}
}
