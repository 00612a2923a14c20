using System;
using System.Data;


namespace SYMETRO.Entities
{
	/// <summary>
	/// A class used to contain a weekly analysis object for the given group.
	/// </summary>
	public class GroupWeeklyAnalysisByGender : EventStartGroupMarkAnalysis
	{
		/// <summary>
		/// This field sits on an EventStartGroupMarkAnalysis subclass and is separate from
		/// GroupMarkAnalysis.Gender.
		/// </summary>
		private StringAttribute m_Gender;

		/// <summary>
		/// Gets the gender attributed.  This is a reference to the
		/// <c>StringAttribute</c> that stores the gender sorting used for this analysis.
		/// </summary>
		public StringAttribute genderAttribute
		{
			get { return m_Gender; }
		}
        /// <summary>
        /// Gets the gender sorting used for this analysis.
        /// </summary>
		public string Gender
		{
			// Gender has no setter; the value can change only through the object returned by
			// genderAttribute.
			get { return m_Gender.Value;}
		}

		/// <summary>
		///	Initializes a new instance of a <see cref="GroupWeeklyAnalysisByGender"/>.
		/// </summary>
		/// <param name="row">The data row</param>
		/// <param name="informationDomain">Which information domain (School Suite or current School SYMETRO system).</param>
		public GroupWeeklyAnalysisByGender (DataRow row, InformationDomainEnum informationDomain) : base (row, informationDomain)
		{ 
			// Check parameter
			if (row == null)
			{
				// The base constructor has already used the row, so this guard is reached only if
				// the base accepts a null row.
				throw new System.ArgumentNullException("row");
			}

			// Create all attributes
			m_Gender = new StringAttribute(0,10, informationDomain); 

			// Populate attributes
			SqlBinding.BindAttribute (row, "gender", m_Gender);
		}
	}
}
