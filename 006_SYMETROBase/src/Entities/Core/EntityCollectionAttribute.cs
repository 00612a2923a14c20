namespace SYMETRO.Entities
{
	/// <summary>
	/// An attribute that holds a collection of linked entities, such as the user groups of a
	/// detention type.
	/// </summary>
	public class EntityCollectionAttribute : AbstractAttribute
	{
		public EntityCollectionAttribute(InformationDomainEnum informationDomain, AbstractCollectionReference validValues)
			: base(informationDomain)
		{
		}
	}
}
