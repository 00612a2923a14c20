using System.Data;

namespace SYMETRO.Entities
{
    /// <summary>
    /// Contains a collection of AchievementClass objects.
    /// </summary>
    public class AchievementClasses : AbstractCollection
    {
        /// <summary>
        /// Create an empty collection.
        /// </summary>
        public AchievementClasses()
        {
        }

        /// <summary>
        /// Create a collection from a datatable.
        /// </summary>
        /// <param name="dataTable">The datatable providing achievement class data</param>
        public AchievementClasses(DataTable dataTable)
        {
            // A null table gives an empty collection rather than an exception.
            if (dataTable != null)
            {
                foreach (DataRow dr in dataTable.Rows)
                {
                    Add(new AchievementClass(dr));
                }
            }
        }

        public void Add(AchievementClass classItem)
        {
            base.Add(classItem);
        }

        /// <summary>
        /// An index out of range returns null instead of throwing.
        /// </summary>
        public AchievementClass Item(int index)
        {
            if (index < 0 || index >= Count)
            {
                return null;
            }

            return base.Item(index) as AchievementClass;
        }

        /// <summary>
        /// Gets the item with the given code.
        /// </summary>
        /// <param name="code">The code to search for</param>
        /// <returns>the achievement class. Null if not found. </returns>
        public AchievementClass Item(string code)
        {
            return base.ItemByCode(code) as AchievementClass;
        }
    }
}
