
/*
 * Holds the choices for the pupil analysis by session in week report as five boolean attributes,
 * each exposed both as a plain bool and as its attribute object.
 */
namespace SYMETRO.Entities
{
	/// <summary>
	/// Parameters for the Pupil Analysis by Session in Week report
	/// </summary>
	public class PupilAnalysisBySessionInWeekParams : ATWReportParams
	{
		/// <summary>
		/// This is a display option and, unlike the four mark-type flags, it is not marked
		/// Required.
		/// </summary>
		private BoolAttribute m_ShowDataAsNumbers;
		private BoolAttribute m_Present;
		private BoolAttribute m_Aea;
		private BoolAttribute m_Authorized;
		private BoolAttribute m_Unauthorized;

		public bool ShowDataAsNumbers
		{
			get{return m_ShowDataAsNumbers.Value;}
			set{m_ShowDataAsNumbers.Value = value;}
		}

		public bool Present
		{
			get{return m_Present.Value;}
			set{m_Present.Value = value;}
		}

		public bool Aea
		{
			get{return m_Aea.Value;}
			set{m_Aea.Value = value;}
		}

		public bool Authorized
		{
			get{return m_Authorized.Value;}
			set{m_Authorized.Value = value;}
		}

		public bool Unauthorized
		{
			get{return m_Unauthorized.Value;}
			set{m_Unauthorized.Value = value;}
		}

		public BoolAttribute ShowDataAsNumbersAttribute
		{
			get{return m_ShowDataAsNumbers;}
		}

		public BoolAttribute PresentAttribute
		{
			get{return m_Present;}
		}

		public BoolAttribute AeaAttribute
		{
			get{return m_Aea;}
		}

		public BoolAttribute AuthorizedAttribute
		{
			get{return m_Authorized;}
		}

		public BoolAttribute UnauthorizedAttribute
		{
			get{return m_Unauthorized;}
		}

		public PupilAnalysisBySessionInWeekParams(InformationDomainEnum informationDomain) : base(informationDomain)
		{
			// Every property reads through a field, so the attributes have to be created here
			// before any getter or setter is used; otherwise access would throw
			// NullReferenceException.
			createAttributes(informationDomain);
		}

		private void createAttributes(InformationDomainEnum informationDomain)
		{
			// All five are built with the same information domain that was passed to the base
			// constructor.
			m_ShowDataAsNumbers = new BoolAttribute(informationDomain);
			m_Aea = new BoolAttribute(informationDomain);
			m_Authorized = new BoolAttribute(informationDomain);
			m_Unauthorized = new BoolAttribute(informationDomain);
			m_Present = new BoolAttribute(informationDomain);

			// At least one mark type must be chosen
			m_Aea.Required = true;
			m_Authorized.Required = true;
			m_Unauthorized.Required = true;
			m_Present.Required = true;
		}
	}
}
