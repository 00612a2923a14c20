using System;
using System.Data;


namespace SYMETRO.Entities
{
	/// <summary>
	/// An ATW Period instance for the lookups on the Periods for sessions screen 
	/// </summary>
	public class PeriodsForSessionLookup : IIDCodeDescriptionEntity
	{
		#region Fields

		private InformationDomainEnum m_InformationDomain;
		private IntegerAttribute m_PeriodEventInstanceID;
		private DateTimeAttribute m_PeriodStart;
		private DateTimeAttribute m_PeriodEnd;
		private StringAttribute m_Description;
		private IntegerAttribute m_SessionEventInstanceID;
		private StringAttribute m_TTDay;

		#endregion

		#region Constructors

		/// <summary>
		/// Constructs a PeriodsForSessionLookup from a System.Data.DataRow containing the data.
		/// </summary>
		/// <param name="row"> A System.Data.DataRow containing the PeriodsForSessionLookup data.</param>
		public PeriodsForSessionLookup(DataRow row, InformationDomainEnum informationDomain)
		{
			// The attributes must be created before Populate binds into them. Unlike
			// PeriodsForSession, nothing clears change flags here, because this lookup has no
			// change tracking of its own.
			m_InformationDomain = informationDomain;
			createAttributes();
			Populate(row);
		}
		#endregion

		#region Private methods
		//Declare instances of the default attribute
		private void createAttributes()
		{
			m_PeriodEventInstanceID = new IntegerAttribute(m_InformationDomain);
			m_PeriodStart = new DateTimeAttribute(m_InformationDomain);
			m_PeriodEnd = new DateTimeAttribute(m_InformationDomain);
			m_Description = new StringAttribute(m_InformationDomain);
			m_SessionEventInstanceID = new IntegerAttribute(m_InformationDomain);
			m_TTDay = new StringAttribute(m_InformationDomain);
		}

		/// <summary>
		/// Populates the ATW Period for Sessions Lookup with data contained in a DataRow.
		/// It maps the columns from the DataRow to the Attributes of the ATW Period for sessions lookup
		/// </summary>
		/// <param name="row">A System.data.DataRow type containing the period data.</param>
		private void Populate(DataRow row)
		{
			// Check valid value passed in
			if (row == null)
			{
				throw new ArgumentNullException("row");
			}

			// Populate the object with the row data
			SqlBinding.BindAttribute(row, "per_ev_inst_id", m_PeriodEventInstanceID);
			SqlBinding.BindAttribute(row, "period_start", m_PeriodStart);
			SqlBinding.BindAttribute(row, "period_end", m_PeriodEnd);
			SqlBinding.BindAttribute(row, "description", m_Description);
			SqlBinding.BindAttribute(row, "sess_ev_inst_id", m_SessionEventInstanceID);
			SqlBinding.BindAttribute(row, "ttable_day", m_TTDay);
		}
		#endregion

		#region Public method overrides

		/// <summary>
		/// Convert this object's value to an human-readable string.
		/// </summary>
		/// <returns>The code value.</returns>
		public override String ToString()
		{
			// String conversion gives the same text as Code, for example "09:00 - 09:50   Maths".
			return this.Code;
		}
		#endregion

		#region Properties
		public IntegerAttribute PeriodEventInstanceIDAttribute { get { return m_PeriodEventInstanceID; } }
		public DateTimeAttribute PeriodStartAttribute { get { return m_PeriodStart; } }
		public DateTimeAttribute PeriodEndAttribute { get { return m_PeriodEnd; } }
		public StringAttribute PeriodDescriptionAttribute { get { return m_Description; } }
		public IntegerAttribute SessionEventInstanceIDAttribute { get { return m_SessionEventInstanceID; } }
		public StringAttribute TTDayAttribute { get { return m_TTDay; } }

		/// <summary>
		/// Retrieves / Sets The Description of the Periods for Session Lookup
		/// </summary>
		public String Description
		{
			get { return this.m_Description.Value; }
			set { this.m_Description.Value = value; }
		}

		/// <summary>
		/// Retrieves The ID of the Periods for Session Lookup
		/// </summary>
		public Int32 ID
		{
			// This is the period event instance ID, not the session one, and it has no setter.
			get { return this.m_PeriodEventInstanceID.Value; }
		}


		/// <summary>
		/// Formats Periods for a session Lookup into a combined format of start time and end time and Description
		/// </summary>
		public String Code
		{
			// Three spaces separate the times from the description. With a five-character short
			// time, "09:00 - 09:50   Maths" puts the start at positions 0 to 4 and the end at 8 to
			// 12, which are the positions the lookup searches read back with Substring.
			get { return this.PeriodStartAttribute.Value.ToShortTimeString() + " - " +
					this.PeriodEndAttribute.Value.ToShortTimeString() + "   " + this.PeriodDescriptionAttribute.Value; }
		}
		#endregion
	}

} // end namespace
