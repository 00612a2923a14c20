/*
 * A thin ExtendedDataLookup subclass that builds a role either from a data row or empty.
 */
using System.Data;

namespace SYMETRO.Entities
{
    public class BehaviourRole : ExtendedDataLookup
    {

        public BehaviourRole(DataRow row)
            : base(row)
        {

        }

        public BehaviourRole()
            : base()
        {

        }
    }
}
