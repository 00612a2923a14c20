/*
 * One student's absence figures over a date range, namely total absent sessions, a sessions
 * threshold and total possible sessions, added as double attributes on top of the base report
 * attendee class. The row constructor passes the row to the base class and creates the three
 * attributes empty, while the parameterless one fixes their domain to ABSENCE_WARNINGS.
 */
using System.Data;

namespace SYMETRO.Entities
{
    /// <summary>
    /// UF2308
    /// Holds the number of sessions/missing marks for an individual student for
    /// a date range (year/term etc)
    /// </summary>
    public class PersistentAbsentee : ATWReportAttendee
    {
        private DoubleAttribute totalAbsentSessions;
        private DoubleAttribute sessionsThreshold;
        private DoubleAttribute totalPossibleSessions;

        public PersistentAbsentee(DataRow row, InformationDomainEnum informationDomain)
            : base(row, informationDomain)
        {

            // These attributes are created but not bound to any column of the row, so their values
            // come only from later assignment through the properties.
            this.totalAbsentSessions
                = new DoubleAttribute(informationDomain);
            this.sessionsThreshold
                = new DoubleAttribute(informationDomain);
            this.totalPossibleSessions
                = new DoubleAttribute(informationDomain);
        }

        public PersistentAbsentee()
        {
            this.totalAbsentSessions
                = new DoubleAttribute(InformationDomainEnum.ABSENCE_WARNINGS);
            this.sessionsThreshold
                = new DoubleAttribute(InformationDomainEnum.ABSENCE_WARNINGS);
            this.totalPossibleSessions
                = new DoubleAttribute(InformationDomainEnum.ABSENCE_WARNINGS);
        }

        public DoubleAttribute TotalAbsentSessionsAttribute
        {
            get
            {
                return this.totalAbsentSessions;
            }
        }
        public double TotalAbsentSessions
        {
            get
            {
                return this.totalAbsentSessions.Value;
            }
            set
            {
                this.totalAbsentSessions.Value = value;
            }
        }
        /// <summary>
        /// Only the value is exposed here; callers cannot reach the attribute object behind it.
        /// </summary>
        public double SessionsThreshold
        {
            get
            {
                return this.sessionsThreshold.Value;
            }
            set
            {
                this.sessionsThreshold.Value = value;
            }
        }

        public double TotalPossibleSessions
        {
            get
            {
                return this.totalPossibleSessions.Value;
            }
            set
            {
                this.totalPossibleSessions.Value = value;
            }
        }

    }//end of class PersistentAbsentee
}
