/*
 * Typed list of BrowsePeriod objects, built one per row of a data table.
 */
using System;
using System.Collections;
using System.Data;

namespace SYMETRO.Entities
{
	public class BrowsePeriods : CollectionBase
	{
		/// <summary>
		/// Appends rather than replaces, so calling it twice keeps the earlier periods; a null
		/// table throws.
		/// </summary>
		public void Populate(DataTable data, InformationDomainEnum informationDomain)
		{
			if (data == null)
			{
				throw new ArgumentNullException("data");
			}
			foreach (DataRow row in data.Rows)
			{
				BrowsePeriod browseperiod = new BrowsePeriod(row,informationDomain);
				InnerList.Add(browseperiod);
			}
		}

		public BrowsePeriod this[int index]
		{
			get
			{
				return (BrowsePeriod) InnerList[index];
			}
		}

	}
}
