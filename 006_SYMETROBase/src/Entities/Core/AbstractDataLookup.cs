/*
 * A lookup entity keeps its ID, code, description and active flag in attribute objects: the plain
 * properties read and write values through them, and IDAttribute and its siblings hand out the
 * objects themselves for binding or checks.
 */
namespace SYMETRO.Entities
{
	/// <summary>
	/// A lookup entity: ID, code, description and whether it is active.
	/// </summary>
	public class AbstractDataLookup : IIDCodeDescriptionEntity, IIDCodeDescriptionInactiveEntity
	{
		/// <summary>
		/// Kept as fields because AttributesCollection finds an entity's attributes by walking its
		/// instance fields, naming them id, code, description and active.
		/// </summary>
		protected IntegerAttribute id = new IntegerAttribute(InformationDomainEnum.Unknown);
		protected StringAttribute code = new StringAttribute(InformationDomainEnum.Unknown);
		protected StringAttribute description = new StringAttribute(InformationDomainEnum.Unknown);
		protected BoolAttribute active = new BoolAttribute(InformationDomainEnum.Unknown);

		public int ID
		{
			get { return id.Value; }
			set { id.Value = value; }
		}

		public string Code
		{
			get { return code.Value; }
			set { code.Value = value; }
		}

		public string Description
		{
			get { return description.Value; }
			set { description.Value = value; }
		}

		public bool Active
		{
			// Reads false while the attribute is null.
			get { return active.Value; }
			set { active.Value = value; }
		}

		public IntegerAttribute IDAttribute
		{
			get { return id; }
		}

		public StringAttribute CodeAttribute
		{
			get { return code; }
		}

		public StringAttribute DescriptionAttribute
		{
			get { return description; }
		}

		public BoolAttribute ActiveAttribute
		{
			get { return active; }
		}

		/// <summary>
		/// The description, as lists and messages show the entity.
		/// </summary>
		public override string ToString()
		{
			return Description;
		}
	}
}
