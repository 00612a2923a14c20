/*
 * A lookup entity and its collection. The table constructor wraps each DataRow in a
 * ReasonForChange and adds it in row order; passing a null table throws when Rows is read.
 */
using System.Data;

namespace SYMETRO.Entities
{
    public class ReasonForChange : ExtendedDataLookup
    {
        public ReasonForChange(DataRow row) : base(row)
        { }
        public ReasonForChange():base ()
        { }
    }

	public class ReasonForChanges : ExtendedDataLookups
	{
        public ReasonForChanges()
        { }
		public ReasonForChanges(DataTable table)
		{
			foreach (DataRow row in table.Rows)
			{
				this.Add(new ReasonForChange(row));
			}
		}
    }
}
