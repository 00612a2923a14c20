/*
 * Lists the OMR sessions for the current attendance year, so the user can choose a scanned file to
 * analyse. The constructor refuses to build the process unless ReadOMRProcess is available, then
 * fills the attendance cache. PopulateSessions takes the year's start and end dates from that
 * cache to query the sessions procedure. Sessions stays null until PopulateSessions has run.
 */
using System;
using System.Data;

using SYMETRO.Entities;



namespace SYMETRO.Processes
{
    /// <summary>
    /// This process is used to browse and select a scanned omr file for analyzing.
    /// </summary>
    public class BrowseOMRSessionsProcess : ProcessBase
    {
        #region constants
        private const int TABLE_COUNT = 1;

		
        #endregion

        #region private variables

        // sessions
        private OMRSessions sessions;

        #endregion

        #region constructors

        public BrowseOMRSessionsProcess()
        {
            // This check runs before the cache is filled, so an unavailable reader throws
            // ProcessUnavailableException without touching the attendance cache.
            if (!Cache.ProcessAvailable(typeof(ReadOMRProcess).Name))
                throw new ProcessUnavailableException("ReadOMRProcess is not available");
            // PopulateSessions reads the current attendance year from this cache, so the cache has
            // to be filled here first.
            AttendanceCacheProcess.Instance.PopulateAttendanceCache();
        }

        #endregion
		
        #region public properties

        public OMRSessions Sessions
        {
            get { return sessions; }
        }

        #endregion

        #region public methods

        /// <summary>
        /// Populates the sessions.
        /// </summary>
        [DatabaseCommandAttribute("symetro.att_pix_sessions")]
        public void PopulateSessions()
        {
            using (IDbCommand databaseCommand = createDatabaseCommandFromAttribute())
            {
                databaseCommand.CommandType = CommandType.StoredProcedure;
                
                // Add @from date and to date parameters
                DatabaseCommandCreator.addCommandParameter(databaseCommand, "@DateFrom", AttendanceCache.Instance.CurrentAttendanceYear.AttYearStartAttribute.Value);
                // Both bounds come from the current attendance year, so only that year's sessions
                // are requested.
                DatabaseCommandCreator.addCommandParameter(databaseCommand, "@DateTo", AttendanceCache.Instance.CurrentAttendanceYear.AttYearEndAttribute.Value);
                DataSet resultDataSet = Cache.CurrentDatabase.RetrieveDataSet(databaseCommand);
                
                // Unlike the setup processes, this accepts more than one table and fails only when
                // none is returned; only the first table is used.
                if (resultDataSet.Tables.Count < TABLE_COUNT)
                {
                    throw new System.InvalidOperationException("Invalid number of tables returned from database.");
                }

                // Gets the resulting SET_OF_SESSIONS data table
                sessions = new OMRSessions(Cache.DomainSessionID);
                // A new collection replaces the earlier one on each call, so repeated calls do not
                // pile up sessions.
                sessions.Populate(resultDataSet.Tables[0], Cache.DomainSessionID);
            }
        }

        #endregion
    }
}
