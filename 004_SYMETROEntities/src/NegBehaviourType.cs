using System.Data;

namespace SYMETRO.Entities
{
	/// <summary>
	/// A behaviour type, with whether it counts as bullying (column is_bullying_type).
	/// </summary>
	public class NegBehaviourType : ExtendedDataLookup
	{
		private BoolAttribute isBullyingType = new BoolAttribute(InformationDomainEnum.Unknown);

		public NegBehaviourType(DataRow row) : base(row)
		{
			SqlBinding.BindAttribute(row, "is_bullying_type", isBullyingType);
			isBullyingType.ClearChangeFlag();
		}

		public BoolAttribute IsBullyingTypeAttribute
		{
			get { return isBullyingType; }
		}
	}
}
