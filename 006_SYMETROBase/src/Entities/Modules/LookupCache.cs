namespace SYMETRO.Entities
{
	/// <summary>
	/// The general lookups; Initialised tells whether they have been loaded.
	/// </summary>
	public static partial class LookupCache
	{
		public static bool Initialised { get; private set; }
	}
}
