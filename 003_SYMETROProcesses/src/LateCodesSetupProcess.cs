using System.Data;
using SYMETRO.Entities;

namespace SYMETRO.Processes
{
    ///<summary>
    /// This process is used to load and save the late code settings.
    ///</summary>
    public sealed class LateCodesSetupProcess: AbstractProcess
    {
        /// <summary>
        /// Populate rejects any result that does not hold exactly this many tables, so a change to
        /// the stored procedure's result shape needs a matching change here.
        /// </summary>
        private const int EXPECTED_SETUP_TABLE_COUNT = 1;
        private const int TABLE_LATE_CODES = 0;

        // Entity object:
        private LateCodes lateCodes;

        public LateCodesSetupProcess()
        {
            // The availability check runs before the cache is filled, so an unavailable process
            // throws without touching the attendance cache.
            if (!Cache.ProcessAvailable(typeof(LateCodesSetupProcess).Name))
                throw new ProcessUnavailableException("LateCodesSetupProcess is not available");
		
            AttendanceCacheProcess.Instance.PopulateAttendanceCache();
        }


        /// <summary>
        /// Property for read access to Late Codes Details.
        /// </summary>
        public LateCodes LateCodes {get {return lateCodes;}}

        #region Predefined Process Methods
        /// <summary>
        /// Loads the late code settings from the database.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [DatabaseCommandCreator.DatabaseCommand("symetro.att_pix_Load_LateCodes")]
        public void Populate()
        {
            using (IDbCommand cmd = createDatabaseCommandFromAttribute())
            {
                cmd.CommandType = CommandType.StoredProcedure;

                // Declare a variable to contain the data set returned from the database.
                DataSet ds = Cache.CurrentDatabase.RetrieveDataSet(cmd);

                // Ensure the correct number of tables is returned.
                if(ds.Tables.Count != EXPECTED_SETUP_TABLE_COUNT )
                    throw new System.InvalidOperationException("Invalid number of tables returned from database.");

                // Only the first row is read; an empty table throws here rather than leaving
                // lateCodes null, and any further rows are ignored.
                lateCodes = new LateCodes(ds.Tables[TABLE_LATE_CODES].Rows[0], Cache.DefaultInformationDomain);
            }
        }

        /// <summary>
        /// Saves the late code settings.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [DatabaseCommandCreator.DatabaseCommand("symetro.att_pix_Save_LateCodes")]
        public void Save()
        {
            // The save runs inside a transaction that is committed only after the command returns,
            // so a failing command leaves the transaction uncommitted.
            using (var trans = new DatabaseTransaction(SYMETRO.Entities.Cache.CurrentDatabase))
            {
                using (var cmd = createDatabaseCommandFromAttribute())
                {
                    cmd.CommandType = System.Data.CommandType.StoredProcedure;
                    // Add parameters to the command.
                    addCommandParameter(cmd, "@LateAfter", lateCodes.LateAfterAttribute.Value);
                    addCommandParameter(cmd, "@LateBefore", lateCodes.LateBeforeAttribute.Value);

                    SYMETRO.Entities.Cache.CurrentDatabase.ExecuteNoResult(cmd);
                }
                trans.Commit();
            }
        }
        #endregion

        #region Methods
        ///<summary>
        ///Clears the changed flags of the entity.
        ///</summary>
        public void ClearChangeFlags()
        {
            // Clear the change flag(s) of the entity/entities.
            lateCodes.ClearChangeFlag();
        }

        /// <summary>
        /// Returns true if any of the enities have been changed.
        /// </summary>
        /// <returns></returns>
        public bool Changed()
        {
            // Only the one entity is tracked, so the process counts as changed exactly when
            // lateCodes does.
            if (lateCodes.Changed())
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// undo changes made to late codes
        /// </summary>
        public void UndoChanges()
        {
            lateCodes.UndoChanges();
        }

        #endregion
    }
}
