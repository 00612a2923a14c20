using System;
using System.Data;


namespace SYMETRO.Entities
{
	/// <summary>
	/// A class used to contain a summary detail mark analysis object for the given group.
	/// </summary>
	public class GroupSessionSummaryDetail : GroupMarkAnalysis
	{
		// PRIVATE ATTRIBUTES
		private IntegerAttribute m_LatesBefore;
		private IntegerAttribute m_LatesAfter;
		private IntegerAttribute m_UnexpalinedAbsences;
		private DoubleAttribute m_LatesBeforePercentage;
		private DoubleAttribute m_LatesAfterPercentage;
		private DoubleAttribute m_UnexpalinedAbsencesPercentage;

		// PROPERTIES
		/// <summary>
		/// Gets or sets the number of lates before the register was closed.
		/// </summary>
		/// <value>The number of Lates Before Register Closed.</value>
		public int LateBeforeRegClosed
		{
			// Each property reads and writes through the attribute returned by its matching
			// ...Attribute property.
			get { return this.m_LatesBefore.Value; }
			set { this.m_LatesBefore.Value = value; }
		}

		/// <summary>
		/// Gets or sets the number of lates after the register was closed.
		/// </summary>
		/// <value>The number of Lates After Register Closed.</value>
		public int LateAfterRegClosed
		{
			get { return this.m_LatesAfter.Value; }
			set { this.m_LatesAfter.Value = value; }
		}

		/// <summary>
		/// Gets or sets the number of unexplained absences.
		/// </summary>
		/// <value>The number of Unexplained Absences.</value>
		public int UnexplainedAbsences
		{
			get { return this.m_UnexpalinedAbsences.Value; }
			set { this.m_UnexpalinedAbsences.Value = value; }
		}

		/// <summary>
		/// Gets or sets the percentage lates before the register was closed.
		/// </summary>
		/// <value>The percentage of Lates Before Register Closed.</value>
		public double LateBeforeRegClosedPercentage
		{
			// The percentages are bound from their own columns. Nothing here derives them from the
			// counts, so the two can disagree.
			get { return this.m_LatesBeforePercentage.Value; }
			set { this.m_LatesBeforePercentage.Value = value; }
		}

		/// <summary>
		/// Gets or sets the percentage lates after the register was closed.
		/// </summary>
		/// <value>The percentage of Lates After Register Closed.</value>
		public double LateAfterRegClosedPercentage
		{
			get { return this.m_LatesAfterPercentage.Value; }
			set { this.m_LatesAfterPercentage.Value = value; }
		}

		/// <summary>
		/// Gets or sets the percentage of unexplained absences.
		/// </summary>
		/// <value>The percentage of Unexplained Absences.</value>
		public double UnexplainedAbsencesPercentage
		{
			get { return this.m_UnexpalinedAbsencesPercentage.Value; }
			set { this.m_UnexpalinedAbsencesPercentage.Value = value; }
		}

		/// <summary>
		/// Gets the lates before the register was closed value attributes.
		///	This is a reference to the <c>IntegerAttribute</c> that stores the returned value.
		/// </summary>
		public IntegerAttribute LateBeforeRegClosedAttribute
		{
			get { return m_LatesBefore; }
		}

		/// <summary>
		/// Gets the lates after the register was closed value attributes.
		///	This is a reference to the <c>IntegerAttribute</c> that stores the returned value.
		/// </summary>
		public IntegerAttribute LateAfterRegClosedAttribute
		{
			get { return m_LatesAfter; }
		}

		/// <summary>
		/// Gets the unexplained absences value attributes.
		///	This is a reference to the <c>IntegerAttribute</c> that stores the returned value.
		/// </summary>
		public IntegerAttribute UnexplainedAbsencesAttribute
		{
			get { return m_UnexpalinedAbsences; }
		}

		/// <summary>
		/// Gets the percentage lates before the register was closed value attributes.
		///	This is a reference to the <c>DoubleAttribute</c> that stores the returned value.
		/// </summary>
		public DoubleAttribute LateBeforeRegClosedPercentageAttribute
		{
			get { return m_LatesBeforePercentage; }
		}

		/// <summary>
		/// Gets the percentage lates after the register was closed value attributes.
		///	This is a reference to the <c>DoubleAttribute</c> that stores the returned value.
		/// </summary>
		public DoubleAttribute LateAfterRegClosedPercentageAttribute
		{
			get { return m_LatesAfterPercentage; }
		}

		/// <summary>
		/// Gets the percentage unexplained absences value attributes.
		///	This is a reference to the <c>DoubleAttribute</c> that stores the returned value.
		/// </summary>
		public DoubleAttribute UnexplainedAbsencesPercentageAttribute
		{
			get { return m_UnexpalinedAbsencesPercentage; }
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="GroupSessionSummaryDetail"/> class.
		/// </summary>
		/// <param name="row">The data row.</param>
		/// <param name="informationDomain">Which information domain (School Suite or current School SYMETRO system).</param>
		public GroupSessionSummaryDetail ( DataRow row, InformationDomainEnum informationDomain ) 
			: base ( row, informationDomain )
		{
			// Create all attributes
			m_LatesBefore				= new IntegerAttribute( informationDomain );
			m_LatesAfter				= new IntegerAttribute( informationDomain );
			m_UnexpalinedAbsences		= new IntegerAttribute( informationDomain );
			m_LatesBeforePercentage		= new DoubleAttribute( informationDomain );
			m_LatesAfterPercentage		= new DoubleAttribute( informationDomain );
			m_UnexpalinedAbsencesPercentage		= new DoubleAttribute( informationDomain );

			// Check parameter
			if (row == null)
			{
				// A null row already makes the GroupMarkAnalysis base constructor throw before
				// this body runs, so this guard is not reached in that case.
				throw new System.ArgumentNullException("row");
			}

			// Populate attributes
			SqlBinding.BindAttribute( row, "Mark_L",  m_LatesBefore );
			// The three counts come from columns named Mark_L, Mark_AT and Mark_N. The row must
			// also carry the columns the GroupMarkAnalysis base binds.
			SqlBinding.BindAttribute( row, "Mark_AT",  m_LatesAfter );
			SqlBinding.BindAttribute( row, "Mark_N",  m_UnexpalinedAbsences );
			SqlBinding.BindAttribute( row, "PercentageLatesBeforeRegClosed",  m_LatesBeforePercentage );
			SqlBinding.BindAttribute( row, "PercentageLatesAfterRegClosed",  m_LatesAfterPercentage );
			SqlBinding.BindAttribute( row, "PercentageUnexplainedAbsences",  m_UnexpalinedAbsencesPercentage );
		}
	}
}
