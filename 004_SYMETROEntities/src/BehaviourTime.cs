/*
 * Lookup entity for a behaviour time, plus a list that builds one entry per DataTable row through
 * the ExtendedDataLookup base classes.
 */
using System.Data;

namespace SYMETRO.Entities
{
    public class BehaviourTime : ExtendedDataLookup
    {
        public BehaviourTime() : base() { }
        public BehaviourTime(DataRow row) : base(row) { }
    }

    public class BehaviourTimes : ExtendedDataLookups
    {
        public BehaviourTimes()
            : base()
        { }
        public BehaviourTimes(DataTable table)
        {
            foreach (DataRow row in table.Rows) this.Add(new BehaviourTime(row));
        }
    }
}
