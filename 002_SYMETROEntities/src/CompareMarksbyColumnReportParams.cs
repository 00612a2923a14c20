/*
 * Report parameters for comparing marks between two columns, holding left and right column
 * numbers, a filter code, a sort order, and a timetable period set with an in-sync flag that
 * callers maintain.
 */
namespace SYMETRO.Entities
{
	public class CompareMarksbyColumnReportParams : ATWReportParams
	{
		private IntegerAttribute columnLeft;
		private IntegerAttribute columnRight;
		private IntegerAttribute filter;
		private StringAttribute orderBy;

		/// <summary>
		/// Null until a caller sets TTPeriods; isPeriodsinSync starts false and only changes
		/// through its property.
		/// </summary>
		private TTPeriods ttPeriods;
		private bool isPeriodsinSync = false;
		private readonly string READ_ONLY_SHOW_ONLY_PRESENT_COLUMN_1 = "Show only Present column 1";
		private readonly string READ_ONLY_SHOW_ONLY_N_COLUMN_1 = "Show only N column 1";
		private readonly string READ_ONLY_SHOW_ONLY_N_COLUMN_2 = "Show only N column 2";


		/// <summary>
		/// Unlike the other parameter classes, these attributes are created in the constructor
		/// body, after the base constructor has run.
		/// </summary>
		public CompareMarksbyColumnReportParams(InformationDomainEnum informationDomain) : base(informationDomain)
		{
			this.columnLeft = new IntegerAttribute(informationDomain);
			this.columnRight = new IntegerAttribute(informationDomain);
			this.filter = new IntegerAttribute(informationDomain);
			this.orderBy = new StringAttribute(informationDomain);
		}

		public IntegerAttribute ColumnLeftAttribute
		{
			get {return this.columnLeft;}
		}

		public IntegerAttribute ColumnRightAttribute
		{
			get {return this.columnRight;}
		}

		public IntegerAttribute FilterAttribute
		{
			get {return this.filter;}
		}

		public StringAttribute OrderByAttribute
		{
			get {return this.orderBy;}
		}

		public int ColumnLeft
		{
			get {return this.columnLeft.Value;}
			set {this.columnLeft.Value = value;}
		}

		public int ColumnRight
		{
			get {return this.columnRight.Value;}
			set {this.columnRight.Value = value;}
		}

		public int Filter
		{
			get {return this.filter.Value;}
			set {this.filter.Value = value;}
		}

		public string OrderBy
		{
			get {return this.orderBy.Value;}
			set {this.orderBy.Value = value;}
		}

		public TTPeriods TTPeriods
		{
			get {return this.ttPeriods;}
			set {this.ttPeriods = value;}
		}

		public bool IsPeriodsinSync
		{
			get {return this.isPeriodsinSync;}
			set {this.isPeriodsinSync = value;}
		}

		/// <summary>
		/// Turns a filter code into its label: 1, 2 and 3 map to the three read-only strings, and
		/// any other value, including 0, returns the empty string. The parameter hides the filter
		/// field, so the argument is used, not the stored Filter.
		/// </summary>
		public string getFilterBYName(int filter)
		{
			string filtertext = "";
			switch(filter)
			{
				case 1: 
					filtertext = this.READ_ONLY_SHOW_ONLY_PRESENT_COLUMN_1;
					break;

				case 2:
					filtertext = this.READ_ONLY_SHOW_ONLY_N_COLUMN_1;
					break;

				case 3:
					filtertext = this.READ_ONLY_SHOW_ONLY_N_COLUMN_2;
					break;

			}

			return filtertext;
		}

	}
}
