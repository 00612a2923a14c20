/*
 * Collection of DetentionAttendance lookups; the table constructor adds one entry for each data
 * row, in row order.
 */
using System.Data;

using Database;

namespace SYMETRO.Entities
{
	public class DetentionAttendances : ExtendedDataLookups
	{
		public DetentionAttendances()
		{
		}

		public DetentionAttendances(DataTable table)
		{
			foreach (DataRow dataRow in table.Rows)
			{
				Add(new DetentionAttendance(dataRow));
			}
		}

    }
}
