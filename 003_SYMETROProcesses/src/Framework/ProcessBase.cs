namespace SYMETRO.Processes
{
	/// <summary>
	/// Base of the processes: each method that reaches the database names its stored procedure
	/// with [DatabaseCommand] and builds its command with createDatabaseCommandFromAttribute.
	/// </summary>
	public abstract class ProcessBase : DatabaseCommandCreator
	{
	}
}
