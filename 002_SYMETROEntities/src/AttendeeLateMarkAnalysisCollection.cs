/*
 * Builds one AttendeeLateMarkAnalysis per table row into a CollectionBase list, in row order, and
 * exposes the items through an int indexer that casts each one back.
 */
using System;
using System.Collections;
using System.Data;

namespace SYMETRO.Entities
{
	/// <summary>
	/// Summary description for AttendeeLateMarkAnalysisCollection.
	/// </summary>
	public class AttendeeLateMarkAnalysisCollection : CollectionBase
	{
		public AttendeeLateMarkAnalysisCollection()
		{
		}

		public void Populate(DataTable data, InformationDomainEnum informationDomain)
		{
			if (data == null)
			{
				throw new ArgumentNullException("data");
			}
			foreach ( DataRow row in data.Rows)
			{
				AttendeeLateMarkAnalysis analysis = new AttendeeLateMarkAnalysis(row,informationDomain);
				InnerList.Add(analysis);
			}
		}

		/// <summary>
		/// int indexer property
		/// </summary>
		/// <returns> AttendeeLateMarkAnalysis </returns>
		public AttendeeLateMarkAnalysis this[int index]
		{
			get
			{
				// Casts the stored item; an index outside 0 to Count-1 makes the underlying
				// ArrayList throw ArgumentOutOfRangeException.
				return (AttendeeLateMarkAnalysis)InnerList[index];
			}
		}
	}
}
