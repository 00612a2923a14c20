/*
 * Extends MarkAnalysis with a school number and an LEA number, bound from the same DataRow the
 * base constructor receives. Each value lives in an IntegerAttribute exposed directly and through
 * an int property.
 */
namespace SYMETRO.Entities	
{
	public class WelshSchoolPerformanceInformation : MarkAnalysis 
	{
		private IntegerAttribute m_SchoolNumber;
    	public int SchoolNumber
    	{
			get{ return m_SchoolNumber.Value; }
    		set{m_SchoolNumber.Value = value; }
    	}

		private IntegerAttribute m_LEANumber;
		public int LEANumber
		{
			get{ return m_LEANumber.Value; }
			set{m_LEANumber.Value = value; }
		}

		/// <summary>
		/// School Number
		/// </summary>
		public IntegerAttribute SchoolNumberAttribute
		{
			get{
				return m_SchoolNumber;
			   }
		}

		/// <summary>
		/// LEA Number
		/// </summary>
		public IntegerAttribute LEANumberAttribute
		{
			get{
				return m_LEANumber;
			   }
		}
		
		/// <summary>
		/// Contructor
		/// </summary>
		/// <param name="row"></param>
		/// <param name="informationDomain"></param>
		public WelshSchoolPerformanceInformation(System.Data.DataRow row, InformationDomainEnum informationDomain) : base(row, informationDomain)
		{
			// The attributes are created only after the base constructor has run, and each one
			// must exist before BindAttribute can fill it from the School_Number and LEA_Number
			// columns.
			m_SchoolNumber = new IntegerAttribute(informationDomain);
			m_LEANumber = new IntegerAttribute(informationDomain);
			SqlBinding.BindAttribute(row, "School_Number", m_SchoolNumber);
			SqlBinding.BindAttribute(row, "LEA_Number", m_LEANumber);
		}
	}
}
