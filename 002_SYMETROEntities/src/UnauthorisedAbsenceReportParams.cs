/*
 * Extends ATWReportParams with the parameters for unauthorised absence reports: an XML string of
 * codes, an effective date, day and week thresholds, and a from/to date pair. The constructor sets
 * all three dates to the current time and marks the effective date and both thresholds as
 * required. ToXML builds XML text from a list of session codes but does not set CodesXml itself.
 */
namespace SYMETRO.Entities
{
	using System;
	using System.Collections;

	public class UnauthorisedAbsenceReportParams : ATWReportParams
	{
		private StringAttribute m_CodesXml;
		public StringAttribute CodesXmlAttribute
		{
			get{return m_CodesXml;}
		}
		public string CodesXml
		{
			get{return m_CodesXml.Value;}
			set{m_CodesXml.Value = value;}
		}

		private DateAttribute m_EffectiveDate;
		public DateAttribute EffectiveDateAttribute
		{
			get{return m_EffectiveDate;}
		}

		public DateTime EffectiveDate
		{
			get{return m_EffectiveDate.Value ;}
			set{this.m_EffectiveDate.Value = value;}
		}

		/// <summary>
		/// This initialiser and the one for m_Noofweeks are replaced in the constructor by
		/// attributes created with 1 and 999 and with 1 and 52, using the default information
		/// domain rather than the one passed in.
		/// </summary>
		private IntegerAttribute m_Noofunauthabs = new IntegerAttribute(default(InformationDomainEnum));
		public IntegerAttribute NoOfDaysAttribute
		{
			get{return m_Noofunauthabs;}
		}

		private IntegerAttribute m_Noofweeks = new IntegerAttribute(default(InformationDomainEnum));
		public IntegerAttribute NoOfWeekAttribute
		{
			get{return m_Noofweeks ;}
		}

		private DateAttribute m_DateFromWB;
		public DateAttribute DateFromWBAttribute
		{
			get{return m_DateFromWB;}
		}

		private DateAttribute m_DateToWB;
		public DateAttribute DateToWBAttribute
		{
			get{return m_DateToWB;}
		}

		public DateTime DateFromWB
		{
			get{return m_DateFromWB.Value ;}
			set{this.m_DateFromWB.Value = value;}
		}

		public DateTime DateToWB
		{
			get{return m_DateToWB.Value ;}
			set{this.m_DateToWB.Value = value;}
		}

		public int Noofunauthabs
		{
			get{return m_Noofunauthabs.Value ;}
			set{this.m_Noofunauthabs.Value = value;}
		}

		public int NoOfWeeks
		{
			get{return m_Noofweeks.Value ;}
			set{this.m_Noofweeks.Value = value;}
		}

		public UnauthorisedAbsenceReportParams(InformationDomainEnum informationDomain) : base(informationDomain)
		{
			
			m_CodesXml = new StringAttribute(informationDomain);

			m_EffectiveDate = new DateAttribute(informationDomain);
			// DateTime.Now includes the time of day, so each date starts at the moment of
			// construction.
			m_EffectiveDate.Value = DateTime.Now;
			m_Noofunauthabs = new IntegerAttribute(1, 999, default(InformationDomainEnum));
			m_Noofweeks = new IntegerAttribute(1, 52, default(InformationDomainEnum));
			

			this.m_DateFromWB = new DateAttribute(informationDomain);
			this.m_DateFromWB.Value = DateTime.Now;

			this.m_DateToWB= new DateAttribute(informationDomain);
			this.m_DateToWB.Value = DateTime.Now;

			m_EffectiveDate.Required = true;
			m_Noofunauthabs.Required = true;
			m_Noofweeks.Required = true;
			
		}

		public string ToXML(ArrayList UnAuthAbsCodes)
		{
			DatabaseXMLParameter p = new DatabaseXMLParameter();
			// Each element must be a SessionCode, or the foreach cast throws InvalidCastException.
			// Each code appends one row of code value and description, in list order.
			foreach (SessionCode code in UnAuthAbsCodes)
			{
				p.AppendData(new object[] {code.CodeAttribute.Value, code.CodeDescriptionAttribute.Value});
			}
			return p.XMLContent(new String[] {"code", "CodeDescription"});
		}
	}//Class
}//Namespace
