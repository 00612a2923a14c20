using System.Data;

namespace SYMETRO.Entities
{
	/// <summary>
	/// A place a behaviour event can happen in.
	/// </summary>
	public class EventLocation : ExtendedDataLookup
	{
		public EventLocation(DataRow row) : base(row)
		{
		}
	}
}
