using System.Collections;

namespace SYMETRO.Entities
{
	/// <summary>
	/// The entities a new document is linked to: a given entity and the entity the document is
	/// made for.
	/// </summary>
	public class DocumentLinkedEntitys
	{
		private readonly DocumentLinkedEntity entity;
		private readonly IDocumentLinkedEntity owner;

		public DocumentLinkedEntitys(DocumentLinkedEntity entity, IDocumentLinkedEntity owner)
		{
			this.entity = entity;
			this.owner = owner;
		}

		/// <summary>
		/// The given entity, then the owner with the ID and kind it has when enumerated, so an
		/// owner saved after the document was made is linked by its saved ID.
		/// </summary>
		public IEnumerator GetEnumerator()
		{
			yield return entity;
			yield return new DocumentLinkedEntity(owner.ID, owner.EntityType.Code);
		}
	}
}
