/*
 * Report parameters that add a value range and a count to ATWReportParams. The range starts as
 * ReportValueRangeEnum.Any.
 */
namespace SYMETRO.Entities
{
	public class SessionMissingMarksParams : ATWReportParams
	{
		private ReportValueRangeEnum		m_ValueRange;
		private IntegerAttribute			m_Count;
		/// <summary>
		/// Returns the enum value itself, the same as ValueRange, not an attribute object.
		/// </summary>
		public ReportValueRangeEnum	ValueRangeAttribute
		{
			get{ return m_ValueRange;}
		}
		public IntegerAttribute			CountAttribute
		{
			get{ return m_Count;}
		}
		public ReportValueRangeEnum		ValueRange
		{
			get{ return m_ValueRange; }
			set{ m_ValueRange	=	value; }
		}
		public int						Count
		{
			get{ return m_Count.Value;}
			// Writes into the attribute made in createAttributes, which the constructor calls
			// after the base constructor has run.
			set{ m_Count.Value	=	value; }
		}
		public SessionMissingMarksParams( InformationDomainEnum informationDomain) : base(informationDomain)
		{
			createAttributes ( informationDomain );
		}
		private void createAttributes ( InformationDomainEnum informationDomain )
		{
			m_ValueRange	= ReportValueRangeEnum.Any;
			m_Count		= new IntegerAttribute ( 0, informationDomain);
		}
	}
}
