using System.Collections;
using System.Data;

namespace SYMETRO.Entities
{
	/// <summary>
	/// A list of event instances, such as the terms of an academic year.
	/// </summary>
	public class EventInstances : CollectionBase
	{
		public EventInstances()
		{
		}

		/// <summary>
		/// One event instance for each row of the table, in table order.
		/// </summary>
		public EventInstances(DataTable table)
		{
			foreach (DataRow row in table.Rows)
			{
				InnerList.Add(new EventInstance(row));
			}
		}

		public EventInstance this[int index]
		{
			get { return (EventInstance)InnerList[index]; }
		}

		public void Add(EventInstance eventInstance)
		{
			InnerList.Add(eventInstance);
		}

		public bool Contains(EventInstance eventInstance)
		{
			return InnerList.Contains(eventInstance);
		}

		public void Remove(EventInstance eventInstance)
		{
			InnerList.Remove(eventInstance);
		}
	}
}
