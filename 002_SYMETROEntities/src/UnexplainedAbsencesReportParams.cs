/*
 * Holds the options for the unexplained absences report on top of ATWReportParams. These are
 * column toggles, a value range with a minimum, and start and end sessions with their session
 * types. Most options live in attribute objects created in the constructor. Each is exposed twice:
 * as the attribute, and as a plain property that reads and writes the attribute's Value, so both
 * views always agree. ValueRange and the two TTSessions are plain fields with no attribute behind
 * them.
 */
namespace SYMETRO.Entities
{
	public class UnexplainedAbsencesReportParams : ATWReportParams
	{
		#region members
		private BoolAttribute             m_ShowSessionColumn;
		private BoolAttribute             m_ShowPhoneAddressColumn;
		private BoolAttribute             m_ShowParentalContacts;
		/// <summary>
		/// ValueRange is never set in the constructor, so it starts at the enum's first member,
		/// Any.
		/// </summary>
		private ReportValueRangeEnum      m_ValueRange;
		private IntegerAttribute          m_ValueRangeMin;
		/// <summary>
		/// StartSessions and EndSessions stay null until they are assigned through their
		/// properties.
		/// </summary>
		private TTSessions                m_StartSessions;
		private TTSessions                m_EndSessions;
		private StringAttribute			  m_StartSessionType;
		private StringAttribute			  m_EndSessionType;
		#endregion

		/// <summary>
		/// Default Constructor
		/// </summary>
		public UnexplainedAbsencesReportParams(InformationDomainEnum informationDomain) : base(informationDomain)
		{
			m_ShowSessionColumn     = new BoolAttribute(informationDomain);
			m_ShowPhoneAddressColumn= new BoolAttribute(informationDomain);
			m_ShowParentalContacts  = new BoolAttribute(informationDomain);
			// The minimum count for the value range starts at 0.
			m_ValueRangeMin         = new IntegerAttribute(0, informationDomain);
			// Only the session column flag is switched on here. The phone and address flag and the
			// parental contacts flag keep whatever value the BoolAttribute constructor gives them.
			m_ShowSessionColumn.Value = true;
			m_StartSessionType       = new StringAttribute(informationDomain);
			m_EndSessionType         = new StringAttribute(informationDomain);
		}

		#region public attribute properties
		public BoolAttribute  ShowSessionColumnAttribute
		{
			get { return m_ShowSessionColumn; }
		}
		public BoolAttribute  ShowPhoneAddressColumnAttribute
		{
			get { return m_ShowPhoneAddressColumn; }
		}
		public BoolAttribute  ShowParentalContactsAttribute
		{
			get { return m_ShowParentalContacts; }
		}
		public IntegerAttribute ValueRangeMinAttribute
		{
			get { return m_ValueRangeMin; }
		}
		public StringAttribute StartSessionTypeAttribute
		{
			get { return m_StartSessionType; }
		}
		public StringAttribute EndSessionTypeAttribute
		{
			get { return m_EndSessionType; }
		}
		#endregion

		#region public properties
		public bool ShowSessionColumn
		{
			get { return m_ShowSessionColumn.Value; }
			set { m_ShowSessionColumn.Value = value; }
		}
		public bool ShowPhoneAddressColumn
		{
			get { return m_ShowPhoneAddressColumn.Value; }
			set { m_ShowPhoneAddressColumn.Value = value; }
		}
		public bool ShowParentalContacts
		{
			get { return m_ShowParentalContacts.Value; }
			set { m_ShowParentalContacts.Value = value; }
		}
		public ReportValueRangeEnum ValueRange
		{
			get { return m_ValueRange; }
			set { m_ValueRange = value; }
		}
		/// <summary>
		/// This property reads and writes the same attribute returned by ValueRangeMinAttribute, so
		/// a change through either one is seen by both.
		/// </summary>
		public int ValueRangeMin
		{
			get { return m_ValueRangeMin.Value; }
			set { m_ValueRangeMin.Value = value; }
		}
		public TTSessions StartSessions
		{
			get { return m_StartSessions; }
			set { m_StartSessions = value; }
		}
		public TTSessions EndSessions
		{
			get { return m_EndSessions; }
			set { m_EndSessions = value; }
		}
		public string StartSessionType
		{
			get { return m_StartSessionType.Value; }
			set { m_StartSessionType.Value = value; }
		}
		public string EndSessionType
		{
			get { return m_EndSessionType.Value; }
			set { m_EndSessionType.Value = value; }
		}
		#endregion
	}

}
