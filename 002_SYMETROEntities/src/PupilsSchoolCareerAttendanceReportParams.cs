/*
 * Report parameters that add one required effective date to the inherited report parameters. The
 * date defaults to the moment the object is constructed.
 */
using System;

namespace SYMETRO.Entities
{
    public class PupilsSchoolCareerAttendanceReportParams : ATWReportParams
    {
        private DateAttribute   m_EffectiveDate;

        #region further attributes

        public DateAttribute EffectiveDateAttribute { get { return m_EffectiveDate; } }

        #endregion

        #region further properties
        
        public System.DateTime  EffectiveDate { get { return m_EffectiveDate.Value; } set { m_EffectiveDate.Value = value; } }
     
        #endregion

        public PupilsSchoolCareerAttendanceReportParams (InformationDomainEnum informationDomain) : base (informationDomain) 
        {
            createAttribute(informationDomain);
            // createAttribute must run first, because setting Value and Required needs the
            // attribute instance. DateTime.Now is local time and includes the time of day.
            m_EffectiveDate.Value = DateTime.Now;
            m_EffectiveDate.Required = true;
        }

        private void createAttribute(InformationDomainEnum informationDomain)
        {
            this.m_EffectiveDate = new DateAttribute(informationDomain);
        }
    }
}
