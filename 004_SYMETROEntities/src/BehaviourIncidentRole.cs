/*
 * Lookup entry for a behaviour incident role. Its row constructor passes the row to the
 * ExtendedDataLookup base and adds no fields.
 */
using System.Data;

namespace SYMETRO.Entities
{
    /// <summary>
    /// Summary description for BehaviourIncidentRole.
    /// </summary>
    public class BehaviourIncidentRole : ExtendedDataLookup
    {
        public BehaviourIncidentRole(DataRow row)
            : base(row)
        {
        }

        public BehaviourIncidentRole()
        {
        }

   }
}
