using System.Data;

namespace SYMETRO.Entities
{
	/// <summary>
	/// Holds a collection of Behaviour Communications
	/// </summary>
	public class BehaviourCommunications : ExtendedDataLookups
	{
		/// <summary>
		/// Create an instance of the class
		/// </summary>
		public BehaviourCommunications() 
		{		
				
		}

		/// <summary>
		/// Create an instance of the class from a data table
		/// </summary>
		/// <param name="table">The table holding the data</param>	
		public BehaviourCommunications(DataTable table)
		{
			// A null table throws; an empty table leaves the collection empty.
			foreach (DataRow row in table.Rows)
			{
				Add(new BehaviourCommunication(row));
			}
		}
     }
}
