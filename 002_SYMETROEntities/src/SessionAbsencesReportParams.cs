/*
 * Report parameters for session absences: three column and contact flags, a value-range choice and
 * a minimum value. The flags and the minimum are attribute objects, exposed both as attributes and
 * as plain values, while ValueRange is an ordinary field.
 */
using System;

namespace SYMETRO.Entities
{
	/// <summary>
	/// Summary description for SessionAbsencesReportParams.
	/// </summary>
	public class SessionAbsencesReportParams : ATWReportParams
	{
		private BoolAttribute				m_ShowSessionColumn;
		private BoolAttribute				m_ShowPhoneAddressColumn;
		private BoolAttribute				m_ShowParentalContacts;
		/// <summary>
		/// This is not an attribute, so it holds the enum's zero value until it is set.
		/// </summary>
		private ReportValueRangeEnum		m_ValueRange;
		private IntegerAttribute			m_ValueRangeMin;

		public SessionAbsencesReportParams(InformationDomainEnum informationDomain) : base(informationDomain)
		{
			m_ShowSessionColumn					= new BoolAttribute(informationDomain);
			m_ShowPhoneAddressColumn			= new BoolAttribute(informationDomain);
			m_ShowParentalContacts				= new BoolAttribute(informationDomain);
			m_ValueRangeMin                     = new IntegerAttribute(0, informationDomain);
			// The session column is the only flag turned on here; the other flags keep whatever
			// value a new BoolAttribute starts with.
			m_ShowSessionColumn.Value			= true;

		}
		#region Attributes

		public BoolAttribute ShowSessionColumnAttribute
		{
			get { return m_ShowSessionColumn; }
		}

		public BoolAttribute ShowPhoneAddressColumnAttribute
		{
			get { return m_ShowPhoneAddressColumn; }
		}

		public BoolAttribute ShowParentalContactsAttribute
		{
			get { return m_ShowParentalContacts; }
		}
		
		public IntegerAttribute ValueRangeMinAttribute
		{
			get { return m_ValueRangeMin; }
		}
		#endregion

		public bool ShowSessionColumn
		{
			get { return m_ShowSessionColumn.Value;  }
			set { m_ShowSessionColumn.Value  = value; }
		}

		public bool ShowPhoneAddressColumn
		{
			get { return m_ShowPhoneAddressColumn.Value;  }
			set { m_ShowPhoneAddressColumn.Value = value; }
		}

		public bool ShowParentalContacts
		{
			get { return m_ShowParentalContacts.Value;  }
			set { m_ShowParentalContacts.Value  = value; }
		}

		public ReportValueRangeEnum ValueRange
		{
			get { return m_ValueRange;}
			set { m_ValueRange = value;}
		}
		public Int32 ValueRangeMin
		{
			get { return m_ValueRangeMin.Value;}
			set { m_ValueRangeMin.Value	= value;}
		}
	}
}
