using System.Data.SqlClient;

namespace SYMETRO.Entities
{
    /// <summary>
    /// UF 2404
    /// This denotes, for a given academic year, how many working days exist, in total in a year and in the
    /// first and second term
    /// </summary>
    public class SchoolWorkingDayCache
    {
        /// <summary>
        /// A single static instance shared by every caller in the AppDomain. The field is public
        /// and can be reassigned.
        /// </summary>
        public static SchoolWorkingDays schoolWorkingDays = new SchoolWorkingDays();
    }
}
