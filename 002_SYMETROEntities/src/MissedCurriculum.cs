/*
 * Holds one missed-curriculum row: a person, a session date and time, a period number and a
 * lesson-and-tutor text. The parameterless constructor uses the Main information domain and leaves
 * all values unbound. The other constructor creates the attributes and then binds them from the
 * "person_id", "session", "period_number" and "lesson_tutor" columns of a data row.
 */
using System;
using System.Data;
using SYMETRO.Entities;

namespace SYMETRO.Entities
{
	public class MissedCurriculum
	{
		private IntegerAttribute m_PersonID;
		private DateTimeAttribute m_Session;
		private IntegerAttribute m_PeriodNumber;
		private StringAttribute m_LessonsAndTutors;

		public MissedCurriculum()
		{
			createAttributes(InformationDomainEnum.Main);
		}

		public MissedCurriculum(InformationDomainEnum informationDomain, DataRow row)
		{
			createAttributes(informationDomain);
			// Attributes must exist before populate, because binding writes into those attribute
			// objects.
			populate(row);
		}

		private void createAttributes(InformationDomainEnum informationDomain)
		{
			m_PersonID = new IntegerAttribute(informationDomain);
			m_LessonsAndTutors = new StringAttribute(informationDomain);
			m_PeriodNumber = new IntegerAttribute(informationDomain);
		    m_Session = new DateTimeAttribute(informationDomain);
		}

		private void populate(DataRow row)
		{
			SqlBinding.BindAttribute(row ,"person_id", m_PersonID)  ;  
			SqlBinding.BindAttribute(row ,"session", m_Session)  ;  
			SqlBinding.BindAttribute(row ,"period_number", m_PeriodNumber)  ;  
			SqlBinding.BindAttribute(row ,"lesson_tutor", m_LessonsAndTutors)  ;
		}

		public IntegerAttribute PersonIdAttribute {get {return m_PersonID;}}		
		public StringAttribute LessonsAndTutorAttribute {get {return m_LessonsAndTutors;}}
		public IntegerAttribute PeriodNumberAttribute {get {return m_PeriodNumber;}}
		public DateTimeAttribute SessionAttribute {get { return m_Session; } }

		public int PersonId {
			get {return m_PersonID.Value;}
			set {m_PersonID.Value = value ;}
		}

		public string LessonsTutor {
			get {return m_LessonsAndTutors.Value;}
			set {m_LessonsAndTutors.Value = value ;}
		}

		public int PeriodNumber {
			get {return m_PeriodNumber.Value;}
			set {m_PeriodNumber.Value = value ;}
		}

		public DateTime Session
		{
			get { return m_Session.Value;}
			set { m_Session.Value = value; }
		}
	}
}
