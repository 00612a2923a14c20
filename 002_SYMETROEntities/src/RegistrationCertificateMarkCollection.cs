/*
 * Collection of weekly registration marks filled from a DataTable, with lookups by person and by
 * week date.
 */
using System;
using System.Data;
using System.Collections;
using SYMETRO.Entities;

namespace SYMETRO.Entities
{
	public class RegistrationCertificateMarkCollection : CollectionBase
	{

		public RegistrationCertificateMarkCollection()
		{
		}
		#region populate
		/// <summary>
		/// A null table adds nothing; rows are appended after any existing items.
		/// </summary>
		public void Populate(DataTable data, InformationDomainEnum informationDomain)
		{
			if (data != null )
			{
				foreach(DataRow row in data.Rows)
				{
					RegistrationCertificateMark temp = new RegistrationCertificateMark();
					temp.Populate(row, informationDomain);
                    InnerList.Add(temp);
				}
			}
		}
		#endregion
		#region Utility methodss
		/// <summary>
		/// The result holds the same objects, not copies, and is empty if none match.
		/// </summary>
		public RegistrationCertificateMarkCollection FindbyPerson(int PersonId)
		{
			RegistrationCertificateMarkCollection searchresults = new RegistrationCertificateMarkCollection();
			foreach(RegistrationCertificateMark rc in this)
			{
				if (rc.PersonId == PersonId)
				{
					searchresults.InnerList.Add(rc);
				}
			}
			return searchresults;
		}
		/// <summary>
		/// Uses exact DateTime equality, and the last match wins. With no match it returns a new
		/// mark whose attributes were never created.
		/// </summary>
		public RegistrationCertificateMark FindbyDate(DateTime weekBegining)
		{
			RegistrationCertificateMark searchresults = new RegistrationCertificateMark();
			foreach(RegistrationCertificateMark rc in this)
			{
				if (rc.AttWeekDate == weekBegining)
				{
					searchresults = rc;
				}
			}
			return searchresults;
		}
		#endregion
		public RegistrationCertificateMark this[int index]
		{
			get
			{
                return (RegistrationCertificateMark)InnerList[index];
			}
		}
	}
}
