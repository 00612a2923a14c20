// Stand-in for SQL Server (the school's database host), used because no SQL Server runs here.
using System;

namespace SqlServerStandIn
{
	/// <summary>An error to send to the client as an ERROR token, with SQL Server's number and class.</summary>
	internal class ServerError : Exception
	{
		public readonly int Number;
		public readonly byte Class, State;
		public readonly string Procedure;

		public ServerError(int number, byte cls, string message, byte state = 1, string procedure = "")
			: base(message)
		{
			Number = number; Class = cls; State = state; Procedure = procedure;
		}
	}
}
