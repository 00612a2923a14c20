using System.Data;

namespace SYMETRO.Entities
{
	/// <summary>
	/// A list of PupilAnalysisByAttendanceCodeDetail objects
	/// </summary>
	public class PupilAnalysisByAttendanceCodeDetailCollection : System.Collections.CollectionBase
	{
		/// <summary>
		/// Default Constructor
		/// </summary>
		public PupilAnalysisByAttendanceCodeDetailCollection()
		{
		}

		/// <summary>
		/// Converts a DataTable into a collection of PupilAnalysisByAttendanceCodeDetail
		/// </summary>
		/// <param name="data">A System.Data.DataTable containing the detail data.</param>
		/// <param name="informationDomain">Information domain</param>
		public void Populate(DataTable data, InformationDomainEnum informationDomain)
		{
			// A null table leaves the collection unchanged rather than throwing, unlike the other
			// Populate methods here.
			if (data != null)
			{
				foreach (DataRow row in data.Rows)
				{
					PupilAnalysisByAttendanceCodeDetail detail = new PupilAnalysisByAttendanceCodeDetail(informationDomain, row);
					InnerList.Add(detail);
				}
			}
		}

		/// <summary>
		/// Accesses the PupilAnalysisByAttendanceCodeDetail at a given index.
		/// </summary>
		public PupilAnalysisByAttendanceCodeDetail this[int index]
		{
			get{return (PupilAnalysisByAttendanceCodeDetail)InnerList[index];}
		}

		/// <summary>
		/// Returns the detail for a person, base group and code, or an empty detail if none matches
		/// </summary>
		public PupilAnalysisByAttendanceCodeDetail GetMarkForCodeandBaseGroup(int personID, int groupID, string code)
		{
			// Starts as a new empty detail, so callers always get an object and never null. That
			// empty detail is not added to the collection. The first match wins.
			PupilAnalysisByAttendanceCodeDetail result = new PupilAnalysisByAttendanceCodeDetail();
			foreach (PupilAnalysisByAttendanceCodeDetail detail in this)
			{
				if (detail.PersonID == personID && detail.BaseGroupID == groupID && detail.Code == code)
				{
					result = detail;
					break;
				}
			}
			return result;
		}

		/// <summary>
		/// Returns the detail for a base group and code, or an empty detail if none matches
		/// </summary>
		public PupilAnalysisByAttendanceCodeDetail GetTotalMarkForCodeandBaseGroup(int baseGroupID, string code)
		{
			PupilAnalysisByAttendanceCodeDetail result = new PupilAnalysisByAttendanceCodeDetail();
			foreach (PupilAnalysisByAttendanceCodeDetail detail in this)
			{
				// The person is not compared, so the first row with this base group and code is
				// returned, whichever person it carries.
				if (detail.BaseGroupID == baseGroupID && detail.Code == code)
				{
					result = detail;
					break;
				}
			}
			return result;
		}
	}
}
