/*
 * Collection of DetentionFrequency lookups; the table constructor adds one entry for each data
 * row, in row order.
 */
using System.Data;

using Database;

namespace SYMETRO.Entities
{
	public class DetentionFrequencies : ExtendedDataLookups
	{
		public DetentionFrequencies()
		{
		}

		public DetentionFrequencies(DataTable table)
		{
			foreach (DataRow dataRow in table.Rows)
			{
				Add(new DetentionFrequency(dataRow));
			}
		}

    }
}
