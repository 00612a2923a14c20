namespace SYMETRO.Entities
{
	/// <summary>
	/// An entity that documents can be linked to.
	/// </summary>
	public interface IDocumentLinkedEntity
	{
		int ID { get; }

		DocumentLinkedEntityType EntityType { get; }

		Document CreateNewDocument();
	}
}
