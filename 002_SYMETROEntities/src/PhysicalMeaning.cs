using System.Data;


namespace SYMETRO.Entities
{
	/// <summary>
	/// A physical meaning lookup
	/// </summary>
	public class PhysicalMeaning : ExtendedDataLookup
	{
		/// <summary>
		/// Constructs a PhysicalMeaning from a System.Data.DataRow
		/// </summary>
		/// <param name="row">A System.Data.DataRow containing the lookup data.</param>
		public PhysicalMeaning(DataRow row) : base(row)
		{
		}

		/// <summary>
		/// Default Constructor
		/// </summary>
		public PhysicalMeaning()
		{
		}
	}
}
