using System.Data;
using System.Collections;


namespace SYMETRO.Entities
{
	/// <summary>
	/// This class is a collection of <see cref="GroupSessionMark"/> objects.
	/// </summary>
	/// <seealso cref="GroupSessionMark"/>
	public class GroupSessionMarkCollection : CollectionBase
	{
		/// <summary>
		/// Creates an instance of the <see cref="GroupSessionMarkCollection"/> class.
		/// </summary>
		public GroupSessionMarkCollection()
		{
			// EMPTY
		}

		/// <summary>
		/// Populates this collection from the <see cref="DataTable"/> passed.
		/// </summary>
		/// <param name="data">An instance of <see cref="DataTable"/> that matches the fields in the
		/// <see cref="GroupSessionMarkCollection"/> collection.</param>
		/// <param name="informationDomain">Which information domain (School Suite or current School SYMETRO system).</param>
		public void Populate(DataTable data, InformationDomainEnum informationDomain)
		{
			// A null table leaves the collection unchanged instead of throwing, unlike
			// GroupMarkAnalysiss.
			if ( data != null )
			{
				// Rows are appended after existing items; nothing is cleared first.
				foreach ( DataRow row in data.Rows )
				{
					GroupSessionMark mark = new GroupSessionMark(row, informationDomain);
					InnerList.Add(mark);
				}
			}
		}

		/// <summary>
		/// Indexer for accessing members of this collection.
		/// </summary>
		public GroupSessionMark this[int index]
		{
			get { return (GroupSessionMark)InnerList[index]; }
		}
	}
}
