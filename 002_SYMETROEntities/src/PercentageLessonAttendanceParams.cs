/*
 * Carries lesson-level percentage attendance parameters on top of ATWReportParams: a
 * CountAEAasPresent flag, minimum and maximum integer bounds and a sort string, each in an
 * attribute with a matching plain-value property. A ValueRange choice is kept as an ordinary
 * field. Unlike PercentageAttendanceParams, this class has no ViewType.
 */
using System;

namespace SYMETRO.Entities
{
	public class PercentageLessonAttendanceParams : ATWReportParams
	{
		private BoolAttribute countAEAasPresent;
		private ReportValueRangeEnum valueRange;
		private IntegerAttribute valueRangeMin;
		private IntegerAttribute valueRangeMax;
		private StringAttribute orderBy;

		public PercentageLessonAttendanceParams(InformationDomainEnum informationDomain) : base(informationDomain)
		{
			countAEAasPresent = new BoolAttribute(informationDomain);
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
		
		/// <summary>
		/// ValueRange is a bare enum field, so it is not one of the attributes and starts at the
		/// enum's default value.
		/// </summary>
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
	}
}
