namespace SYMETRO.Entities
{
	/// <summary>
	/// An attribute that holds a collection of linked entities, such as the user groups of a
	/// detention type.
	/// </summary>
	public class EntityCollectionAttribute : AbstractAttribute
	{
		private AbstractCollectionReference validValues;

		public EntityCollectionAttribute(InformationDomainEnum informationDomain, AbstractCollectionReference validValues)
			: base(informationDomain)
		{
			this.validValues = validValues;
		}

		/// <summary>
		/// The collection of entities the linked collection may be chosen from.
		/// </summary>
		public object ValidValues
		{
			get { return validValues(); }
		}
	}
}
