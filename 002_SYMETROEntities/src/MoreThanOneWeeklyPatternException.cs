using SYMETRO.Entities;

namespace SYMETRO.Entities
{
	/// <summary>
	/// An exception that indicates more than one weekly pattern has been found for the academic year.
	/// </summary>
	public class MoreThanOneWeeklyPatternException : DatabaseException
	{
		private const string message = "More than one weekly pattern has been found for the academic year. ";

		public MoreThanOneWeeklyPatternException(string[] parameters)
		{
		}

		/// <summary>
		/// Every instance returns this same fixed text.
		/// </summary>
		public override string Message
		{
			get 
			{
				return message;
			}
		}
		/// <summary>
		/// Static, so one value is shared by every instance.
		/// </summary>
		public static int ExceptionID = 707;
	}

}
