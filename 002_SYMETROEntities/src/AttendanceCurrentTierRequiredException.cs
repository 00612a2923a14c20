/*
 * Database exception with ID 725. Its message always tells the user to set a current tier before
 * running Today's Register when multiple timetables exist, and the constructor's parameters do not
 * affect that message.
 */
using SYMETRO.Entities;

namespace SYMETRO.Entities
{
    public class AttendanceCurrentTierRequiredException : DatabaseException
    {
        public static int ExceptionID = 725;

        private const string message = "When Multiple Timetables are defined, you must specify a tier (Tools|Academic " +
            "Management|Set Current Tier) before running the \"Today's Register\" Report";

        public AttendanceCurrentTierRequiredException(string[] parameters)
		{
		}

        public override string Message
        {
            get { return message; }
        }
    }
}
