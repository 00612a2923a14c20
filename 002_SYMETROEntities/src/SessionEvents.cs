/*
 * Holds SessionEvent objects built from table rows, in row order, and finds them by position or by
 * event ID.
 */
using System;
using System.Data;
using System.Collections;
namespace SYMETRO.Entities
{
    public class SessionEvents : CollectionBase
    {
        private InformationDomainEnum informationDomain;
        public SessionEvents(InformationDomainEnum informationDomain)
        {
            this.informationDomain = informationDomain;
        }

        public void Populate(DataTable data)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }

            foreach (DataRow row in data.Rows)
            {
                // Appends, so populating twice keeps the earlier events.
                this.InnerList.Add(new SessionEvent(row, informationDomain));
            }
        }
        public SessionEvent this[int index]
        {
            get
            {
                return (SessionEvent)InnerList[index];
            }
        }
        /// <summary>
        /// This method is used to get the session by its ID
        /// </summary>
        /// <param name="eventID">Event ID</param>
        /// <returns>Session Event</returns>
        public SessionEvent getSessionBySessionID(int eventID)
        {
            // The scan stops at the first event with the ID and returns null when none matches.
            // With duplicate IDs in the data, later events are never returned.
            SessionEvent retSession = null;
            foreach (SessionEvent session in this.InnerList)
            {
                if (session.EventID == eventID)
                {
                    retSession = session;
                    break;
                }
            }
            return retSession;
        }

    }
}
