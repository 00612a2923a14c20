/*
 * List of TTPeriod objects filled from a DataTable or through Add. Every row-built period takes
 * the domain given at construction, and the parameterless constructor leaves it at the enum
 * default. FindPeriodByID filters the list passed to it, not this instance, by matching
 * DayEventID.
 */
namespace SYMETRO.Entities
{
	using System;
	using System.Data;
	using System.Collections;

	public class TTPeriods : CollectionBase
	{
		private InformationDomainEnum informationDomainEnum;

		public TTPeriods()
		{
		}//Ctor

		public TTPeriods(InformationDomainEnum informationDomainEnum)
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
				TTPeriod ttPeriod =
					new TTPeriod(row, informationDomainEnum);
				InnerList.Add(ttPeriod);
			}//foreach
		}//Populate


		public void Add(TTPeriod ttPeriod)
		{
			InnerList.Add(ttPeriod);
		}//Add


		/// <summary>
		/// Returns a new list built with the parameterless constructor, empty when nothing matches.
		/// For example, eventID 5 collects every period whose DayEventID is 5, in list order.
		/// </summary>
		public TTPeriods FindPeriodByID(int eventID, TTPeriods ttPeriods)
		{
			TTPeriods foundPeriods = new TTPeriods();
			foreach(TTPeriod period in ttPeriods)
			{
				if (period.DayEventID == eventID)
				{
					foundPeriods.Add(period);
				}//if
			}//foreach
			return foundPeriods;
		}//FindPeriodByID


		public TTPeriod this[int index]
		{
			get
			{
				return (TTPeriod)InnerList[index];
			}//get 
		}//this

	}//Class
}//Namespace
