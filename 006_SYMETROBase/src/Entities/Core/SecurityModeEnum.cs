namespace SYMETRO.Entities
{
	/// <summary>
	/// The security mode the application runs in.
	/// </summary>
	public enum SecurityModeEnum
	{
		Normal
	}
}
