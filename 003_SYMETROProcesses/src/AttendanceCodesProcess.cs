using System;
using System.Data;

using SYMETRO.Entities;

namespace SYMETRO.Processes
{
    /// <summary>
    /// Used for maintenance of attendance codes.
    /// </summary>
    public class AttendanceCodesProcess : AbstractProcess
    {
        /// <summary>
        /// Only assigned by PopulateAllCodes, so it stays null until that has run;
        /// ClearChangeFlags, Changed, UndoChanges and AddLessonCode all dereference it and fail
        /// before then.
        /// </summary>
        private LessonCodes maintainCodesList;
        /// <summary>
        /// Created eagerly by the static initialiser, so the constructor, and with it the cache
        /// population, runs the first time the class is touched.
        /// </summary>
        private static AttendanceCodesProcess instance = new AttendanceCodesProcess();

        /// <summary>
        /// The default Constructor.
        /// </summary>
        public AttendanceCodesProcess()
        {
            //When we create our process we make sure we have valid attendance codes.
            AttendanceCacheProcess.Instance.PopulateAttendanceCache();
        }

        #region Properties

        /// <summary>
        /// For accessing the instance of our object.
        /// </summary>
        public static AttendanceCodesProcess Instance
        {
            get
            {
                return instance;
            }
        }
        #endregion Properties

		#region DataAccess Methods

        /// <summary>
        /// Retrieves lesson codes from cache.
        /// </summary>
        /// <returns>Lesson Codes collection</returns>
        public LessonCodes GetLessonCodes()
        {
            // The second read below repeats the same property, so a null here is returned as null;
            // callers must expect no codes when the cache has not been filled.
            LessonCodes codesList = AttendanceCache.Instance.LessonCodes;
            if ( codesList == null )
            {
                codesList = AttendanceCache.Instance.LessonCodes;
            }
            return codesList;
        }

        /// <summary>
        /// Retrieves Session codes from cache.
        /// </summary>
        /// <returns>Session Codes collection</returns>
        public SessionCodes GetSessionCodes()
        {
            SessionCodes codesList = AttendanceCache.Instance.SessionCodes;
            if ( codesList == null )
            {
                codesList = AttendanceCache.Instance.SessionCodes;
            }
            return codesList;
        }

        /// <summary>
        /// Property for returning the current list held in the maintain codes screen.
        /// </summary>
        public LessonCodes MaintainCodesList
        {
            get
            {
                return maintainCodesList;
            }
        }

        /// <summary>
        /// This procedure gets the attendance codes from the database.
        /// </summary>
        [DatabaseCommand("symetro.att_pix_TakeRegister_SelectCodes")]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void PopulateValidCodes()
        {
            // Loads only when either collection is missing; once both are set this never reaches
            // the database again, so forcing a reload means clearing the cache first.
            if ( AttendanceCache.Instance.SessionCodes == null || AttendanceCache.Instance.LessonCodes == null )
            {
                using ( IDbCommand databaseCommand = createDatabaseCommandFromAttribute() )
                {
                    databaseCommand.CommandType = CommandType.StoredProcedure;

                    DataSet results = Cache.CurrentDatabase.RetrieveDataSet(databaseCommand);
                    // Only a missing result set is rejected here, yet Tables[1] is read below, so
                    // a single table passes this check and then fails with an index error.
                    if ( results.Tables.Count < 1 )
                    {
                        throw new InvalidOperationException("Invalid number of tables returned from database.");
                    }

                    // Both collections are replaced before either is filled, so a Populate that
                    // throws leaves an empty collection in the cache rather than null, and later
                    // calls will not retry the load.
                    AttendanceCache.Instance.SessionCodes = new SessionCodes();
                    AttendanceCache.Instance.LessonCodes = new LessonCodes();

                    // Table order from the procedure is fixed: table 0 holds session codes and
                    // table 1 holds lesson codes.
                    AttendanceCache.Instance.LessonCodes.Populate(results.Tables[1], ATWConstants.INFORMATION_FIELD_ID);
                    AttendanceCache.Instance.SessionCodes.Populate(results.Tables[0], ATWConstants.INFORMATION_FIELD_ID);

                    //Clear any changes that are flagged from the above population.
                    if ( maintainCodesList != null )
                    {
                        ClearChangeFlags();
                    }
                }
            }
        }

