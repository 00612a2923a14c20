/*
 * A collection of SubCode entries, either empty or built from an array of rows. Each row is added
 * through IIDCodeDescriptionEntityCollection, in array order.
 */
using System.Data;

namespace SYMETRO.Entities
{
	/// <summary>
	/// Summary description for SubCodes.
	/// </summary>
	public class SubCodes : AbstractCollection
	{
		public SubCodes()
		{
		}

		public SubCodes(DataRow[] rows)
		{
			for (int i=0; i<rows.Length; i++)
			{
				((IIDCodeDescriptionEntityCollection)this).Add(new SubCode(rows[i]));
			}
		}
	}
}
