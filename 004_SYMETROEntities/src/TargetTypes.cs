/*
 * Collection of target types, filled with one TargetType per row when built from a table.
 */
using System.Data;

namespace SYMETRO.Entities
{
	public class TargetTypes : ExtendedDataLookups
	{
        public TargetTypes()
        { }
        public TargetTypes(DataTable table)
		{
			foreach(DataRow dataRow in table.Rows)
			{
				base.Add(new TargetType(dataRow));
			}
		}
	}
}
