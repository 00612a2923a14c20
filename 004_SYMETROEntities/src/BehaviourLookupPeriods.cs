/*
 * Builds a read-only, typed list of lookup periods from a table, creating one
 * BehaviourLookupPeriod for each row.
 */
using System;
using System.Data;
using System.Collections;

namespace SYMETRO.Entities
{
    public class BehaviourLookupPeriods : ReadOnlyCollectionBase
    {
        /// <summary>
        /// Appends to the existing items, so calling it a second time adds the rows again; a null
        /// table throws ArgumentNullException.
        /// </summary>
        public void Populate(DataTable data, InformationDomainEnum informationDomain)
        {
            if (data == null)
            {
                throw new System.ArgumentNullException("data");
            }

            foreach (DataRow dr in data.Rows)
            {
                this.InnerList.Add(new BehaviourLookupPeriod(dr, informationDomain));
            }
        }

        public BehaviourLookupPeriod this[int index]
        {
            get { return (BehaviourLookupPeriod)this.InnerList[index]; }
        }
    }
}
