using System.Data;

namespace SYMETRO.Entities
{
	/// <summary>
	/// A status a behaviour event can have.
	/// </summary>
	public class EventStatus : ExtendedDataLookup
	{
		public EventStatus(DataRow row) : base(row)
		{
		}
	}
}
