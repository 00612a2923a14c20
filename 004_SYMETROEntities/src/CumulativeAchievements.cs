namespace SYMETRO.Entities
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    /// <summary>
    /// Summary description for CumulativeAchievements.
    /// </summary>
    public class CumulativeAchievements : List<CumulativeAchievement>
	{
		#region Methods

		/// <summary>
		/// Populates the collection from a data table.
		/// </summary>
		/// <param name="dataTable">The data table providing the data.</param>
		public void Populate( DataTable dataTable)
        {
            if (dataTable == null) throw new ArgumentNullException("dataTable");

            this.Clear();

            // build an achievement from each row
            foreach (DataRow dataRow in dataTable.Rows)
            {
                this.Add(new CumulativeAchievement(dataRow));
            }
        }
        #endregion
    }
}
