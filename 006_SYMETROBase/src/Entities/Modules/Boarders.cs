using System.Data;

namespace SYMETRO.Entities
{
	/// <summary>
	/// A list of boarding statuses, one for each row of a table.
	/// </summary>
	public class Boarders : ExtendedDataLookups
	{
		public Boarders(DataTable tableBoarders)
		{
			foreach (DataRow row in tableBoarders.Rows)
			{
				Add(new Boarder(row));
			}
		}
	}
}
