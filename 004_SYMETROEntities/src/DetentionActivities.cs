/*
 * Collection of DetentionActivity lookups; the table constructor adds one entry for each data row,
 * in row order.
 */
using System.Data;

using Database;

namespace SYMETRO.Entities
{
	public class DetentionActivities : ExtendedDataLookups
	{
		public DetentionActivities()
		{
		}

		public DetentionActivities(DataTable table)
		{
			foreach (DataRow dataRow in table.Rows)
			{
				Add(new DetentionActivity(dataRow));
			}
		}

    }
}
