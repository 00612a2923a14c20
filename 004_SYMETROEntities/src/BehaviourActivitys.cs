using System.Data;

namespace SYMETRO.Entities
{
	/// <summary>
	/// Holds a collection of Behaviour Activitys
	/// </summary>
	public class BehaviourActivitys : ExtendedDataLookups
	{
		/// <summary>
		/// Create an instance of the class
		/// </summary>
		public BehaviourActivitys() 
		{		
				
		}

		/// <summary>
		/// Create an instance of the class from a data table
		/// </summary>
		/// <param name="table">The table holding the data</param>	
		public BehaviourActivitys(DataTable table)
		{
			// A null table throws here; an empty table leaves the collection empty. Rows are added
			// in table order.
			foreach (DataRow row in table.Rows)
			{
				Add(new BehaviourActivity(row));
			}
		}
     }
}
