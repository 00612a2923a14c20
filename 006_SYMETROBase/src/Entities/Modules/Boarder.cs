using System.Data;

namespace SYMETRO.Entities
{
	/// <summary>
	/// A boarding status a pupil can have, from a row with id, code, description and active.
	/// </summary>
	public class Boarder : ExtendedDataLookup
	{
		public Boarder(DataRow row) : base(row)
		{
		}
	}
}
