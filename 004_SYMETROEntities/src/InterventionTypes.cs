/*
 * A typed list of intervention type lookups. Each data row, passed in as a row collection or a
 * whole table, becomes one InterventionType and is added through a strongly typed Add that
 * forwards to the ExtendedDataLookups base list.
 */
using System.Data;

 

namespace SYMETRO.Entities
{
    #region Intervention Type
    public class InterventionTypes : ExtendedDataLookups
    {
        #region constructors
        public InterventionTypes()
        {
        }

        //Constructor
        public InterventionTypes(DataRowCollection rows)
            : this()
        {
            Populate(rows);
        }
        public void Populate(DataRowCollection dataRows)
        {
            foreach (DataRow dataRow in dataRows)
            {
                Add(new InterventionType(dataRow));
            }
        }

        public void Populate(DataTable table)
        {
            foreach (DataRow dataRow in table.Rows)
            {
                Add(new InterventionType(dataRow));
            }
        }
        #endregion

        #region business logic

        public void Add(InterventionType instance)
        {
            base.Add(instance);
        }
        #endregion
    }
    #endregion
}
