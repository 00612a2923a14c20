using System;
using System.Data;
using System.Collections;

namespace SYMETRO.Entities
{
    /// <summary>
    /// Holds LessonMarksbyCategory items, built one per row.
    /// </summary>
    public class GroupLessonMarksbyCategorys : CollectionBase
    {
        #region Construction and Destruction

        /// <summary>
        /// Constructor.
        /// </summary>
        public GroupLessonMarksbyCategorys() : base()
        {
        }

        /// <summary>
        /// Populates the collection with data from a datatable.
        /// </summary>
        /// <param name="data">The datatable with the required data.</param>
        /// <param name="informationDomain">The information domain that the pupils reside in.</param>
        public void Populate(DataTable dataTable, InformationDomainEnum informationDomain)
        {
            // A null table throws; an empty one adds nothing.
            if (dataTable == null)
            {
                throw new ArgumentNullException("data");
            }

            foreach (DataRow row in dataTable.Rows)
            {
                this.InnerList.Add(new LessonMarksbyCategory(row, informationDomain));
            }
        }
        #endregion construction

        public void Add(LessonMarksbyCategory category)
        {
            this.InnerList.Add(category);
        }

        public LessonMarksbyCategory GetItemAtIndex(int index)
        {
            // Throws for an index outside the list.
            return (this.InnerList[index] as LessonMarksbyCategory);
        }
    }
}
