using System.Data;

namespace SYMETRO.Entities
{
    /// <summary>
    /// Lookup collection of roles, one per data table row.
    /// </summary>
    public class BehaviourRoles: ExtendedDataLookups
    {
        public BehaviourRoles()
        {

        }

        public BehaviourRoles(DataTable table)
        {
            foreach (DataRow reference in table.Rows)
            {
                // Rows are added in table order with no duplicate check.
                base.Add(new BehaviourRole(reference));
            }
        }
    }
}
