/*
 * Turns each row of a DataTable into a SchoolProspectusAnalysis, keeps the results in row order
 * and offers a typed indexer for reading them back.
 */
using System;
using System.Data;
using System.Collections;

namespace SYMETRO.Entities
{
	/// <summary>
	/// Summary description for SchoolProspectusAnalysisCollection.
	/// </summary>
	public class SchoolProspectusAnalysisCollection : CollectionBase
	{
		public SchoolProspectusAnalysisCollection()
		{
		}

		/// <summary>
		/// Appends one item per row without clearing first, so a second call adds to the earlier
		/// items; an empty table adds nothing.
		/// </summary>
		public void Populate(DataTable data, InformationDomainEnum informationDomain)
		{
			if (data == null)
				throw new ArgumentNullException("data");

			foreach (DataRow row in data.Rows)
			{
				SchoolProspectusAnalysis schoolProspectus = new SchoolProspectusAnalysis();
				schoolProspectus.Populate(row, informationDomain);
				this.InnerList.Add(schoolProspectus);
			}
		}

		public SchoolProspectusAnalysis this[int index]
		{
			get { return (SchoolProspectusAnalysis)this.InnerList[index]; }
		}
	}
}
