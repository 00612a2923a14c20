using System.Data;


namespace SYMETRO.Entities
{
	/// <summary>
	/// A list of physical meaning lookups
	/// </summary>
	public class PhysicalMeanings : ExtendedDataLookups
	{
		/// <summary>
		/// Default Constructor
		/// </summary>
		public PhysicalMeanings()
		{
		}

		/// <summary>
		/// Constructs the list from a DataTable
		/// </summary>
		/// <param name="table">A System.Data.DataTable containing the lookup data.</param>
		public PhysicalMeanings(DataTable table)
		{
			// A null table fails here with NullReferenceException. Rows are added in table order.
			foreach (DataRow row in table.Rows)
			{
				Add(new PhysicalMeaning(row));
			}
		}
	}
}
