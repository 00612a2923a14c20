using System;
using System.Data;
using System.Collections;


namespace SYMETRO.Entities
{
	/// <summary>
	/// A collection of <see cref="GroupMarkAnalysis"/> analyses.
	/// </summary>
	public class GroupMarkAnalysiss : CollectionBase
	{
		/// <summary>
		/// Creates a new instance of the <see cref="GroupMarkAnalysiss"/> class.
		/// </summary>
		public GroupMarkAnalysiss()
		{
			// EMPTY
		}

		/// <summary>
		/// Populates this collection with data from the <see cref="DataTable"/> passed.
		/// </summary>
		/// <param name="data">A <see cref="DataTable"/> containing records of what is expected in a <see cref="GroupMarkAnalysis"/>.</param>
		/// <param name="informationDomain">Which information domain (School Suite or current School SYMETRO system).</param>
		public void Populate(DataTable data, InformationDomainEnum informationDomain)
		{
			// A null table throws here, while GroupSessionMarkCollection and
			// GroupSessionSummaryDetailCollection silently ignore one.
			if (data == null)
			{
				throw new ArgumentNullException("data");
			}

            // Rows are appended in table order after any existing items; nothing is cleared, so
            // calling Populate twice holds every row twice.
            foreach (DataRow row in data.Rows)
            {
                GroupMarkAnalysis groupMarkAnalysis = new GroupMarkAnalysis(row, informationDomain);
                InnerList.Add(groupMarkAnalysis);
            }
        }

		/// <summary>
		/// Indexer to access members of this collection.
		/// </summary>
		public GroupMarkAnalysis this[int index]
		{
			get { return  (GroupMarkAnalysis)InnerList[index]; }
		}

		/// <summary>
		/// Used to see if the BaseGroupID exits in this Group Mark Analysis collection
		/// </summary>
		/// <param name="baseGroupId">
		/// The BaseGroupID to see if it exsits in this collection
		/// </param>
		/// <returns>
		/// True if the Base group id exsits false if it does not.
		/// </returns>
		public bool IDExists ( int baseGroupId )
		{
			// This is a linear scan that stops at the first match. Duplicate IDs are allowed, and
			// an empty collection returns false.
			foreach ( GroupMarkAnalysis groupMark in this )
			{
				if ( groupMark.BaseGroupID == baseGroupId )
				{
					return true;
				}
			}
			
			return false;
		}
	}
}
