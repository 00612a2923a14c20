/*
 * Builds a collection of OMRAdditionalSession objects, one per table row, with a typed indexer
 * over the inner list.
 */
#region using
using System;
using System.Data;
#endregion

namespace SYMETRO.Entities{
    public class OMRAdditionalSessions : AbstractCollection {

        #region constructors
        public OMRAdditionalSessions() { }

        public OMRAdditionalSessions( DataTable data, InformationDomainEnum domain ){
            this.Populate( data, domain );
        }
        #endregion

        #region Initialisation - populating an OMRAdditionalSessions
        /// <summary>
        /// Rows are appended, so calling this on a filled collection adds to it; a null table
        /// throws ArgumentNullException.
        /// </summary>
        public void Populate( DataTable data, InformationDomainEnum domain ) {

            if (data == null) {
                throw new ArgumentNullException("data");
            }
            foreach (DataRow row in data.Rows) {
                OMRAdditionalSession session = new OMRAdditionalSession(row, domain);
                this.InnerList.Add(session);
            }
        }
        #endregion

        #region public properties
        /// <summary>
        /// Casts the stored item; an index outside the list throws.
        /// </summary>
        public OMRAdditionalSession this[int index] { get { return (OMRAdditionalSession)this.InnerList[index]; } }
        #endregion

    }


}
