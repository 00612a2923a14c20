/*
 * List attribute of UnauthorisedAbsenceAlert items. Populate empties the underlying list and then
 * adds one alert per table row, in row order. createEmptyList returns a fresh ArrayList for the
 * base class.
 */
namespace SYMETRO.Entities
{
	using System.Data;
	using System.Collections;
	
	/// <summary>
	/// Unauthorised Absence Alerts Entity
	/// </summary>
	public class UnauthorisedAbsenceAlerts : ListAttribute	
	{
		public UnauthorisedAbsenceAlerts() : base(default(InformationDomainEnum))
		{
		}
		public void Populate(DataTable dataTable)
		{
			
			base.Value.Clear();
			foreach (DataRow row in dataTable.Rows)
			{
				UnauthorisedAbsenceAlert unauthorisedAbsenceAlert = new UnauthorisedAbsenceAlert(row, dataTable.Columns);
			
				this.Add(unauthorisedAbsenceAlert);
				
			}
		}
		public void Add(UnauthorisedAbsenceAlert unauthorisedAbsenceAlert)
		{
			base.Value.Add(unauthorisedAbsenceAlert);
		}

		protected override IList createEmptyList()
		{
			
			return new ArrayList();
		}

	}
}
