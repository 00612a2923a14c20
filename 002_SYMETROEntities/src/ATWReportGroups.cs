/*
 * Builds a list of ATWReportGroup objects from a DataTable, either as full groups with supervisors
 * or as lesson groups built from the row only.
 */
using System;
using System.Collections;
using System.Data;

namespace SYMETRO.Entities
{
    public class ATWReportGroups : CollectionBase
	{
		/// <summary>
		/// Each row becomes a group through the constructor that also takes the whole table, so
		/// every group loads supervisors from that same table.
		/// </summary>
		public void Populate(DataTable data, InformationDomainEnum informationDomain = default(InformationDomainEnum))
		{
			if (null == data)
			{
				throw new ArgumentNullException("data");
			}
			
			foreach (DataRow row in data.Rows)
			{
				ATWReportGroup reportGroup = new ATWReportGroup(data, row, informationDomain);
				InnerList.Add(reportGroup);
			}
		}

        /// <summary>
        /// Uses the row-only constructor, so these groups have no supervisor list and no bound base
        /// group name. Unlike Populate, informationDomain must be given here.
        /// </summary>
        public void PopulateLessons(DataTable data, InformationDomainEnum informationDomain)
        {
            if (null == data)
            {
                throw new ArgumentNullException("data");
            }

            foreach (DataRow row in data.Rows)
            {
                ATWReportGroup reportGroup = new ATWReportGroup(row, informationDomain);
                InnerList.Add(reportGroup);
            }
        }

		public ATWReportGroup this[int index] 
		{
			get { return (ATWReportGroup) InnerList[index]; }
		}
	}
}
