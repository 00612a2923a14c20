/*
 * Lookup entry built from a data row by ExtendedDataLookup, or left empty.
 */
using System.Data;
using Database;

namespace SYMETRO.Entities
{
	public class DetentionFrequency : ExtendedDataLookup
	{
		public DetentionFrequency(DataRow row): base(row)
		{
		}

		public DetentionFrequency()
		{
			
		}
	}
}
