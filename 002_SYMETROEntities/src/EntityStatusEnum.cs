namespace SYMETRO.Entities
{
	/// <summary>
	/// Where an entity stands against the database: loaded and unchanged, new, changed since it
	/// was loaded, or just retrieved.
	/// </summary>
	public enum EntityStatusEnum
	{
		UNCHANGED,
		NEW,
		CHANGED,
		EntityRetrieved
	}
}
