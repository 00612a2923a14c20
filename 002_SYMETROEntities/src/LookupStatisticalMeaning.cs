/*
 * Defines a statistical meaning lookup entry and a collection that adds one entry per row of a
 * given table, handing each row to the extended data lookup base constructor.
 */
namespace SYMETRO.Entities
{
	using System.Data;

	public class StatisticalMeaning : ExtendedDataLookup
	{
		#region Constructors
		public StatisticalMeaning(DataRow row) : base(row) {}
		public StatisticalMeaning() : base() {}
		#endregion Constructors
	}

	public class StatisticalMeanings : ExtendedDataLookups
	{
		#region Constructors
		public StatisticalMeanings() : base() {}
		public StatisticalMeanings(DataTable table) 
		{
			foreach(DataRow row in table.Rows) 
			{
				Add(new StatisticalMeaning(row));
			}
		}
		#endregion Constructors	
	}
}
