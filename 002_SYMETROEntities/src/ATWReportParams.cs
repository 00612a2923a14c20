/*
 * Holds the report settings: whether to show the key to codes, a date range scoped to analysis
 * reports, and a report title. Each is stored in an attribute object created when the object is
 * constructed.
 */
namespace SYMETRO.Entities
{
	public class ATWReportParams
	{
		private BoolAttribute		_showKeyTocodes;
		private DateRangeAndScope	_dateRange;
		private StringAttribute		_reportTitle;

		public ATWReportParams(InformationDomainEnum informationDomain)
		{
			createAttributes(informationDomain);
		}

		/// <summary>
		/// Virtual and called from the constructor. An override in a subclass therefore runs before
		/// that subclass's constructor body.
		/// </summary>
		protected virtual void createAttributes(InformationDomainEnum informationDomain)
		{
			_showKeyTocodes	= new BoolAttribute(informationDomain);
			_dateRange		= new DateRangeAndScope(informationDomain, DRASScopeTypeEnum.AnalysisReport);
			_reportTitle	= new StringAttribute(0, 200, informationDomain);
		}

		public BoolAttribute ShowKeyToCodesAttribute
		{ get { return _showKeyTocodes; } }

		public bool ShowKeyToCodes
		{ 
			set { _showKeyTocodes.Value = value; } 
			get { return _showKeyTocodes.Value; } 
		}

		public DateRangeAndScope DateRange
		{
			// Replaces the whole DateRangeAndScope object, including the scope set in
			// createAttributes.
			set { _dateRange = value; }
			get { return _dateRange; }
		}

		public StringAttribute ReportTitleAttribute
		{ get { return _reportTitle; } }

		public string ReportTitle
		{ 
			set { _reportTitle.Value = value; } 
			get { return _reportTitle.Value; } 
		}
	}
}
