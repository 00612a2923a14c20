/*
 * Holds report parameters on top of those in ATWReportParams. The period is given both as start
 * and end strings and as event IDs. The other settings are a selected year, a value range kind
 * with a minimum and a maximum, an ordering flag, flags for including lessons and sessions, and
 * two period lists. Each attribute-backed setting has an Attribute property that returns the
 * object and a plain property that reads and writes its value.
 */
using SYMETRO.Entities;

namespace SYMETRO.Entities
{
	public class RegisterswithMissingMarksReportParams : ATWReportParams
	{
		private StringAttribute periodStart;
		private StringAttribute periodEnd;
		private IntegerAttribute periodStartEventId;
		private IntegerAttribute periodEndEventId;
		private StringAttribute selectedYear;
		/// <summary>
		/// A plain enum field rather than an attribute; it holds the enum's zero value until it is
		/// set.
		/// </summary>
		private ReportValueRangeEnum valueRange;
		private IntegerAttribute valueRangeMin;
		private IntegerAttribute valueRangeMax;
		private BoolAttribute orderBy;
		/// <summary>
		/// Not created by the constructor; both period lists are null until assigned.
		/// </summary>
		private TTPeriods startDatePeriods;
		private TTPeriods endDatePeriods;
		private BoolAttribute includeLessons;
		private BoolAttribute includeSessions;
		
		public RegisterswithMissingMarksReportParams(InformationDomainEnum informationdomain) : base(informationdomain)
		{
			// These attributes are built with only the information domain, while the minimum and
			// maximum value attributes also get the arguments 0 and 100.
			periodStart = new StringAttribute( informationdomain );
			periodEnd = new StringAttribute( informationdomain );
			periodStartEventId = new IntegerAttribute( informationdomain );
			periodEndEventId = new IntegerAttribute( informationdomain );
			selectedYear = new StringAttribute( informationdomain );
			valueRangeMax = new IntegerAttribute(0, 100, informationdomain);
			valueRangeMin = new IntegerAttribute(0, 100, informationdomain);
			orderBy = new BoolAttribute( informationdomain );
			includeLessons = new BoolAttribute( informationdomain );
			includeSessions = new BoolAttribute( informationdomain );
		}


		public StringAttribute PeriodStartAttribute
		{
			get
			{
				return periodStart;
			}
		}


		public StringAttribute PeriodEndAttribute
		{
			get
			{
				return periodEnd;
			}
		}


		public IntegerAttribute PeriodStartEventIdAttribute
		{
			get
			{
				return periodStartEventId;
			}
		}


		public IntegerAttribute PeriodEndEventIdAttribute
		{
			get
			{
				return periodEndEventId;
			}
		}


		public StringAttribute SelectedYearAttribute
		{
			get
			{
				return selectedYear;
			}
		}


		public IntegerAttribute ValueRangeMinAttribute
		{
			get
			{
				return valueRangeMin;
			}
		}


		public IntegerAttribute ValueRangeMaxAttribute
		{
			get
			{
				return valueRangeMax;
			}
		}


		public BoolAttribute OrderByAttribute
		{
			get
			{
				return orderBy;
			}
		}


		public BoolAttribute IncludeLessonsAttribute
		{
			get
			{
				return includeLessons;
			}
		}


		public BoolAttribute IncludeSessionsAttribute
		{
			get
			{
				return includeSessions;
			}
		}
		/// <summary>
		/// Setters pass straight to the attribute's Value, so any checks the attribute makes apply
		/// there.
		/// </summary>
		public string PeriodStart
		{
			get
			{
				return periodStart.Value;
			}
			set
			{
				periodStart.Value = value;
			}
		}


		public string PeriodEnd
		{
			get
			{
				return periodEnd.Value;
			}
			set
			{
				periodEnd.Value = value;
			}
		}


		public int PeriodStartEventId
		{
			get
			{
				return periodStartEventId.Value;
			}
			set
			{
				periodStartEventId.Value = value;
			}
		}


		public int PeriodEndEventId
		{
			get
			{
				return periodEndEventId.Value;
			}
			set
			{
				periodEndEventId.Value = value;
			}
		}


		public string SelectedYear
		{
			get
			{
				return selectedYear.Value;
			}
			set
			{
				selectedYear.Value = value;
			}
		}


		public int ValueRangeMax
		{
			get
			{
				return valueRangeMax.Value;
			}
			set
			{
				valueRangeMax.Value = value;
			}
		}


		public int ValueRangeMin
		{
			get
			{
				return valueRangeMin.Value;
			}
			set
			{
				valueRangeMin.Value = value;
			}
		}


		/// <summary>
		/// Read and written directly, with no attribute behind it.
		/// </summary>
		public ReportValueRangeEnum ValueRange
		{
			get
			{
				return valueRange;
			}
			set
			{
				valueRange = value;
			}
		}


		public bool OrderBy
		{
			get
			{
				return orderBy.Value;
			}
			set
			{
				orderBy.Value = value;
			}
		}


		public bool IncludeLessons
		{
			get
			{
				return includeLessons.Value;
			}
			set
			{
				includeLessons.Value = value;
			}
		}


		public bool IncludeSessions
		{
			get
			{
				return includeSessions.Value;
			}
			set
			{
				includeSessions.Value = value;
			}
		}


		public TTPeriods StartDatePeriods
		{
			get
			{
				return startDatePeriods;
			}
			set
			{
				startDatePeriods = value;
			}
		}


		public TTPeriods EndDatePeriods
		{
			get
			{
				return endDatePeriods;
			}
			set
			{
				endDatePeriods = value;
			}
		}
	}
}
