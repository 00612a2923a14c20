/*
 * Extends ATWReportParams with a CountAEAasPresent flag, integer minimum and maximum bounds, a
 * sort string and a view type. The flag, the bounds and the sort string live in attributes,
 * exposed both as attribute objects and as plain values. ValueRange and ViewType are ordinary
 * fields outside those attributes.
 */
using System;

namespace SYMETRO.Entities
{
	public class PercentageAttendanceParams : ATWReportParams
	{
		private BoolAttribute countAEAasPresent;
		private ReportValueRangeEnum valueRange;
		private IntegerAttribute valueRangeMin;
		private IntegerAttribute valueRangeMax;
		private StringAttribute orderBy;
		private ViewTypeEnum m_ViewType;

		public PercentageAttendanceParams(InformationDomainEnum informationDomain) : base(informationDomain)
		{
			countAEAasPresent = new BoolAttribute(informationDomain);
			// Both bounds are built with the same 0 and 100 arguments. No starting values are
			// assigned here, so each holds whatever its attribute constructor gives.
			valueRangeMax = new IntegerAttribute(0, 100, informationDomain);
			valueRangeMin = new IntegerAttribute(0, 100, informationDomain);
			orderBy = new StringAttribute(informationDomain);
		}

		public BoolAttribute CountAEAasPresentAttribute
		{
			get { return countAEAasPresent; }
		}

		public IntegerAttribute ValueRangeMinAttribute
		{
			get { return valueRangeMin; }
		}

		public IntegerAttribute ValueRangeMaxAttribute
		{
			get { return valueRangeMax; }
		}

		public StringAttribute OrderByAttribute
		{
			get { return orderBy; }
		}

		public bool CountAEAasPresent
		{
			get { return countAEAasPresent.Value; }
			set { countAEAasPresent.Value = value; }
		}

		public Int32 ValueRangeMax
		{
			get { return valueRangeMax.Value; }
			set { valueRangeMax.Value = value; }
		}

		public Int32 ValueRangeMin
		{
			get { return valueRangeMin.Value; }
			set { valueRangeMin.Value = value; }
		}
		
		public ReportValueRangeEnum ValueRange
		{
			get { return valueRange; }
			set { valueRange = value; }
		}

		public string OrderBy
		{
			get { return orderBy.Value; }
			set { orderBy.Value = value; }
		}

		public ViewTypeEnum ViewType
		{
			get { return m_ViewType; }
			set { m_ViewType = value; }
		}
	}
}
