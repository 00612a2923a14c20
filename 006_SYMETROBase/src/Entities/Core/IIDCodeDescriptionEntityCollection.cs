namespace SYMETRO.Entities
{
	/// <summary>
	/// A collection of entities with an ID, a code and a description.
	/// </summary>
	public interface IIDCodeDescriptionEntityCollection
	{
		void Add(IIDCodeDescriptionEntity entity);

		void Remove(IIDCodeDescriptionEntity entity);
	}
}
