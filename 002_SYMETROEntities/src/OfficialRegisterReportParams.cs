/*
 * Adds three yes/no options to the attendance report parameters: show totals, show the history of
 * changes, and include changes from N. Each option is a BoolAttribute exposed both directly and
 * through a bool property that reads and writes its Value. Nothing is bound from data here, so
 * callers set the options.
 */
namespace SYMETRO.Entities
{
	/// <summary>
	/// Parameters for the official register report.
	/// </summary>
	public class OfficialRegisterReportParams : ATWReportParams
	{
		private BoolAttribute m_ShowTotals;
		private BoolAttribute m_ShowHistoryOfChanges;
		private BoolAttribute m_IncludeChangesFromN;

		public OfficialRegisterReportParams(InformationDomainEnum informationDomain) : base(informationDomain)
		{
			// Each instance gets its own three attributes, so options set on one set of parameters
			// do not affect another.
			this.m_ShowTotals = new BoolAttribute(informationDomain);
			this.m_ShowHistoryOfChanges = new BoolAttribute(informationDomain);
			this.m_IncludeChangesFromN = new BoolAttribute(informationDomain); 
		}

		public BoolAttribute ShowTotalsAttribute
		{
			get
			{
				return m_ShowTotals;
			}
		}

		public BoolAttribute ShowHistoryOfChangesAttribute
		{
			get
			{
				return m_ShowHistoryOfChanges;
			}
		}
		public BoolAttribute IncludeChangesFromNAttribute
		{
			get
			{
				return m_IncludeChangesFromN;
			}
		}

		public bool ShowTotals
		{
			get { return this.m_ShowTotals.Value; }
			set { this.m_ShowTotals.Value = value; }
		}
		public bool ShowHistoryOfChanges
		{
			get { return this.m_ShowHistoryOfChanges.Value; }
			set { this.m_ShowHistoryOfChanges.Value = value; }
		}
		public bool IncludeChangesFromN
		{
			get { return this.m_IncludeChangesFromN.Value; }
			set { this.m_IncludeChangesFromN.Value = value; }
		}
	}

}
