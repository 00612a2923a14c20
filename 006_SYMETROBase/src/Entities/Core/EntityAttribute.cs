using System;

namespace SYMETRO.Entities
{
	/// <summary>
	/// An attribute that holds one entity out of the collection its ValidValuesDelegate returns.
	/// The database stores the entity's ID.
	/// </summary>
	public class EntityAttribute : AbstractAttribute
	{
		public event AbstractCollectionReference ValidValuesDelegate;

		public EntityAttribute() : base(InformationDomainEnum.Unknown)
		{
		}

		public EntityAttribute(AbstractCollectionReference validValues) : base(InformationDomainEnum.Unknown)
		{
			ValidValuesDelegate += validValues;
		}

		public EntityAttribute(InformationDomainEnum informationDomain, AbstractCollectionReference validValues)
			: base(informationDomain)
		{
			ValidValuesDelegate += validValues;
		}

		public EntityAttribute(InformationDomainEnum informationDomain, AbstractCollectionReference validValues, bool required)
			: base(informationDomain)
		{
			ValidValuesDelegate += validValues;
			Required = required;
		}

		/// <summary>
		/// The entity, or null while the attribute is null.
		/// </summary>
		public new IIDCodeDescriptionEntity Value
		{
			get { return (IIDCodeDescriptionEntity)base.Value; }
			set { setValue(value); }
		}

		/// <summary>
		/// The collection of entities this attribute may hold, or null when there is none.
		/// </summary>
		internal object ValidValues
		{
			get { return ValidValuesDelegate == null ? null : ValidValuesDelegate(); }
		}

		/// <summary>
		/// Binds a database ID: the entity with that ID in ValidValues, or null when none has it. A
		/// text that is no ID (such as a code's statistical description, which also binds as text)
		/// binds the entity with that description.
		/// </summary>
		internal override void bind(object databaseValue)
		{
			int id;
			string text = databaseValue as string;
			if (text != null && !int.TryParse(text, out id))
				setValue(AbstractCollection.Find(ValidValues, text));
			else
				setValue(AbstractCollection.Find(ValidValues, Convert.ToInt32(databaseValue)));
		}

		public void Assign(EntityAttribute attribute)
		{
			setValue(attribute.isNull ? null : attribute.value);
		}
	}
}
