using System;
using System.Data;
using System.Collections;

namespace SYMETRO.Entities
{
	/// <summary>
	/// A wrapper around a collection of LookupPeriod Objects
	/// </summary>
    public class LookupPeriods : ReadOnlyCollectionBase
	{
		/// <summary>
        /// Populate the collection from a datatable
		/// </summary>
		/// <param name="data">The datatable to populate from</param>
        /// <param name="informationDomain">The type of LookupInformation to populate from</param>
        public void Populate(DataTable data, InformationDomainEnum informationDomain)
        {
            // Appends to the existing contents. Calling Populate again on the same instance
            // duplicates every entry.
            if (data == null)
                throw new ArgumentNullException("data");

            foreach (DataRow row in data.Rows)
            {
                base.InnerList.Add(new LookupPeriod(row, informationDomain));

            }
        }

        /// <summary>
        /// Indexer so the object acts like an array
        /// </summary>
        public LookupPeriod this[int index]
        {
            // The direct cast throws rather than returning null if an element is not a
            // LookupPeriod. Populate adds only LookupPeriod objects, so this cast holds for items
            // added that way.
            get { return (LookupPeriod)base.InnerList[index]; }
        }

	}
}
