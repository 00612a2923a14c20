/*
 * Extends the per-person group mark analysis with counts and percentages bound from the
 * late_before_reg_closed and late_after_reg_closed columns, plus unexplained_absences_percent, all
 * from the same row. The base constructors run first and bind person_id and the group fields. This
 * constructor then creates its five attributes and binds them, and each value property reads or
 * writes one attribute's Value.
 */
using System.Data;

namespace SYMETRO.Entities
{
	/// <summary>
	/// Summary description for AttendeeLateMarkAnalysis.
	/// </summary>
	public class AttendeeLateMarkAnalysis: AttendeeGroupMarkAnalysis
	{
	
		private IntegerAttribute m_LateBeforeRegClosed;
		private DoubleAttribute m_LateBeforeRegClosedPercent;
		private IntegerAttribute m_LateAfterRegClosed;
		private DoubleAttribute m_LateAfterRegClosedPercent;
		private DoubleAttribute m_PercentUnexplainedAbsences;

		public int LateBeforeRegClosed
		{
			get
			{
				return m_LateBeforeRegClosed.Value;
			}
			set
			{
				m_LateBeforeRegClosed.Value = value;
			}
		}
		public int LateAfterRegClosed
		{
			get
			{
				return m_LateAfterRegClosed.Value;
			}
			set
			{
				m_LateAfterRegClosed.Value = value;
			}
		}

		public double LateAfterRegClosedPercent
		{
			get
			{
				return m_LateAfterRegClosedPercent.Value;
			}
			set
			{
				m_LateAfterRegClosedPercent.Value = value;
			}
		}

		public double LateBeforeRegClosedPercent
		{
			get
			{
				return m_LateBeforeRegClosedPercent.Value;
			}
			set
			{
				m_LateBeforeRegClosedPercent.Value = value;
			}
		}
		/// <summary>
		/// Backed by m_PercentUnexplainedAbsences, bound from unexplained_absences_percent; its
		/// attribute accessor is named PercentUnexplainedAbsencesAttribute.
		/// </summary>
		public double UnexplainedAbsencePercent
		{
			get
			{
				return m_PercentUnexplainedAbsences.Value;
			}
			set
			{
				m_PercentUnexplainedAbsences.Value = value;
			}
		}
		public DoubleAttribute PercentUnexplainedAbsencesAttribute
		{
			get
			{
				return m_PercentUnexplainedAbsences;
			}
		}
		public IntegerAttribute LateBeforeRegClosedAttribute
		{
			get
			{
				return m_LateBeforeRegClosed;
			}
		}
		public IntegerAttribute LateAfterRegClosedAttribute
		{
			get
			{
				return m_LateAfterRegClosed;
			}
		}
		public DoubleAttribute LateBeforeRegClosedPercentAttribute
		{
			get
			{
				return m_LateBeforeRegClosedPercent;
			}
		}
		public DoubleAttribute LateAfterRegClosedPercentAttribute
		{
			get
			{
				return m_LateAfterRegClosedPercent;
			}
		}

		public AttendeeLateMarkAnalysis(DataRow row, InformationDomainEnum informationDomain) : base(row,informationDomain)
		{
			if(row == null)
				return;
			
			// The attributes must exist before the BindAttribute calls below fill them.
			createAttributes(informationDomain);

			SqlBinding.BindAttribute( row,"late_before_reg_closed", m_LateBeforeRegClosed);
			SqlBinding.BindAttribute( row,"late_before_reg_closed_percent", m_LateBeforeRegClosedPercent);
			SqlBinding.BindAttribute( row,"late_after_reg_closed",m_LateAfterRegClosed);
			SqlBinding.BindAttribute( row,"late_after_reg_closed_percent",m_LateAfterRegClosedPercent);
			SqlBinding.BindAttribute( row,"unexplained_absences_percent",m_PercentUnexplainedAbsences);
			
		}
		private void createAttributes(InformationDomainEnum informationDomain)
		{
			// The counts are built with 0 and int.MaxValue, and the three percentage attributes
			// take int.MaxValue as their second argument, where AttendanceSummary's percent uses
			// 100.
			m_LateBeforeRegClosed = new IntegerAttribute(0, int.MaxValue, informationDomain);
			m_LateBeforeRegClosedPercent = new DoubleAttribute(0d,int.MaxValue, informationDomain);
			m_LateAfterRegClosed = new IntegerAttribute(0, int.MaxValue, informationDomain);
			m_LateAfterRegClosedPercent = new DoubleAttribute(0d,int.MaxValue, informationDomain);
			m_PercentUnexplainedAbsences = new DoubleAttribute(0d,int.MaxValue, informationDomain);
		}

	}
}
