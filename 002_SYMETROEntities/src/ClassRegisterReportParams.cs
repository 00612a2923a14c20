/*
 * Report parameters for a class register, adding two flags to the shared ATWReportParams set.
 */
namespace SYMETRO.Entities
{
	public class ClassRegisterReportParams : ATWReportParams
	{
		private BoolAttribute _showTotals;
		private BoolAttribute _countAEA;

		public ClassRegisterReportParams(InformationDomainEnum informationDomain) : base(informationDomain)
		{
		}

		public bool ShowTotals
		{
			get { return this._showTotals.Value; }
			set { this._showTotals.Value = value; }
		}

		public bool CountAEA
		{
			get { return this._countAEA.Value; }
			set { this._countAEA.Value = value; }
		}

		public BoolAttribute ShowTotalsAttribute
		{
			get 
			{
				return this._showTotals;
			}
		}

		public BoolAttribute CountAEAAttribute
		{
			get 
			{
				return this._countAEA;
			}
		}

		/// <summary>
		/// The constructor body is empty, so these fields are only assigned here; calling the base
		/// first keeps the inherited attributes in place before the two flags are added, each
		/// constructed with false as its second argument.
		/// </summary>
		protected override void createAttributes(InformationDomainEnum informationDomain)
		{
			base.createAttributes(informationDomain);
			this._showTotals = new BoolAttribute(informationDomain,false);
			this._countAEA = new BoolAttribute(informationDomain,false);
		}
	}
}
