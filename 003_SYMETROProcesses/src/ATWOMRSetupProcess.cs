/*
 * Loads the OMR setup options into one ATWOMRSetup entity through a stored procedure, lets the
 * caller edit, check and undo them through that entity, and writes five of its values back through
 * a second stored procedure. The attendance cache is filled when the process is built, before
 * anything is loaded. Populate must run before any other member, because the entity field stays
 * null until then. Change tracking, undo and validation belong to the entity; this class only
 * forwards those calls to it.
 */
using System;
using System.Data;

using SYMETRO.Entities;



namespace SYMETRO.Processes
{
    /// <summary>
    /// Summary description for ATWOMRSetupProcess.
    /// </summary>
    public sealed class ATWOMRSetupProcess : AbstractProcess
    {
        # region instance variables
        // ATWOMRSetup object to hold all the OMR setup options
        private ATWOMRSetup m_ATWOMRSetup;
        # endregion

        #region constants

        /// <summary>
        /// EXPECTED_TABLE_COUNT
        /// </summary>
        private const int EXPECTED_TABLE_COUNT = 1;
        /// <summary> 
        /// TABLE_OMR_SETUP_OPTIONS
        /// </summary>
        private const int TABLE_OMR_SETUP_OPTIONS = 0;


        #endregion

        # region constructors
        public ATWOMRSetupProcess()
            : base()
        {
            // The attendance cache is filled on construction, so it is in place before Populate or
            // Save can run.
            AttendanceCacheProcess.Instance.PopulateAttendanceCache();
        }
        # endregion

        # region public methods

        /// <summary>
        /// The load procedure takes no parameters and must return exactly one table. Zero or two
        /// tables throw InvalidOperationException before the field is assigned, so any entity
        /// loaded earlier stays in place.
        /// </summary>
        [DatabaseCommandAttribute("symetro.att_pix_omr_setup_options_load")]
        public void Populate()
        {
            using (IDbCommand databaseCommand = createDatabaseCommandFromAttribute())
            {
                databaseCommand.CommandType = CommandType.StoredProcedure;
                using (DataSet dataSet = Cache.CurrentDatabase.RetrieveDataSet(databaseCommand))
                {                    
                    if (dataSet.Tables.Count != EXPECTED_TABLE_COUNT)
                    {
                        throw new System.InvalidOperationException("Invalid number of rows returned from database");
                    }
                    // The field is null until this line runs, so every other member of this class
                    // depends on Populate having succeeded once.
                    m_ATWOMRSetup = new ATWOMRSetup(dataSet.Tables[TABLE_OMR_SETUP_OPTIONS], Cache.DomainSessionID);
                }
            }
        }

        /// <summary>
        /// Save does not call Valid itself, unlike the registration organisation process; it sends
        /// whatever values the entity holds.
        /// </summary>
        [DatabaseCommandAttribute("symetro.att_pix_omr_setup_options_save")]
        public void Save()
        {
            using (System.Data.IDbCommand databaseCommand = createDatabaseCommandFromAttribute())
            {
                databaseCommand.CommandType = System.Data.CommandType.StoredProcedure;
                DatabaseCommandCreator.addCommandParameter(databaseCommand,"@AllowGlobalMark",m_ATWOMRSetup.AllowGlobalMarkAttribute.Value);
                DatabaseCommandCreator.addCommandParameter(databaseCommand,"@AllowAutomaticResolution", m_ATWOMRSetup.AllowAutomaticResolution);
                DatabaseCommandCreator.addCommandParameter(databaseCommand,"@GlobalMark", m_ATWOMRSetup.GlobalMark);
                DatabaseCommandCreator.addCommandParameter(databaseCommand,"@AbsenceOMRProcessCode", m_ATWOMRSetup.AbsenceOMRProcessCode);
                DatabaseCommandCreator.addCommandParameter(databaseCommand,"@CodeLateBeforeOMR", m_ATWOMRSetup.CodeLateBeforeOMR);

                // Commit is reached only if ExecuteNoResult returns normally; on an exception the
                // using block disposes the transaction without committing it.
                using (DatabaseTransaction databaseTransaction = new DatabaseTransaction(Cache.CurrentDatabase))
                {
                    Cache.CurrentDatabase.ExecuteNoResult(databaseCommand);
                    databaseTransaction.Commit();
                }
            }
        }

        /// <summary>
        /// These four members hand straight on to the entity, which keeps the original values, the
        /// change flags and the validation rules.
        /// </summary>
        public void ClearChangeFlags()
        {
            m_ATWOMRSetup.ClearChangeFlags();
        }		
		
        public void UndoChanges()
        {
            m_ATWOMRSetup.UndoChanges();
        }

        public bool Changed()
        {
            return m_ATWOMRSetup.Changed();
        }

        public bool Valid()
        {
            return m_ATWOMRSetup.Valid();
        }

        # endregion
		
        # region public properties

        public ATWOMRSetup AttendanceOMRSetup
        {
            get { return m_ATWOMRSetup; }
        }

        # endregion
    }
}
