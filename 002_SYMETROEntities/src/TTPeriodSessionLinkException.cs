/*
 * Exception whose Message always says that periods map to sessions differently across days in the
 * date range; constructor parameters are ignored.
 */
namespace SYMETRO.Entities
{
	public class TTPeriodSessionLinkException : DatabaseException
	{
		private const string MESSAGE =
			"The mapping of periods to sessions is not the same on all days " +
			"during the selected date range.";

		public TTPeriodSessionLinkException(string[] parameters):base()
		{
		}//Ctor


		public override string Message
		{
			get {return MESSAGE;}
		}


		public static int ExceptionID = 722;
	}//Class
}//Namespace
