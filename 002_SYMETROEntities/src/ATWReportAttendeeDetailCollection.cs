/*
 * Builds a list of ATWReportAttendeeDetail objects, one for each row of a DataTable, and gives
 * typed access to them by index.
 */
namespace SYMETRO.Entities
{
	using System.Collections;
	using System.Data;

	public class ATWReportAttendeeDetailCollection : CollectionBase
	{
		/// <summary>
		/// A null table leaves the list unchanged and throws nothing, unlike
		/// ATWReportAttendees.Populate.
		/// </summary>
		public void Populate(DataTable data, InformationDomainEnum informationDomain = default(InformationDomainEnum))
		{
			if (null != data)
			{
				foreach (DataRow row in data.Rows)
				{
					ATWReportAttendeeDetail studentReportDetail = new ATWReportAttendeeDetail(row, informationDomain);
					InnerList.Add(studentReportDetail);
				}
			}
		}

		public ATWReportAttendeeDetail this[int index] {get{return (ATWReportAttendeeDetail) InnerList[index];}}
	}
}
