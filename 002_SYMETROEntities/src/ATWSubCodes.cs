/*
 * Holds ATWSubcode entries, one per table row in row order without sorting; a null table throws
 * ArgumentNullException, and the indexer casts stored items back to ATWSubcode.
 */
using System;
using System.Collections;
using System.Data;

namespace SYMETRO.Entities
{
	/// <summary>
	/// Summary description for ATWSubCodes.
	/// </summary>
	public class ATWSubCodes : CollectionBase
	{
		public void Populate(DataTable data, InformationDomainEnum informationDomain)
		{
			if (data == null)
			{
				throw new ArgumentNullException("data");
			}

			foreach (DataRow row in data.Rows)
			{
				ATWSubcode code = new ATWSubcode(row, informationDomain);
				InnerList.Add(code);
			}
		}
		public ATWSubcode this[int index]
		{
			get
			{
				return (ATWSubcode)InnerList[index];
			}
		}
	}
}
