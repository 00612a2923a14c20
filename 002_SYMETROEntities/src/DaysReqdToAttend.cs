/*
 * Maps rows of weekday numbers and attendance requirements to System.DayOfWeek values and answers
 * whether a given weekday is required. Each DaysReqdToAttend reads the dayno and requirement
 * columns. Its two constructors convert dayno differently, so the Populate overload used decides
 * which weekday a row's number means. DaysReqdToAttends collects the entries, and IsDayRequired
 * scans the whole list.
 */
using System;
using System.Data;
using System.Collections;

namespace SYMETRO.Entities
{
	public class DaysReqdToAttend
	{
		System.DayOfWeek                        systemDOW;
		IntegerAttribute                        dayNo;
		StringAttribute                         requirement;

		public DaysReqdToAttend(DataRow row, InformationDomainEnum informationDomain)
		{
			if (row == null)
				throw new ArgumentNullException("row");		

			dayNo          = new IntegerAttribute(informationDomain);
			requirement    = new StringAttribute(0, 1, informationDomain);

			SqlBinding.BindAttribute(row, "dayno", dayNo);
			SqlBinding.BindAttribute(row, "requirement", requirement);

			// Shifted by one: dayno 1 becomes System.DayOfWeek 0 (Sunday) and dayno 7 becomes 6
			// (Saturday).
			systemDOW = (System.DayOfWeek)(dayNo.Value-1);
		}

		public DaysReqdToAttend(DataRow row)
		{
			if (row == null)
				throw new ArgumentNullException("row");

			InformationDomainEnum informationDomain = InformationDomainEnum.DaysReqdToAttend;
			dayNo          = new IntegerAttribute(informationDomain);
			requirement    = new StringAttribute(0, 1, informationDomain);

			SqlBinding.BindAttribute(row, "dayno", dayNo);
			SqlBinding.BindAttribute(row, "requirement", requirement);

			// Not shifted: dayno 1 becomes Monday and 0 becomes Sunday, unlike the constructor
			// above.
			systemDOW = (System.DayOfWeek)dayNo.Value;
		}

		public System.DayOfWeek SystemDOW
		{
			get{return systemDOW;}
		}

		public string Requirement
		{
			get{return requirement.Value;}
		}
	}

    public class DaysReqdToAttends : ReadOnlyCollectionBase
	{
		InformationDomainEnum informationDomain;

		public DaysReqdToAttends(InformationDomainEnum informationDomain)
		{
			this.informationDomain = informationDomain;
		}
		
		public void Populate(DataTable data)
		{
			if (data == null)
				throw new ArgumentNullException("data");

			foreach (DataRow row in data.Rows)
				InnerList.Add(new DaysReqdToAttend(row, informationDomain));
		}

		/// <summary>
		/// Builds each entry with the row-only constructor, so rows use the DaysReqdToAttend domain
		/// and the unshifted day numbering.
		/// </summary>
		public void Populate(DataTable data, InformationDomainEnum informationDomain)
		{
			if (data == null)
				throw new ArgumentNullException("data");

			foreach (DataRow row in data.Rows)
				InnerList.Add(new DaysReqdToAttend(row));
		}

        /// <summary>
        /// True if any entry for the day has a requirement other than "N", a null requirement
        /// included; false when nothing matches or every match is "N".
        /// </summary>
        public bool IsDayRequired(System.DayOfWeek sysDOW)
        {
            foreach(DaysReqdToAttend reqdToAttend in InnerList)
            {
                if(reqdToAttend.SystemDOW == sysDOW)
                    if(reqdToAttend.Requirement != "N")
                    return true;
            }
            return false;
        }
		public DaysReqdToAttend this[int index]
		{
			get
			{
				return (DaysReqdToAttend)InnerList[index];
			}
        }
		public void Clear()
		{
			InnerList.Clear();
		}
	}

}
