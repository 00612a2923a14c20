/*
 * Extends the event instance analysis with a class period ID and provides a typed collection that
 * builds one such record per table row. Populate appends in row order without clearing first, and
 * the indexer casts entries back to this type.
 */
using System;
using System.Data;
using System.Collections;

namespace SYMETRO.Entities
{
	public class EventInstanceAnalysisByClass : EventInstanceAnalysis
	{
		IntegerAttribute		classPeriodId;	

		public EventInstanceAnalysisByClass(DataRow row, InformationDomainEnum informationDomain) : base(row,informationDomain)
		{
			if (row == null)
				throw new ArgumentNullException("row");		

			// Bound after the base constructor has bound its own columns from the same row, so
			// that row needs class_period_id as well as the base columns.
			classPeriodId       = new IntegerAttribute(1, informationDomain);
			SqlBinding.BindAttribute(row, "class_period_id", classPeriodId);
		}

		public IntegerAttribute ClassPeriodIDAttribute
		{
			get{return classPeriodId;}
		}

		public int ClassPeriodID
		{
			get{return classPeriodId.Value;}	
		}
	}


	public class EventInstanceAnalysisByClassCollection : CollectionBase
	{ 

		public EventInstanceAnalysisByClassCollection()
		{
		}


		public void Populate(DataTable data, InformationDomainEnum informationDomain)
		{
			if (data == null)
				throw new ArgumentNullException("data");

			foreach (DataRow row in data.Rows)
			{
				EventInstanceAnalysisByClass instance = new EventInstanceAnalysisByClass(row,informationDomain);
				InnerList.Add(instance);
			}
		}

		public EventInstanceAnalysisByClass this[int index]
		{
			get
			{
				return (EventInstanceAnalysisByClass)InnerList[index];
			}	
		}

	}

}
