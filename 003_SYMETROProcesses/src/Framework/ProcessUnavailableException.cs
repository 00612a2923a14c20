using System;

namespace SYMETRO.Processes
{
	/// <summary>
	/// Raised when the signed-in user may not use a process.
	/// </summary>
	public class ProcessUnavailableException : Exception
	{
		public ProcessUnavailableException(string message) : base(message)
		{
		}
	}
}
