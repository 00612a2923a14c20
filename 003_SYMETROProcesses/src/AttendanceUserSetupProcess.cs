using System;
using System.Data;
using SYMETRO.Entities;

namespace SYMETRO.Processes
{
    /// <summary>
    /// Process for the part of the system that loads and saves global options
    /// as well as user options.
    /// </summary>
    public sealed class AttendanceUserSetupProcess : AbstractProcess
    {
        /// <summary>
        /// Populate rejects any result other than exactly three tables: basic options, the user's
        /// chosen fields, and every field available.
        /// </summary>
        private const int EXPECTED_SETUP_TABLE_COUNT = 3;
        private const int TABLE_BASIC = 0;
        private const int TABLE_UDFS = 1;
        private const int TABLE_UDFS_ALL = 2;
        private AttendanceUserSetup aTWUserSetup;

        #region Properties

        /// <summary>
        /// Accessor Property for Attendance Setup
        /// </summary>
        public AttendanceUserSetup ATWUserSetup
        {
            get
            {
                return aTWUserSetup;
            }
        }
        #endregion Properties

        #region DataAccess Methods

        /// <summary>
        /// This procedure gets the user setup options from the database.
        /// </summary>
        [DatabaseCommand("symetro.att_pix_get_user_setup_options")]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void Populate()
        {
            using (IDbCommand databaseCommand = createDatabaseCommandFromAttribute())
            {
                databaseCommand.CommandType = CommandType.StoredProcedure;

                addCommandParameter(databaseCommand, "@UserID", Cache.CurrentUser.UserID);

                DataSet results = Cache.CurrentDatabase.RetrieveDataSet(databaseCommand);
                if (results.Tables.Count != EXPECTED_SETUP_TABLE_COUNT)
                {
                    throw new InvalidOperationException("Invalid number of tables returned from database.");
                }

                aTWUserSetup = new AttendanceUserSetup(results.Tables[TABLE_BASIC],
                    results.Tables[TABLE_UDFS], ATWConstants.INFORMATION_FIELD_ID);

                //Populate cache with all UDF's available.
                AttendanceCache.UDFs = new UserDefinedFields(results.Tables[TABLE_UDFS_ALL]);
            }
        }

        /// <summary>
        /// This procedure saves the changes to setup options back to the
        /// symetro database.
        /// </summary>
        [DatabaseCommand("symetro.att_pix_save_user_setup_options")]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void Save()
        {
            using (DatabaseTransaction dt = new DatabaseTransaction(Cache.CurrentDatabase))
            {
                string userUDFs = "";
                // Each pass appends the field's ID, so every chosen field's ID is sent as a
                // comma separated list; with no fields an empty string is sent.
                foreach (UserDefinedField field in aTWUserSetup.UDFs)
                {
                    if (userUDFs.Length > 0)
                    {
                        userUDFs += ",";
                    }
                    userUDFs += field.FieldIDAttribute.Value.ToString();
                }

                using (IDbCommand databaseCommand = createDatabaseCommandFromAttribute())
                {
                    databaseCommand.CommandType = CommandType.StoredProcedure;
                    // These attributes are passed whole rather than as .Value, so a null value can
                    // reach the database as null.
                    addCommandParameter(databaseCommand, "@StudentCols", aTWUserSetup.StudentColumnsAttribute );
                    addCommandParameter(databaseCommand, "@ESMWeeks", aTWUserSetup.NumberofWeeksToDisplayAttribute );
                    addCommandParameter(databaseCommand, "@IncludeMiddleName", aTWUserSetup.IncludeMiddleNameColumnsAttribute);
                    addCommandParameter(databaseCommand, "@UserID", Cache.CurrentUser.UserID );
                    addCommandParameter(databaseCommand, "@UserUDFs", userUDFs );

                    Cache.CurrentDatabase.ExecuteNoResult(databaseCommand);
                }
                dt.Commit();
            }
            //Refresh the attendance cahce so that it contains any changes.
            AttendanceCacheProcess.Instance.PopulateAttendanceCache(true);
        }

        /// <summary>
        /// Clears change flags on the user setup options.
        /// </summary>
        public void ClearChangeFlags()
        {
            aTWUserSetup.ClearChangeFlag();
        }

        /// <summary>
        /// To be used in the controlling code that is anticipating an unsaved changes dialogue
        /// before performing a save.
        /// </summary>
        /// <returns>True if any change; otherwise false.</returns>
        public bool Changed()
        {
            if (aTWUserSetup.Changed())
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Resets all item flags to unchanged state.
        /// </summary>
        public void UndoChanges()
        {
            aTWUserSetup.UndoChanges();
        }
        #endregion
    }
}
