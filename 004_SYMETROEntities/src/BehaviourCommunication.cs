/*
 * Lookup entry that adds nothing of its own; its row constructor hands the row to
 * ExtendedDataLookup.
 */
using System.Data;
namespace SYMETRO.Entities
{
	public class BehaviourCommunication : ExtendedDataLookup
    {
        public BehaviourCommunication(DataRow row)
            : base(row)
        {
        }

        public BehaviourCommunication()
        {           
        }
    }
}
