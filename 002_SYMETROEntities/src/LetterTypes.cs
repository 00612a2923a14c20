/*
 * Builds a lookup collection of LetterType entries, either empty or with one entry per DataTable
 * row, in row order.
 */
using System.Data;

namespace SYMETRO.Entities
{
	/// <summary>
	/// Summary description for LetterTypes.
	/// </summary>
    public class LetterTypes : ExtendedDataLookups
    {
        public LetterTypes() : base()
        { }

        public LetterTypes(DataTable table)
            : base()
        {
            foreach (DataRow row in table.Rows)
                this.Add(new LetterType(row));
        }
    }
}
