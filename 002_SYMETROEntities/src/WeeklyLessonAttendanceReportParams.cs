/*
 * Holds the options for the weekly lesson register report on top of ATWReportParams: a
 * count-as-present flag and a totals display text. Each is kept in an attribute created in the
 * constructor and exposed both as that attribute and as a plain value property.
 */
namespace SYMETRO.Entities
{
	/// <summary>
	/// Weekly Register (Lessons) (ATWReportParams)
	/// </summary>
	public class WeeklyLessonAttendanceReportParams : ATWReportParams
	{
		#region member variables
		BoolAttribute   countAEAasPresent;
		StringAttribute showTotalsAs;
		#endregion

		/// <summary>
		/// default Constructor
		/// </summary>
		public WeeklyLessonAttendanceReportParams(InformationDomainEnum informationDomain) : base(informationDomain)
		{
			countAEAasPresent = new BoolAttribute(informationDomain);
			showTotalsAs = new StringAttribute(0,100,informationDomain) ;
		}

		#region properties
		public bool CountAEAasPresent
		{
			get { return countAEAasPresent.Value; }
			// Setting the plain property writes through to the same attribute returned by
			// CountAEAasPresentAttribute.
			set { countAEAasPresent.Value = value; }
		}
		public string ShowTotalsAs
		{
			get { return showTotalsAs.Value; }
			set { showTotalsAs.Value = value; }
		}
		#endregion

		#region public attribute properties
		public BoolAttribute CountAEAasPresentAttribute
		{
			get { return countAEAasPresent; }
		}
		public StringAttribute ShowTotalsAsAttribute
		{
			get { return showTotalsAs; }
		}
		#endregion
	}

}
