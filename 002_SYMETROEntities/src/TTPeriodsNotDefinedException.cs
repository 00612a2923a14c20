/*
 * Exception whose Message always says that the sessions-and-lessons option is on but no timetable
 * periods exist for the date range; parameters are ignored.
 */
namespace SYMETRO.Entities
{
	public class TTPeriodsNotDefinedException : DatabaseException
	{
		private const string message =
			"Sessions and Lessions option is selected and no Timetable periods have been " +
			"defined for the selected daterange.";

		public TTPeriodsNotDefinedException(string[] parameters):base()
		{
		}//Ctor


		public override string Message
		{
			get {return message;}
		}//Message


		public static int ExceptionID = 725;
	}//Class
}//Namespace
