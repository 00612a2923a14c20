
namespace SYMETRO.Entities
{
	/// <summary>
	/// Parameters for the Pupil Analysis by Attendance Code report
	/// </summary>
	public class PupilAnalysisByAttendanceCodeParams : ATWReportParams
	{
		private BoolAttribute m_ShowDataAsNumbers;

		/// <summary>
		/// Show data as numbers
		/// </summary>
		public bool ShowDataAsNumbers
		{
			get{return m_ShowDataAsNumbers.Value;}
			set{m_ShowDataAsNumbers.Value = value;}
		}

		/// <summary>
		/// Show data as numbers attribute
		/// </summary>
		public BoolAttribute ShowDataAsNumbersAttribute
		{
			get{return m_ShowDataAsNumbers;}
		}

		/// <summary>
		/// The bool properties read and write this attribute's Value, so it is created here before
		/// either property can be used.
		/// </summary>
		public PupilAnalysisByAttendanceCodeParams(InformationDomainEnum informationDomain) : base(informationDomain)
		{
			m_ShowDataAsNumbers = new BoolAttribute(informationDomain);
		}
	}
}
