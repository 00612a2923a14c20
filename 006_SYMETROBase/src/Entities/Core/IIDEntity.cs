namespace SYMETRO.Entities
{
	/// <summary>
	/// An entity with an ID and a description.
	/// </summary>
	public interface IIDEntity
	{
		int ID { get; }

		string Description { get; }
	}
}
