using System;
using System.Collections;
using System.Data;

namespace SYMETRO.Entities
{
	/// <summary>
	/// A collection of LessonMarksbyCategory objects
	/// </summary>
	public class LessonMarksbyCategorys : CollectionBase
	{
		public LessonMarksbyCategorys()
		{
		}

        /// <summary>
        /// Appends one entry per row and never clears first. Populating the same instance twice
        /// leaves every row in it twice.
        /// </summary>
        public void Populate(DataTable dataTable, InformationDomainEnum informationDomain)
        {
            if (dataTable == null)
                throw new ArgumentNullException("data");

            foreach (DataRow row in dataTable.Rows)
            {
                base.InnerList.Add(new LessonMarksbyCategory(row, informationDomain));
            }
        }

        //Wrapper method for situation only sometimes using a database.
        public void Add(LessonMarksbyCategory category)
        {
            base.InnerList.Add(category);
        }

        /// <summary>
        /// A wrapper around the collectionbase item to improve code clarity.
        /// This saves the user having to type (category as LessonMarksbyCategory)
        /// </summary>
        /// <param name="index">The index into the collection</param>
        /// <returns>A LessonMarksbyCategory object</returns>
        public LessonMarksbyCategory GetItemAtIndex(int index)
        {
            // The "as" cast yields null rather than throwing if the stored item is not a
            // LessonMarksbyCategory. An index out of range still throws.
            return base.InnerList[index] as LessonMarksbyCategory;
        }


    }
}
