/*
 * Report parameters that add a date-of-birth range and two flags to the base report parameters.
 * Both date attributes are required. Each carries a validator that fails when the end date lies
 * before the start date, and the failing validator writes its message onto its own attribute.
 */
using System;

namespace SYMETRO.Entities
{
	/// <summary>
	/// Summary description for SchoolProspectusAnalysisParams.
	/// </summary>
	public class SchoolProspectusAnalysisParams : ATWReportParams
	{
		private BoolAttribute			m_RestrictByDOBRange;
		private BoolAttribute			m_ShowSeparately;
		private DateAttribute			m_StartDateOfBirth;
		private DateAttribute			m_EndDateOfBirth;

		public SchoolProspectusAnalysisParams(InformationDomainEnum informationDomain) : base(informationDomain)
		{
			m_RestrictByDOBRange	= new BoolAttribute(informationDomain);
			m_ShowSeparately		= new BoolAttribute(informationDomain);
			m_StartDateOfBirth		= new DateAttribute(informationDomain, new Valid(ValidateDOBFromDate));
			m_StartDateOfBirth.Required = true;
			m_EndDateOfBirth		= new DateAttribute(informationDomain, new Valid(ValidateDOBToDate));
			m_EndDateOfBirth.Required = true;
		}

		/// <summary>
		/// Checks the same condition as ValidateDOBToDate; equal dates pass. It reads both dates,
		/// so whenever the start attribute is validated it is compared with the end attribute's
		/// current value. For example, a start date later than the end date makes this check fail.
		/// </summary>
		private bool ValidateDOBFromDate()
		{
			if (this.EndDateOfBirth < this.StartDateOfBirth)
			{
				this.m_StartDateOfBirth.ValidationFailureDescription	= "The DOB to date can't be before the from date!";			
				return false;
			}
			else
				return true;
		}

		/// <summary>
		/// Same check as ValidateDOBFromDate, but it reports the failure on the end-date attribute
		/// instead.
		/// </summary>
		private bool ValidateDOBToDate()
		{
			if (this.EndDateOfBirth < this.StartDateOfBirth)
			{
				this.m_EndDateOfBirth.ValidationFailureDescription		= "The DOB to date can't be before the from date!";			
				return false;
			}
			else
				return true;
		}

		public BoolAttribute RestrictByDOBRangeAttribute
		{
			get { return m_RestrictByDOBRange; }
		}

		public BoolAttribute ShowSeparatelyAttribute
		{
			get { return m_ShowSeparately; }
		}

		public DateAttribute StartDateOfBirthAttribute
		{
			get { return m_StartDateOfBirth; }
		}

		public DateAttribute EndDateOfBirthAttribute
		{
			get { return m_EndDateOfBirth; }
		}

		public bool RestrictByDOBRange
		{
			get { return m_RestrictByDOBRange.Value;  }
			set { m_RestrictByDOBRange.Value = value; }
		}

		public bool ShowSeparately
		{
			get { return m_ShowSeparately.Value;  }
			set { m_ShowSeparately.Value = value; }
		}

		public DateTime StartDateOfBirth
		{
			get { return m_StartDateOfBirth.Value;  }
			set { m_StartDateOfBirth.Value = value; }
		}

		public DateTime EndDateOfBirth
		{
			get { return m_EndDateOfBirth.Value;  }
			set { m_EndDateOfBirth.Value = value; }
		}
	}
}
