namespace SYMETRO.Entities
{
	/// <summary>
	/// An attribute that holds any object, such as a person summary.
	/// </summary>
	public class ObjectAttribute : AbstractAttribute
	{
		public ObjectAttribute(InformationDomainEnum informationDomain) : base(informationDomain)
		{
		}

		public ObjectAttribute(InformationDomainEnum informationDomain, bool required) : base(informationDomain)
		{
			Required = required;
		}

		public void Assign(ObjectAttribute attribute)
		{
			setValue(attribute.isNull ? null : attribute.value);
		}
	}
}
