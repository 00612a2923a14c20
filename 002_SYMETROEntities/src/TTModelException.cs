/*
 * Exception whose Message is always the fixed text about the timetable model changing within the
 * date range; the constructor ignores its parameters.
 */
namespace SYMETRO.Entities
{
	public class TTModelException : DatabaseException
	{
		private const string MESSAGE ="The timetable model has changed during the selected date range. \n" + 
			"Please select a date range during which the timetable model has " +
			"not changed and try again.";

		public TTModelException(string[] parameters):base()
		{
		}//Ctor

		public override string Message
		{
			get {return MESSAGE;}
		}

		public static int ExceptionID = 720;
	}//Class
}//Namespace
