/*
 * Builds a list of OMRLogError entries, one per row of a data table, appending to what is already
 * held.
 */
using System;
using System.Data;

namespace SYMETRO.Entities
{
	/// <summary>
	/// A collection of OMRLogError objects.
	/// </summary>
	public class OMRLogErrors : AbstractCollection
	{
		public OMRLogErrors()
		{
		}
		public void Populate(DataTable data, InformationDomainEnum informationDomain)
		{
			if (data == null)
			{
				throw new ArgumentNullException("data");
			}
			foreach (DataRow row in data.Rows)
			{
				OMRLogError omrLogError = new OMRLogError(row, informationDomain);
				this.InnerList.Add(omrLogError);
			}
		}
		public OMRLogError this[int index]
		{
			get
			{
				return (OMRLogError)this.InnerList[index];
			}
		}
	}
}
