/*
 * Adds a session date and a sessions count to SessionMarkAnalysis. Both are bound from the same
 * row after the base constructors have bound their own columns.
 */
using System;
using System.Data;

namespace SYMETRO.Entities
{
	public class SessionMissingMarkAnalysisDetail :SessionMarkAnalysis
	{
		private IntegerAttribute	m_SessionsCount;
		private DateAttribute		m_SessionDate;
		public IntegerAttribute SessionsCountAttribute
		{
			get{ return m_SessionsCount;}
		}
		public DateAttribute SessionDateAttribute
		{
			get{ return m_SessionDate;}
		}

		public int SessionsCount
		{
			get{ return m_SessionsCount.Value;}
			// Setters write through to the attributes, so a change is also seen through
			// SessionsCountAttribute and SessionDateAttribute.
			set{ m_SessionsCount.Value	=	value;}
		}
		public DateTime SessoinDate
		{
			get{ return m_SessionDate.Value;}
			set{ m_SessionDate.Value	=	value;}
		}
		public SessionMissingMarkAnalysisDetail ( DataRow row, InformationDomainEnum informationDomain)
			:base(row, informationDomain)
		{
			// The attributes must exist before binding fills them, so createAttributes runs first.
			createAttributes ( informationDomain );
			SqlBinding.BindAttribute ( row, "session", m_SessionDate );
			SqlBinding.BindAttribute ( row, "Sessions", m_SessionsCount );
		}
		private void createAttributes ( InformationDomainEnum informationDomain )
		{
			m_SessionsCount			= new IntegerAttribute ( 0, informationDomain );
			// The date attribute is built with Cache.DBMinDate and Cache.DBMaxDate as its bounds.
			m_SessionDate			= new DateAttribute ( Cache.DBMinDate, Cache.DBMaxDate, informationDomain );
		}
	}
}
