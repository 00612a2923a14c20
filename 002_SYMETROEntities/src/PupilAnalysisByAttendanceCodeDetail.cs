using System.Data;

namespace SYMETRO.Entities
{
	/// <summary>
	/// Data Structure Holding Information to be fed in a List of PupilAnalysisByAttendanceCodeDetail objects
	/// </summary>
	public class PupilAnalysisByAttendanceCodeDetail : GroupAnalysisbyAttendanceCode
	{
		#region member variable
		private IntegerAttribute m_PersonID;
		private IntegerAttribute m_Possible;
		private DoubleAttribute m_PossiblePercent;

		private IntegerAttribute m_BaseGroupID;
		#endregion

		#region properties
		/// <summary>
		/// Student Id
		/// </summary>
		public int PersonID
		{
			get{return m_PersonID.Value;}
			set{m_PersonID.Value = value;}
		}

		/// <summary>
		/// Possible
		/// </summary>
		public int Possible
		{
			get{return m_Possible.Value;}
			set{m_Possible.Value = value;}
		}

		/// <summary>
		/// Possible percent
		/// </summary>
		public double PossiblePercent
		{
			get{return m_PossiblePercent.Value;}
			set{m_PossiblePercent.Value = value;}
		}

		/// <summary>
		/// Base Group Id
		/// </summary>
		public int BaseGroupID
		{
			get{return m_BaseGroupID.Value;}
			set{m_BaseGroupID.Value = value;}
		}

		/// <summary>
		/// Student Id attribute
		/// </summary>
		public IntegerAttribute PersonIDAttribute
		{
			get{return m_PersonID;}
		}

		/// <summary>
		/// Possible attribute
		/// </summary>
		public IntegerAttribute PossibleAttribute
		{
			get{return m_Possible;}
		}

		/// <summary>
		/// Possible percent attribute
		/// </summary>
		public DoubleAttribute PossiblePercentAttribute
		{
			get{return m_PossiblePercent;}
		}

		/// <summary>
		/// Base Group Id attribute
		/// </summary>
		public IntegerAttribute BaseGroupIDAttribute
		{
			get{return m_BaseGroupID;}
		}
		#endregion

		#region constructors
		/// <summary>
		/// Default Constructor
		/// </summary>
		public PupilAnalysisByAttendanceCodeDetail()
		{
			// Binds nothing and uses the Shared domain. The collection's lookups return such an
			// object when no row matches, so its values are the attribute defaults.
			createAttributes(InformationDomainEnum.Shared);
		}

		/// <summary>
		/// Constructs the detail from a System.Data.DataRow
		/// </summary>
		/// <param name="informationDomain">Information domain</param>
		/// <param name="row">A System.Data.DataRow containing the detail data.</param>
		public PupilAnalysisByAttendanceCodeDetail(InformationDomainEnum informationDomain, DataRow row) : base(informationDomain, row)
		{
			// The base constructor binds its own columns first. These attributes must be created
			// before the binding below, or BindAttribute would receive null attributes.
			createAttributes(informationDomain);
			SqlBinding.BindAttribute(row, "person_id", m_PersonID);
			SqlBinding.BindAttribute(row, "Possible", m_Possible);
			SqlBinding.BindAttribute(row, "PossiblePercent", m_PossiblePercent);
			SqlBinding.BindAttribute(row, "BaseGroupID", m_BaseGroupID);
		}
		#endregion

		#region private methods
		private void createAttributes(InformationDomainEnum informationDomain)
		{
			m_PersonID = new IntegerAttribute(informationDomain);
			m_Possible = new IntegerAttribute(informationDomain);
			m_PossiblePercent = new DoubleAttribute(informationDomain);
			m_BaseGroupID = new IntegerAttribute(informationDomain);
		}
		#endregion
	}
}
