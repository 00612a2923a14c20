using System.Data;

namespace SYMETRO.Entities
{
	/// <summary>
	/// A year group, from a row with id, code, description and active.
	/// </summary>
	public class YearGroup : ExtendedDataLookup
	{
		public YearGroup(DataRow row) : base(row)
		{
		}
	}
}
