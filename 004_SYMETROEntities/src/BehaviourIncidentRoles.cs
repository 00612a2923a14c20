/*
 * Collects incident roles as an ExtendedDataLookups list. The list is either empty or holds one
 * BehaviourIncidentRole built from each row of a table.
 */
using System.Data;

namespace SYMETRO.Entities
{
    public class BehaviourIncidentRoles :ExtendedDataLookups
    {
        public BehaviourIncidentRoles()
        {

        }

        public BehaviourIncidentRoles(DataTable table)
        {
            foreach (DataRow reference in table.Rows)
            {
                base.Add(new BehaviourIncidentRole(reference));
            }
        }
    }
}
