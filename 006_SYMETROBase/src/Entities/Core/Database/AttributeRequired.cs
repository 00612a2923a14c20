namespace Database
{
	/// <summary>
	/// The lower limits that make an attribute need a value (1: at least one, or one character)
	/// or accept none (0).
	/// </summary>
	public static class AttributeRequired
	{
		public const int MustAlwaysHaveValue = 1;
		public const int CanHaveValue = 0;
	}
}
