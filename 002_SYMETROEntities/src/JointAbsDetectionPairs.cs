namespace SYMETRO.Entities
{
	using System;
	using System.Data;
	using System.Collections;

	/// <summary>
	///		Encapsulates a Collection of Joint Abs Detection pairs
	/// </summary>
	public class JointAbsDetectionPairs : AbstractCollection
	{
		#region Constructor

		/// <summary>
		/// Constructor for the JointAbsDetectionPairs class.
		/// </summary>
		public JointAbsDetectionPairs()
		{
		}

		/// <summary>
		/// Instantiates a JointAbsDetectionPairs instance and
		/// populates it from the DataTable.
		/// </summary>
		/// <param name="data">The DataTable containing the joint absence detection pairs data.</param>
		/// <param name="informationDomain">The InformationDomain under which this instance is created.</param>
		/// <exception cref="System.ArgumentNullException"/>
		public JointAbsDetectionPairs(DataTable data, InformationDomainEnum informationDomain)
		{
			if (data == null)
			{
				throw new System.ArgumentNullException("data");
			}

			// An empty table gives an empty collection, and rows are added in table order.
			foreach (DataRow row in data.Rows)
			{
				InnerList.Add(new JointAbsDetectionPair(row, informationDomain));
			}
		}
		#endregion


		#region Indexer

		/// <summary>
		/// Indexer for a given index
		/// </summary>
		/// <value>A reference to the JointAbsDetectionPair instance at the given index.</value>
		public JointAbsDetectionPair this[int index]
		{
			get
			{
				return ((JointAbsDetectionPair)InnerList[index]);
			}
		}
		#endregion

		// returns an ArrayList of the pairs for the given follower and leader

		public ArrayList GetSessionDetails(int personId, int leaderId)
		{
			// Both ids must match. personId is checked against FollowerId and leaderId against
			// LeaderId, so swapping the arguments gives a different result. Returns an empty list,
			// never null, when nothing matches.
			ArrayList arrayList = new ArrayList();
			foreach (JointAbsDetectionPair studentPair in InnerList)
			{
				if (studentPair.LeaderId == leaderId && studentPair.FollowerId == personId)
				{
					arrayList.Add(studentPair);
				}
			}
			return arrayList;
		}

		/// <summary>
		/// Returns the pairs led by personId, skipping rows whose FollowerId is 0. The result is a
		/// new collection, empty rather than null when none match.
		/// </summary>
		public JointAbsDetectionPairs GetJointAbsDetectionMatches(int personId)
		{
			JointAbsDetectionPairs jointAbsDetectionPairs = new JointAbsDetectionPairs();
			foreach (JointAbsDetectionPair studentPair in InnerList)
			{
				if (studentPair.LeaderId == personId && studentPair.FollowerId != 0)
				{
					jointAbsDetectionPairs.Add(studentPair);
				}
			}
			return jointAbsDetectionPairs;
		}
	}
}
