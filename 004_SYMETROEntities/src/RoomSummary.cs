namespace SYMETRO.Entities
{
	/// <summary>
	/// A room, by ID, code and description.
	/// </summary>
	public class RoomSummary : ExtendedDataLookup
	{
	}
}
