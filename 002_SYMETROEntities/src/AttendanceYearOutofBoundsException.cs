/*
 * Database exception whose Message override returns fixed text asking for a date range within a
 * single attendance year; constructor parameters are ignored, and ExceptionID is public static.
 */
namespace SYMETRO.Entities
{
	/// <summary>
	/// Summary description for AttendanceYearOutofBoundsException.
	/// </summary>
	public class AttendanceYearOutofBoundsException : DatabaseException
	{			
		public static int ExceptionID = 724;
		private const string message = "The selected date range do not fall in the same attendance year. \nPlease select a date range which falls in the same attendance year.";
	

		public AttendanceYearOutofBoundsException(string[] parameters):base()
		{
			
		}


		public override string Message
		{    
			get
			{
				return AttendanceYearOutofBoundsException.message;
			}
		}		
	}
}
