namespace SYMETRO.Entities
{
	/// <summary>
	/// How much of an entity has been read from the database.
	/// </summary>
	public enum EntityLoadLevelEnum
	{
		NotLoaded, Full, Further, FullyLoaded
	}
}
