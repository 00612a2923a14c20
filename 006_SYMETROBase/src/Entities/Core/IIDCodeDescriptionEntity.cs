namespace SYMETRO.Entities
{
	/// <summary>
	/// An entity with an ID, a code and a description.
	/// </summary>
	public interface IIDCodeDescriptionEntity
	{
		int ID { get; }

		string Code { get; }

		string Description { get; set; }
	}
}
