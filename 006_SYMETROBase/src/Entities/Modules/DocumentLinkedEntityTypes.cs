namespace SYMETRO.Entities
{
	/// <summary>
	/// The kinds of entity that documents can be linked to.
	/// </summary>
	public class DocumentLinkedEntityTypes : ExtendedDataLookups
	{
		/// <summary>
		/// The kind with this code, or null.
		/// </summary>
		public DocumentLinkedEntityType GetEntityType(string code)
		{
			return ItemByCode(code) as DocumentLinkedEntityType;
		}
	}
}
