using System;
using System.Data;
using System.Collections;


namespace SYMETRO.Entities
{
	/// <summary>
	/// A collection containing <see cref="GroupWeeklyAnalysisByGender"/> objects.
	/// </summary>
	public class GroupWeeklyAnalysisByGenderCollection : CollectionBase
	{
		/// <summary>
		/// Creates an instance of the <see cref="GroupWeeklyAnalysisByGenderCollection"/> class.
		/// </summary>
		public GroupWeeklyAnalysisByGenderCollection()
		{
			// EMPTY
		}

		/// <summary>
		/// Populates this collection from the <see cref="DataTable"/> passed.
		/// </summary>
		/// <param name="data">An instance of <see cref="DataTable"/> that matches the fields in a
		/// <see cref="GroupWeeklyAnalysisByGender"/>.</param>
		/// <param name="informationDomain">Which information domain (School Suite or current School SYMETRO system).</param>
		/// <exception cref="ArgumentNullException"><paramref name="data"/> is <b>null</b>.</exception>
		public void Populate(DataTable data, InformationDomainEnum informationDomain)
		{
			// Check parameter
			if (data == null)
			{
				// A null table throws here, unlike GroupSessionMarkCollection.
				throw new ArgumentNullException("data");
			}

            // Process the data and populate the collection objects.
			foreach ( DataRow row in data.Rows )
			{
				// Rows are appended in table order after any existing items; nothing is cleared
				// between calls.
				GroupWeeklyAnalysisByGender groupWeeklyAnalysisByGender = new GroupWeeklyAnalysisByGender(row, informationDomain);
				InnerList.Add(groupWeeklyAnalysisByGender);
			}
		}
	}
}
