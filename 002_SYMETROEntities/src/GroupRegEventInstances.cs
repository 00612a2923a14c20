using System;
using System.Data;
using System.Collections;


namespace SYMETRO.Entities
{
	/// <summary>
	/// This class is a collection of <see cref="GroupRegEventInstance"/> objects.
	/// </summary>
	/// <seealso cref="GroupRegEventInstance"/>
	/// <seealso cref="RegisterEventManager"/>
	public class GroupRegEventInstances : CollectionBase
	{
		/// <summary>
		/// Creates an instance of the <see cref="GroupRegEventInstances"/> class.
		/// </summary>
		public GroupRegEventInstances()
		{
			// EMPTY
		}

		/// <summary>
		/// Populates this collection from the <see cref="DataTable"/> passed.
		/// </summary>
		/// <param name="data">An instance of <see cref="DataTable"/> that matches the fields in the
		/// <see cref="GroupRegEventInstances"/> collection.</param>
		/// <param name="informationDomain">Which information domain (School Suite or current School SYMETRO system).</param>
		public void Populate(DataTable data, InformationDomainEnum informationDomain)
		{
			// Check parameter
			if (data == null)
			{
				// A null table throws rather than leaving the collection empty.
				throw new ArgumentNullException("data");
			}

			// Items are appended after any already present, so repeated calls accumulate rows.
			foreach ( DataRow row in data.Rows )
			{
				GroupRegEventInstance regEventInstance = new GroupRegEventInstance( row , informationDomain );
				InnerList.Add( regEventInstance );
			}
		}

		/// <summary>
		/// Indexer for accessing members of this collection.
		/// </summary>
		public GroupRegEventInstance this[int index]
		{
			get { return (GroupRegEventInstance)InnerList[index]; }
		}
	}
}
