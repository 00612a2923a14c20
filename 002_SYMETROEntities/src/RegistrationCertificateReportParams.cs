/*
 * Report parameters that add three flags to ATWReportParams, named for analysis, personal details
 * and English/Welsh output. Each flag is a BoolAttribute exposed both as the object and as its
 * bool value.
 */
using SYMETRO.Entities;

namespace SYMETRO.Entities
{
	public class RegistrationCertificateReportParams : ATWReportParams
	{
		private BoolAttribute m_ShowAnalysis = null; 
		private BoolAttribute m_ShowPersonalDetails = null; 
		private BoolAttribute m_ShowReportAsEnglishWelsh = null; 

		/// <summary>
		/// The attributes are created after the base constructor has run, so they exist before any
		/// property is read.
		/// </summary>
		public RegistrationCertificateReportParams(InformationDomainEnum informationDomain): base(informationDomain)
		{
			
			createAttributes(informationDomain); 
		}


		private void createAttributes(InformationDomainEnum informationDomain)
		{
			m_ShowAnalysis = new BoolAttribute(informationDomain);
			m_ShowPersonalDetails = new BoolAttribute(informationDomain);
			m_ShowReportAsEnglishWelsh = new BoolAttribute(informationDomain);
		}


		public BoolAttribute ShowAnalysisAttribute
		{
			get{return m_ShowAnalysis;}
		}
		public BoolAttribute ShowReportAsEnglishWelshAttribute
		{
			get{return m_ShowReportAsEnglishWelsh;}
		}
		public BoolAttribute ShowPersonalDetailsAttribute
		{
			get{return m_ShowPersonalDetails;}
		}


		/// <summary>
		/// The value properties read and write the attribute's Value directly.
		/// </summary>
		public bool ShowAnalysis
		{
			get{return m_ShowAnalysis.Value;}
			set{m_ShowAnalysis.Value = value;}
		}
		public bool ShowReportAsEnglishWelsh
		{
			get{return m_ShowReportAsEnglishWelsh.Value;}
			set{m_ShowReportAsEnglishWelsh.Value = value;}
		}
		public bool ShowPersonalDetails
		{
			get{return m_ShowPersonalDetails.Value;}
			set{m_ShowPersonalDetails.Value = value;}
		}
	}
}
