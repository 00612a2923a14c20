using SYMETRO.Entities;

namespace SYMETRO.Entities 
{
	/// <summary>
	/// Raised when too few sessions are defined for the academic year.
	/// </summary>
	public class DatabaseExceptionSessionCount : DatabaseException
	{
		
		private const string message =
			"Less than 10 session have been defined for the academic year. ";

		public DatabaseExceptionSessionCount( string[] parameters ) {}

		
		/// <summary>
		/// The text is fixed and never depends on the constructor's parameters.
		/// </summary>
		public override string Message 
		{
			get
			{
				return message;
			}
		}
		public static int ExceptionID  = 709;
	}
}
