/*
 * Lookup entry whose row constructor only passes the row on to ExtendedDataLookup.
 */
using System.Data;
namespace SYMETRO.Entities
{
	public class BehaviourActivity : ExtendedDataLookup
    {
        public BehaviourActivity(DataRow row)
            : base(row)
        {
        }

        public BehaviourActivity()
        {           
        }
    }
}
