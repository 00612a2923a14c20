using SYMETRO.Entities;

namespace SYMETRO.Processes.DinnerMoney
{
	/// <summary>
	/// SQL Server's arithmetic overflow (error 8115), raised when a meal total no longer fits its
	/// column.
	/// </summary>
	public class DataBaseExceptionArithmeticOverflow : DatabaseException
	{
		public static int ExceptionID = 8115;

		private readonly string message;

		public DataBaseExceptionArithmeticOverflow(string[] parameters)
		{
			message = parameters[0];
		}

		public override string Message
		{
			get { return message; }
		}
	}
}
