/*
 * List of TTSession rows filled from a DataTable or through Add. FindSessionEventID scans the list
 * in order for a session whose PeriodEventID matches.
 */
namespace SYMETRO.Entities
{
	using System;
	using System.Data;
	using System.Collections;

	public class TTSessions : CollectionBase
	{
		private InformationDomainEnum informationDomainEnum;

		public TTSessions()
		{
		}//Ctor


		public TTSessions(InformationDomainEnum informationDomainEnum)
		{
			this.informationDomainEnum = informationDomainEnum;
		}//Ctor

		public void Populate(DataTable dataTable)
		{
			if (dataTable == null)
			{
				throw new ArgumentNullException("data");
			}//if
			foreach (DataRow row in dataTable.Rows)
			{
				InnerList.Add(new TTSession(row, informationDomainEnum));
			}//foreach
		}//Populate


		/// <summary>
		/// The key compared is PeriodEventID. The first match in list order is returned, so with
		/// two rows for the same period the earlier one wins; null comes back when none match.
		/// </summary>
		public TTSession FindSessionEventID(int periodEventID)
		{
			foreach (TTSession ttSession in InnerList)
			{
				if (ttSession.PeriodEventID == periodEventID)
				{
					return ttSession;
				}
			}
			return null;
		}//findSessionEventID


		public void Add(TTSession ttSession)
		{
			InnerList.Add(ttSession);
		}//Add

	}//Class
}//Namespace
