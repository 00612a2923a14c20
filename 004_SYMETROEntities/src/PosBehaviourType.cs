using System.Data;

namespace SYMETRO.Entities
{
	/// <summary>
	/// An achievement type.
	/// </summary>
	public class PosBehaviourType : ExtendedDataLookup
	{
		public PosBehaviourType(DataRow row) : base(row)
		{
		}
	}
}
