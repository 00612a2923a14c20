using System;
using System.Data;
using System.Collections;
using System.Collections.Generic;

namespace SYMETRO.Entities
{
	/// <summary>
	/// UF2308
	/// Holds a collection of PersistentAbsentee objects, representing the number of sessions
	/// a student has been absent for in a given year
	/// </summary>
	public class PersistentAbsentees : AbstractCollection
	{
        private InformationDomainEnum informationDomain;

		/// <summary>
		/// The domain is kept so that every absentee built by Populate gets the same one.
		/// </summary>
		public PersistentAbsentees(InformationDomainEnum informationDomain)
		{
            this.informationDomain = informationDomain;
		}
		/// <summary>
		/// Populate the collection with rows from a table
		/// </summary>
		/// <param name="data">Expects a datatable</param>
		public void Populate(DataTable data)
		{	
			// Rows are appended to whatever is already held; nothing is cleared.
			if(data == null)
				throw(new ArgumentNullException("data"));
			foreach(DataRow row in data.Rows)
			{
				Add(new PersistentAbsentee(row, informationDomain));
			}
		}

		public void Add(PersistentAbsentee item)
		{
			InnerList.Add(item);
		}

        public PersistentAbsentee this[int index]
        {
            get
            {
                return (PersistentAbsentee)InnerList[index];
            }
		}

        public void Sort(IComparer studentOrderComparer)
        {
            InnerList.Sort(studentOrderComparer);
        }

        //virtual to allow easier mocking/testing
        public virtual IIDCodeDescriptionEntity ItemByPersonID(int id)
        {
            // Linear scan that returns the first match only. With duplicate student IDs, later
            // entries are never found. Returns null when nothing matches or the collection is
            // empty.
            foreach (PersistentAbsentee candidate in InnerList)
            {
                if (candidate.StudentIDAttribute.Value == id)
                {
                    return candidate;
                }
            }

            return null;
        }
    }//end of class PersistentAbsentees
}
