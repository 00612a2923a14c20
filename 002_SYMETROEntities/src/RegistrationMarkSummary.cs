/*
 * One summary row holding an ID, the date recorded, a session type and a present count, bound from
 * named DataRow columns. The row constructor binds these values at once. The constructor that
 * takes only the domain creates empty attributes to be filled through the properties.
 */
using System;
using System.Data;
using SYMETRO.Entities;

namespace SYMETRO.Entities
{
	public class RegistrationMarkSummary {
		private IntegerAttribute m_Id = null; 
		private DateTimeAttribute m_DateRecorded = null; 
		private StringAttribute m_SessionType = null; 
		private IntegerAttribute m_PresentCount = null; 


		public RegistrationMarkSummary(InformationDomainEnum informationDomain)
		{
			createAttributes(informationDomain);
		}


		/// <summary>
		/// A null row skips attribute creation and leaves every attribute null, so any value
		/// property then throws.
		/// </summary>
		public RegistrationMarkSummary(DataRow row, InformationDomainEnum informationDomain) 
		{
			if (row != null) 
			{
				createAttributes( informationDomain );
				populate( row );
			}
		}


		private void createAttributes(InformationDomainEnum informationDomain)
		{
			m_Id = new IntegerAttribute(informationDomain); 
			m_DateRecorded = new DateTimeAttribute(informationDomain); 
			m_SessionType = new StringAttribute(informationDomain); 
			m_PresentCount= new IntegerAttribute(informationDomain); 
		}


		/// <summary>
		/// Must run after createAttributes; the column names must match the source query.
		/// </summary>
		private void populate(DataRow row)
		{
			SqlBinding.BindAttribute( row, "Id", m_Id ); 
			SqlBinding.BindAttribute( row, "date_recorded", m_DateRecorded );                         
			SqlBinding.BindAttribute( row, "session_type", m_SessionType );                         
			SqlBinding.BindAttribute( row, "present_count", m_PresentCount );                         
		}


		#region dataaccess neededattributes
		public IntegerAttribute IdAttribute
		{
			get{return m_Id;}
		}
		public DateTimeAttribute DateRecordedAttribute
		{
			get{return m_DateRecorded;}
		}
		public StringAttribute SessionTypeAttribute
		{
			get{return m_SessionType;}
		}
		public IntegerAttribute PresentCountAttribute
		{
			get{return m_PresentCount;}
		}
		#endregion


		public int Id
		{
			get{return m_Id. Value;}
			set{m_Id.Value = value;}
		}
		public DateTime DateRecorded
		{
			get{return m_DateRecorded.Value;}
			set{m_DateRecorded.Value = value;}
		}
		public string SessionType
		{
			get{return m_SessionType.Value;}
			set{m_SessionType.Value = value;}
		}
		public int PresentCount
		{
			get{return m_PresentCount.Value;}
			set{m_PresentCount.Value = value;}
		}
	}
}
