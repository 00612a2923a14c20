/*
 * Holds one person's registration marks for one week: the person ID, the week date, and one string
 * for each weekday from Monday to Sunday. The attributes exist only after Populate receives a
 * non-null row. Before that every field is null, so the Attribute properties return null and the
 * value properties throw NullReferenceException. Populate binds each attribute from a named
 * column.
 */
using System;
using System.Data; 
using SYMETRO.Entities;

namespace SYMETRO.Entities
{
	public class RegistrationCertificateMark
	{
		private IntegerAttribute m_PersonId = null; 
		private DateAttribute m_AttWeekDate = null; 
		private StringAttribute m_MonReg = null; 
		private StringAttribute m_TueReg = null; 
		private StringAttribute m_WedReg = null; 
		private StringAttribute m_ThursReg = null; 
		private StringAttribute m_FriReg = null; 
		private StringAttribute m_SatReg = null; 
		private StringAttribute m_SunReg = null; 
		public int PersonId
		{
			get{return m_PersonId.Value;}
			set{m_PersonId.Value = value;}
		}
		public DateTime AttWeekDate
		{
			get{return m_AttWeekDate.Value;}
			set{m_AttWeekDate.Value = value;}
		}
		public string MonReg
		{
			get{return m_MonReg.Value;}
			set{m_MonReg.Value = value;}
		}
		public string TueReg
		{
			get{return m_TueReg.Value;}
			set{m_TueReg.Value = value;}
		}
		public string WedReg
		{
			get{return m_WedReg.Value;}
			set{m_WedReg.Value = value;}
		}
		public string Thurseg
		{
			get{return m_ThursReg.Value;}
			set{m_ThursReg.Value = value;}
		}
		public string FriReg
		{
			get{return m_FriReg.Value;}
			set{m_FriReg.Value = value;}
		}
		public string SatReg
		{
			get{return m_SatReg.Value;}
			set{m_SatReg.Value = value;}
		}
		public string SunReg
		{
			get{return m_SunReg.Value;}
			set{m_SunReg.Value = value;}
		}
		#region Dataaccess neededattributes
		public IntegerAttribute PersonIdAttribute
		{
			get{return m_PersonId;}
		}
		public DateAttribute AttWeekDateAttribute
		{
			get{return m_AttWeekDate;}
		}
		public StringAttribute MonRegAttribute
		{
			get{return m_MonReg;}
		}
		public StringAttribute TueRegAttribute
		{
			get{return m_TueReg;}
		}
		public StringAttribute WedRegAttribute
		{
			get{return m_WedReg;}
		}
		public StringAttribute thursRegAttribute
		{
			get{return m_ThursReg;}
		}
		public StringAttribute FriRegAttribute
		{
			get{return m_FriReg;}
		}
		public StringAttribute SatRegAttribute
		{
			get{return m_SatReg;}
		}
		public StringAttribute SunRegAttribute
		{
			get{return m_SunReg;}
		}
		#endregion
		/// <summary>
		/// Creates no attributes; Populate must be called before any value is read or set.
		/// </summary>
		public RegistrationCertificateMark()
		{
		}
		/// <summary>
		/// Builds fresh attributes on every call, so calling Populate again discards the earlier
		/// values; the week date uses Cache.DBMinDate and Cache.DBMaxDate.
		/// </summary>
		private void createAttributes(InformationDomainEnum informationDomain)
		{
			m_PersonId = new IntegerAttribute(0, Int32.MaxValue, informationDomain);
			m_AttWeekDate = new DateAttribute(Cache.DBMinDate, Cache.DBMaxDate, informationDomain); 
			m_MonReg = new StringAttribute(0, 50, informationDomain);  
			m_TueReg= new StringAttribute(0, 50, informationDomain); 
			m_WedReg  = new StringAttribute(0, 50, informationDomain);              
			m_ThursReg= new StringAttribute(0, 50, informationDomain);  
			m_FriReg= new StringAttribute(0, 50, informationDomain);  
			m_SatReg= new StringAttribute(0, 50, informationDomain);  
			m_SunReg= new StringAttribute(0, 50, informationDomain);  
		}
		#region populate
		/// <summary>
		/// A null row leaves the object as it was.
		/// </summary>
		public void Populate(DataRow row, InformationDomainEnum informationDomain) 
		{			
			if (row != null) 
			{
                createAttributes(informationDomain); 
				SqlBinding.BindAttribute(row, "person_id", m_PersonId);  
				SqlBinding.BindAttribute(row, "att_week_date", m_AttWeekDate);  
				// The weekday columns use three-letter names, Mon through Sun.
				SqlBinding.BindAttribute(row, "Mon",        m_MonReg);
				SqlBinding.BindAttribute(row, "Tue",        m_TueReg);
				SqlBinding.BindAttribute(row, "Wed",        m_WedReg);
				SqlBinding.BindAttribute(row, "Thu",        m_ThursReg);
				SqlBinding.BindAttribute(row, "Fri",        m_FriReg);
				SqlBinding.BindAttribute(row, "Sat",        m_SatReg);
				SqlBinding.BindAttribute(row, "Sun",        m_SunReg);
			}			
		}
		#endregion
	}
}
