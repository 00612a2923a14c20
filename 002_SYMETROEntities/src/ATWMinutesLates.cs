/*
 * Holds ATWMinutesLate records, one per table row, appended in row order without sorting; a null
 * table throws, and the indexer casts each stored item back to ATWMinutesLate.
 */
using System;
using System.Collections;
using System.Data;

namespace SYMETRO.Entities
{
	/// <summary>
	/// Summary description for ATWMinutesLates.
	/// </summary>
	public class ATWMinutesLates : CollectionBase
	{
		public void Populate(DataTable data, InformationDomainEnum informationDomain)
		{
			if (data == null)
			{
				throw new ArgumentNullException("data");
			}

			foreach (DataRow row in data.Rows)
			{
				ATWMinutesLate code = new ATWMinutesLate(row, informationDomain);
				InnerList.Add(code);
			}
		}
		public ATWMinutesLate this[int index]
		{
			get
			{
				return (ATWMinutesLate)InnerList[index];
			}
		}
	}
}
