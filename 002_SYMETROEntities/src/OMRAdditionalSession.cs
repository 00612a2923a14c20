/*
 * Wraps one extra-session row as an id, a date and a type, and formats the date for display as
 * day/month and as a three-letter weekday.
 */
#region using

using System;
using System.Data;

#endregion

namespace SYMETRO.Entities {
    public class OMRAdditionalSession {
        private IntegerAttribute m_SessionID;
        private DateAttribute m_SessionDate;
        private StringAttribute m_SessionType;

        public OMRAdditionalSession(DataRow row, InformationDomainEnum domain) {
            initialiseAttributes(domain);
            populate(row);
        }

        #region public properties
        public int SessionID{ get { return m_SessionID.Value; } }
        /// <summary>
        /// The custom format turns 5 March into "05/03", and the "/" is replaced by the current
        /// culture's date separator.
        /// </summary>
        public string SessionDate{ get{ return m_SessionDate.Value.ToString("dd/MM"); } }
        /// <summary>
        /// DayOfWeek names are English and at least six letters long, so the first three are always
        /// there, e.g. "Wed" from Wednesday.
        /// </summary>
        public string SessionDay{ get{return m_SessionDate.Value.DayOfWeek.ToString().Substring(0,3);}}
        public string SessionType{ get{ return m_SessionType.Value; } }
        #endregion

        #region Initialisation - populating an OMRAdditionalSession

        private void initialiseAttributes( InformationDomainEnum domain ){
            m_SessionID = new IntegerAttribute(domain);
            // The date is limited to the cache's database minimum and maximum dates.
            m_SessionDate = new DateAttribute( Cache.DBMinDate, Cache.DBMaxDate, domain );
            m_SessionType = new StringAttribute(domain);
        }

        private void populate(DataRow row){
            SqlBinding.BindAttribute( row, "session_id", m_SessionID );
            SqlBinding.BindAttribute( row, "session_date", m_SessionDate );
            SqlBinding.BindAttribute( row, "session_type", m_SessionType );
        }
        #endregion

    }


}
