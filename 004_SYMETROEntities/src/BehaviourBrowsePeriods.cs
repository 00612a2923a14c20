using System;
using System.Collections;
using System.Data;


namespace SYMETRO.Entities
{
    /// <summary>
    /// Holds browse periods in row order; there is no merging or time range tracking.
    /// </summary>
    public class BehaviourBrowsePeriods : CollectionBase
    {
        public void Populate(DataTable data, InformationDomainEnum informationDomain)
        {
            // A null table throws; an empty table adds nothing.
            if (data == null)
                throw new ArgumentNullException("data");
            foreach (DataRow row in data.Rows)
            {
                InnerList.Add(new BehaviourBrowsePeriod(row, informationDomain));
            }
        }

        /// <summary>
        /// Gets the item at index value in the collection
        /// </summary>
        /// <param name="index">The index of the item to get</param>
        public BehaviourBrowsePeriod this[int index]
        {
            get { return (BehaviourBrowsePeriod)this.InnerList[index]; }
        }
    }
}
