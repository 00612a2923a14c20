/*
 * Defines a special purpose lookup entry and a collection that adds one entry per row of a given
 * table, handing each row to the extended data lookup base constructor.
 */
namespace SYMETRO.Entities
{
	using System.Data;

	public class SpecialPurpose : ExtendedDataLookup
	{
		#region Constructors
		public SpecialPurpose(DataRow row) : base(row) {}
		public SpecialPurpose() : base() {}
		#endregion Constructors
	}

	public class SpecialPurposes : ExtendedDataLookups
	{
		#region Constructors
		public SpecialPurposes() : base() {}
		public SpecialPurposes(DataTable table) 
		{
			foreach(DataRow row in table.Rows) 
			{
				Add(new SpecialPurpose(row));
			}
		}
		#endregion Constructors	
	}
}
