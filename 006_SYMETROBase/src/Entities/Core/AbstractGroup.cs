using System.Data;

namespace SYMETRO.Entities
{
	/// <summary>
	/// Base of the groups pupils or staff belong to: a base group of a given type with its ID,
	/// code, description and short name.
	/// </summary>
	public class AbstractGroup : IIDCodeDescriptionEntity
	{
		private BaseGroupType baseGroupType;
		protected IntegerAttribute baseGroupID = new IntegerAttribute(InformationDomainEnum.Unknown);
		protected StringAttribute code = new StringAttribute(InformationDomainEnum.Unknown);
		protected StringAttribute description = new StringAttribute(InformationDomainEnum.Unknown);
		protected StringAttribute shortName = new StringAttribute(InformationDomainEnum.Unknown);

		public AbstractGroup(BaseGroupTypeEnum baseGroupTypeE)
		{
			baseGroupType = new BaseGroupType(baseGroupTypeE);
		}

		public AbstractGroup(BaseGroupType type, DataRow row)
		{
			PopulateWithRow(type, row);
		}

		/// <summary>
		/// Takes the group type and binds the columns BaseGroupID, Code, Description and
		/// ShortName.
		/// </summary>
		public void PopulateWithRow(BaseGroupType type, DataRow row)
		{
			baseGroupType = type;
			SqlBinding.BindAttribute(row, "BaseGroupID", baseGroupID);
			SqlBinding.BindAttribute(row, "Code", code);
			SqlBinding.BindAttribute(row, "Description", description);
			SqlBinding.BindAttribute(row, "ShortName", shortName);
			AbstractAttribute.ClearChangeFlags(this);
		}

		public BaseGroupType BaseGroupType
		{
			get { return baseGroupType; }
		}

		public int BaseGroupID
		{
			get { return baseGroupID.Value; }
		}

		/// <summary>
		/// The base group ID.
		/// </summary>
		public int ID
		{
			get { return baseGroupID.Value; }
		}

		public string Code
		{
			get { return code.Value; }
		}

		public string Description
		{
			get { return description.Value; }
			set { description.Value = value; }
		}

		public string ShortName
		{
			get { return shortName.Value; }
		}

		public IntegerAttribute BaseGroupIDAttribute
		{
			get { return baseGroupID; }
		}

		public StringAttribute CodeAttribute
		{
			get { return code; }
		}
	}
}
