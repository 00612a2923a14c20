using System.Collections;
using System;
using System.Data;

namespace SYMETRO.Entities
{
	/// <summary>
	/// Represents a collection of JointAbsDetectionLeader objects.
	/// </summary>
	public class JointAbsDetectionLeaders : AbstractCollection
	{
		/// <summary>
		/// Creates a joint absence detection leaders collection.
		/// Leaves it empty of data.
		/// </summary>
		public JointAbsDetectionLeaders(){}

		/// <summary>
		/// Creates and populates a joint absence detection leaders collection.
		/// </summary>
		/// <param name="data">
		/// Data collection of leaders.
		/// </param>
    /// <param name="informationDomain">
    /// The information domain.
    /// </param>
		public JointAbsDetectionLeaders(DataTable data, InformationDomainEnum informationDomain)
		{
			if (data == null)
			{
				throw new ArgumentNullException ("data");
			}

			foreach (DataRow row in data.Rows)
			{
				InnerList.Add (new JointAbsDetectionLeader(row, informationDomain));
			} // foreach (DataRow row in data.Rows)
		}

		/// <summary>
		/// Indexer for joint absent detection leaders collection.
		/// </summary>
		public JointAbsDetectionLeader this [int index]
		{
			get
			{
				return (JointAbsDetectionLeader)InnerList[index];
			}
		}

		/// <summary>
		/// Returns leader object from collection for given id if one exists.
		/// Returns null if leader does not.
		/// </summary>
		/// <param name="id">
		/// Unique ID of the leader.
		/// </param>
		/// <returns>
		/// Joint Absence Detection pair leader object.
		/// </returns>
		public JointAbsDetectionLeader getLeaderByID(int id)
		{
			foreach(JointAbsDetectionLeader jad in this.InnerList)
			{
				if(jad.ID == id)
				{
					return jad;
				}
			}

			return null;
		}

		/// <summary>
		/// Sort students by chosen name.
		/// </summary>
		public void Sort()
		{
			ArrayList sortCriteria = new ArrayList();
      
      sortCriteria.Add(AttendeeOrderComparer.OrderStudents.Name);
      
      AttendeeOrderComparer attendeeOrderComparer = new AttendeeOrderComparer(sortCriteria);

			this.InnerList.Sort(attendeeOrderComparer);
		}
	}
}