        /// <summary>
        /// This procedure gets session and lesson codes from the database.
        /// </summary>
        [DatabaseCommand("symetro.att_pix_MaintainCodes_Load")]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void PopulateAllCodes()
        {
            using (IDbCommand databaseCommand = createDatabaseCommandFromAttribute())
            {

                databaseCommand.CommandType = CommandType.StoredProcedure;

                DataSet results = Cache.CurrentDatabase.RetrieveDataSet(databaseCommand);
                if (results.Tables.Count < 1)
                {
                    throw new InvalidOperationException("Invalid number of tables returned from database.");
                }

                // A fresh list is built on every call, which is what lets Undo discard edits by
                // reloading.
                maintainCodesList = new LessonCodes();
                maintainCodesList.Populate(results.Tables[0], ATWConstants.INFORMATION_FIELD_ID);

                //Lose duplicate descriptions.
                maintainCodesList.GetDistinctCodes();

                //Clear any changes that are flagged from the above population.
                ClearChangeFlags();
            }
        }

        /// <summary>
        /// Creates a new lesson code.
        /// </summary>
        public LessonCode CreateNewLessonCode()
        {
            LessonCode lessonCode = new LessonCode("","", ATWConstants.INFORMATION_FIELD_ID);
            return lessonCode;
        }

        /// <summary>
        /// Adds a LessonCode to the maintainCode list.
        /// </summary>
        /// <param name="lessonCode">The CodeDescription object to add to the codes list.</param>
        public void AddLessonCode(LessonCode lessonCode)
        {
            // Copies the external code and description, and the statistical meaning's description,
            // into the fields that the saved XML uses; StatisticalMeaningAttribute.Value must be
            // set before this call or reading Description fails.
            lessonCode.StatisticalDescriptionAttribute.Value = lessonCode.StatisticalMeaningAttribute.Value.Description;
            lessonCode.CodeAttribute.Value = lessonCode.ExternalCodeAttribute.Value;
            lessonCode.CodeDescriptionAttribute.Value = lessonCode.ExternalDescriptionAttribute.Value;

            maintainCodesList.Add(lessonCode);
        }

        /// <summary>
        /// Uodate a lesson code
        /// </summary>
        /// <param name="existingLessonCode">The lesson code to be updated</param>
        /// <param name="newLessonCode">The information to populate the lessoncode.</param>
        public void UpdateLessonCode(LessonCode existingLessonCode, LessonCode newLessonCode)
        {
            existingLessonCode.Assign(newLessonCode);
        }

        /// <summary>
        /// Saves all changes to attendance codes to the database.
        /// </summary>
        /// <returns>True if save successful; otherwise false.</returns>
        [DatabaseCommand("symetro.att_pix_MaintainCodes_Save")]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool Save()
        {
            bool result = false;
            // Uses the maintained list, so PopulateAllCodes must have run; otherwise ToXML is
            // called on null.
            LessonCodes codes = MaintainCodesList;

            using (DatabaseTransaction dt = new DatabaseTransaction(Cache.CurrentDatabase))
            {
                using (IDbCommand databaseCommand = createDatabaseCommandFromAttribute())
                {
                    databaseCommand.CommandType = CommandType.StoredProcedure;
                    addCommandParameter(databaseCommand, "@codes_xml", codes.ToXML());
                    addCommandParameter(databaseCommand, "@user_id", Cache.CurrentUser.UserID );

                    Cache.CurrentDatabase.ExecuteNoResult(databaseCommand);
                }
                // Commit is reached only when the procedure did not throw; an exception leaves
                // result false unreturned, and the transaction is disposed without committing.
                dt.Commit();
                result = true;
            }
            //Refresh the attendance cahce so that it contains any code changes.
            AttendanceCacheProcess.Instance.PopulateAttendanceCache(true);
            // The flags are cleared after the forced cache refresh, so the saved state counts as
            // unchanged even though the screen list itself was not reloaded.
            ClearChangeFlags();
            return result;
        }

        /// <summary>
        /// Used to undo changes to the MaintainCodesList.
        /// </summary>
        public void Undo()
        {
            //Get and re-set the codes from the database.
            PopulateAllCodes();
            // PopulateAllCodes already clears the flags, so this second clear only repeats it.
            ClearChangeFlags();
        }

        /// <summary>
        /// Clears change flags in the maintained codes list.
        /// </summary>
        public void ClearChangeFlags()
        {
            maintainCodesList.ClearChangedFlags();
        }

        /// <summary>
        /// To be used in the controlling code that is anticipating an unsaved changes dialogue
        /// before performing a save.
        /// </summary>
        /// <returns>True if any change; otherwise false.</returns>
        public bool Changed()
        {
            return maintainCodesList.HasChanges();
        }

        /// <summary>
        /// Resets all item flags to unchanged state.
        /// </summary>
        public void UndoChanges()
        {
            maintainCodesList.Undo();
        }
        #endregion
    }
}
