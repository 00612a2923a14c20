using System.Data;
using System.Collections;


namespace SYMETRO.Entities
{
	/// <summary>
	/// This class is a Summary detail collection of <see cref="GroupSessionSummaryDetail"/> mark analysis.
	/// </summary>
	/// <seealso cref="GroupSessionSummaryDetail"/>
	public class GroupSessionSummaryDetailCollection : CollectionBase
	{
		/// <summary>
		/// Creates an instance of the <see cref="GroupSessionSummaryDetailCollection"/> class.
		/// </summary>
		public GroupSessionSummaryDetailCollection()
		{
			// EMPTY
		}

		/// <summary>
		/// Populates this collection from the <see cref="DataTable"/> passed.
		/// </summary>
		/// <param name="data">An instance of <see cref="DataTable"/> that matches the fields in a
		/// <see cref="GroupSessionSummaryDetail"/>.</param>
		/// <param name="informationDomain">Which information domain (School Suite or current School SYMETRO system).</param>
		public void Populate(DataTable data, InformationDomainEnum informationDomain)
		{
			// A null table is ignored and leaves the collection as it was.
			if ( data != null )
			{
				foreach ( DataRow row in data.Rows )
				{
					// Each row must also satisfy the GroupMarkAnalysis constructor, since the
					// detail class extends it.
					GroupSessionSummaryDetail summaryDetail = new GroupSessionSummaryDetail(row, informationDomain);
					InnerList.Add(summaryDetail);
				}
			}
		}

		/// <summary>
		/// Indexer to get members of this collection.
		/// </summary>
		public GroupSessionSummaryDetail this[int index]
		{
			get { return (GroupSessionSummaryDetail)InnerList[index]; }
		}
	}
}
