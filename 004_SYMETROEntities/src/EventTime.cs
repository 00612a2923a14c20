using System.Data;

namespace SYMETRO.Entities
{
	/// <summary>
	/// A time of day a behaviour event can happen at.
	/// </summary>
	public class EventTime : ExtendedDataLookup
	{
		public EventTime(DataRow row) : base(row)
		{
		}
	}
}
