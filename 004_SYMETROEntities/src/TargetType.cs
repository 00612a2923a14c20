/*
 * Lookup entry for a target type, built from a DataRow or empty, with all behaviour left to
 * ExtendedDataLookup.
 */
using System.Data;

namespace SYMETRO.Entities
{
	public class TargetType : SYMETRO.Entities.ExtendedDataLookup
	{
		public TargetType(DataRow row) : base(row)
		{
		}
		public TargetType()  : base()
		{
		}

	}
}
