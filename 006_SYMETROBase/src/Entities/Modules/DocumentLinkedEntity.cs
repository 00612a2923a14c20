namespace SYMETRO.Entities
{
	/// <summary>
	/// A link from a document to an entity: the entity's ID and the code of its kind (PERSON,
	/// DETN, ...).
	/// </summary>
	public class DocumentLinkedEntity
	{
		private readonly int id;
		private readonly string entityTypeCode;

		public DocumentLinkedEntity(int id, string entityTypeCode)
		{
			this.id = id;
			this.entityTypeCode = entityTypeCode;
		}

		public int ID
		{
			get { return id; }
		}

		public string EntityTypeCode
		{
			get { return entityTypeCode; }
		}
	}
}
