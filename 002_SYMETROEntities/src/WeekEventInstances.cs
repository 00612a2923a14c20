using System;
using System.Collections;
using System.Data;
namespace SYMETRO.Entities
{
	/// <summary>
	/// Wrapper for weekEventInstance
	/// </summary>
	public class WeekEventInstances: CollectionBase
	{
		private InformationDomainEnum informationDomain;
		public WeekEventInstances(InformationDomainEnum informationDomain)
		{
			this.informationDomain = informationDomain;
		}
		/// <summary>
		/// Populate the list
		/// </summary>
		/// <param name="data"></param>
		public void Populate(DataTable data) 
		{
			// A null table throws; an empty table adds nothing.
			if (data == null) 
			{
				throw new ArgumentNullException("data");
			}
			foreach (DataRow dr in data.Rows) 
			{
				// Populate appends, so calling it twice duplicates rows. Adding through InnerList
				// bypasses CollectionBase's insert hooks.
				InnerList.Add(new WeekEventInstance(dr, informationDomain));
			}
		}
		/// <summary>
		/// Add a dummy entity so column headers can be displayed
		/// </summary>
		public void AddDummyEntity()
		{
			// The dummy has ID 0 and only an event start attribute.
			InnerList.Add(new WeekEventInstance(informationDomain));
		}

		/// <summary>
		/// indexer
		/// </summary>
		/// <param name="index">zero-based index of the member</param>
		/// <returns></returns>
		public WeekEventInstance this[int index]
		{
			get 
			{
				return (WeekEventInstance)InnerList[index];
			}
		}

	}
}
