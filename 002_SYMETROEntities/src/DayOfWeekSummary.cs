/*
 * Turns query rows of per-weekday morning and afternoon attendance figures into read-only objects
 * and gathers them in a list. Each DayOfWeekSummary binds seven columns of one DataRow into typed
 * attributes when it is built. It exposes both the attribute objects and their plain values.
 * DayOfWeekSummarys makes one summary per row in table order, passing the information domain it
 * was created with to every summary.
 */
using System;
using System.Data;
using System.Collections;

namespace SYMETRO.Entities
{
	public class DayOfWeekSummary
	{
		StringAttribute             dayOfWeek;
		IntegerAttribute            amPresent;
		IntegerAttribute            amPossible;
		DoubleAttribute             amPercent;
		IntegerAttribute            pmPresent;
		IntegerAttribute            pmPossible;
		DoubleAttribute             pmPercent;

		/// <summary>
		/// Every attribute is created first and then filled from its named column, so the column
		/// names here must match the query's result set.
		/// </summary>
		public DayOfWeekSummary(DataRow row, InformationDomainEnum informationDomain)
		{
			if (row == null)
				throw new ArgumentNullException("row");		
				
			dayOfWeek = new StringAttribute(1, 10, informationDomain);
			amPresent  = new IntegerAttribute(0, informationDomain);
			amPossible  = new IntegerAttribute(0, informationDomain);
			amPercent  = new DoubleAttribute(0, 100, informationDomain);
			pmPresent  = new IntegerAttribute(0, informationDomain);
			pmPossible  = new IntegerAttribute(0, informationDomain);
			pmPercent  = new DoubleAttribute(0, 100, informationDomain);

			SqlBinding.BindAttribute(row, "day_of_week", dayOfWeek);
			SqlBinding.BindAttribute(row, "am_present", amPresent);
			SqlBinding.BindAttribute(row, "am_possible", amPossible);
			SqlBinding.BindAttribute(row, "am_percent", amPercent);
			SqlBinding.BindAttribute(row, "pm_present", pmPresent);
			SqlBinding.BindAttribute(row, "pm_possible", pmPossible);
			SqlBinding.BindAttribute(row, "pm_percent", pmPercent);
		}

		public StringAttribute DayOfWeekAttribute
		{
			get{return dayOfWeek;}
		}

		public IntegerAttribute AMPresentAttribute
		{
			get{return amPresent;}
		}

		public IntegerAttribute AMPossibleAttribute
		{
			get{return amPossible;}
		}

		public DoubleAttribute AMPercentAttribute
		{
			get{return amPercent;}
		}

		public IntegerAttribute PMPresentAttribute
		{
			get{return pmPresent;}
		}

		public IntegerAttribute PMPossibleAttribute
		{
			get{return pmPossible;}
		}

		public DoubleAttribute PMPercentAttribute
		{
			get{return pmPercent;}
		}

		public string DayOfWeek
		{
			get{return dayOfWeek.Value;}
		}

		public int AMPresent
		{
			get{return amPresent.Value;}
		}

		public int AMPossible
		{
			get{return amPossible.Value;}
		}

		public double AMPercent
		{
			get{return amPercent.Value;}
		}

		public int PMPresent
		{
			get{return pmPresent.Value;}
		}
		public int PMPossible
		{
			get{return pmPossible.Value;}
		}
		public double PMPercent
		{
			get{return pmPercent.Value;}
		}
	}

	/// <summary>
	/// Items enter only through Populate or Add in this class, and both reject null.
	/// </summary>
	public class DayOfWeekSummarys : ListAttribute
	{
		InformationDomainEnum informationDomain;

		public DayOfWeekSummarys(InformationDomainEnum informationDomain) : base(informationDomain)
		{
			this.informationDomain = informationDomain;
		}

        /// <summary>
        /// Appends rather than replaces, so calling it twice with the same table puts each row's
        /// summary in the list twice.
        /// </summary>
        public void Populate(DataTable data)
		{
			if (data == null)
				throw new ArgumentNullException("data");

			foreach (DataRow row in data.Rows)
				Add(new DayOfWeekSummary(row, informationDomain));
		}

		public void Add(DayOfWeekSummary instance)
		{
			if (instance == null)
				throw new ArgumentNullException("instance");

			Value.Add(instance);
		}

		/// <summary>
		/// Supplies an ArrayList as the list type behind Value.
		/// </summary>
		protected override IList createEmptyList()
		{
			return new ArrayList();
		}

		public int Count {get{return Value.Count;}}
		/// <summary>
		/// Casts back from the untyped list; an index outside 0..Count-1 throws from the underlying
		/// list.
		/// </summary>
		public DayOfWeekSummary this[int index]
		{
			get
			{
				return (DayOfWeekSummary)Value[index];
			}	
		}
	}
}
