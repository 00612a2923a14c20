/*
 * Holds OMRSessionColumn objects built one per row of a data table.
 */
using System;
using System.Data;

namespace SYMETRO.Entities
{
	/// <summary>
	/// A collection of OMRSessionColumn objects.
	/// </summary>
	public class OMRSessionColumns : AbstractCollection
	{
		public OMRSessionColumns()
		{
		}
		/// <summary>
		/// Appends to the existing contents; no duplicate check is made.
		/// </summary>
		public void Populate(DataTable data, InformationDomainEnum informationDomain)
		{
			if (data == null)
			{
				throw new ArgumentNullException("data");
			}
			foreach (DataRow row in data.Rows)
			{
				OMRSessionColumn omrSessionColumn = new OMRSessionColumn(row, informationDomain);
				this.InnerList.Add(omrSessionColumn);
			}
		}
		public OMRSessionColumn this[int index]
		{
			get
			{
				return (OMRSessionColumn)this.InnerList[index];
			}
		}
	}
}
