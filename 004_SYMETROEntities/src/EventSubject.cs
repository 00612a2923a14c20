using System.Data;

namespace SYMETRO.Entities
{
	/// <summary>
	/// A subject or activity an achievement event can be recorded in.
	/// </summary>
	public class EventSubject : ExtendedDataLookup
	{
		public EventSubject(DataRow row) : base(row)
		{
		}
	}
}
