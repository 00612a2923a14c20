/*
 * Database exception with a public static ExceptionID whose Message override returns one fixed
 * text about finding no attendance year; constructor parameters are ignored.
 */
namespace SYMETRO.Entities
{
	/// <summary>
	/// Summary description for AttendanceYearNotFoundException.
	/// </summary>
	public class AttendanceYearNotFoundException : DatabaseException
	{			
		public static int ExceptionID = 708;
		private const string message = "No attendance year could be found for the specified date(s). "; 
	

		public AttendanceYearNotFoundException(string[] parameters):base()
		{
			
		}


		public override string Message
		{    
			get
			{
				return AttendanceYearNotFoundException.message;
			}
		}		
	}
}
